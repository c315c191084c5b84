// The start: the engine's part of loading the boot scene (level 0), and no more. It sets the
// stand-ins' settings, builds the boot scene's objects as the game expects them, then runs frames
// and prints the log until the game asks for the level "Intro" (or a frame limit).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        Engine.Echo = true;
        if (Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") == null)
        {
            // A device fresh from install: new storage on each start.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-example-" + Guid.NewGuid().ToString("N"));
        }

        GameObject boot = new GameObject("Boot");
        GameObject loadingBar = new GameObject("LoadingBar");
        loadingBar.transform.parent = boot.transform;
        loadingBar.AddComponent<LoadingBar>();
        boot.AddComponent<Boot>();
        new GameObject("BootPopup").AddComponent<Popup>();

        for (int frame = 0; frame < 1800; frame++)
        {
            Engine.Tick(1f / 30f);
            if (Application.loadedLevelName == "Intro")
            {
                Console.WriteLine("-- the game asked for the level \"Intro\" after " + Engine.FrameCount + " frames");
                Singleton singleton = Singleton.Instance;
                Console.WriteLine("-- Singleton: " + singleton.GetComponents(typeof(MonoBehaviour)).Length + " scripts; shop config: "
                    + singleton.shopConfig.items.Count + " items in " + singleton.shopConfig.rawGroups.Count + " groups; player: level "
                    + Singleton.Player.Level + ", soft " + Singleton.Player.SoftCurrency + ", hard " + Singleton.Player.HardCurrency);
                return 0;
            }
        }
        Console.WriteLine("-- frame limit reached in level \"" + Application.loadedLevelName + "\"");
        return 1;
    }
}
