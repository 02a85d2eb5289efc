// Stand-in for Unity's AndroidJavaObject/AndroidJavaClass: calls reach small C# classes playing the phone's Java side.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public class JavaCall
        {
            public string ClassName;
            public string Method;
            public object[] Args;
            public override string ToString() { return ClassName + "." + Method + "(" + string.Join(", ", Args) + ")"; }
        }

        // Every call made through these objects, oldest first (host side, not Unity's API).
        public static readonly List<JavaCall> Calls = new List<JavaCall>();
        // The GameObjects the Java side answers with UnitySendMessage (host side, not Unity's API): the activity's
        // pay results (JavaInterface), and the WeChat plugin's results (QPWX, whose singleton object is named so).
        public static string MessageReceiver = "_GameObject_";
        public static string WeChatReceiver = "QPWX";

        static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>
        {
            { "com.unity3d.player.UnityPlayer", typeof(AndroidSide.UnityPlayer) },
            { "com.unity3d.player.UnityPlayerActivity", typeof(AndroidSide.UnityPlayerActivity) },
            { "com.moon.xzdd122.task.QP2UNITY", typeof(AndroidSide.QP2UNITY) },
        };

        protected string className;
        protected Type javaClass;
        protected object javaObject;

        protected AndroidJavaObject() { }

        internal AndroidJavaObject(object obj)
        {
            javaObject = obj;
            javaClass = obj.GetType();
            foreach (var kv in classes)
                if (kv.Value == javaClass) className = kv.Key;
        }

        protected void FindClass(string name)
        {
            className = name.Replace('/', '.');
            // Unity throws AndroidJavaException for a missing class, field or method. This stub
            // throws a plain Exception, so a catch of AndroidJavaException does not catch it.
            if (!classes.TryGetValue(className, out javaClass))
                throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        public T GetStatic<T>(string fieldName)
        {
            FieldInfo field = javaClass.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (field == null)
                throw new Exception("java.lang.NoSuchFieldError: " + className + "." + fieldName);
            return Convert<T>(field.GetValue(null));
        }

        public void Call(string methodName, params object[] args) { Invoke(javaObject, methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Convert<T>(Invoke(javaObject, methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { Invoke(null, methodName, args); }

        object Invoke(object target, string methodName, object[] args)
        {
            args = args ?? new object[0];
            lock (Calls)
                Calls.Add(new JavaCall { ClassName = className, Method = methodName, Args = args });
            BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            foreach (MethodInfo m in javaClass.GetMethods(flags))
                if (m.Name == methodName && m.GetParameters().Length == args.Length)
                    return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            throw new Exception("java.lang.NoSuchMethodError: " + className + "." + methodName);
        }

        static T Convert<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(value);
            return (T)value;
        }

        public void Dispose() { }

        public override string ToString()
        {
            return javaObject != null ? javaObject.ToString() : "class " + className;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            FindClass(className);
        }
    }
}
