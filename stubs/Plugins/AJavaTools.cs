// Stand-in for the Android device tools (AJavaTools): answers from settings (environment variables
// or the static properties below) and a small launch counter kept in persistentDataPath.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace AJavaTools
{
    public static class DeviceInfo
    {
        /// <summary>Setting (GAME_LOCALE, default "en").</summary>
        public static string Locale { get; set; } = Environment.GetEnvironmentVariable("GAME_LOCALE") ?? "en";

        /// <summary>Setting (GAME_ROOTED = "true", default false).</summary>
        public static bool Rooted { get; set; } = Environment.GetEnvironmentVariable("GAME_ROOTED") == "true";

        public static string GetDeviceLocale()
        {
            return Locale;
        }

        public static bool IsDeviceRooted()
        {
            return Rooted;
        }
    }

    public static class GameInfo
    {
        /// <summary>Setting (GAME_VERSION_NAME, default "1.0").</summary>
        public static string VersionName { get; set; } = Environment.GetEnvironmentVariable("GAME_VERSION_NAME") ?? "1.0";

        /// <summary>The app's files folder: persistentDataPath.</summary>
        public static string GetFilesPath()
        {
            return Application.persistentDataPath;
        }

        public static string GetVersionName()
        {
            return VersionName;
        }
    }

    public static class Properties
    {
        /// <summary>Setting (GAME_BUILD_TYPE, default "google"): "google", "amazon" or "tstore".</summary>
        public static string BuildType { get; set; } = Environment.GetEnvironmentVariable("GAME_BUILD_TYPE") ?? "google";

        public static string GetBuildType()
        {
            return BuildType;
        }

        public static bool IsBuildAmazon()
        {
            return GetBuildType() == "amazon";
        }

        public static bool IsBuildTStore()
        {
            return GetBuildType() == "tstore";
        }

        public static bool IsBuildGoogle()
        {
            return GetBuildType() == "google";
        }
    }

    public static class UI
    {
        /// <summary>Stand-in only: an alert as it was asked for.</summary>
        public sealed class Alert
        {
            public string TargetObject;
            public string TargetMethod;
            public string Title;
            public string Message;
            public string Button1;
            public string Button2;
            public string Button3;
        }

        /// <summary>Stand-in only: the last alert shown (null before any).</summary>
        public static Alert LastAlert { get; set; }

        /// <summary>
        /// Shows a native alert. Nothing answers by itself: the player's choice comes back as
        /// GameObject.Find(targetObject).SendMessage(targetMethod, "-1" | "-2" | "-3").
        /// </summary>
        public static void ShowAlert(string targetObject, string targetMethod, string title, string message, string button1, string button2, string button3)
        {
            LastAlert = new Alert { TargetObject = targetObject, TargetMethod = targetMethod, Title = title, Message = message, Button1 = button1, Button2 = button2, Button3 = button3 };
            Debug.Log("AJavaTools.UI.ShowAlert(" + targetObject + "." + targetMethod + ", \"" + title + "\", \"" + message + "\", [" + button1 + "|" + button2 + "|" + button3 + "])");
        }
    }

    public static class Util
    {
        private static string _countedIn;
        private static bool _firstLaunch;
        private static bool _firstLaunchThisVersion;
        private static int _runCountThisVersion;

        public static bool IsFirstLaunch()
        {
            CountLaunch();
            return _firstLaunch;
        }

        public static bool IsFirstLaunchThisVersion()
        {
            CountLaunch();
            return _firstLaunchThisVersion;
        }

        /// <summary>This run included (1 on the first run of this version).</summary>
        public static int GetRunCountThisVersion()
        {
            CountLaunch();
            return _runCountThisVersion;
        }

        public static void RelaunchGame()
        {
            Debug.Log("AJavaTools.Util.RelaunchGame()");
        }

        /// <summary>Stand-in only: starts a new process run; the next query counts a new launch.</summary>
        public static void ResetSession()
        {
            _countedIn = null;
        }

        /// <summary>
        /// Records this run's launch once per run and storage folder; the file holds the version
        /// name and its run count.
        /// </summary>
        private static void CountLaunch()
        {
            string folder = Application.persistentDataPath;
            if (_countedIn == folder)
            {
                return;
            }
            _countedIn = folder;
            string file = Path.Combine(folder, "launches.txt");
            string[] saved = File.Exists(file) ? File.ReadAllLines(file) : new string[0];
            string version = GameInfo.GetVersionName();
            _firstLaunch = saved.Length < 2;
            _firstLaunchThisVersion = _firstLaunch || saved[0] != version;
            _runCountThisVersion = _firstLaunchThisVersion ? 1 : int.Parse(saved[1], CultureInfo.InvariantCulture) + 1;
            File.WriteAllLines(file, new[] { version, _runCountThisVersion.ToString(CultureInfo.InvariantCulture) });
        }
    }
}
