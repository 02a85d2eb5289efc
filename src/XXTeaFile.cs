using System.IO;

/// <summary>
/// Loads and saves Lua's text files. No cipher and no decoder here: the text passes through as it is.
/// </summary>
public static class XXTeaFile
{
    /// <summary>
    /// The file's text, or an empty string when there is no such file.
    /// </summary>
    public static string LoadFileByXXTea(string strFile)
    {
        return File.Exists(strFile) ? File.ReadAllText(strFile) : string.Empty;
    }

    public static void SaveFileByXXTea(string strFile, string strBody)
    {
        string dir = Path.GetDirectoryName(strFile);
        if (!string.IsNullOrEmpty(dir))
        {
            Directory.CreateDirectory(dir);
        }
        File.WriteAllText(strFile, strBody);
    }
}
