// Stand-in for small device bridges: local notifications (an enabled flag the device keeps across
// launches, in a file under persistentDataPath), the device integrity check (a setting) and the
// outside chat service (logged).
using System;
using System.IO;
using UnityEngine;

public static class ANotificationManager
{
    private static string FlagFile
    {
        get { return Path.Combine(Application.persistentDataPath, "notifications.txt"); }
    }

    /// <summary>True until SetEnabled(false).</summary>
    public static bool IsEnabled()
    {
        return !File.Exists(FlagFile) || bool.Parse(File.ReadAllText(FlagFile));
    }

    public static void SetEnabled(bool on)
    {
        File.WriteAllText(FlagFile, on.ToString());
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
