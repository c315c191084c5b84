using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// The save: keyed values, each kept as the XML of its runtime type, in the file "save" of the
/// game's files folder. Write saves at once; WriteCached keeps the value in memory until Flush.
/// StorageHelper reads both.
/// </summary>
public static class StorageManagerCached
{
    private static string _path;
    private static XmlDictionary<string, string> _saved = new XmlDictionary<string, string>();
    // A null value stands for a pending removal.
    private static readonly Dictionary<string, string> _cached = new Dictionary<string, string>();

    public static void Write<T>(string key, T value)
    {
        Load();
        _cached.Remove(key);
        string xml = Serialize(value);
        if (xml == null)
        {
            _saved.Remove(key);
        }
        else
        {
            _saved[key] = xml;
        }
        Save();
    }

    public static void WriteCached<T>(string key, T value)
    {
        Load();
        _cached[key] = Serialize(value);
    }

    public static void Flush()
    {
        Load();
        foreach (KeyValuePair<string, string> pair in _cached)
        {
            if (pair.Value == null)
            {
                _saved.Remove(pair.Key);
            }
            else
            {
                _saved[pair.Key] = pair.Value;
            }
        }
        _cached.Clear();
        Save();
    }

    /// <summary>
    /// Reads the save file again, dropping unflushed values.
    /// </summary>
    public static void Reload()
    {
        _path = null;
        Load();
    }

    public static string GetHexStringFrom(byte[] data)
    {
        return Convert.ToHexString(data);
    }

    internal static bool TryRead(string key, out string xml)
    {
        Load();
        return _cached.TryGetValue(key, out xml) ? xml != null : _saved.TryGetValue(key, out xml);
    }

    internal static T Deserialize<T>(string xml)
    {
        using (StringReader reader = new StringReader(xml))
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
    }

    private static string Serialize(object value)
    {
        if (value == null)
        {
            return null;
        }
        XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
        namespaces.Add(string.Empty, string.Empty);
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.OmitXmlDeclaration = true;
        using (StringWriter text = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
        {
            using (XmlWriter writer = XmlWriter.Create(text, settings))
            {
                new XmlSerializer(value.GetType()).Serialize(writer, value, namespaces);
            }
            return text.ToString();
        }
    }

    private static string SavePath
    {
        get { return Path.Combine(AJavaTools.GameInfo.GetFilesPath(), "save"); }
    }

    /// <summary>
    /// Loads the save file when none is loaded or the files folder has changed.
    /// </summary>
    private static void Load()
    {
        string path = SavePath;
        if (path == _path)
        {
            return;
        }
        _path = path;
        _cached.Clear();
        _saved = File.Exists(path) ? Deserialize<XmlDictionary<string, string>>(File.ReadAllText(path)) : new XmlDictionary<string, string>();
    }

    private static void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
        File.WriteAllText(_path, Serialize(_saved));
    }
}
