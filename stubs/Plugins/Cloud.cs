// Stand-in for the cloud file service (FileManager, FileData): a local folder stands for the cloud.
// Callbacks are called at once.
using System;
using System.IO;
using UnityEngine;

public class FileData
{
    public FileData(string path, byte[] data, bool exists)
    {
        Path = path;
        Data = data;
        Exists = exists;
    }

    public string Path { get; private set; }

    /// <summary>The file's bytes; null when there is none or it was not read.</summary>
    public byte[] Data { get; private set; }

    public bool Exists { get; private set; }
}

public static class FileManager
{
    private static string _cloudPath = Environment.GetEnvironmentVariable("GAME_CLOUD_PATH");

    /// <summary>Setting (GAME_CLOUD_PATH, default the folder "cloud" under persistentDataPath).</summary>
    public static string CloudPath
    {
        get { return _cloudPath ?? Path.Combine(Application.persistentDataPath, "cloud"); }
        set { _cloudPath = value; }
    }

    public static void SaveFile(string cloudPath, byte[] data, Action<FileData> onComplete)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(cloudPath));
        File.WriteAllBytes(cloudPath, data);
        Debug.Log("FileManager.SaveFile(" + cloudPath + ", " + data.Length + " bytes)");
        onComplete(new FileData(cloudPath, data, true));
    }

    /// <summary>The cloud path of a local file: the file of the same name in the cloud folder.</summary>
    public static string ConvertLocalPathToCloudPath(string localPath)
    {
        return Path.Combine(CloudPath, Path.GetFileName(localPath));
    }

    /// <summary>Stand-in only: while true, the cloud does not answer FindFilePathInCloud.</summary>
    public static bool Unanswered { get; set; }

    /// <summary>Finds the file by name in the cloud folder; Data is not read.</summary>
    public static void FindFilePathInCloud(string filename, Action<FileData> onComplete)
    {
        if (Unanswered)
        {
            return;
        }
        string path = ConvertLocalPathToCloudPath(filename);
        onComplete(new FileData(path, null, File.Exists(path)));
    }

    public static void LoadFile(string path, Action<FileData> onComplete)
    {
        bool exists = File.Exists(path);
        onComplete(new FileData(path, exists ? File.ReadAllBytes(path) : null, exists));
    }
}
