// Stand-in for Unity's player loop (EngineHost, host-only), coroutines, yield instructions and Time.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    // The host's side of the engine stand-in (Unity's player loop): not part of Unity's API.
    public static class EngineHost
    {
        static ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        internal static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static volatile bool quit;
        static int mainThread = Environment.CurrentManagedThreadId;
        internal static bool OnMainThread { get { return Environment.CurrentManagedThreadId == mainThread; } }

        // Unity's runtime carries the code-page encodings (GB2312 and the like) that scripts get by name.
        static EngineHost() { System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance); }

        public static bool QuitRequested { get { return quit; } }
        internal static void RequestQuit() { quit = true; }

        public static void Post(Action action) { if (action != null) posted.Enqueue(action); }

        public static void Reset()
        {
            mainThread = Environment.CurrentManagedThreadId;
            foreach (GameObject go in World.objects.ToArray())
                if (go.m_Transform.m_Parent == null) World.DestroyNow(go);
            foreach (GameObject go in World.objects.ToArray()) World.DestroyNow(go);
            World.objects.Clear(); World.behaviours.Clear(); World.pendingStart.Clear();
            Coroutines.all.Clear();
            destroys.Clear();
            Action a;
            while (posted.TryDequeue(out a)) { }
            Time.Reset();
            Input.Reset();
            GUI.Reset();
            Application.OpenedURLs.Clear();
            quit = false;
            PlayerPrefs.Reload();
        }

        public static void Frame()
        {
            mainThread = Environment.CurrentManagedThreadId;
            Action a;
            int n = posted.Count;
            while (n-- > 0 && posted.TryDequeue(out a))
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
            StartNew();
            // Unity runs FixedUpdate zero or more times per frame to keep pace with elapsed time;
            // here it runs exactly once per frame, and not at all while timeScale is 0.
            if (Time.timeScale > 0)
            {
                Time.inFixed = true;
                Broadcast("FixedUpdate");
                Coroutines.Run(Coroutines.Fixed);
                Time.inFixed = false;
            }
            Input.NextFrame();
            Broadcast("Update");
            Coroutines.Run(Coroutines.NextFrame);
            Broadcast("LateUpdate");
            Coroutines.Run(Coroutines.EndOfFrame);
            DoDestroys();
            GUI.BeginPass();
            Broadcast("OnGUI");
            GUI.EndPass();
            Time.Advance();
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }

        public static bool RunUntil(Func<bool> done, float realSeconds = 10f)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done())
            {
                if (sw.Elapsed.TotalSeconds > realSeconds) return false;
                Frame();
                System.Threading.Thread.Sleep(2);
            }
            return true;
        }

        // Host-only: the app goes to the background (true) or comes back (false); calls OnApplicationPause.
        public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused, true); }

        static void StartNew()
        {
            MonoBehaviour[] list = World.pendingStart.ToArray();
            World.pendingStart.Clear();
            foreach (MonoBehaviour mb in list)
            {
                if (mb.m_Started || mb.m_Destroyed || !mb.m_Enabled || !mb.m_GameObject.activeInHierarchy) continue;
                mb.m_Started = true;
                IEnumerator e = World.Call(mb, "Start") as IEnumerator;
                if (e != null && !mb.m_Destroyed) mb.StartCoroutine(e);
            }
        }

        internal static void Broadcast(string method, object arg = null, bool anyState = false)
        {
            foreach (MonoBehaviour mb in World.behaviours.ToArray())
            {
                if (mb.m_Destroyed || !World.Has(mb, method)) continue;
                if (anyState ? !(mb.m_Awoken && mb.m_GameObject.activeInHierarchy) : !(mb.m_Started && mb.m_Enabled && mb.m_GameObject.activeInHierarchy)) continue;
                World.Call(mb, method, arg);
            }
        }

        static void DoDestroys()
        {
            if (destroys.Count == 0) return;
            List<KeyValuePair<Object, float>> due = destroys.FindAll(d => d.Value <= Time.time);
            destroys.RemoveAll(d => d.Value <= Time.time);
            foreach (KeyValuePair<Object, float> d in due) World.DestroyNow(d.Key);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal string m_Name;
        internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal int m_Wait, m_Frame;
        internal float m_Until;
        internal Coroutine m_WaitFor;
        internal object m_Poll;
        internal bool m_Done;
        internal Coroutine() { }
    }

    internal static class Coroutines
    {
        internal const int NextFrame = 0, Seconds = 1, EndOfFrame = 2, Fixed = 3, WaitCo = 4, Poll = 5;
        internal static List<Coroutine> all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour mb, IEnumerator e, string name)
        {
            if (e == null) { Debug.LogError("Coroutine " + name + " is null"); return null; }
            if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_Owner = mb, m_Name = name };
            c.m_Stack.Push(e);
            all.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, c.m_Owner); c.m_Done = true; return; }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) { c.m_Done = true; return; }
                    continue;
                }
                object y = top.Current;
                c.m_Frame = Time.frameCount;
                c.m_Wait = NextFrame;
                if (y == null || y == top) return;
                if (y is WaitForSeconds w) { c.m_Wait = Seconds; c.m_Until = Time.time + w.m_Seconds; return; }
                if (y is WaitForEndOfFrame) { c.m_Wait = EndOfFrame; return; }
                if (y is WaitForFixedUpdate) { c.m_Wait = Fixed; return; }
                if (y is Coroutine co) { if (co.m_Done) continue; c.m_Wait = WaitCo; c.m_WaitFor = co; return; }
                if (y is IEnumerator ie) { c.m_Stack.Push(ie); continue; }
                if (y is YieldInstruction && IsDone(y) != null) { c.m_Wait = Poll; c.m_Poll = y; return; }
                return;
            }
        }
        // AsyncOperation-like instructions are waited on through their isDone property.
        static bool? IsDone(object o)
        {
            PropertyInfo p = o.GetType().GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
            return p != null && p.PropertyType == typeof(bool) ? (bool?)(bool)p.GetValue(o) : null;
        }

        internal static void Run(int phase)
        {
            if (all.Count == 0) return;
            foreach (Coroutine c in all.ToArray())
            {
                if (c.m_Done) continue;
                if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy) { c.m_Done = true; continue; }
                bool ready = false, older = c.m_Frame < Time.frameCount;
                switch (c.m_Wait)
                {
                    case NextFrame: ready = phase == NextFrame && older; break;
                    case Seconds: ready = phase == NextFrame && older && Time.time >= c.m_Until; break;
                    case EndOfFrame: ready = phase == EndOfFrame; break;
                    case Fixed: ready = phase == Fixed && older; break;
                    case WaitCo: ready = phase == NextFrame && c.m_WaitFor.m_Done; break;
                    case Poll: ready = phase == NextFrame && IsDone(c.m_Poll) != false; break;
                }
                if (ready) Step(c);
            }
            all.RemoveAll(c => c.m_Done);
        }

        internal static void Stop(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in all) if (c.m_Owner == (object)mb && match(c)) c.m_Done = true;
            all.RemoveAll(c => c.m_Done);
        }
    }

    public static class Time
    {
        const float Step = 0.02f;
        static float scale = 1f;
        internal static bool inFixed;

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
        /// <summary>
        /// Unity measures deltaTime from real frame time, but here it is the fixed 0.02 times
        /// timeScale, so 0.01 at scale 0.5; inside FixedUpdate it returns fixedDeltaTime instead.
        /// </summary>
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : Step * scale; } }
        /// <summary>
        /// Always 0.02 here, where Unity reports the real duration of the last frame.
        /// </summary>
        public static float unscaledDeltaTime { get { return Step; } }
        /// <summary>
        /// Setting this changes only what deltaTime reports during FixedUpdate; unlike Unity, it
        /// does not change how often FixedUpdate runs, which stays once per frame.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = Step;

        /// <summary>
        /// Each frame adds the fixed step rather than measured real time as Unity does, so after 50
        /// frames at scale 1 time reads 1.0, and at scale 0 only unscaledTime moves.
        /// </summary>
        internal static void Advance() { time += Step * scale; unscaledTime += Step; frameCount++; }
        internal static void Reset()
        {
            time = 0; unscaledTime = 0; frameCount = 0; scale = 1f; fixedDeltaTime = Step;
        }
    }
}
