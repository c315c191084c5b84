// Stand-in for small device bridges: local notifications (an enabled flag), the device integrity
// check (a setting) and the outside chat service (logged).
using System;
using UnityEngine;

public static class ANotificationManager
{
    private static bool _enabled = true;

    public static bool IsEnabled()
    {
        return _enabled;
    }

    public static void SetEnabled(bool on)
    {
        _enabled = on;
        Debug.Log("ANotificationManager.SetEnabled(" + on + ")");
    }
}

public static class Integrity
{
    /// <summary>Setting (GAME_JAILBROKEN = "true", default false).</summary>
    public static bool Jailbroken { get; set; } = Environment.GetEnvironmentVariable("GAME_JAILBROKEN") == "true";

    public static bool IsJailbroken()
    {
        return Jailbroken;
    }
}

public class ZenmetorChat
{
    public static void Start()
    {
        Debug.Log("ZenmetorChat.Start()");
    }
}
