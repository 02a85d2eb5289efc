// Stand-in for ToLua's LuaLooper: each frame calls the Lua globals Update, LateUpdate and FixedUpdate.
using UnityEngine;

namespace LuaInterface
{
    public class LuaLooper : MonoBehaviour
    {
        public LuaState luaState = null;

        void Update()
        {
            CallLua("Update", Time.deltaTime);
        }

        void LateUpdate()
        {
            CallLua("LateUpdate");
        }

        void FixedUpdate()
        {
            CallLua("FixedUpdate", Time.deltaTime);
        }

        void CallLua(string name, params object[] args)
        {
            if (luaState == null)
            {
                return;
            }
            LuaFunction func = luaState.GetFunction(name, false);
            if (func != null)
            {
                func.Call(args);
            }
        }
    }
}
