/*
 * Loads XML configs, taking the downloaded copy from persistentDataPath when it exists and the
 * asset bundle copy otherwise. Also searches object hierarchies depth-first by name, and holds
 * small helpers for number formatting, clock time, reachability and renderer settings.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;

using Object = UnityEngine.Object;

public static class Utils
{
    /// <summary>
    /// The name and ".xml" are appended, so CommonConfigs is loaded from
    /// "Assets/Configs/XML/CommonConfigs.xml".
    /// </summary>
    private const string CONFIGS_ASSET_PATH = "Assets/Configs/XML/";

    /// <summary>
    /// A plain list filled while a config loads.
    /// </summary>
    public class StoredList<T>
    {
        private readonly List<T> _items = new List<T>();

        public int Count
        {
            get { return _items.Count; }
        }

        public void Add(T item)
        {
            _items.Add(item);
        }

        public T GetItem(int index)
        {
            return _items[index];
        }
    }

    /// <summary>
    /// Where the content update keeps the downloaded copy of a config.
    /// </summary>
    public static string GetConfigsCachePath(string name)
    {
        // CommonConfigs maps to persistentDataPath/Configs/CommonConfigs.xml. Program points
        // persistentDataPath at a new temporary folder, so that file is absent there and the
        // bundle copy is used.
        return Path.Combine(Application.persistentDataPath, "Configs", name + ".xml");
    }

    public static TextAsset LoadXMLConfigFromAssetBundleAsTextAsset(string name)
    {
        return Zenmetor.AssetBundles.AssetBundles.Load(CONFIGS_ASSET_PATH + name + ".xml") as TextAsset;
    }

    public static XmlDocument LoadXMLConfigFromAssetBundleAsXML(string name)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(LoadXMLConfigFromAssetBundleAsTextAsset(name).text);
        return doc;
    }

    /// <summary>
    /// The downloaded copy of the config when present, else its default.
    /// </summary>
    public static XmlDocument LoadDynamicContentXmlDocument(string localFilename)
    {
        string path = GetConfigsCachePath(localFilename);
        if (!File.Exists(path))
        {
            return LoadXMLConfigFromAssetBundleAsXML(localFilename);
        }
        XmlDocument doc = new XmlDocument();
        // A file that exists but does not parse throws here rather than falling back to the bundle
        // copy.
        doc.Load(path);
        return doc;
    }

    public static GameObject LoadAndInstantiateFromAssetBundles(string assetPath)
    {
        // The result is null when the loaded asset is not a GameObject.
        return Object.Instantiate(Zenmetor.AssetBundles.AssetBundles.Load(assetPath)) as GameObject;
    }

    /// <summary>
    /// The first object named name, root included, active or not, that has a T.
    /// </summary>
    public static T FindComponent<T>(this Transform root, string name) where T : Component
    {
        // The root is tested before its children, and a name match without a T lets the search go
        // on below it.
        if (root.name == name)
        {
            T found = root.GetComponent<T>();
            if (found != null)
            {
                return found;
            }
        }
        // Children are walked in index order, each subtree fully before the next, so the first
        // match in that order wins. Walking the transforms reaches inactive objects too.
        for (int i = 0; i < root.childCount; i++)
        {
            T found = FindComponent<T>(root.GetChild(i), name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static T FindComponent<T>(GameObject root, string name) where T : Component
    {
        // A null root gives null instead of throwing.
        return root == null ? null : FindComponent<T>(root.transform, name);
    }

    public static Transform FindTransform(Transform root, string name)
    {
        return FindComponent<Transform>(root, name);
    }

    public static GameObject FindObject(GameObject root, string name)
    {
        Transform found = FindComponent<Transform>(root, name);
        return found == null ? null : found.gameObject;
    }

    public static T FindObjectOfType<T>() where T : Object
    {
        return (T)Object.FindObjectOfType(typeof(T));
    }

    /// <summary>
    /// 12345 gives "12,345".
    /// </summary>
    public static string SplitWithCommas(int value)
    {
        // N0 adds a thousands separator and no decimals; invariant culture makes that separator
        // always a comma, so -1234567 gives "-1,234,567".
        return value.ToString("N0", CultureInfo.InvariantCulture);
    }

    public static System.DateTime GetCurrentLocalDateTime()
    {
        return System.DateTime.Now;
    }

    public static System.DateTime GetCurrentUTCDateTime()
    {
        return System.DateTime.UtcNow;
    }

    public static bool IsNetworkReachable()
    {
        // Any reachability other than NotReachable counts, whether carrier data or a local
        // network.
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public static void SetLayerToRenderers(GameObject go, string layer)
    {
        // Passing true includes renderers on inactive objects; the layer name is looked up again
        // for each renderer.
        foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true))
        {
            r.gameObject.layer = LayerMask.NameToLayer(layer);
        }
    }

    public static void UseLightProbes(GameObject go)
    {
        foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true))
        {
            r.useLightProbes = true;
        }
    }
}
