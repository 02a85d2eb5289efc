/*
 * Checks that C# failures reached from Lua become Lua errors. pcall and coroutine.resume return
 * them as values, a wrong argument is reported by its position, and an error escaping CallLua
 * reaches the C# caller without stopping later calls.
 */
using System;
using NLua.Exceptions;
using UnityEngine;
using Xunit;

// A C# exception or a wrong argument met by Lua is a Lua error, as in ToLua, and the game goes on.
public class LuaErrorTests
{
    [Fact]
    public void AThrowingCallIsALuaErrorAndLaterCallsRun()
    {
        Host.NewScene();
        Host.StartLua();
        UnityToLua.luaMgr.DoString(@"
            local ok, e = pcall(UnityToLua.LoadResouce, 'nobundle/y')
            UnityToLua.Log('pcall gave ' .. tostring(ok) .. ' ' .. e)
            UnityToLua.WriteBytes(UnityToLua.GetWritePath() .. '/a.bin', UnityToLua.GetMD5String('a'))
            UnityToLua.Log('arg ' .. select(2, pcall(UnityToLua.WriteBytes, 'a.bin', {})))
            local co = coroutine.create(function(a) return UnityToLua.LoadResouce(a) end)
            UnityToLua.Log('co ' .. select(2, coroutine.resume(co, 'nobundle/x')))
            function Broken() UnityToLua.LoadResouce('nobundle/z') end
            UnityToLua.Log('after ' .. debug.traceback())");
        // The pcall result carries the C# exception type and message as the error string.
        Assert.True(Host.Logged("pcall gave false System.Collections.Generic.KeyNotFoundException: The given key 'nobundle'"));
        Assert.True(Host.Logged("arg NLua.Exceptions.LuaException: Argument number 2 is invalid"));
        Assert.True(Host.Logged("co [string \"LuaState.cs\"]:7: System.Collections.Generic.KeyNotFoundException"));
        Assert.True(Host.Logged("after stack traceback"));
        // An error raised in a function that CallLua runs reaches C# as LuaScriptException; after
        // one more frame, CallLua still runs and logs.
        Assert.Throws<LuaScriptException>(() => UnityToLua.CallLua("Broken"));
        EngineHost.Frame();
        UnityToLua.CallLua("Later");
        Assert.True(Host.Logged("Lua call: Later()"));
    }
}
