/*
 * Holds Lua binding callbacks for BuYuLuaProtol. Register builds empty method, field and metafield
 * tables, and each callback returns the number of values it reports to Lua: 1 for GetClassType and
 * the getters, 0 for the setters and the constructor.
 */
using System;
using BYProtol;
using LuaInterface;

public class LuaProtolWrap
{
    private static Type classType = typeof(BuYuLuaProtol);


    public static void Register(IntPtr L)
    {
        LuaMethod[] regs = new LuaMethod[]
        {

        };

        LuaField[] fields = new LuaField[]
        {

        };

        LuaField[] metafields = new LuaField[]
        {

        };
    }

    /// <summary>
    /// The attribute marks the method as a LuaCSFunction that the native Lua runtime can call back
    /// into on ahead-of-time builds.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    private static int _CreateTestProtol(IntPtr L)
    {
        return 0;
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int GetClassType(IntPtr L)
    {
        return 1;
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_data(IntPtr L)
    {
        return 1;
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_data(IntPtr L)
    {
        return 0;
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int get_data2(IntPtr L)
    {
        return 1;
    }

    [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
    static int set_data2(IntPtr L)
    {
        return 0;
    }
}
