// Stand-in for Unity's Application, Screen, SystemInfo, Debug, PlayerPrefs and Resources: values the host sets, console log, prefs file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        static readonly string root = Path.Combine(Path.GetTempPath(), "unity-standin");
        static string data = Path.Combine(root, "Data"), streaming, persistent = Path.Combine(root, "Persistent");

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;
        public static string dataPath { get { return data; } set { data = value; } }
        public static string streamingAssetsPath { get { return streaming ?? data + "/StreamingAssets"; } set { streaming = value; } }
        public static string persistentDataPath { get { Directory.CreateDirectory(persistent); return persistent; } set { persistent = value; } }
        public static string version { get; set; } = "1.0";
        public static string bundleIdentifier { get; set; } = "com.example.game";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool runInBackground { get; set; }

        // Host-only: every URL the game asked to open (nothing is opened).
        public static readonly List<string> OpenedURLs = new List<string>();
        public static void OpenURL(string url) { lock (OpenedURLs) OpenedURLs.Add(url); Debug.Log("Application.OpenURL: " + url); }

        public static void Quit()
        {
            if (EngineHost.QuitRequested) return;
            EngineHost.RequestQuit();
            EngineHost.Broadcast("OnApplicationQuit", null, true);
        }

        internal static void RaiseLog(string condition, string stack, LogType type)
        {
            LogCallback main = logMessageReceived;
            if (main == null) return;
            Action raise = () => { try { main(condition, stack, type); } catch (Exception e) { Console.WriteLine("log handler failed: " + e); } };
            if (EngineHost.OnMainThread) raise(); else EngineHost.Post(raise);
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        /// <summary>
        /// The refresh rate is fixed at 60, where Unity reports the display's own rate.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Reports the memory the .NET GC may use, in MiB, which a container limit can lower, where
        /// Unity reports the system's RAM.
        /// </summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
    }

    public static class Debug
    {
        static readonly object sync = new object();

        static string Text(object m) { return m == null ? "Null" : m is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : m.ToString(); }
        static void Write(LogType type, string message, string stack)
        {
            lock (sync)
                Console.Out.WriteLine(type == LogType.Log ? message : type == LogType.Warning ? "[Warning] " + message : "[" + type + "] " + message + (stack != "" ? "\n" + stack : ""));
            Application.RaiseLog(message, stack, type);
        }
        static string Stack() { return new System.Diagnostics.StackTrace(2, false).ToString(); }

        /// <summary>
        /// Log and LogWarning pass an empty stack trace to logMessageReceived, where Unity by
        /// default passes the script stack for these types too.
        /// </summary>
        public static void Log(object message) { Write(LogType.Log, Text(message), ""); }
        public static void LogWarning(object message) { Write(LogType.Warning, Text(message), ""); }
        public static void LogError(object message) { Write(LogType.Error, Text(message), Stack()); }
        public static void LogException(Exception exception) { LogException(exception, null); }
        /// <summary>
        /// The context is ignored; Unity uses it to link the message to an object.
        /// </summary>
        public static void LogException(Exception exception, Object context)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }
    }

    // Kept in PlayerPrefs.txt under Application.persistentDataPath; every change is written through.
    public static class PlayerPrefs
    {
        static readonly object sync = new object();
        static Dictionary<string, object> data = new Dictionary<string, object>();
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        internal static void Reload() { lock (sync) loadedFrom = null; }
        static void Ensure()
        {
            string f = FilePath;
            if (loadedFrom == f) return;
            loadedFrom = f;
            data.Clear();
            if (!File.Exists(f)) return;
            foreach (string line in File.ReadAllLines(f))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string k = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
                if (p[0] == "i") data[k] = int.Parse(v, CultureInfo.InvariantCulture);
                else if (p[0] == "f") data[k] = float.Parse(v, CultureInfo.InvariantCulture);
                else data[k] = v;
            }
        }
        static void Write()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in data)
            {
                string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float fl ? fl.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(t).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(v)).Append('\n');
            }
            File.WriteAllText(loadedFrom, sb.ToString());
        }
        static void Set(string key, object value) { lock (sync) { Ensure(); data[key] = value; Write(); } }
        static T Get<T>(string key, T def) { lock (sync) { Ensure(); object v; return data.TryGetValue(key, out v) && v is T t ? t : def; } }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static string GetString(string key) { return Get(key, ""); }
        public static bool HasKey(string key) { lock (sync) { Ensure(); return data.ContainsKey(key); } }
        public static void DeleteKey(string key) { lock (sync) { Ensure(); if (data.Remove(key)) Write(); } }
        public static void Save() { lock (sync) { Ensure(); Write(); } }
    }

    // Resources.Load reads <Application.dataPath>/Resources/<path>.<ext>: a prefab gives a blank template object.
    public static class Resources
    {
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
            {
                string ext = Path.GetExtension(f).ToLowerInvariant();
                if (ext == ".meta") continue;
                string key = f + "|" + systemTypeInstance.Name;
                Object o;
                if (loaded.TryGetValue(key, out o) && o) return o;
                string name = Path.GetFileNameWithoutExtension(f);
                // Font files are not read: the font keeps no data, so its glyphs are measured with
                // SkiaSharp's default face, unlike Unity, which loads the font in the file.
                if (ext == ".prefab") o = GameObject.CreateTemplate(name, true);
                else if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
                {
                    Texture2D tex = new Texture2D(2, 2);
                    tex.LoadImage(File.ReadAllBytes(f));
                    tex.name = name;
                    o = typeof(Sprite).IsAssignableFrom(systemTypeInstance) ? (Object)Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
                }
                else if (ext == ".wav" || ext == ".ogg" || ext == ".mp3") o = new AudioClip(name, File.ReadAllBytes(f));
                else if (ext == ".ttf" || ext == ".otf") o = new Font(name);
                else o = new TextAsset(name, File.ReadAllBytes(f));
                if (!systemTypeInstance.IsInstanceOfType(o)) continue;
                o.name = name;
                loaded[key] = o;
                return o;
            }
            return null;
        }
        /// <summary>
        /// Only runs a .NET collection and returns an operation already done; the loaded cache
        /// still holds every asset, where Unity frees assets nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { GC.Collect(); return new AsyncOperation(); }
    }
}
