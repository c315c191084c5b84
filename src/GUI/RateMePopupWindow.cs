using UnityEngine;

/// <summary>The "rate the game" popup; while it is open the back key leaves the mission result alone.</summary>
public class RateMePopupWindow : MonoBehaviour
{
}
