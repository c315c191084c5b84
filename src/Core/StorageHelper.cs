/// <summary>
/// Reads the save StorageManagerCached writes, unflushed values included.
/// </summary>
public static class StorageHelper
{
    public static int ReadInt(string key, int defaultValue)
    {
        return ReadXml<int>(key, defaultValue);
    }

    public static bool ReadBool(string key, bool defaultValue)
    {
        return ReadXml<bool>(key, defaultValue);
    }

    public static string ReadString(string key, string defaultValue)
    {
        return ReadXml<string>(key, defaultValue);
    }

    /// <summary>
    /// The stored value read as T, or defaultValue when the key is absent.
    /// </summary>
    public static T ReadXml<T>(string key, T defaultValue = default(T))
    {
        string xml;
        if (!StorageManagerCached.TryRead(key, out xml))
        {
            return defaultValue;
        }
        return StorageManagerCached.Deserialize<T>(xml);
    }
}
