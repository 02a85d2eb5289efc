/*
 * Calls UnityToLua the way the game's Lua does and checks both directions: the results left in Lua
 * globals, read back through V, and the lines UnityToLua logs when it calls into Lua. Bundle
 * registers a zip under a key in AssetsBundleControl.AssetsDic so resource paths can find it, and
 * Path3 builds the parent chains that resource and pool calls look up by path. Each test starts a
 * new scene and Lua before running any script.
 */
using System;
using System.IO;
using System.Text;
using LuaInterface;
using UnityEngine;
using Xunit;

// What the game's Lua calls on UnityToLua and what UnityToLua calls back.
public class LuaApiTests
{
    /// <summary>
    /// Each chunk opens with a local U bound to UnityToLua so the script can write U.Name. Locals
    /// end with the chunk, so the tests keep their results in globals.
    /// </summary>
    static void Lua(string code) { UnityToLua.luaMgr.DoString("local U = UnityToLua " + code); }

    // A bundle as the game loads it: a zip in a temp folder, one entry an asset.
    static AssetBundle Bundle(string key, params object[] entries)
    {
        string zip = Path.Combine(Directory.CreateTempSubdirectory("ab").FullName, key + ".u3d");
        File.WriteAllBytes(zip, Host.Zip(entries));
        // The key becomes the first part of a resource path such as 'ui/Panel', and the entry
        // names are the assets inside that bundle.
        return AssetsBundleControl.AssetsDic[key] = AssetBundle.LoadFromFile(zip);
    }

    static object V(string name) { return UnityToLua.luaMgr[name]; }

    static void Logged(params string[] lines) { foreach (string s in lines) Assert.True(Host.Logged(s), s); }

    static Transform Path3(string path)
    {
        Transform t = null;
        // Each name becomes a child of the one before: "Res/Root" gives a Res object with a child
        // Root, and Root is returned.
        foreach (string n in path.Split('/')) { GameObject g = new GameObject(n); g.transform.SetParent(t); t = g.transform; }
        return t;
    }

    [Fact]
    public void EachCallLuaFormKeysPauseAndEscapeReachLuaEachFrame()
    {
        Host.NewScene();
        Host.StartLua();
        Lua(@"function Update(dt) frames = (frames or 0) + 1 end
              U.Log('bound ' .. tostring(PackageManager and BuYuLuaProtol and TestProtol and LogSystem and SoundControl and Vector3 and 1))
              U.Addmykey(KeyCode.F1)");
        UnityToLua.CallLua("F");
        UnityToLua.CallLua("F", "a");
        // The cast to object selects the params overload. The logged lines show that every
        // overload, from no arguments up to seven, formats its arguments the same way.
        UnityToLua.CallLua("F", (object)"a", 2);
        UnityToLua.CallLua("F", "a", "b", "c");
        UnityToLua.CallLua("F", "1", "2", "3", "4", "5", "6", "7");
        UnityToLua.CallLua("F", new object[] { "x", 5 });
        // Each key is down for one frame and up for the next, four frames in all, which is why the
        // Lua Update count comes to 4.
        foreach (KeyCode k in new[] { KeyCode.F1, KeyCode.Escape })
            foreach (bool down in new[] { true, false }) { Input.SetKey(k, down); EngineHost.Frame(); }
        EngineHost.Pause(true);
        EngineHost.Pause(false);
        Logged("bound 1", "call: F()", "F(a)", "F(a, 2)", "F(a, b, c)", "F(1, 2, 3, 4, 5, 6, 7)", "F(x, 5)",
            "GetKeyDown(F1", "GetKeyUp(F1", "OnMenuBack()", "OnPauseGame()", "OnReturnGame()");
        Assert.Equal(4, Convert.ToInt32(V("frames")));
    }

    [Fact]
    public void OnADeviceTheEntryScriptComesFromTheSearchBundle()
    {
        Host.NewScene(RuntimePlatform.Android);
        string entry = File.ReadAllText(Path.Combine(Host.Root, "Assets/Lua/BY/UnityToLua.Lua")) + "\nUnityToLua.Log('from bundle')";
        // On Android the entry script is read from the bundle under a lower-case .lua.bytes name;
        // the appended Log line proves this copy ran and not the Assets file.
        LuaFileUtils.Instance.AddSearchBundle(Bundle("luascripts", "BY/UnityToLua.lua.bytes", Encoding.UTF8.GetBytes(entry)));
        Host.StartLua();
        Assert.True(Host.Logged("from bundle"));
    }

    [Fact]
    public void TicksOnceRepeatingAndUnregisteredWhileWaiting()
    {
        Host.NewScene();
        Host.StartLua();
        Lua(@"n = {} function TickNotify(id, once) n[id] = (n[id] or 0) + 1 if id == 44 then error('tick') end end
              U.RegsiterTick(41, 0.1, true) U.RegsiterTick(42, 0.1, false) U.RegsiterTick(43, 0.1, false) U.RegsiterTick(44, 0.1, false)");
        // Three frames are too few for a 0.1 s tick, so 43 is removed before it ever fires.
        EngineHost.RunFrames(3);
        Assert.True(UnityToLua.UnRegsiterTick(43));
        EngineHost.RunFrames(60);
        Assert.True(UnityToLua.UnRegsiterTick(42) && UnityToLua.UnRegsiterTick(44));
        // The once tick removes itself after firing, so unregistering 41 finds nothing. Tick 44
        // stays registered and keeps firing even though its handler raises an error every time.
        Assert.False(UnityToLua.UnRegsiterTick(41));
        Lua("once, every, dropped, failing = n[41], n[42], n[43], n[44]");
        Assert.Equal(1, Convert.ToInt32(V("once")));
        Assert.InRange(Convert.ToInt32(V("failing")), 5, 12);
        Assert.InRange(Convert.ToInt32(V("every")), 5, 12);
        Assert.Null(V("dropped"));
    }

    [Fact]
    public void ResourcesFromBundleAndPoolWithTransformSetters()
    {
        Host.NewScene();
        // The PACKAGE chain is built before Lua starts, as in the pool test, ahead of any
        // AddToPackge call.
        Path3("UIS/Canvas/Panel/PACKAGE");
        Transform root = Path3("Res/Root");
        Host.StartLua();
        Bundle("ui", "Panel.prefab", new byte[0], "Cell.prefab", new byte[0], "icon.png", new Texture2D(2, 2).EncodeToPNG(), "font.ttf", new byte[] { 1 });
        // Vectors are passed as text, with or without parentheses. 'ui/Panel' names its bundle,
        // while 'Cell' has no bundle part and is found through the earlier AddToPackge.
        Lua(@"p = U.CreatResouce('ui/Panel', 'Res/Root', '(1, 2, 3)', '(2, 2, 2)', '(0, 0, 90)')
              U.AddToPackge('ui', 'Cell')
              c = U.CreatResouce('Cell', 'Res/Root', '0,0,0', '1,1,1', '(0, 0, 0)')
              tex = U.LoadResouce('ui/icon') sp = U.LoadResouceBySprite('ui/icon') f = U.LoadResouceByFont('ui/font')
              g = U.CreatGameObject(U.FindGameObject('Res/Root'), '(7, 8, 9)')
");
        ((GameObject)V("p")).AddComponent<Animator>();
        // The animator setters act on the Animator added from C# between the two chunks; the
        // trigger is read back through GetBool.
        Lua(@"U.SetLocalPosition(c.transform, '(1, 1, 0)') U.SetLocalScale(c.transform, '(3, 3, 3)')
              U.SetRectPosition(p.transform, '(5, 5, 5)') U.TransformLookAt(g.transform, '(7, 8, 10)')
              U.SetRotation(c.transform, p.transform)
              U.SetAnimInter(p.transform, 'i', 3) U.SetAnimBool(p.transform, 'b', true) U.SetAnimTrigger(p.transform, 't')
              U.DestroyGameObject(g)");
        GameObject p = (GameObject)V("p"), c = (GameObject)V("c"), g = (GameObject)V("g");
        Assert.True(p.activeSelf && p.transform.parent == root);
        Assert.True(p.GetComponent<RectTransform>().anchoredPosition3D == new Vector3(5, 5, 5) && p.transform.localScale == new Vector3(2, 2, 2));
        Assert.Equal(90f, p.transform.localEulerAngles.z, 3);
        Assert.True(c.activeSelf && c.transform.parent == root && c.GetComponent<PackageItem>() != null);
        Assert.True(c.transform.localPosition == new Vector3(1, 1, 0) && c.transform.localScale == new Vector3(3, 3, 3));
        Assert.Equal(p.transform.rotation, c.transform.rotation);
        // Looking from (7, 8, 9) towards (7, 8, 10) points along +z, so forward equals
        // Vector3.forward.
        Assert.True(g.transform.position == new Vector3(7, 8, 9) && g.transform.forward == Vector3.forward);
        Assert.True(V("tex") is Texture2D && V("sp") is Sprite && V("f") is Font);
        Animator a = p.GetComponent<Animator>();
        Assert.True(a.GetInteger("i") == 3 && a.GetBool("b") && a.GetBool("t"));
        EngineHost.Frame();
        // Destruction takes effect at the end of a frame, so g compares equal to null only after
        // one frame has run.
        Assert.True(g == null);

        // A destroyed parent is looked up again; with no parent at all the object stays at the root.
        UnityEngine.Object.Destroy(root.gameObject);
        EngineHost.Frame();
        root = Path3("Res/Root");
        // The rebuilt Res/Root is a new object, and q is parented to it; No/Root doesn't exist, so
        // m has no parent.
        Lua("q = U.CreatResouce('ui/Panel', 'Res/Root', '0,0,0', '1,1,1', '0,0,0') m = U.CreatResouce('ui/Panel', 'No/Root', '0,0,0', '1,1,1', '0,0,0')");
        Assert.True(((GameObject)V("q")).transform.parent == root && ((GameObject)V("m")).transform.parent == null);
    }

    [Fact]
    public void SmallServicesFromLua()
    {
        Host.NewScene();
        Host.StartLua();
        string dir = Application.persistentDataPath;
        UnityToLua.luaMgr["dir"] = dir;
        Lua(@"m = U.GetMD5String('abc') m2 = U.GetMD5('ABC') gb = SocketSend.Md5Encrypt_Gb2312('中文')
              U.SetUserInfo('user', 'ann') u = U.GetUserInfo('user')
              U.WriteBytes(dir .. '/w/b.bin', U.GetUserInfo('user'))
              U.SaveFileByXXTea(dir .. '/x/s.lua', 'return 1') x = U.LoadFileByXXTea(dir .. '/x/s.lua')
              U.SetLogSavePath(dir .. '/log/game.log') LogSystem.Log('to file') LogSystem.Flush()
              conn = U.GetConnected() net = U.IsNetAvailable()
              wp = U.GetWritePath() pf = U.GetPlatform() U.UnloadAssets()");
        // The first value is the well-known MD5 of "abc" in lowercase hex.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", V("m"));
        Assert.Equal("335805ba7e0c65a868530c453e7787f9", V("m2"));
        Assert.Equal("bcce109775e8e1972e9f5fcda3e12895", V("gb"));
        Assert.Equal("ann", V("u"));
        Assert.Equal("ann", File.ReadAllText(dir + "/w/b.bin"));
        Assert.Equal("return 1", V("x"));
        Assert.Contains("to file", File.ReadAllText(dir + "/log/game.log"));
        // In the desktop scene the connection state reads 0 and the network is reported available.
        // The write path is persistentDataPath, and the platform comes back as the enum's number.
        Assert.Equal(0, Convert.ToInt32(V("conn")));
        Assert.Equal(true, V("net"));
        Assert.Equal(dir, V("wp"));
        Assert.Equal((int)RuntimePlatform.WindowsEditor, Convert.ToInt32(V("pf")));
    }

    [Fact]
    public void PoolHandsOutHiddenOrRecycledCopiesAndClonesWhenAllAreInUse()
    {
        Host.NewScene();
        Path3("UIS/Canvas/Panel/PACKAGE");
        Path3("Pool/Root");
        Host.StartLua();
        Bundle("pool", "Bead.prefab", new byte[0]);
        Lua(@"function get() return U.CreatResouce('Bead', 'Pool/Root', '(0, 0, 0)', '(1, 1, 1)', '(0, 0, 0)') end
              U.AddToPackge('pool', 'Bead')
              a = get() b = get() a:SetActive(false) c = get()
              b.name = 'renamed' b:SendMessage('Recycle') d = get() e = get()");
        // a is made inactive and handed out again as c. b stays in use until Recycle, then returns
        // as d with its name reset to Bead. With both copies active again, e has to be a new
        // clone.
        Assert.NotSame(V("a"), V("b"));
        Assert.Same(V("a"), V("c"));
        Assert.Same(V("b"), V("d"));
        Assert.Equal("Bead", ((GameObject)V("d")).name);
        Assert.True(V("e") != V("a") && V("e") != V("b"));
    }
}
