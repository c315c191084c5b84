using System.IO;

/// <summary>
/// Whole files on the device.
/// </summary>
public static class StorageManager
{
    /// <summary>
    /// Throws when the file is absent; callers fall back on that.
    /// </summary>
    public static byte[] ReadFromLocation(string path)
    {
        return File.ReadAllBytes(path);
    }

    /// <summary>
    /// Writes data at path, and at path2 too when that is another file.
    /// </summary>
    public static void WriteToLocation(string path, string path2, byte[] data)
    {
        Write(path, data);
        if (path2 != path)
        {
            Write(path2, data);
        }
    }

    private static void Write(string path, byte[] data)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        File.WriteAllBytes(path, data);
    }
}
