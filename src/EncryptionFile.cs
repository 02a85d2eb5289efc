using System.IO;

/// <summary>
/// Reads a bundle file for AssetBundle.LoadFromMemory. No cipher and no decoder here: the bytes
/// pass through as they are.
/// </summary>
public static class EncryptionFile
{
    public static byte[] LoadEncryption(string path)
    {
        return File.ReadAllBytes(path);
    }
}
