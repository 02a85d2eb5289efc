// Stand-in for Unity's scene internals: object registry, lifecycle calls, Instantiate, Destroy, Find and SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class World
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        // ---- reflection: Unity finds message methods by name, public or not, on the class and its bases
        internal static MethodInfo FindMethod(Type t, string name, bool withArg)
        {
            MethodInfo best = null;
            for (Type k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(object); k = k.BaseType)
                foreach (MethodInfo m in k.GetMethods(All))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == (withArg ? 1 : 0)) return m;
                    if (n <= 1 && best == null) best = m;
                }
            return best;
        }
        static MethodInfo Lifecycle(Type t, string name)
        {
            lock (methods)
            {
                Dictionary<string, MethodInfo> d;
                if (!methods.TryGetValue(t, out d)) methods[t] = d = new Dictionary<string, MethodInfo>();
                MethodInfo m;
                if (!d.TryGetValue(name, out m)) d[name] = m = FindMethod(t, name, name == "OnApplicationPause");
                return m;
            }
        }
        internal static bool Has(MonoBehaviour mb, string name) { return Lifecycle(mb.GetType(), name) != null; }
        internal static object Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = Lifecycle(mb.GetType(), name);
            return m == null ? null : Invoke(mb, m, arg, true);
        }
        internal static object Invoke(object target, MethodInfo m, object arg, bool hasArg)
        {
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1) args = new object[] { hasArg && arg != null ? arg : (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); }
            catch (Exception e) { Debug.LogException(e, target as Object); }
            return null;
        }

        // ---- lifecycle
        internal static void Awake(MonoBehaviour mb)
        {
            if (mb.m_Awoken) return;
            mb.m_Awoken = true;
            Call(mb, "Awake");
            if (!mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject.activeInHierarchy) Enable(mb);
        }
        internal static void Enable(MonoBehaviour mb)
        {
            Call(mb, "OnEnable");
            if (!mb.m_Started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
        }
        internal static void ActiveChanged(GameObject go, bool now)
        {
            List<GameObject> tree = new List<GameObject>();
            Subtree(go, tree, true);
            foreach (GameObject g in tree)
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.m_Destroyed || g.activeInHierarchy != now) continue;
                    if (now) { if (!mb.m_Awoken) Awake(mb); else if (mb.m_Enabled) Enable(mb); }
                    else
                    {
                        if (mb.m_Awoken && mb.m_Enabled) Call(mb, "OnDisable");
                        Coroutines.Stop(mb, r => true);
                    }
                }
        }
        static void Subtree(GameObject go, List<GameObject> r, bool activeOnly)
        {
            r.Add(go);
            foreach (Transform t in go.m_Transform.m_Children.ToArray())
                if (!activeOnly || t.m_GameObject.m_Active) Subtree(t.m_GameObject, r, activeOnly);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go == null || go.m_Destroyed) return null;
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.m_Transform is RectTransform)) return ToRect(go);
                return go.m_Transform;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && go.GetComponent(rc.m_Type0) == null) AddComponent(go, rc.m_Type0);
            Component c = Create(type);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            Attached(c);
            return c;
        }
        static Component Create(Type type)
        {
            try { return (Component)Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return (Component)RuntimeHelpers.GetUninitializedObject(type); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return (Component)RuntimeHelpers.GetUninitializedObject(type); }
        }
        static void Attached(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            behaviours.Add(mb);
            if (c.m_GameObject.activeInHierarchy) Awake(mb);
        }
        static RectTransform ToRect(GameObject go)
        {
            Transform old = go.m_Transform;
            RectTransform r = new RectTransform();
            r.m_GameObject = go;
            r.m_LocalRotation = old.m_LocalRotation; r.m_LocalScale = old.m_LocalScale; r.m_Parent = old.m_Parent;
            r.m_Children = old.m_Children;
            foreach (Transform ch in r.m_Children) ch.m_Parent = r;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = r;
            r.LocalPos = old.m_LocalPosition;
            go.m_Components[go.m_Components.IndexOf(old)] = r;
            go.m_Transform = r;
            old.m_Destroyed = true;
            return r;
        }

        // ---- destroy
        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                if (go.activeInHierarchy)
                    foreach (GameObject g in Tree(go, true))
                        foreach (Component c in g.m_Components.ToArray())
                            if (c is MonoBehaviour mb && mb.m_Awoken && mb.m_Enabled && !mb.m_Destroyed) Call(mb, "OnDisable");
                foreach (GameObject g in Tree(go, false))
                {
                    foreach (Component c in g.m_Components.ToArray()) DestroyComponent(c);
                    g.m_Destroyed = true;
                    objects.Remove(g);
                }
                Transform t = go.m_Transform;
                if (t.m_Parent != null) { t.m_Parent.m_Children.Remove(t); t.m_Parent = null; }
            }
            else if (comp != null)
            {
                if (comp is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
                if (comp is MonoBehaviour mb && mb.m_Awoken && mb.m_Enabled && mb.m_GameObject.activeInHierarchy) Call(mb, "OnDisable");
                DestroyComponent(comp);
                comp.m_GameObject.m_Components.Remove(comp);
            }
            else obj.m_Destroyed = true;
        }
        static List<GameObject> Tree(GameObject go, bool activeOnly) { List<GameObject> r = new List<GameObject>(); Subtree(go, r, activeOnly); return r; }
        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.m_Awoken) Call(mb, "OnDestroy");
                Coroutines.Stop(mb, r => true);
                behaviours.Remove(mb);
                pendingStart.Remove(mb);
            }
            c.m_Destroyed = true;
        }

        // ---- find and messages
        internal static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            bool rootOnly = path.StartsWith("/");
            string p = path.TrimStart('/');
            int slash = p.IndexOf('/');
            string first = slash < 0 ? p : p.Substring(0, slash), rest = slash < 0 ? null : p.Substring(slash + 1);
            foreach (GameObject go in objects.ToArray())
            {
                if (go.m_Name != first || !go.activeInHierarchy || (rootOnly && go.m_Transform.m_Parent != null)) continue;
                if (rest == null) return go;
                Transform t = go.m_Transform.Find(rest);
                if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
            }
            return null;
        }
        internal static void Send(GameObject go, string name, object value, bool hasArg)
        {
            if (go == null || go.m_Destroyed) return;
            List<GameObject> targets = new List<GameObject>();
            targets.Add(go);
            bool received = false;
            foreach (GameObject g in targets)
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.m_Destroyed) continue;
                    MethodInfo m = FindMethod(mb.GetType(), name, hasArg);
                    if (m == null) continue;
                    received = true;
                    Invoke(mb, m, value, hasArg);
                }
            }
            if (!received)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // ---- instantiate: clone the hierarchy and the components' fields; references inside the copy point to the copy
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if ((object)original == null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
            if (src == null)
            {
                // A non-scene object is copied shallowly here, so an array or list field is shared
                // between the original and the clone, unlike Unity's Instantiate, which rebuilds
                // the serialized fields so the clone gets its own list.
                Object copy = original.CloneObject();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(src, map);
            root.m_Name = src.m_Name + "(Clone)";
            foreach (KeyValuePair<object, object> kv in map)
                if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
            Transform rt = root.m_Transform;
            if (pos.HasValue)
            {
                if (parent != null) { rt.m_Parent = parent; parent.m_Children.Add(rt); }
                rt.position = pos.Value; rt.rotation = rot.Value;
            }
            else if (parent != null)
            {
                if (worldStays)
                {
                    rt.localPosition = src.m_Transform.position; rt.localRotation = src.m_Transform.rotation; rt.localScale = src.m_Transform.lossyScale;
                    rt.SetParent(parent, true);
                }
                else { rt.m_Parent = parent; parent.m_Children.Add(rt); }
            }
            foreach (GameObject g in Tree(root, false))
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (root.activeInHierarchy)
                foreach (GameObject g in Tree(root, true))
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb && !mb.m_Destroyed && g.activeInHierarchy) Awake(mb);
            return original is Component oc ? (Object)map[oc] : root;
        }
        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(src.m_Name, src.m_Transform is RectTransform);
            map[src] = g;
            g.m_Active = src.m_Active; g.layer = src.layer;
            Transform st = src.m_Transform, dt = g.m_Transform;
            map[st] = dt;
            if (st is RectTransform sr) ((RectTransform)dt).CopyRect(sr);
            dt.m_LocalPosition = st.m_LocalPosition; dt.m_LocalRotation = st.m_LocalRotation; dt.m_LocalScale = st.m_LocalScale;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component n = Create(c.GetType());
                n.m_GameObject = g;
                g.m_Components.Add(n);
                map[c] = n;
            }
            foreach (Transform ch in st.m_Children)
            {
                GameObject cg = CloneTree(ch.m_GameObject, map);
                cg.m_Transform.m_Parent = dt;
                dt.m_Children.Add(cg.m_Transform);
            }
            return g;
        }
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).m_Enabled = fb.m_Enabled;
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(All))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    object v = f.GetValue(from);
                    // A private field without SerializeField is still copied when it holds a value
                    // type, string, engine object, array, List, UnityEvent or Serializable class,
                    // because Copyable only looks at the serialized flag for other references,
                    // unlike Unity's Instantiate, which copies serialized fields only and leaves
                    // other private fields at what the new component's constructor gave.
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && Copyable(v, serialized))
                        f.SetValue(to, CloneValue(v, map, 0));
                }
        }
        // Unity copies what it serializes: values, strings, engine objects, arrays/lists and [Serializable] classes.
        // Other references (dictionaries, delegates, plain objects) keep what the new component's constructor gave.
        static bool Copyable(object v, bool serialized)
        {
            if (v == null || v is string || v is Object || v.GetType().IsValueType || v is Array) return true;
            Type t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return true;
            if (v is Delegate) return false;
            if (IsUnityEvent(t)) return true;
            return Ser(t) && !(t.Namespace ?? "").StartsWith("System") || serialized && !(v is IEnumerable);
        }
        static bool Ser(Type t) { return t.IsDefined(typeof(SerializableAttribute), false); }
        static bool IsUnityEvent(Type t)
        {
            for (Type k = t; k != null; k = k.BaseType) if (k.Name == "UnityEventBase") return true;
            return false;
        }
        static object CloneValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) { object m; return map.TryGetValue(o, out m) ? m : v; }
            if (depth > 8 || v is Delegate) return v;
            Type t = v.GetType();
            if (v is Array a)
            {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList r = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) r.Add(CloneValue(e, map, depth + 1));
                return r;
            }
            if (IsUnityEvent(t))
            {
                // listeners added by code are not part of the copy, as in Unity
                try { return Activator.CreateInstance(t, true); } catch (Exception) { return v; }
            }
            if (t.IsValueType || !Ser(t) || t.Namespace != null && t.Namespace.StartsWith("System")) return v;
            object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
            for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
                foreach (FieldInfo f in k.GetFields(All))
                    if (!f.IsLiteral) f.SetValue(copy, CloneValue(f.GetValue(v), map, depth + 1));
            return copy;
        }
    }
}
