// Stand-in for the Google Play expansion-file (OBB) downloader plug-in: looks for a main .obb in the data folder; downloads nothing.
using System.IO;
using System.Linq;
using UnityEngine;

public static class GooglePlayDownloader
{
    /// <summary>The folder that holds the expansion files: here, the persistent data folder.</summary>
    public static string GetExpansionFilePath()
    {
        return Application.persistentDataPath;
    }

    /// <summary>The path of a main expansion file (main.*.obb) in the folder, or null when there is none.</summary>
    public static string GetMainOBBPath(string expansionFilePath)
    {
        if (string.IsNullOrEmpty(expansionFilePath) || !Directory.Exists(expansionFilePath)) return null;
        return Directory.GetFiles(expansionFilePath, "main.*.obb").OrderBy(p => p).FirstOrDefault();
    }

    public static void FetchOBB()
    {
        Debug.Log("GooglePlayDownloader.FetchOBB");
    }
}
