// Stand-in for Unity's Camera (a plain component), immediate-mode GUI (host clicks and types), Profiler, script attributes and the SceneManagement namespace.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Camera, this one adds no members to Behaviour, so there is no Camera.main,
    /// fieldOfView or the like.
    /// </summary>
    public class Camera : Behaviour
    {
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

        public static string TextField(Rect position, string text) { string t; return typing.TryGetValue(field++, out t) ? t : text; }
        public static bool Button(Rect position, string text) { return clicking.Remove(text); }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }

    public static class Profiler
    {
        /// <summary>
        /// Returns the managed heap size from GC.GetTotalMemory, whereas Unity reports memory held
        /// by its native allocator.
        /// </summary>
        public static long GetTotalAllocatedMemory() { return GC.GetTotalMemory(false); }
    }

    public class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Keeps one type only; Unity's attribute also has constructors taking two or three.
        /// </summary>
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : PropertyAttribute
    {
        public TextAreaAttribute() { }
        public TextAreaAttribute(int minLines, int maxLines) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
