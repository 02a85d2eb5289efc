// Stand-in for Unity's Application, Screen, SystemInfo, Debug, PlayerPrefs and Resources: values the host sets, console log, prefs file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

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
        public float progress { get { return isDone ? 1f : 0f; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static void RegisterLogCallback(LogCallback handler) { logMessageReceived += handler; }
        public static void RegisterLogCallbackThreaded(LogCallback handler) { logMessageReceivedThreaded += handler; }

        static readonly string root = Path.Combine(Path.GetTempPath(), "unity-standin");
        static string data = Path.Combine(root, "Data"), streaming, persistent = Path.Combine(root, "Persistent"), cache = Path.Combine(root, "Cache");
        static bool? mobile;

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;
        public static string dataPath { get { return data; } set { data = value; } }
        public static string streamingAssetsPath { get { return streaming ?? data + "/StreamingAssets"; } set { streaming = value; } }
        public static string persistentDataPath { get { Directory.CreateDirectory(persistent); return persistent; } set { persistent = value; } }
        public static string temporaryCachePath { get { Directory.CreateDirectory(cache); return cache; } set { cache = value; } }
        public static string version { get; set; } = "1.0";
        public static string bundleIdentifier { get; set; } = "com.example.game";
        public static string identifier { get { return bundleIdentifier; } set { bundleIdentifier = value; } }
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "DefaultCompany";
        public static string unityVersion { get; set; } = "5.6.0f3";
        public static string absoluteURL { get; set; } = "";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.ChineseSimplified;
        public static bool isMobilePlatform { get { return mobile ?? (platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer); } set { mobile = value; } }
        public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get; set; } = true;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static bool isShowingSplashScreen { get { return false; } }

        // Host-only: every URL the game asked to open (nothing is opened).
        public static readonly List<string> OpenedURLs = new List<string>();
        public static void OpenURL(string url) { lock (OpenedURLs) OpenedURLs.Add(url); Debug.Log("Application.OpenURL: " + url); }

        public static void Quit()
        {
            if (EngineHost.QuitRequested) return;
            EngineHost.RequestQuit();
            EngineHost.Broadcast("OnApplicationQuit", null, true);
        }
        public static void CancelQuit() { }

        public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
        public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }

        internal static void RaiseLog(string condition, string stack, LogType type)
        {
            LogCallback threaded = logMessageReceivedThreaded;
            if (threaded != null) try { threaded(condition, stack, type); } catch (Exception e) { Console.WriteLine("log handler failed: " + e); }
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
        public static float dpi { get; set; } = 96f;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        public static void SetResolution(int w, int h, bool full, int refreshRate) { SetResolution(w, h, full); }
    }

    public static class SystemInfo
    {
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return RuntimeInformation.OSDescription + " " + RuntimeInformation.ProcessArchitecture; } }
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] h = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + Environment.UserName));
                return Convert.ToHexString(h).ToLowerInvariant();
            }
        }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVersion { get { return "NULL 1.0"; } }
        public static bool supportsGyroscope { get { return false; } }
        public static bool supportsVibration { get { return false; } }
    }

    public static class Debug
    {
        static readonly object sync = new object();
        public static bool isDebugBuild { get; set; } = true;
        public static bool developerConsoleVisible { get; set; }

        static string Text(object m) { return m == null ? "Null" : m is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : m.ToString(); }
        static void Write(LogType type, string message, string stack)
        {
            lock (sync)
                Console.Out.WriteLine(type == LogType.Log ? message : type == LogType.Warning ? "[Warning] " + message : "[" + type + "] " + message + (stack != "" ? "\n" + stack : ""));
            Application.RaiseLog(message, stack, type);
        }
        static string Stack() { return new System.Diagnostics.StackTrace(2, false).ToString(); }

        public static void Log(object message) { Write(LogType.Log, Text(message), ""); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, Text(message), ""); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, Text(message), Stack()); }
        public static void LogError(object message, Object context) { Write(LogType.Error, Text(message), Stack()); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args), Stack()); }
        public static void LogException(Exception exception) { LogException(exception, null); }
        public static void LogException(Exception exception, Object context)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", Stack()); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, Text(message), Stack()); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
        public static void Break() { }
        public static void ClearDeveloperConsole() { }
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
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static bool HasKey(string key) { lock (sync) { Ensure(); return data.ContainsKey(key); } }
        public static void DeleteKey(string key) { lock (sync) { Ensure(); if (data.Remove(key)) Write(); } }
        public static void DeleteAll() { lock (sync) { Ensure(); data.Clear(); Write(); } }
        public static void Save() { lock (sync) { Ensure(); Write(); } }
    }

    // Resources.Load reads <Application.dataPath>/Resources/<path>.<ext>: a prefab gives a blank template object.
    public static class Resources
    {
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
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
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Object.FindObjectsOfType<T>(); }
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { GC.Collect(); return new AsyncOperation(); }
    }
}
