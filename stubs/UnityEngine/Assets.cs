// Stand-in for the Unity engine's assets: Resources.Load and the loader behind the asset bundles
// read the files under Application.dataPath (the repo's Assets/). .xml/.txt give a TextAsset,
// .prefab gives a prefab built from the plain XML form (nested <GameObject name components
// active Type.member="value">), and art gives a blank asset of its kind. A missing file gives null.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
        }

        public byte[] bytes
        {
            get { return _bytes; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF'); }
        }
    }

    public class AudioClip : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

        public Texture mainTexture { get; set; }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            _offsets[propertyName] = offset;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 offset;
            return _offsets.TryGetValue(propertyName, out offset) ? offset : new Vector2(0f, 0f);
        }
    }

    public static class Resources
    {
        /// <summary>A path under Assets/Resources without its extension.</summary>
        public static Object Load(string path)
        {
            // Only Assets/Resources is searched here. Unity loads from every folder named
            // Resources anywhere under Assets, so an asset kept in another Resources folder gives
            // null here.
            string full = Path.Combine(Application.dataPath, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
            {
                return AssetDatabase.LoadFile(file);
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded and the operation is done at once, so loaded assets stay in the
            // AssetDatabase cache until Engine.Reset. Unity frees unreferenced assets over the
            // following frames.
            AsyncOperation operation = new AsyncOperation();
            operation.isDone = true;
            return operation;
        }
    }

    /// <summary>Loads and caches asset files; the same path gives the same asset.</summary>
    internal static class AssetDatabase
    {
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        internal static void Clear()
        {
            _cache.Clear();
        }

        /// <summary>A project path such as "Assets/GUI/Prefabs/X.prefab".</summary>
        internal static Object LoadProjectPath(string assetPath)
        {
            string relative = assetPath.StartsWith("Assets/", StringComparison.Ordinal) ? assetPath.Substring("Assets/".Length) : assetPath;
            return LoadFile(Path.Combine(Application.dataPath, relative));
        }

        internal static Object LoadFile(string file)
        {
            Object asset;
            if (_cache.TryGetValue(file, out asset))
            {
                return asset;
            }
            if (!File.Exists(file))
            {
                return null;
            }
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".prefab":
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(file);
                    asset = BuildPrefab(doc.DocumentElement, null);
                    break;
                case ".fbx":
                case ".obj":
                    // A model file gives an empty object named after the file, with no mesh or
                    // child objects. Unity imports the model's meshes and hierarchy.
                    asset = new GameObject(name, true);
                    break;
                case ".png":
                case ".jpg":
                case ".tga":
                case ".psd":
                    asset = new Texture2D();
                    break;
                case ".wav":
                case ".mp3":
                case ".ogg":
                    asset = new AudioClip();
                    break;
                case ".mat":
                    asset = new Material();
                    break;
                default:
                    asset = new TextAsset(File.ReadAllBytes(file));
                    break;
            }
            asset.name = name;
            _cache[file] = asset;
            return asset;
        }

        private static GameObject BuildPrefab(XmlElement element, Transform parent)
        {
            GameObject go = new GameObject(element.GetAttribute("name"), true);
            if (parent != null)
            {
                go.transform._parent = parent;
                parent.children.Add(go.transform);
            }
            go.activeSelf = element.GetAttribute("active") != "false";
            foreach (string typeName in element.GetAttribute("components").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                go.AddComponent(ResolveType(typeName));
            }
            foreach (XmlAttribute attribute in element.Attributes)
            {
                int dot = attribute.Name.IndexOf('.');
                if (dot > 0)
                {
                    SetMember(go, attribute.Name.Substring(0, dot), attribute.Name.Substring(dot + 1), attribute.Value);
                }
            }
            foreach (XmlNode child in element.ChildNodes)
            {
                if (child is XmlElement && child.Name == "GameObject")
                {
                    BuildPrefab((XmlElement)child, go.transform);
                }
            }
            return go;
        }

        /// <summary>The game's assemblies first, then the engine and the other stand-ins.</summary>
        internal static Type ResolveType(string name)
        {
            Type type;
            if (_types.TryGetValue(name, out type))
            {
                return type;
            }
            Assembly own = typeof(Object).Assembly;
            List<Assembly> assemblies = new List<Assembly>();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a != own)
                {
                    assemblies.Add(a);
                }
            }
            assemblies.Add(own);
            foreach (Assembly a in assemblies)
            {
                type = a.GetType(name) ?? (a == own ? a.GetType("UnityEngine." + name) : null);
                if (type != null && typeof(Component).IsAssignableFrom(type))
                {
                    _types[name] = type;
                    return type;
                }
            }
            // An unknown component name throws and stops the whole prefab load. Unity still loads
            // the prefab, leaves a missing-script slot and logs a warning.
            throw new TypeLoadException("Prefab component type not found: " + name);
        }

        private static void SetMember(GameObject go, string typeName, string member, string value)
        {
            Component target = null;
            Type type = ResolveType(typeName);
            foreach (Component c in go.components)
            {
                if (type.IsInstanceOfType(c))
                {
                    target = c;
                    break;
                }
            }
            if (target == null)
            {
                throw new InvalidOperationException("Prefab object " + go.name + " has no " + typeName + " for " + member);
            }
            FieldInfo field = type.GetField(member);
            if (field != null)
            {
                field.SetValue(target, Convert(value, field.FieldType));
                return;
            }
            PropertyInfo property = type.GetProperty(member);
            if (property == null)
            {
                throw new MissingMemberException(typeName, member);
            }
            property.SetValue(target, Convert(value, property.PropertyType), null);
        }

        private static object Convert(string value, Type type)
        {
            if (type.IsEnum)
            {
                return Enum.Parse(type, value);
            }
            if (type == typeof(Vector3))
            {
                string[] p = value.Split(',');
                return new Vector3(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture), float.Parse(p[2], CultureInfo.InvariantCulture));
            }
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
