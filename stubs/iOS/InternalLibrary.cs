// Stand-in for the iOS player's linking: maps DllImport("__Internal") in Assembly-CSharp to libInternal.so beside UnityEngine.dll and gives it UnitySendMessage.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    static class InternalLibrary
    {
        static bool registered;

#pragma warning disable CA2255
        [ModuleInitializer]
        internal static void Init()
        {
            AppDomain.CurrentDomain.AssemblyLoad += (sender, e) => Register(e.LoadedAssembly);
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                Register(assembly);
        }

        static void Register(Assembly assembly)
        {
            lock (typeof(InternalLibrary))
            {
                if (registered || assembly.GetName().Name != "Assembly-CSharp")
                    return;
                registered = true;
            }
            NativeLibrary.SetDllImportResolver(assembly, Resolve);
        }

        static IntPtr Resolve(string libraryName, Assembly assembly, DllImportSearchPath? searchPath)
        {
            if (libraryName != "__Internal")
                return IntPtr.Zero;
            string dir = Path.GetDirectoryName(typeof(InternalLibrary).Assembly.Location);
            IntPtr lib = NativeLibrary.Load(Path.Combine(dir, "libInternal.so"));
            unsafe
            {
                var set = (delegate* unmanaged<delegate* unmanaged<IntPtr, IntPtr, IntPtr, void>, void>)NativeLibrary.GetExport(lib, "InternalSetSendMessage");
                set(&UnitySendMessage);
            }
            return lib;
        }

        // The player's UnitySendMessage: the native answer reaches the scripts on the main thread during a frame.
        [UnmanagedCallersOnly]
        static void UnitySendMessage(IntPtr objectName, IntPtr method, IntPtr text)
        {
            string o = Marshal.PtrToStringUTF8(objectName), m = Marshal.PtrToStringUTF8(method), t = Marshal.PtrToStringUTF8(text);
            EngineHost.Post(() =>
            {
                GameObject go = GameObject.Find(o);
                if (go != null)
                    go.SendMessage(m, t);
            });
        }
    }
}
