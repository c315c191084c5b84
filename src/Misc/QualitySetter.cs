using UnityEngine;

/// <summary>
/// Quality settings from the A/B testing parameter "QUALITY" (BootDevice sets "HIGH" by default).
/// </summary>
public class QualitySetter : MonoBehaviour
{
    private bool _guiEffects;

    public bool GUIEffects
    {
        get { return _guiEffects; }
    }

    private void Awake()
    {
        string quality = Zenmetor.ABTesting.ABTesting.parameters.Get("QUALITY");
        _guiEffects = quality == "HIGH";
        Debug.Log("Quality: " + (quality ?? "default") + ", GUI effects " + (_guiEffects ? "on" : "off"));
    }
}
