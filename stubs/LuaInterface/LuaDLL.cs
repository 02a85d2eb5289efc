// Stand-in for ToLua's native bindings: the library openers (no native pb, lpeg, cjson, bit or socket here: they add nothing) and the binding types.
using System;

namespace LuaInterface
{
    public delegate int LuaCSFunction(IntPtr luaState);

    public static class LuaDLL
    {
        public static int luaopen_pb(IntPtr L) { return 0; }
        public static int luaopen_lpeg(IntPtr L) { return 0; }
        public static int luaopen_cjson(IntPtr L) { return 0; }
        public static int luaopen_cjson_safe(IntPtr L) { return 0; }
        public static int luaopen_bit(IntPtr L) { return 0; }
        public static int luaopen_socket_core(IntPtr L) { return 0; }
    }

    // Bytes passed between C# and Lua; Lua builds one with LuaByteBuffer(str).
    public struct LuaByteBuffer
    {
        public byte[] buffer;

        public LuaByteBuffer(byte[] buf)
        {
            buffer = buf;
        }
    }

    public class LuaMethod
    {
        public string name;
        public LuaCSFunction func;

        public LuaMethod(string name, LuaCSFunction func)
        {
            this.name = name;
            this.func = func;
        }
    }

    public class LuaField
    {
        public string name;
        public LuaCSFunction getter;
        public LuaCSFunction setter;

        public LuaField(string name, LuaCSFunction getter, LuaCSFunction setter)
        {
            this.name = name;
            this.getter = getter;
            this.setter = setter;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}
