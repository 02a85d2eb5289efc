/*
 * On-screen debug console and stats panel. The static Log and LogError methods add messages,
 * newest first, to one shared string while a panel is enabled and not paused, and they raise the
 * show flag. Update copies that string to showText only when the flag is set. Once per interval,
 * Update also refreshes the FPS, memory and skinned-mesh readout.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Diagnostics;

public class UIDebug : MonoBehaviour {
    public Text showText;
    public Text PauseText;
    public Text fpsText;
    
    static bool show = false;
    static bool canGetMes = false;
    static int logCount = 0;
    static string logStr = string.Empty;
    static string suffix = string.Empty;
    string fps;
    string memory;
    string VT;
    float timeleft;  // left time for current interval
    public float interval = 1.0f;  // interval to measure fps
    float accum = 0;    // FPS accumulated over the interval
    float frames = 0; // Frames drawn over the interval
    int tris;   //三角形
    int verts;  //顶点
    int bones;  //骨骼
    void OnEnable()
    {
        // The height is fixed at 640 and the width scales with screen aspect, so 1920 by 1080
        // gives about 1138 by 640.
        transform.GetComponent<RectTransform>().sizeDelta = new Vector2(640*Screen.width/(Screen.height*1.0f),640);
        canGetMes = true;
    }
    void OnDisable()
    {
        canGetMes = false;
    }
    public static void Log(string str)
    {
        UnityEngine.Debug.Log(str);
        if(!canGetMes)return;
        StackTrace trace = new StackTrace(1, true);
        
        logCount++;
        // Entries alternate yellow and cyan by the parity of logCount, which sets adjacent entries
        // apart; the counter is reset on an even count above 1000.
        if (logCount % 2 == 0)
        {
            logStr = DateTime.Now.ToString("HH:mm:ss.fff")+"=><color=#ffff00>" + str + "</color>" + suffix + "\n" + logStr;
            if (logCount > 1000)
            {
                logCount = 0;
            }
        }
        else
        {
            logStr = DateTime.Now.ToString("HH:mm:ss.fff") + "=><color=#00ffff>" + str + "</color>" + suffix + "\n" + logStr;
        }
       
        if (logStr.Length > 40000)
        {
            // Cutting at the last "=>" trims the oldest entry, one entry per call.
            logStr = logStr.Remove(logStr.LastIndexOf("=>"));
        }
        show = true;
    }
		public static void LogError(string str)
    {
        UnityEngine.Debug.LogError(str);
        if(!canGetMes)return;
        StackTrace trace = new StackTrace(1, true);
        logStr = DateTime.Now.ToString("HH:mm:ss.fff") + "=><color=#ff0000>" + str + "</color>" + suffix + "\n" + logStr;
        
        if (logStr.Length > 4000)
        {
            logStr = logStr.Remove(logStr.LastIndexOf("=>"));
        }
        show = true;
    }
    void   Update()
    {
        timeleft -= Time.deltaTime;
        // Summing timeScale/deltaTime each frame and dividing by frames averages the instant rate:
        // 60 frames of 1/60 s give 3600/60 = 60.00FPS. timeleft starts at 0, so the very first
        // frame already reports.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
        if (timeleft < 0)
        {
            timeleft = interval;
            fps = (accum / frames).ToString("f2") + "FPS";
            VT = GetObjectStats();
            // Integer division by 1048576 turns bytes into whole MB.
            memory = (Profiler.GetTotalAllocatedMemory() / 1048576) + "MB"
                         + " / " + SystemInfo.systemMemorySize + "MB";
            fpsText.text = fps+"\n" + memory + "\n" + VT;

            accum = 0;
            frames = 0;
        }
        if(show && showText != null)
        {
            showText.text = logStr;
            show = false;
        }
    }
    string GetObjectStats()
    {
        tris = verts = bones = 0;
        SkinnedMeshRenderer[] aSkins = FindObjectsOfType<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer skin in aSkins)
        {
            if (skin.isVisible)
            {
                // Triangle indices come in threes. Only visible skinned meshes are counted, and
                // verts and tris are shown in thousands, so 12500 vertices read 12.5.
                tris += (skin.sharedMesh.triangles.Length / 3);
                verts += skin.sharedMesh.vertexCount;
                bones += skin.bones.Length;
            }
        }
        return "verts:" + verts / 1000.0f + "  tris:" + tris/ 1000.0f  + "  bones:" + bones;
    }

    public  void CleanStr()
    {
        logStr = string.Empty;
        show = true;
    }
    public void PauseStr()
    {
       
        // Toggles the same static flag that OnEnable and OnDisable set, so enabling the panel
        // again resumes logging.
        canGetMes = !canGetMes;
        if(canGetMes)
        {
            PauseText.text = "暂停";
        }
        else
        {
            PauseText.text = "开始";
        }    
        


    }
}
