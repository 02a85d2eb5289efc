using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

/// <summary>
/// 公用方法库
/// </summary>
public static class MethodLibrary
{
    public static RuntimePlatform GetPlaform()
    {
        return Application.platform;
    }

    /// <summary>
    /// The writable folder, ending in '/' (WWWBestHttp appends file names to it): downloads,
    /// unpacked scripts and saved data go here.
    /// </summary>
    public static string ApplicationPath()
    {
        return Application.persistentDataPath + "/";
    }

    /// <summary>
    /// One item a line, as Version.txt holds its lines.
    /// </summary>
    public static string ArrayToString<T>(IEnumerable<T> items)
    {
        StringBuilder sb = new StringBuilder();
        foreach (T item in items)
        {
            sb.Append(item).Append('\n');
        }
        return sb.ToString();
    }

    /// <summary>
    /// Reads Vector3.ToString() text such as "(1.0, 2.0, 3.0)", or plain "1,2,3"; missing parts are 0.
    /// </summary>
    public static Vector3 StrToVec3(string str)
    {
        string[] parts = str.Trim().Trim('(', ')').Split(',');
        float[] v = new float[3];
        for (int i = 0; i < parts.Length && i < 3; i++)
        {
            v[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
        }
        return new Vector3(v[0], v[1], v[2]);
    }

    /// <summary>
    /// Seconds as "d天hh:mm:ss".
    /// </summary>
    public static string ConTime(int seconds)
    {
        TimeSpan ts = TimeSpan.FromSeconds(seconds);
        return string.Format("{0}天{1:D2}:{2:D2}:{3:D2}", ts.Days, ts.Hours, ts.Minutes, ts.Seconds);
    }

    /// <summary>
    /// MD5 of a file's bytes in hex (lowercase like the ini's, or uppercase).
    /// </summary>
    public static string Md5EncryptFromFile(string path, bool lower)
    {
        using (MD5 md5 = MD5.Create())
        using (FileStream fs = File.OpenRead(path))
        {
            byte[] md5Data = md5.ComputeHash(fs);
            StringBuilder str = new StringBuilder();
            for (int i = 0; i < md5Data.Length; i++)
            {
                str.Append(md5Data[i].ToString(lower ? "x2" : "X2"));
            }
            return str.ToString();
        }
    }

    static JsonSerializerOptions jsonOptions = new JsonSerializerOptions { IncludeFields = true };

    /// <summary>
    /// Saves obj to path + fileName: its type on the first line, then its public fields as JSON.
    /// </summary>
    public static void SaveData(object obj, string path, string fileName)
    {
        Directory.CreateDirectory(path);
        File.WriteAllText(path + fileName, obj.GetType().AssemblyQualifiedName + "\n" + JsonSerializer.Serialize(obj, obj.GetType(), jsonOptions));
    }

    /// <summary>
    /// The object SaveData wrote, or null when there is no such file or it cannot be read.
    /// </summary>
    public static object LoadData(string path, string fileName)
    {
        if (!File.Exists(path + fileName))
        {
            return null;
        }
        try
        {
            string[] data = File.ReadAllText(path + fileName).Split(new char[] { '\n' }, 2);
            return JsonSerializer.Deserialize(data[1], Type.GetType(data[0], true), jsonOptions);
        }
        catch (Exception e)
        {
            Debug.LogWarning("LoadData " + path + fileName + ": " + e.Message);
            return null;
        }
    }
}
