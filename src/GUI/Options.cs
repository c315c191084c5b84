using UnityEngine;
using Zenmetor.Localization;

/// <summary>
/// The settings window (Settings.prefab root), shown in a popup: "SoundButton", "MusicButton" and
/// "NotificationsButton" toggle the options. Closing it resumes a paused mission.
/// </summary>
public class Options : MonoBehaviour
{
    private CompositeButton _sound;
    private CompositeButton _music;
    private CompositeButton _notifications;

    public void Init()
    {
        PopupWindow window = PopupsManager.CreatePopupWindow(Strings.GetString("SETTINGS"), gameObject);
        window.AddOnCloseDelegate(OnClosed);
        _sound = Popup.MakeButton(transform, "SoundButton", null, OnSoundTapped).GetComponent<CompositeButton>();
        _music = Popup.MakeButton(transform, "MusicButton", null, OnMusicTapped).GetComponent<CompositeButton>();
        _notifications = Popup.MakeButton(transform, "NotificationsButton", null, OnNotificationsTapped).GetComponent<CompositeButton>();
        UpdateCaptions();
    }

    private void OnSoundTapped()
    {
        GameOptions.OptionFloat sound = Singleton.GameOptions.SoundVolume;
        sound.Set(sound.Get() > 0f ? 0f : 1f);
        UpdateCaptions();
    }

    private void OnMusicTapped()
    {
        float volume = Singleton.GameOptions.MenuMusicVolume.Get() > 0f ? 0f : 1f;
        Singleton.GameOptions.MenuMusicVolume.Set(volume);
        Singleton.GameOptions.GameMusicVolume.Set(volume);
        UpdateCaptions();
    }

    private void OnNotificationsTapped()
    {
        bool enabled = !Singleton.GameOptions.NotificationsEnable.Get();
        Singleton.GameOptions.NotificationsEnable.Set(enabled);
        ANotificationManager.SetEnabled(enabled);
        UpdateCaptions();
    }

    private void UpdateCaptions()
    {
        GameOptions options = Singleton.GameOptions;
        _sound.SetCaptionText(Strings.GetString(options.SoundVolume.Get() > 0f ? "SOUND ON" : "SOUND OFF"));
        _music.SetCaptionText(Strings.GetString(options.MenuMusicVolume.Get() > 0f ? "MUSIC ON" : "MUSIC OFF"));
        _notifications.SetCaptionText(Strings.GetString(options.NotificationsEnable.Get() ? "NOTIFICATIONS ON" : "NOTIFICATIONS OFF"));
    }

    private void OnClosed()
    {
        if (GUIUtils.IsInMission)
        {
            World.IsPaused = false;
        }
    }
}
