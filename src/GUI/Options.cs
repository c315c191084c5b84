using UnityEngine;
using Zenmetor.Localization;

/// <summary>
/// The settings window (Settings.prefab root), shown in a popup. Closing it resumes a paused mission.
/// </summary>
public class Options : MonoBehaviour
{
    public void Init()
    {
        PopupWindow window = PopupsManager.CreatePopupWindow(Strings.GetString("SETTINGS"), gameObject);
        window.AddOnCloseDelegate(OnClosed);
    }

    private void OnClosed()
    {
        if (GUIUtils.IsInMission)
        {
            World.IsPaused = false;
        }
    }
}
