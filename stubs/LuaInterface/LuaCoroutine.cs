// Stand-in for ToLua's LuaCoroutine: Lua coroutines wait on Unity's yield instructions.
using System.Collections;
using UnityEngine;

namespace LuaInterface
{
    public class LuaCoroutine
    {
        // Inside a Lua coroutine, WaitForSeconds(t), WaitForFixedUpdate(), WaitForEndOfFrame() and
        // Yield(obj) suspend it until the MonoBehaviour's coroutine has waited, then resume it.
        const string Script = @"
            local cs = __coroutine
            __coroutine = nil
            local function resumer()
                local co = coroutine.running()
                return function()
                    local ok, err = coroutine.resume(co)
                    if not ok then error(err) end
                end
            end
            function WaitForSeconds(t) cs:Seconds(t, resumer()) return coroutine.yield() end
            function WaitForFixedUpdate() cs:FixedUpdate(resumer()) return coroutine.yield() end
            function WaitForEndOfFrame() cs:EndOfFrame(resumer()) return coroutine.yield() end
            function Yield(o) cs:Yield(o, resumer()) return coroutine.yield() end";

        MonoBehaviour behaviour;

        public static void Register(LuaState state, MonoBehaviour behaviour)
        {
            LuaCoroutine coroutine = new LuaCoroutine();
            coroutine.behaviour = behaviour;
            state["__coroutine"] = coroutine;
            state.DoString(Script, "LuaCoroutine");
        }

        public void Seconds(float seconds, NLua.LuaFunction resume)
        {
            Yield(new WaitForSeconds(seconds), resume);
        }

        public void FixedUpdate(NLua.LuaFunction resume)
        {
            Yield(new WaitForFixedUpdate(), resume);
        }

        public void EndOfFrame(NLua.LuaFunction resume)
        {
            Yield(new WaitForEndOfFrame(), resume);
        }

        public void Yield(object instruction, NLua.LuaFunction resume)
        {
            behaviour.StartCoroutine(Resume(instruction, resume));
        }

        IEnumerator Resume(object instruction, NLua.LuaFunction resume)
        {
            yield return instruction;
            resume.Call();
        }
    }
}
