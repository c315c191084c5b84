// Stand-in for the Unity engine's application services: Application (paths as settings, level
// loading, reachability), Time (driven by Engine.Tick), Input (keys set by a test),
// Debug (kept in Engine.Log), PlayerPrefs (a file under persistentDataPath), Screen, Caching,
// Handheld, GUI and the Android Java bridge, which records and logs each call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        private static string _dataPath;
        private static string _persistentDataPath;
        private static string _temporaryCachePath;
        private static readonly List<string> _levels = new List<string> { "Boot" };

        /// <summary>
        /// Setting: the Assets folder that Resources.Load and the asset bundles read
        /// (UNITY_DATA_PATH, else the Assets folder of the checkout this program runs from).
        /// </summary>
        public static string dataPath
        {
            get
            {
                if (_dataPath == null)
                {
                    _dataPath = Environment.GetEnvironmentVariable("UNITY_DATA_PATH") ?? FindAssets();
                }
                return _dataPath;
            }
            // Unity's dataPath has only a getter; here it can be set, and when unset the getter
            // searches up from the program and working folders for one holding both Assets and
            // Game.sln.
            set { _dataPath = value; }
        }

        /// <summary>Setting (UNITY_PERSISTENT_DATA_PATH, else a folder under the system temp folder).</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    _persistentDataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "game-persistent");
                }
                Directory.CreateDirectory(_persistentDataPath);
                return _persistentDataPath;
            }
            set { _persistentDataPath = value; }
        }

        /// <summary>Setting (UNITY_TEMPORARY_CACHE_PATH, else a folder under the system temp folder).</summary>
        public static string temporaryCachePath
        {
            get
            {
                if (_temporaryCachePath == null)
                {
                    _temporaryCachePath = Environment.GetEnvironmentVariable("UNITY_TEMPORARY_CACHE_PATH") ?? Path.Combine(Path.GetTempPath(), "game-cache");
                }
                Directory.CreateDirectory(_temporaryCachePath);
                return _temporaryCachePath;
            }
            set { _temporaryCachePath = value; }
        }

        private static string FindAssets()
        {
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    if (Directory.Exists(Path.Combine(dir.FullName, "Assets")) && File.Exists(Path.Combine(dir.FullName, "Game.sln")))
                    {
                        return Path.Combine(dir.FullName, "Assets");
                    }
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        }

        /// <summary>
        /// Unity's internetReachability is read-only and reflects the device; here it is a plain
        /// property a test sets, reachable over the local network until changed.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static int targetFrameRate { get; set; } = -1;

        public static int loadedLevel { get; internal set; }

        public static string loadedLevelName { get; internal set; } = "Boot";

        internal static string LevelName(int index)
        {
            return index >= 0 && index < _levels.Count ? _levels[index] : index.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>Takes effect at the end of the frame (see Engine).</summary>
        public static void LoadLevel(int index)
        {
            Engine.RequestLevel(index, LevelName(index));
        }

        /// <summary>Scenes are numbered in the order they are first asked for; "Boot" is 0.</summary>
        public static void LoadLevel(string name)
        {
            if (!_levels.Contains(name))
            {
                _levels.Add(name);
            }
            Engine.RequestLevel(_levels.IndexOf(name), name);
        }

        public static void OpenURL(string url)
        {
            // Unity opens the URL in the device's browser; here it is only logged.
            Debug.Log("Application.OpenURL(" + url + ")");
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit()");
            // Unity closes the player here (and ignores Quit in the editor); the stub only logs
            // and sets a flag for Engine.
            Engine.QuitRequested = true;
        }
    }

    public static class Time
    {
        private static float _timeScale = 1f;

        public static float deltaTime { get; private set; }

        public static float time { get; private set; }

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value; }
        }

        internal static void Advance(float dt)
        {
            deltaTime = dt * _timeScale;
            time += deltaTime;
        }

        internal static void ResetClock()
        {
            deltaTime = 0f;
            time = 0f;
            _timeScale = 1f;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _keysUp = new HashSet<KeyCode>();

        public static bool GetKeyUp(KeyCode key)
        {
            return _keysUp.Contains(key);
        }

        /// <summary>Stand-in only: the key is released during the next frame.</summary>
        public static void SetKeyUp(KeyCode key)
        {
            _keysUp.Add(key);
        }

        internal static void EndFrame()
        {
            _keysUp.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write(Convert.ToString(message, CultureInfo.InvariantCulture));
        }

        public static void LogError(object message)
        {
            Write("ERROR: " + Convert.ToString(message, CultureInfo.InvariantCulture));
        }

        /// <summary>An editor gizmo; nothing is drawn, since rendering is not simulated.</summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }

        private static void Write(string line)
        {
            Engine.Log.Add(line);
            if (Engine.Echo)
            {
                Console.WriteLine(line);
            }
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, int> _ints;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, int> Ints
        {
            get
            {
                if (_ints == null)
                {
                    _ints = new Dictionary<string, int>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                            {
                                _ints[line.Substring(0, tab)] = int.Parse(line.Substring(tab + 1), CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
                return _ints;
            }
        }

        public static int GetInt(string key)
        {
            int value;
            return Ints.TryGetValue(key, out value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            // Unlike Unity, which also writes PlayerPrefs to disk when the application quits,
            // values set here reach the file only through Save.
            Ints[key] = value;
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in Ints)
            {
                lines.Add(pair.Key + "\t" + pair.Value.ToString(CultureInfo.InvariantCulture));
            }
            File.WriteAllLines(FilePath, lines);
        }

        internal static void Forget()
        {
            _ints = null;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Unity applies sleepTimeout to the device; here the value is only stored.
        /// </summary>
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Caching
    {
        /// <summary>Asset bundles are read from Assets/ here, so there is no bundle cache to clear.</summary>
        public static bool CleanCache()
        {
            Debug.Log("Caching.CleanCache()");
            return true;
        }
    }

    public enum FullScreenMovieControlMode
    {
        Full,
        Minimal,
        CancelOnInput,
        Hidden
    }

    public enum FullScreenMovieScalingMode
    {
        None,
        AspectFit,
        AspectFill,
        Fill
    }

    public static class Handheld
    {
        /// <summary>The device player blocks until the movie ends; here the play is logged.</summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Debug.Log("Handheld.PlayFullScreenMovie(" + path + ", " + controlMode + ", " + scalingMode + ")");
            return true;
        }
    }

    public static class GUI
    {
        private static readonly HashSet<string> _clicked = new HashSet<string>();

        /// <summary>True once for a button whose text a test clicked with Click.</summary>
        public static bool Button(Rect position, string text)
        {
            return _clicked.Remove(text);
        }

        /// <summary>Stand-in only: the button with this text reports a click in the next OnGUI.</summary>
        public static void Click(string text)
        {
            _clicked.Add(text);
        }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        /// <summary>An editor menu entry; there is no editor here.</summary>
        public ContextMenu(string itemName)
        {
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        private readonly string _className;

        public AndroidJavaObject(string className)
        {
            // Unity creates the Java object through JNI; here only the class name is kept, to
            // label the calls.
            _className = className;
        }

        /// <summary>Each call made on the device, "Class.method(args)", oldest first.</summary>
        public static readonly List<string> Calls = new List<string>();

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(FieldType)))
            {
                return (FieldType)(object)new AndroidJavaObject(_className + "." + fieldName);
            }
            return default(FieldType);
        }

        public void Call(string methodName, params object[] args)
        {
            string call = _className + "." + methodName + "(" + string.Join(", ", args ?? new object[0]) + ")";
            Calls.Add(call);
            Debug.Log("AndroidJavaObject.Call " + call);
        }

        public void Dispose()
        {
            // Unity releases the Java reference here; the stub holds none.
            GC.SuppressFinalize(this);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
