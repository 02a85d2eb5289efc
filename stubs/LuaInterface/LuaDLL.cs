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

    // Bytes passed between C# and Lua.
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
    }

    public class LuaField
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}
