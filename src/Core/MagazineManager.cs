using UnityEngine;

/// <summary>
/// Added by Singleton.Init; nothing calls it yet.
/// </summary>
public class MagazineManager : MonoBehaviour
{
}
