using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Start-up and hot update, as AssetsBundleControl joins the start scene (example/) with the server stand-in.
public class StartTests
{
    /// <summary>
    /// Set by Start and read by Md5 and the asserts; xUnit runs a class's tests one at a time, so
    /// sharing them is sound.
    /// </summary>
    static string assets, iniPath;

    // A fresh start: a copy of example/server on a free port, the scene the example builds, an empty AssetsFiles.
    // On a phone (Android), the packaged files are read from the APK the example packs; edit changes the server's files.
    static AssetsBundleControl Start(bool notUpdate = false, bool changed = false, bool forced = false, bool phone = false, System.Action<string> edit = null)
    {
        Host.NewScene(phone ? RuntimePlatform.Android : RuntimePlatform.WindowsEditor);
        // A new dataPath each start, so AssetsFiles always starts empty.
        Application.dataPath = assets = Directory.CreateTempSubdirectory("data").FullName;
        Copy(Path.Combine(Host.Root, "Assets", "Lua"), Path.Combine(assets, "Lua"));
        Copy(Path.Combine(Host.Root, "Assets", "StreamingAssets"), Application.streamingAssetsPath);
        Example.PackApk(assets);
        // AssetsDic is static and outlives a test; clearing it lets the key-set asserts see only
        // this start's bundles.
        AssetsBundleControl.AssetsDic.Clear();
        string dir = Directory.CreateTempSubdirectory("server").FullName;
        Copy(Path.Combine(Host.Root, "example", "server"), dir);
        // Port 0 takes a free port, so the ini's example port is rewritten to the one returned.
        int port = Server.Start(dir, 0, 0);
        string android = Path.Combine(dir, "update", "Android") + "/", answer = Path.Combine(dir, "api", "117", "android", "1", "10000");
        iniPath = android + "AssetsList_1.ini";
        string ini = File.ReadAllText(iniPath).Replace("127.0.0.1:" + Example.Port, "127.0.0.1:" + port);
        if (changed)
        {
            // luascripts changes on the server: it takes messagetag's bytes, MD5 and size.
            File.Copy(android + "messagetag_1.u3d", android + "luascripts_1.u3d", true);
            // The whole value is swapped so the listed MD5 and size match the copied bytes.
            ini = ini.Replace("luascripts_1.u3d=" + Entry(ini, "luascripts_1.u3d"), "luascripts_1.u3d=" + Entry(ini, "messagetag_1.u3d"));
        }
        File.WriteAllText(iniPath, ini);
        if (forced)
            Replace(answer, "\"forceHotfix\": false", "\"forceHotfix\": true");
        // Runs after the ini and answer are written, so its changes win.
        edit?.Invoke(dir);
        Example.PointAt(PublishPlatformType.外网_lanbevio, port);
        return Example.BuildScene(PublishPlatformType.外网_lanbevio, notUpdate);
    }

    static void Copy(string from, string dir)
    {
        foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(dir, Path.GetRelativePath(from, f));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(f, to);
        }
    }

    static void Replace(string file, string from, string to)
    {
        File.WriteAllText(file, File.ReadAllText(file).Replace(from, to));
    }

    static string Entry(string ini, string key)
    {
        string value = null;
        MyIniFile.GetSectionsValue(ini, "Assets", key, ref value);
        return value;
    }

    static string Md5(string name)
    {
        return MethodLibrary.Md5EncryptFromFile(Path.Combine(assets, "AssetsFiles", name), true);
    }

    static void Press(AssetsBundleControl loader, string button)
    {
        loader.askPanel.transform.Find(button).GetComponent<Button>().onClick.Invoke();
    }

    static bool LuaStarted()
    {
        return Host.WaitLog("Lua call: Start()", 20f);
    }

    [Fact]
    public void StartCopiesAsksDownloadsChecksLoadsAndStartsLua()
    {
        Start();
        Assert.True(LuaStarted());
        // Without notUpdate, bgm is fetched on top of the packaged luascripts and messagetag.
        Assert.True(Host.Logged("Version.txt=luascripts.u3d="));
        Assert.True(Host.Logged("BigVersion=1\tAssetsVersion=1"));
        Assert.True(Host.Logged("Download ini OK"));
        Assert.True(Host.Logged("Down Assets:bgm.u3d"));
        Assert.False(Host.Logged("MD5 diff"));
        Assert.Equal(new[] { "bgm", "luascripts", "messagetag" }, new System.Collections.Generic.SortedSet<string>(AssetsBundleControl.AssetsDic.Keys));
        // Version.txt records each downloaded bundle with its MD5.
        Assert.Contains("bgm.u3d=" + Md5("bgm.u3d"), File.ReadAllText(Path.Combine(assets, "AssetsFiles", "Version.txt")));
    }

    [Fact]
    public void OnAPhoneThePackagedFilesAreCopiedFromTheApkThenChecked()
    {
        Start(phone: true);
        Assert.True(LuaStarted());
        Assert.True(Host.Logged("Version.txt:\nluascripts.u3d="));
        Assert.False(Host.Logged("version.txt Error"));
        Assert.True(Host.Logged("Down Assets:bgm.u3d"));
        // The packaged luascripts matches the server's entry, so only bgm is downloaded.
        Assert.False(Host.Logged("Down Assets:luascripts.u3d"));
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "AssetsFiles", "messagetag.u3d")));
    }

    [Fact]
    public void ChangedBundleAsksAndRetryDownloadsIt()
    {
        AssetsBundleControl loader = Start(changed: true);
        Assert.True(EngineHost.RunUntil(() => loader.askPanel.activeSelf, 20f));
        Assert.Equal("有新资源，是否更新？", loader.askPanel.transform.Find("Message").GetComponent<Text>().text);
        Assert.False(Host.Logged("Lua call: Start()"));
        Press(loader, "Retry");
        Assert.True(LuaStarted());
        Assert.True(Host.Logged("Update Assets:luascripts.u3d"));
        // The first field of an ini entry is the MD5; after Retry the local luascripts matches the
        // server's, which is messagetag's.
        Assert.Equal(Entry(File.ReadAllText(iniPath), "luascripts_1.u3d").Split(',')[0], Md5("luascripts.u3d"));
    }

    [Fact]
    public void CancelLoadsOldBundlesUnlessTheHotFixIsForced()
    {
        AssetsBundleControl loader = Start(changed: true);
        Assert.True(EngineHost.RunUntil(() => loader.askPanel.activeSelf, 20f));
        Press(loader, "Cancel");
        Assert.True(LuaStarted());
        Assert.False(Host.Logged("Update Assets:"));
        // Cancel keeps the packaged luascripts, byte for byte.
        Assert.Equal(MethodLibrary.Md5EncryptFromFile(Path.Combine(Application.streamingAssetsPath, "luascripts.u3d"), true), Md5("luascripts.u3d"));
        Assert.True(AssetsBundleControl.AssetsDic.ContainsKey("luascripts"));

        // Same changed bundle but forced: Cancel requests a quit and Lua never starts.
        loader = Start(changed: true, forced: true);
        Assert.True(EngineHost.RunUntil(() => loader.askPanel.activeSelf, 20f));
        Press(loader, "Cancel");
        Assert.True(EngineHost.QuitRequested);
        EngineHost.RunFrames(10);
        Assert.False(Host.Logged("Lua call: Start()"));
    }

    [Fact]
    public void NotUpdateLoadsTheLocalBundles()
    {
        Start(notUpdate: true);
        Assert.True(LuaStarted());
        Assert.False(Host.Logged("Download ini OK"));
        // No ini is fetched, so bgm is never loaded.
        Assert.Equal(new[] { "luascripts", "messagetag" }, new System.Collections.Generic.SortedSet<string>(AssetsBundleControl.AssetsDic.Keys));
    }

    [Fact]
    public void ABundleNameWithAnUnderscoreIsSavedAndLoadedUnderThatName()
    {
        // The "_1" suffix is dropped but the inner underscore kept: file b_gm.u3d, key "b_gm".
        Start(edit: dir =>
        {
            string android = Path.Combine(dir, "update", "Android") + "/";
            File.Move(android + "bgm_1.u3d", android + "b_gm_1.u3d");
            Replace(android + "AssetsList_1.ini", "bgm_1", "b_gm_1");
        });
        Assert.True(LuaStarted());
        Assert.True(AssetsBundleControl.AssetsDic.ContainsKey("b_gm"));
        Assert.True(File.Exists(Path.Combine(assets, "AssetsFiles", "b_gm.u3d")));
    }

    [Fact]
    public void ANewVersionMissingOnTheServerIsAnErrorNotAnInstall()
    {
        // bigVer 2 with no install for it on the server must end in a message starting 错误.
        AssetsBundleControl loader = Start(phone: true, edit: dir => Replace(Path.Combine(dir, "api", "117", "android", "1", "10000"), "\"bigVer\": 1", "\"bigVer\": 2"));
        Text message = loader.askPanel.transform.Find("Message").GetComponent<Text>();
        Assert.True(EngineHost.RunUntil(() => message.text.StartsWith("有新版本"), 20f));
        Press(loader, "Retry");
        Assert.True(EngineHost.RunUntil(() => message.text.StartsWith("错误"), 20f));
    }
}
