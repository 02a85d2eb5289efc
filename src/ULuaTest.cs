/*
 * Runs an embedded Lua script at Start that imports Unity types, instantiates a loaded prefab and
 * defines luaSum and luaString. OnGUI then offers two text fields and a button that calls one of
 * those functions with the fields' texts.
 */
using UnityEngine;
using LuaInterface;

public class ULuaTest : MonoBehaviour 
{
    LuaState LS;
    public string str = string.Empty;
    /// <summary>
    /// Lua globals defined here stay in LS, so GetFunction in OnGUI can find luaSum and luaString
    /// later.
    /// </summary>
    string script = @"
            luanet.load_assembly('UnityEngine')
			luanet.load_assembly('Assembly-CSharp')
			
			Demo = luanet.import_type('LuaCallBack')
			Camera = luanet.import_type('UnityEngine.Camera')
			Vector3 = luanet.import_type('UnityEngine.Vector3');
			Resources = luanet.import_type('UnityEngine.Resources')
            GameObject = luanet.import_type('UnityEngine.GameObject')

			local gg=GameObject(Resources.Load('BY/Panel_Loading'));
			print('和第四个附件');
			--local texture = go:AddComponent('Image');
			--texture.mainTexture = Resources.Load('ipad');
			--texture:MakePixelPerfect();
			function luaSum(a, b) print(a + b) end
			function luaString(a, b) print(a .. b) end
        ";

    string str1 = "1";  //底面数字
    string str2 = "1";  //高空数字
    void Start()
    {
        LS = new LuaState();
        LS.DoString(script, "LuaState.DoString");
    }

    void Update()
    {
    }
    void OnGUI()
    {
        str1 = GUI.TextField(new Rect(10, 10, 50, 20), str1);
        str2 = GUI.TextField(new Rect(60, 10, 50, 20), str2);
        if (GUI.Button(new Rect(10, 40, 100, 20), "计算"))
        {
            int i = 0;
            LuaInterface.LuaFunction func;
            // When both texts parse as integers, luaSum prints their sum, since Lua turns numeric
            // strings into numbers for "+"; otherwise luaString prints them joined, e.g. "1" and
            // "x" print "1x".
            if (int.TryParse(str1, out i) && int.TryParse(str2, out i))
            {
                func = LS.GetFunction("luaSum");

            }
            else
            {
                func = LS.GetFunction("luaString");

            }
            func.Call(str1, str2);

        }
    }
}
