// Stand-in for Google's Play expansion-file (OBB) downloader plug-in for Unity: the expansion
// folder lies under the app's persistent data, and the main expansion file is there only once
// saved.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
    public static string GetExpansionFilePath()
    {
        return Path.Combine(Application.persistentDataPath, "obb");
    }

    public static string GetPathForSavingOBB()
    {
        return Path.Combine(GetExpansionFilePath(), "main.obb");
    }

    /// <summary>Null while no main expansion file is in the folder.</summary>
    public static string GetMainOBBPath(string expansionFilePath)
    {
        string path = Path.Combine(expansionFilePath, "main.obb");
        return File.Exists(path) ? path : null;
    }
}
