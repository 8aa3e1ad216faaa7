// Stand-in for the File Management asset (not the asset's code): UTF-8 text files under
// UnityEngine.Application.persistentDataPath.
using System.IO;
using System.Text;
using UnityEngine;

public static class FileManagement
{
    /// <summary>checkSA would also look in StreamingAssets, which holds nothing here.</summary>
    public static bool FileExists(string name, bool checkSA = false, bool fullPath = false)
    {
        return File.Exists(PathOf(name, fullPath));
    }

    public static string GetString(string name, string defaultValue)
    {
        string path = PathOf(name, false);
        return File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8) : defaultValue;
    }

    public static void SetString(string name, string value)
    {
        string path = PathOf(name, false);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, value, Encoding.UTF8);
    }

    public static void DeleteFile(string name, bool fullPath = false)
    {
        string path = PathOf(name, fullPath);
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    private static string PathOf(string name, bool fullPath)
    {
        return fullPath ? name : Path.Combine(Application.persistentDataPath, name);
    }
}
