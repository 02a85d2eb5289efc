// Stand-in for ToLua's LuaState and LuaFunction: one Lua 5.4 state run by NLua.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using NLua.Exceptions;
using UnityEngine;

namespace LuaInterface
{
    public enum LuaGCOptions
    {
        LUA_GCCOLLECT = 2,
    }

    public unsafe class LuaState
    {
        public NLua.Lua lua;
        NLua.LuaFunction setType;
        static readonly Dictionary<IntPtr, NLua.Lua> states = new Dictionary<IntPtr, NLua.Lua>();

        // As in ToLua, a C# exception met by Lua is a Lua error: KeraLua reaches Lua through LuaGuard.c, which
        // calls each C# function through Call and raises the error once C# has returned.
        static LuaState()
        {
            Assembly keraLua = typeof(KeraLua.Lua).Assembly;
            NativeLibrary.Load("lua54", keraLua, null);
            IntPtr guard = NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, "libLuaGuard.so"));
            var init = (delegate* unmanaged<delegate* unmanaged<IntPtr, IntPtr, int*, int>, void>)NativeLibrary.GetExport(guard, "luaguard_init");
            init(&Call);
            NativeLibrary.SetDllImportResolver(keraLua, (name, assembly, path) => name == "lua54" ? guard : IntPtr.Zero);
        }

        // Runs the C# function; its exception, an error NLua raised (*raised) or one NLua left on the main thread
        // (when Lua called from a coroutine) becomes a message on top of the stack, and -1 tells LuaGuard to raise it.
        [UnmanagedCallersOnly]
        static int Call(IntPtr L, IntPtr function, int* raised)
        {
            KeraLua.Lua state = KeraLua.Lua.FromIntPtr(L);
            KeraLua.Lua main = state.MainThread;
            int top = main.GetTop();
            object error;
            try
            {
                int n = Marshal.GetDelegateForFunctionPointer<KeraLua.LuaFunction>(function)(L);
                if (*raised == 0 && (main.Handle == L || main.GetTop() == top))
                {
                    return n;
                }
                if (*raised != 0)
                {
                    state.XMove(main, 1);
                }
                error = states[main.Handle].Pop();
                main.SetTop(top);
            }
            catch (Exception e)
            {
                error = e;
            }
            LuaScriptException luaError = error as LuaScriptException;
            Exception exception = luaError == null ? error as Exception : luaError.IsNetException ? luaError.InnerException : null;
            state.Where(1);
            string where = luaError != null ? luaError.Source : state.ToString(-1);
            string message = exception != null ? exception.GetType().FullName + ": " + exception.Message
                : luaError != null ? luaError.Message : Convert.ToString(error);
            state.PushString(where + message);
            return -1;
        }

        // Lua's print goes to Unity's log; require also finds modules through LuaFileUtils; a
        // System.Type stored as a global becomes the class itself (luanet.import_type).
        const string Prelude = @"
            local log = __print
            __print = nil
            function print(...)
                local t = table.pack(...)
                for i = 1, t.n do t[i] = tostring(t[i]) end
                log(table.concat(t, '\t', 1, t.n))
            end
            local read = __readlua
            __readlua = nil
            table.insert(package.searchers, 2, function(name)
                local text, path = read(name)
                if text == nil then return ""\n\tno file '"" .. path .. ""' in LuaFileUtils"" end
                return assert(load(text, '@' .. path)), path
            end)
            return function(key, assembly, name)
                luanet.load_assembly(assembly)
                _G[key] = luanet.import_type(name)
            end";

        public LuaState()
        {
            lua = new NLua.Lua();
            lua.State.Encoding = Encoding.UTF8;
            states[lua.State.Handle] = lua;
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
            lua.RegisterFunction("__print", typeof(LuaState).GetMethod("Print", flags));
            lua.RegisterFunction("__readlua", typeof(LuaState).GetMethod("ReadModule", flags));
            setType = (NLua.LuaFunction)lua.DoString(Prelude, "LuaState")[0];
        }

        static void Print(string text)
        {
            Debug.Log(text);
        }

        // A module name "a.b" is the file "a/b.lua"; a name ending in .lua is a file path already.
        static string ReadModule(string name, out string path)
        {
            path = name.EndsWith(".lua", StringComparison.OrdinalIgnoreCase) ? name : name.Replace('.', '/') + ".lua";
            byte[] bytes = LuaFileUtils.Instance.ReadFile(path);
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        public void Start()
        {
            // NLua's state is ready once built: the libraries and bindings are already in place.
        }

        public void OpenLibs(LuaCSFunction open)
        {
            int top = lua.State.GetTop();
            open(lua.State.Handle);
            lua.State.SetTop(top);
        }

        public void LuaSetTop(int newTop)
        {
            lua.State.SetTop(newTop);
        }

        public int LuaGC(LuaGCOptions what, int data = 0)
        {
            return lua.State.GarbageCollector((KeraLua.LuaGC)what, data);
        }

        public void DoFile(string fileName)
        {
            byte[] bytes = LuaFileUtils.Instance.ReadFile(fileName);
            if (bytes == null)
            {
                throw new Exception(string.Format("cannot open {0}", fileName));
            }
            lua.DoString(bytes, "@" + fileName);
        }

        public void DoString(string chunk, string chunkName = "LuaState.cs")
        {
            lua.DoString(chunk, chunkName);
        }

        public LuaFunction GetFunction(string name, bool beLogMiss = true)
        {
            NLua.LuaFunction func = lua[name] as NLua.LuaFunction;
            if (func == null)
            {
                if (beLogMiss)
                {
                    Debug.LogWarning(string.Format("Lua function {0} not exists", name));
                }
                return null;
            }
            return new LuaFunction(func);
        }

        public object this[string name]
        {
            get
            {
                return lua[name];
            }
            set
            {
                Type type = value as Type;
                if (type != null)
                {
                    setType.Call(name, type.Assembly.GetName().Name, type.FullName);
                }
                else
                {
                    lua[name] = value;
                }
            }
        }
    }

    public class LuaFunction
    {
        public NLua.LuaFunction func;

        public LuaFunction(NLua.LuaFunction func)
        {
            this.func = func;
        }

        // All the values the function returns; numbers come back as long or double.
        public object[] Call(params object[] args)
        {
            return func.Call(args) ?? new object[0];
        }
    }
}
