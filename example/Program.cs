// The host's part of the game, as Unity's player does it: settings, the start scene's objects, then frames.
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Example
{
    public const int Port = 8421; // the port the server folder's AssetsList_1.ini names

    // Options: --platform <RuntimePlatform> --publish <index in AssetsBundleControl.Cf> --notupdate
    // --server <folder> --seconds <limit>. A stdin line "Retry" or "Cancel" presses that button of the ask panel.
    public static int Main(string[] args)
    {
        // CallerFilePath is filled in when this file is compiled, so root is the folder that holds
        // example/ and Assets/, wherever the program is run from.
        string root = Path.GetDirectoryName(SourceDir());
        Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), Option(args, "--platform", "WindowsEditor"));
        Application.dataPath = Path.Combine(root, "Assets");
        Application.persistentDataPath = Path.Combine(root, "example", "run");
        // Relative paths opened later resolve inside example/run.
        Directory.SetCurrentDirectory(Application.persistentDataPath);
        // This must come after the platform is set, because PackApk does nothing unless the
        // platform is Android.
        PackApk(Application.persistentDataPath);
        Server.Start(Option(args, "--server", Path.Combine(root, "example", "server")), Port, 0);
        PublishPlatformType publish = (PublishPlatformType)int.Parse(Option(args, "--publish", "2"));
        // The tables are rewritten before any component exists, so nothing built below sees the
        // original addresses.
        PointAt(publish, Port);
        AssetsBundleControl loader = BuildScene(publish, Array.IndexOf(args, "--notupdate") >= 0);

        string pressed = null;
        bool shown = false;
        // IsBackground lets the process end while ReadLine is still waiting for input.
        new Thread(() => { string line; while ((line = Console.ReadLine()) != null) pressed = line.Trim(); }) { IsBackground = true }.Start();
        EngineHost.RunUntil(() =>
        {
            Transform ask = loader.askPanel.transform;
            // shown holds the previous frame's state, so the message is logged once each time the
            // panel opens.
            if (ask.gameObject.activeSelf && !shown)
                Debug.Log("Ask panel: " + ask.Find("Message").GetComponent<Text>().text + " (type Retry or Cancel)");
            shown = ask.gameObject.activeSelf;
            // A typed name that is not a child is kept and is tried again on every frame the panel
            // is shown.
            if (pressed != null && shown && ask.Find(pressed) != null)
            {
                ask.Find(pressed).GetComponent<Button>().onClick.Invoke();
                // Cleared so that one typed line presses the button only once.
                pressed = null;
            }
            return EngineHost.QuitRequested;
        }, float.Parse(Option(args, "--seconds", "20")));
        return 0;
    }

    // The chosen publish platform's version API, asset base and fault-upload address, on 127.0.0.1.
    public static void PointAt(PublishPlatformType publish, int port)
    {
        string host = "http://127.0.0.1:" + port + "/";
        AssetsBundleControl.Cf[(int)publish] = new Config(publish.ToString(), host + "update/", "127.0.0.1", port, 117, 10000);
        AssetsBundleControl.updateApp_web[(int)publish] = host + "api/";
        if ((int)publish < PerfMonitorManager.UploadBugAddress.Length) // the table has no entry for the last platform
            PerfMonitorManager.UploadBugAddress[(int)publish] = host + "Services/api.ashx";
    }

    // The start scene: its objects and the fields the scene sets.
    public static AssetsBundleControl BuildScene(PublishPlatformType publish, bool notUpdate)
    {
        GameObject client = new GameObject("ClientObject");
        client.AddComponent<ClientObject>();
        UnityToLua utl = client.AddComponent<UnityToLua>();
        new GameObject("PerfMonitorManager").AddComponent<PerfMonitorManager>()._logLevel = PerfLogLevel.Perf_Error;
        new GameObject("LanguageManager").AddComponent<LanguageManager>();
        SoundControl sound = new GameObject("SoundControl").AddComponent<SoundControl>();
        sound.soundSaveName = "SoundVolume";
        sound.musicSaveName = "MusicVolume";
        GameObject native = new GameObject("_GameObject_");
        native.AddComponent<XcodeSDKManager>();
        native.AddComponent<PurchaseManager>();
        native.AddComponent<JavaInterface>();
        new GameObject("QPWX").AddComponent<QPWX>(); // the WeChat plug-in answers the object named as its singleton

        Transform canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        GameObject debug = new GameObject("UIDebug", typeof(RectTransform));
        debug.transform.SetParent(canvas);
        // The object stays inactive while its texts are assigned: Unity delays Awake and OnEnable
        // of a component on an inactive object until SetActive(true), so UIDebug starts with its
        // fields already set.
        debug.SetActive(false);
        UIDebug uiDebug = debug.AddComponent<UIDebug>();
        uiDebug.showText = NewText("Log", debug.transform);
        uiDebug.PauseText = NewText("Pause", debug.transform);
        uiDebug.fpsText = NewText("Fps", debug.transform);
        debug.SetActive(true);

        GameObject loading = new GameObject("Loading", typeof(RectTransform));
        loading.transform.SetParent(canvas);
        GameObject ask = new GameObject("AskPanel", typeof(RectTransform));
        ask.transform.SetParent(canvas);
        NewText("Message", ask.transform);
        AssetsBundleControl loader = new GameObject("AssetsBundleControl").AddComponent<AssetsBundleControl>();
        loader.publishPlatform_ = publish;
        loader.NotUpdate = notUpdate;
        loader.UTL = utl;
        loader.progressSlider = NewChild("Slider", loading.transform).AddComponent<Slider>();
        loader.progressMes = NewText("Message", loading.transform);
        loader.progressValue = NewText("Value", loading.transform);
        loader.askPanel = ask;
        NewChild("Retry", ask.transform).AddComponent<Button>().onClick.AddListener(loader.Retry);
        NewChild("Cancel", ask.transform).AddComponent<Button>().onClick.AddListener(loader.Cancel);
        // Hidden only after both buttons exist; the frame loop reports the panel when the loader
        // shows it again.
        ask.SetActive(false);
        return loader;
    }

    // On a phone, Application.dataPath is the APK, which holds the packaged files under assets/: on Android the
    // host packs the StreamingAssets into dir/game.apk and makes it the data path.
    public static void PackApk(string dir)
    {
        if (Application.platform != RuntimePlatform.Android)
            return;
        string from = Application.streamingAssetsPath, apk = Path.Combine(dir, "game.apk");
        // ZipFile.Open in Create mode throws if the file exists, so any APK from an earlier run is
        // removed first.
        File.Delete(apk);
        using (ZipArchive zip = ZipFile.Open(apk, ZipArchiveMode.Create))
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
                zip.CreateEntryFromFile(file, "assets/" + Path.GetRelativePath(from, file).Replace('\\', '/'));
        // The data path is switched only after streamingAssetsPath has been read for packing.
        Application.dataPath = apk;
    }

    static GameObject NewChild(string name, Transform parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        return go;
    }

    static Text NewText(string name, Transform parent)
    {
        return NewChild(name, parent).AddComponent<Text>();
    }

    static string Option(string[] args, string name, string fallback)
    {
        int i = Array.IndexOf(args, name);
        // A name given as the last argument, with no value after it, gives the fallback.
        return i >= 0 && i + 1 < args.Length ? args[i + 1] : fallback;
    }

    static string SourceDir([CallerFilePath] string source = "")
    {
        return Path.GetDirectoryName(source);
    }
}
