// Stand-in for the iOS player's linking: maps DllImport("__Internal") in Assembly-CSharp to libInternal.so beside UnityEngine.dll.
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
            return NativeLibrary.Load(Path.Combine(dir, "libInternal.so"));
        }
    }
}
