// Stand-in for the maker's asset bundle library: assets load from the repo's Assets/ folder
// through the engine stand-in's loader; the download manager keeps its thread count.
using UnityEngine;

namespace Zenmetor.AssetBundles
{
    public static class AssetBundles
    {
        /// <summary>A project path such as "Assets/GUI/Prefabs/X.prefab"; null when missing.</summary>
        public static Object Load(string assetPath)
        {
            return AssetDatabase.LoadProjectPath(assetPath);
        }
    }

    public static class DownloadManager
    {
        /// <summary>How many bundles download at once; files are copied one at a time here.</summary>
        public static int ThreadCount { get; set; }
    }
}
