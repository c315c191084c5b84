// Stand-in for the maker's dynamic content pipeline. The content server is a local folder
// (DynamicContent.ContentSource): StartContentUpdate copies each registered AB-tested file from
// it into the file's cache path, one file a frame, reporting Progress, then calls OnSuccess, or
// OnFail when a file cannot be had. ForcedUpdate.State (a setting) makes it ask for a forced update first.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Zenmetor.DynamicContentPipeline
{
    public static class CustomConfigs
    {
        internal sealed class DownloadableFile
        {
            public string abKey;
            public string localFilename;
            public string defaultAsset;
        }

        internal static readonly List<DownloadableFile> files = new List<DownloadableFile>();

        /// <summary>Registering a key again replaces its earlier entry.</summary>
        public static void RegisterABTestedDownloadableFile(string abKey, string localFilename, string defaultAsset)
        {
            DownloadableFile file = files.Find(f => f.abKey == abKey);
            if (file == null)
            {
                file = new DownloadableFile();
                file.abKey = abKey;
                files.Add(file);
            }
            file.localFilename = localFilename;
            file.defaultAsset = defaultAsset;
        }
    }

    public sealed class DownloadInfo
    {
        public string LatestError;
    }

    public sealed class AssetBundleInfo
    {
        /// <summary>The file's content once had, null when it could not be.</summary>
        public UnityEngine.Object assetBundle;
        public DownloadInfo downloadInfo = new DownloadInfo();
    }

    public sealed class AssetBundlesIndex
    {
        /// <summary>The base url given to DynamicContent.Init.</summary>
        public string source;
        public List<AssetBundleInfo> assetBundleInfo = new List<AssetBundleInfo>();
    }

    public static class DynamicContent
    {
        private static string _contentSource;
        private static string[] _baseUrls = new string[0];
        private static GameObject _runner;

        public static Action<ForcedUpdateResolver> OnObsoleteForcedUpdate { get; set; }
        public static Action<ForcedUpdateResolver> OnDeprecatedForcedUpdate { get; set; }
        public static Action<Exception> OnFail { get; set; }
        public static Action OnSuccess { get; set; }

        /// <summary>0 to 1 over the files of the running update.</summary>
        public static float Progress { get; private set; }

        public static AssetBundlesIndex AssetBundlesIndexInfo { get; private set; }

        /// <summary>
        /// Stand-in only, a setting: the folder that stands for the content server whatever the
        /// base url (DYNAMIC_CONTENT_SOURCE, else Application.dataPath, the repo's Assets/). A file
        /// registered with default asset "Assets/X/Y.xml" is fetched from "source/X/Y.xml".
        /// </summary>
        public static string ContentSource
        {
            get { return _contentSource ?? Environment.GetEnvironmentVariable("DYNAMIC_CONTENT_SOURCE") ?? Application.dataPath; }
            set { _contentSource = value; }
        }

        public static void Init(string[] baseUrls)
        {
            _baseUrls = baseUrls;
        }

        /// <summary>Runs the update over the next frames on a hidden object kept across levels.</summary>
        public static void StartContentUpdate()
        {
            if (_runner != null)
            {
                UnityEngine.Object.DestroyImmediate(_runner);
            }
            Progress = 0f;
            AssetBundlesIndexInfo = new AssetBundlesIndex();
            AssetBundlesIndexInfo.source = _baseUrls.Length > 0 ? _baseUrls[0] : string.Empty;
            _runner = new GameObject("DynamicContentPipeline");
            UnityEngine.Object.DontDestroyOnLoad(_runner);
            _runner.AddComponent<PipelineRunner>().StartCoroutine(Run());
        }

        private static IEnumerator Run()
        {
            yield return null;
            Action<ForcedUpdateResolver> ask = ForcedUpdate.State == ForcedUpdateState.Obsolete ? OnObsoleteForcedUpdate
                : ForcedUpdate.State == ForcedUpdateState.Deprecated ? OnDeprecatedForcedUpdate : null;
            if (ask != null)
            {
                ForcedUpdateResolver resolver = new ForcedUpdateResolver();
                ask(resolver);
                while (!resolver.resumed)
                {
                    yield return null;
                }
            }
            List<CustomConfigs.DownloadableFile> files = new List<CustomConfigs.DownloadableFile>(CustomConfigs.files);
            Debug.Log("DynamicContent: updating " + files.Count + " files from " + ContentSource);
            for (int i = 0; i < files.Count; i++)
            {
                AssetBundleInfo info = new AssetBundleInfo();
                AssetBundlesIndexInfo.assetBundleInfo.Add(info);
                string relative = files[i].defaultAsset.StartsWith("Assets/", StringComparison.Ordinal) ? files[i].defaultAsset.Substring("Assets/".Length) : files[i].defaultAsset;
                string from = Path.Combine(ContentSource, relative);
                if (!File.Exists(from))
                {
                    info.downloadInfo.LatestError = "Cannot get " + files[i].abKey + ": no file " + from;
                    Debug.LogError("DynamicContent: " + info.downloadInfo.LatestError);
                    if (OnFail != null)
                    {
                        OnFail(new FileNotFoundException(info.downloadInfo.LatestError, from));
                    }
                    yield break;
                }
                byte[] bytes = File.ReadAllBytes(from);
                string directory = Path.GetDirectoryName(Path.GetFullPath(files[i].localFilename));
                Directory.CreateDirectory(directory);
                File.WriteAllBytes(files[i].localFilename, bytes);
                Debug.Log("DynamicContent: " + files[i].abKey + " -> " + files[i].localFilename);
                TextAsset asset = new TextAsset(bytes);
                asset.name = Path.GetFileNameWithoutExtension(from);
                info.assetBundle = asset;
                Progress = (i + 1) / (float)files.Count;
                yield return null;
            }
            Progress = 1f;
            Debug.Log("DynamicContent: update done");
            if (OnSuccess != null)
            {
                OnSuccess();
            }
        }
    }

    internal sealed class PipelineRunner : MonoBehaviour
    {
    }

    /// <summary>Stand-in only: the forced update the content server asks for.</summary>
    public enum ForcedUpdateState
    {
        None,
        Deprecated,
        Obsolete
    }

    public static class ForcedUpdate
    {
        /// <summary>
        /// Stand-in only, a setting: the forced update the next StartContentUpdate asks for
        /// (DYNAMIC_CONTENT_FORCED_UPDATE, "deprecated" or "obsolete"; unset: none).
        /// </summary>
        public static ForcedUpdateState State { get; set; } = (ForcedUpdateState)Enum.Parse(typeof(ForcedUpdateState),
            Environment.GetEnvironmentVariable("DYNAMIC_CONTENT_FORCED_UPDATE") ?? "None", true);

        /// <summary>The game's store page.</summary>
        public static string GetUpdateURL()
        {
            return "market://details?id=com.example.game";
        }
    }

    public sealed class ForcedUpdateResolver
    {
        internal bool resumed;

        internal ForcedUpdateResolver()
        {
        }

        /// <summary>Lets the waiting update go on with its files.</summary>
        public void ResumePipeline()
        {
            resumed = true;
        }
    }
}
