// Stand-in for Unity's Input: keys, axes and mouse position the host sets (Input.SetKey and SetAxis are host-only).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly object sync = new object();
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();

        // ---- host side
        public static void SetKey(KeyCode key, bool isDown)
        {
            lock (sync)
            {
                if (isDown && held.Add(key)) nextDown.Add(key);
                else if (!isDown && held.Remove(key)) nextUp.Add(key);
            }
        }
        public static void SetAxis(string name, float value) { lock (sync) axes[name] = value; }
        internal static void NextFrame()
        {
            lock (sync) { down = nextDown; up = nextUp; nextDown = new HashSet<KeyCode>(); nextUp = new HashSet<KeyCode>(); }
        }
        internal static void Reset()
        {
            lock (sync)
            {
                held.Clear(); down.Clear(); up.Clear(); nextDown.Clear(); nextUp.Clear(); axes.Clear();
                mousePosition = Vector3.zero;
            }
        }

        // ---- Unity API
        public static Vector3 mousePosition { get; set; }
        public static bool GetKey(KeyCode key) { lock (sync) return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { lock (sync) return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { lock (sync) return up.Contains(key); }
        /// <summary>
        /// An axis the host never set reads 0 here, while Unity throws an ArgumentException for an
        /// axis not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) { lock (sync) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; } }
    }

    /// <summary>
    /// Only a few of Unity's key codes, with Unity's numeric values.
    /// </summary>
    public enum KeyCode
    {
        Escape = 27, Space = 32,
        F1 = 282,
        Joystick1Button0 = 350, Joystick1Button1 = 351, Joystick1Button2 = 352, Joystick1Button3 = 353,
        Joystick1Button4 = 354, Joystick1Button5 = 355, Joystick1Button6 = 356, Joystick1Button7 = 357,
        Joystick1Button8 = 358, Joystick1Button9 = 359
    }
}
