// Stand-in for Unity's Camera (plain projection math), immediate-mode GUI (host clicks and types), script attributes and SceneManager.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in allCameras) { if (c.CompareTag("MainCamera")) return c; if (first == null) first = c; }
                return first;
            }
        }
        public static Camera[] allCameras { get { return Array.FindAll(FindObjectsOfType<Camera>(), c => c.enabled); } }
        public static int allCamerasCount { get { return allCameras.Length; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return Screen.height == 0 ? 1f : Screen.width / (float)Screen.height; } }

        float HalfHeight(float distance) { return orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float hh = HalfHeight(v.z);
            Transform t = transform;
            return t.position + t.forward * v.z + t.right * ((v.x * 2 - 1) * hh * aspect) + t.up * ((v.y * 2 - 1) * hh);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float hh = HalfHeight(local.z);
            if (hh == 0) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / (hh * aspect) * 0.5f + 0.5f, local.y / hh * 0.5f + 0.5f, local.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
        public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
        public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
    }

    // Immediate-mode GUI: draws nothing. The host types into the n-th TextField of the next OnGUI pass (GUI.Type)
    // and clicks a Button by its text (GUI.Click); each takes effect once.
    public static class GUI
    {
        static Dictionary<int, string> typed = new Dictionary<int, string>(), typing = new Dictionary<int, string>();
        static HashSet<string> clicks = new HashSet<string>(), clicking = new HashSet<string>();
        static int field;

        public static void Type(int fieldIndex, string text) { lock (typed) typed[fieldIndex] = text; }
        public static void Click(string buttonText) { lock (typed) clicks.Add(buttonText); }
        internal static void BeginPass() { lock (typed) { typing = typed; typed = new Dictionary<int, string>(); clicking = clicks; clicks = new HashSet<string>(); } field = 0; }
        internal static void EndPass() { typing.Clear(); clicking.Clear(); }
        internal static void Reset() { lock (typed) { typed.Clear(); clicks.Clear(); } EndPass(); }

        public static Color color { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }
        public static string TextField(Rect position, string text) { string t; return typing.TryGetValue(field++, out t) ? t : text; }
        public static string TextField(Rect position, string text, int maxLength) { return TextField(position, text); }
        public static string TextArea(Rect position, string text) { return TextField(position, text); }
        public static string PasswordField(Rect position, string password, char maskChar) { return TextField(position, password); }
        public static bool Button(Rect position, string text) { return clicking.Remove(text); }
        public static void Label(Rect position, string text) { }
        public static void Box(Rect position, string text) { }
        public static bool Toggle(Rect position, bool value, string text) { return clicking.Remove(text) ? !value : value; }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception inner) : base(message, inner) { }
    }
    public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }
    public class MissingComponentException : Exception { public MissingComponentException(string message) : base(message) { } }

    public static class Profiler
    {
        public static bool enabled { get; set; }
        public static long GetTotalAllocatedMemory() { return GC.GetTotalMemory(false); }
        public static long GetTotalReservedMemory() { return GC.GetGCMemoryInfo().HeapSizeBytes; }
        public static long GetMonoUsedSize() { return GC.GetTotalMemory(false); }
        public static long GetMonoHeapSize() { return GC.GetGCMemoryInfo().HeapSizeBytes; }
        public static void BeginSample(string name) { }
        public static void EndSample() { }
    }

    public class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { componentMenu = menuName; }
        public AddComponentMenu(string menuName, int order) : this(menuName) { componentOrder = order; }
        public string componentMenu { get; private set; }
        public int componentOrder { get; private set; }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute() { height = 8; } public SpaceAttribute(float height) { this.height = height; } }
    [AttributeUsage(AttributeTargets.Field)]
    public class MultilineAttribute : PropertyAttribute { public readonly int lines; public MultilineAttribute() { lines = 3; } public MultilineAttribute(int lines) { this.lines = lines; } }
    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : PropertyAttribute
    {
        public readonly int minLines, maxLines;
        public TextAreaAttribute() { minLines = 3; maxLines = 3; }
        public TextAreaAttribute(int minLines, int maxLines) { this.minLines = minLines; this.maxLines = maxLines; }
    }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string m_Name;
        internal int m_Index;
        public string name { get { return m_Name; } }
        public int buildIndex { get { return m_Index; } }
        public string path { get { return "Assets/" + m_Name + ".unity"; } }
        public bool isLoaded { get { return m_Name != null; } }
        public bool IsValid() { return m_Name != null; }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public GameObject[] GetRootGameObjects() { return World.objects.FindAll(g => g.m_Transform.m_Parent == null).ToArray(); }
        public static bool operator ==(Scene a, Scene b) { return a.m_Name == b.m_Name && a.m_Index == b.m_Index; }
        public static bool operator !=(Scene a, Scene b) { return !(a == b); }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return (m_Name ?? "").GetHashCode() ^ m_Index; }
    }

    // LoadScene takes effect at the start of the next frame: objects not kept by DontDestroyOnLoad are destroyed and
    // sceneLoaded is raised, where the host builds the new scene's objects.
    public static class SceneManager
    {
        // Host-only: the scene names in build order (index -> name).
        public static readonly List<string> scenesInBuild = new List<string>();
        static Scene active = new Scene { m_Name = "Main", m_Index = 0 };
        static Scene? pending;
        static LoadSceneMode pendingMode;
        static AsyncOperation pendingOp;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount { get { return 1; } }
        public static int sceneCountInBuildSettings { get { return scenesInBuild.Count; } }
        public static Scene GetActiveScene() { return active; }
        public static Scene GetSceneByName(string name) { return name == active.m_Name ? active : new Scene(); }
        public static bool SetActiveScene(Scene scene) { return scene == active; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int index, LoadSceneMode mode) { LoadScene(index < scenesInBuild.Count ? scenesInBuild[index] : index.ToString(), mode); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            int i = scenesInBuild.IndexOf(sceneName);
            pending = new Scene { m_Name = sceneName, m_Index = i };
            pendingMode = mode;
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int index) { return LoadSceneAsync(index < scenesInBuild.Count ? scenesInBuild[index] : index.ToString(), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            LoadScene(sceneName, mode);
            pendingOp = new AsyncOperation { isDone = false };
            return pendingOp;
        }

        internal static void DoPendingLoad()
        {
            if (pending == null) return;
            Scene s = pending.Value, old = active;
            pending = null;
            if (pendingMode == LoadSceneMode.Single)
            {
                foreach (GameObject go in World.objects.ToArray())
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroy) World.DestroyNow(go);
                active = s;
                Time.levelLoadTime = Time.time;
                sceneUnloaded?.Invoke(old);
            }
            if (pendingOp != null) { pendingOp.isDone = true; pendingOp = null; }
            try
            {
                sceneLoaded?.Invoke(s, pendingMode);
                if (pendingMode == LoadSceneMode.Single) activeSceneChanged?.Invoke(old, s);
            }
            catch (Exception e) { Debug.LogException(e); }
        }
        internal static void Reset() { pending = null; pendingOp = null; active = new Scene { m_Name = "Main", m_Index = 0 }; }
    }
}
