/*
 * Buffers timestamped log lines in memory and appends them to one file once the buffer passes 2048
 * characters or Flush is called. Every method returns at once on iOS. The path starts at a fixed
 * default and can be replaced with SetSavePath. OnSave writes the buffer without clearing it;
 * Flush clears it afterwards.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class LogSystem
{
    static string s_sFilePath = "C:/mnt/sdcard/qp.game.cache/";

    // 数据缓存
    static string s_sBuff = "";


    /// <summary>
    /// 设置存档路径
    /// </summary>
    /// <param name="sPath"></param>
    public static void SetSavePath(string sPath)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return;
        }
        s_sFilePath = sPath;
    }

    /// <summary>
    /// 打印log
    /// </summary>
    /// <param name="sMess"></param>
    public static void Log(string sMess)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return;
        }
        // Each entry is the local time to the second, a space, the message and CRLF.
        string sData = DateTime.Now.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss") + " " + sMess + "\r\n";
        Debug.Log(sData);

        s_sBuff += sData;

        // The check follows the append, so a flushed buffer is just over 2048 characters; shorter
        // buffers stay in memory until a later Log or Flush.
        if (s_sBuff.Length > 2048)
            Flush();
    }

    /// <summary>
    /// 强制存储
    /// </summary>
    public static void Flush()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return;
        }
        OnSave();
        s_sBuff = "";
    }

    /// <summary>
    /// 作存储处理
    /// </summary>
    public static void OnSave()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return;
        }
        string sDirectory = Path.GetDirectoryName(s_sFilePath);
        Debug.Log("sDirectory is " + sDirectory);
        // The containing directory is created first if missing.
        if (!Directory.Exists(sDirectory))
        {
            Debug.Log(sDirectory + "Cach Directory is inexists,Create it~!");
            Directory.CreateDirectory(sDirectory);
        }

        FileStream fs;
        // An existing file is appended to; otherwise a new file is created.
        if (File.Exists(s_sFilePath))
        {
            fs = new FileStream(s_sFilePath, FileMode.Append);
        }
        else
        {
            fs = new FileStream(s_sFilePath, FileMode.OpenOrCreate);
        }
        StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.Default);

        try
        {
            sw.Write(s_sBuff);

            fs.Flush();
            sw.Close();
            fs.Dispose();
            fs.Close();
        }
        catch (Exception e)
        {
            // A write error is only logged, and Flush still clears the buffer.
            Debug.LogError("write file error:" + s_sFilePath);
            Debug.LogError(e);
        }
        finally
        {
            if (fs != null)
            {
                fs.Close();
            }
        }
    }
}
