using System;
using UnityEngine;
using LuaInterface;

//ToLua生成的绑定：Lua中用到的C#类，以类名作为Lua全局变量
public static class LuaBinder
{
    static Type[] types = new Type[]
    {
        typeof(UnityToLua), typeof(PackageManager), typeof(BuYuLuaProtol), typeof(TestProtol),
        typeof(SocketSend), typeof(LogSystem), typeof(SoundControl), typeof(Vector3), typeof(KeyCode),
        typeof(PurchaseManager), typeof(XcodeSDK), typeof(QPWX), typeof(WeiXinUtl), typeof(Waiting),
    };

    public static void Bind(LuaState L)
    {
        foreach (Type t in types)
        {
            // The Lua global is the type's short Name, so two listed types with the same Name
            // would overwrite each other.
            L[t.Name] = t;
        }
    }
}
