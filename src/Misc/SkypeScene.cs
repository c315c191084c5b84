using UnityEngine;

/// <summary>
/// A scene step driven by SkypeData; complete once it has shown its data.
/// </summary>
public abstract class SkypeScene : MonoBehaviour
{
    public abstract void SetData(SkypeData data, bool canAbort);

    public abstract bool IsComplete();
}
