/*
 * Drives a UI panel flow from string keys broadcast through UIManager. While enabled, it listens
 * with GetbuttonAction. On Start it makes sure a ClientObject exists, spawns a debug panel if no
 * UIDebug is found, logs uptime and broadcasts "start", so its own handler shows the main panel.
 * Keys either swap the panel under panel_center, by destroying what panelsList holds and
 * instantiating a prefab by name, or start a coroutine that downloads an image, saves it to the
 * streaming assets folder and shows it inside the current panel. CreatPanel records each panel it
 * creates in nowPanel, and the download step later uses that as the image's parent.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FENVEVEX;
using UnityEngine.UI;

public class UIPanelControl : MonoBehaviour
{
    /// <summary>
    /// Searched by GameObject name in CreatPanel; the first non-null entry whose name equals the
    /// requested name wins, so with duplicate names the lower index is used.
    /// </summary>
    public GameObject[] prefabs;
    public Transform panel_center;
    public Transform panel_left;
    public Transform panel_right;
    public Transform panel_up;
    public Transform panel_down;
    public Transform panel_centerfront;
    public string picUrl = "http://h.hiphotos.baidu.com/lbc/w%3D448%3Bq%3D90/sign=5f0ed676f9f2b211e42e844af2bb1405/d31b0ef41bd5ad6e92f2d4ef83cb39dbb6fd3caf.jpg";

    GameObject clone;
    /// <summary>
    /// Last panel created by CreatPanel, the debug panel included; GetPNG parents the downloaded
    /// image under it.
    /// </summary>
    GameObject nowPanel;
    List<GameObject> panelsList = new List<GameObject>();

    static Dictionary<string, int> fc;

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps the static event from calling into a
    /// disabled or destroyed component.
    /// </summary>
    void OnEnable()
    {
        UIManager.HashListener += GetbuttonAction;
    }
    void OnDisable()
    {
        UIManager.HashListener -= GetbuttonAction;
    }

    void Start()
    {
        // A bare new GameObject carrying ClientObject is created only when none exists in the
        // scene.
        if (!FindObjectOfType<ClientObject>()) 
        {
            GameObject client = new GameObject();
            client.isStatic=true;
            client.AddComponent<ClientObject>();
        }

        UIDebug du = null;
        try
        {
            du = FindObjectOfType<UIDebug>();
        }
        catch 
        { 
        }

        if (du == null) 
        {
            CreatPanel("Panel_Debug", panel_centerfront);
        }

        // TickCount is in milliseconds, so dividing by 1000 passes whole seconds to ConTime.
        UIDebug.Log("开机时间：" + MethodLibrary.ConTime(System.Environment.TickCount / 1000) + "");
        // Reaches GetbuttonAction's "start" case, which shows Panel_Main; this works because
        // OnEnable, where the handler subscribed, runs before Start.
        UIManager.MessageHashDistribute("start", null);
    }

    #region 按键事件
    void GetbuttonAction(string key, object[] hash) 
    {
        switch (key)
        {
            case "start":
                SwichPanel("Panel_Main", panel_center);
                break;
            case "gundong":
                SwichPanel("Panel_Gundong", panel_center);
                break;
            case "message":
                break;
            case "show":
                SwichPanel("Panel_Show", panel_center);
                break;
            case "download":
                StartCoroutine(GetPNG());
                break;
            case "timescale":
                UIDebug.Log(Time.time + "");
                break;
            default:
                break;
        }
    }

    IEnumerator GetPNG()
    {
        string filePath = Application.streamingAssetsPath;
        WWW www = new WWW(picUrl);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            UIDebug.Log("DownLoadError::" + www.error);
            yield break;
        }

        try
        {
            Texture2D ntex = www.texture;
            byte[] buf = null;
            // A format whose name contains "A", such as RGBA32 or ARGB32, is treated as having
            // alpha and saved as PNG; other formats are saved as JPG.
            if (ntex.format.ToString().Contains("A"))
            {
                buf = ntex.EncodeToPNG();
                filePath += "/mypic_png.png";
            }
            else 
            {
                buf = ntex.EncodeToJPG();
                filePath += "/mypic_jpg.jpg";
            }
            File.WriteAllBytes(filePath, buf);
            // 小于1M用KB表示
            string bsize = "0B";
            // Unit is picked by thresholds: 2,097,152 bytes gives "2.00MB", 5,120 bytes gives
            // "5.00KB", and exactly 1024 bytes is not above 1 KB, so it shows "1024B".
            if (buf.Length / 1024f / 1024f > 1)
            {
                float f = buf.Length / 1024f / 1024f;
                bsize = f.ToString("f2") + "MB";
            }
            else if (buf.Length / 1024f > 1)
            {
                float f = buf.Length / 1024f;
                bsize = f.ToString("f2") + "KB";
            }
            else
            {
                bsize = buf.Length + "B";
            }
            
            GameObject picobj = new GameObject();
            picobj.layer = gameObject.layer;
            picobj.transform.SetParent(nowPanel.transform, false);
            RawImage IM = picobj.AddComponent<RawImage>();
            IM.texture = ntex;
            IM.rectTransform.anchoredPosition = new Vector2(0, -100);
            // Shown at half the texture's pixel size with integer division, e.g. 448x301 becomes
            // 224x150.
            IM.rectTransform.sizeDelta = new Vector2(ntex.width / 2, ntex.height / 2);

            UIDebug.Log(filePath + " 【下载成功！】 格式:" + ntex.format + "， 大小:" + bsize + "， 高:" + ntex.height + "，宽:" + ntex.width);
        }
        catch (Exception e)
        {
            UIDebug.Log("DownLoadError::" + e);
        }
    }
    #endregion


    #region 预设面板/碎片页面
    GameObject CreatPanel(string panelName, Transform parents)
    {
        UIDebug.Log("Creat<" + panelName + ">");
        for (int i = 0; i < prefabs.Length; i++)
        {
            if (prefabs[i] != null && prefabs[i].name.Equals(panelName))
            {
                clone = Instantiate(prefabs[i]);
                clone.name = panelName;
                clone.transform.SetParent(parents, false);
                clone.transform.localScale = new Vector3(1, 1, 1);
                clone.transform.localPosition = Vector3.zero;
                nowPanel = clone;

                return clone;
            }
        }
        return null;
    }

    /// <summary>
    /// Destroys every tracked panel, then tracks the new one; when no prefab matches, CreatPanel
    /// returns null and null is what gets added.
    /// </summary>
    void SwichPanel(string panelName, Transform parents)
    {
        for (int i = 0; i < panelsList.Count; i++)
        {
            if (panelsList != null)
            {
                Destroy(panelsList[i]);
            }
        }
        panelsList.Clear();
        panelsList.Add(CreatPanel(panelName, parents));
    }
    #endregion
}
