using System.IO;
using System.Net;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The UI panel scene (UIButton -> FENVEVEX.UIManager -> UIPanelControl) and the UIDebug log panel.
public class UiPanelTests
{
    // The panel prefabs, blank placeholders in a bundle.
    static GameObject[] Prefabs(params string[] names)
    {
        // Entries alternate path and contents: each panel becomes an empty file at
        // "ui/<name>.prefab" and is loaded back by its bare name.
        object[] entries = new object[names.Length * 2];
        for (int i = 0; i < names.Length; i++) { entries[2 * i] = "ui/" + names[i] + ".prefab"; entries[2 * i + 1] = new byte[0]; }
        AssetBundle ab = AssetBundle.LoadFromMemory(Host.Zip(entries));
        return System.Array.ConvertAll(names, n => ab.LoadAsset<GameObject>(n));
    }

    static UIDebug DebugPanel(Transform parent)
    {
        UIDebug d = Host.Ui("Panel_Debug", parent).AddComponent<UIDebug>();
        d.showText = Host.Ui("Log", d.transform).AddComponent<Text>();
        d.PauseText = Host.Ui("Pause", d.transform).AddComponent<Text>();
        d.fpsText = Host.Ui("Fps", d.transform).AddComponent<Text>();
        return d;
    }

    static UIPanelControl Scene(bool withDebug)
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject canvas = Host.Ui("Canvas");
        // With this, a Panel_Debug already sits under the canvas before UIPanelControl starts, so
        // none is added to panel_centerfront; without it, one is built there.
        if (withDebug) DebugPanel(canvas.transform);
        UIPanelControl pc = canvas.AddComponent<UIPanelControl>();
        pc.prefabs = Prefabs("Panel_Debug", "Panel_Main", "Panel_Gundong", "Panel_Show");
        pc.panel_center = Host.Ui("center", canvas.transform).transform;
        pc.panel_centerfront = Host.Ui("centerfront", canvas.transform).transform;
        // One frame lets the control start, which logs the boot time and places Panel_Main in
        // panel_center.
        EngineHost.Frame();
        return pc;
    }

    static void Click(string key)
    {
        GameObject b = Host.Ui("Button_" + key);
        b.AddComponent<UIButton>().key = key;
        Host.Press(b.transform, ExecuteEvents.pointerClickHandler);
    }

    [Fact]
    public void ButtonsSwitchPanelsAndThePictureIsSavedAndShownAtHalfSize()
    {
        Host.NewScene();
        string dir = Directory.CreateTempSubdirectory("streaming").FullName;
        Application.streamingAssetsPath = dir;
        byte[] image = null;
        string root;
        // The handler reads image at request time, so each later assignment changes what the next
        // download receives.
        HttpListener http = Host.Serve(c => Host.Send(c, image), out root);
        try
        {
            UIPanelControl pc = Scene(true);
            pc.picUrl = root + "pic.jpg";
            Assert.True(Host.Logged("开机时间："));
            Assert.Null(pc.panel_centerfront.Find("Panel_Debug"));
            Assert.NotNull(pc.panel_center.Find("Panel_Main"));

            Click("gundong");
            Click("show");
            EngineHost.Frame();
            // Each switch replaces the panel in panel_center, so after two clicks only Panel_Show
            // is left.
            Assert.Equal(1, pc.panel_center.childCount);
            Transform show = pc.panel_center.Find("Panel_Show");

            // A 64x40 picture is shown at half size, 32x20, and its small file size is logged in
            // bytes.
            image = new Texture2D(64, 40).EncodeToPNG();
            Click("download");
            Assert.True(Host.WaitLog("【下载成功！】"));
            byte[] png = File.ReadAllBytes(Path.Combine(dir, "mypic_png.png"));
            Assert.True(Host.Logged("mypic_png.png 【下载成功！】 格式:ARGB32， 大小:" + png.Length + "B， 高:40，宽:64"));
            RawImage pic = show.GetComponentInChildren<RawImage>();
            Assert.Equal(new Vector2(32, 20), pic.rectTransform.sizeDelta);
            Assert.Equal(new Vector2(0, -100), pic.rectTransform.anchoredPosition);

            image = new Texture2D(1200, 800, TextureFormat.RGB24, false).EncodeToJPG(100);
            Click("download");
            Assert.True(Host.WaitLog("mypic_jpg.jpg"));
            // The larger JPG is logged in KB with two decimals: file length divided by 1024.
            float kb = new FileInfo(Path.Combine(dir, "mypic_jpg.jpg")).Length / 1024f;
            Assert.True(Host.Logged("格式:RGB24， 大小:" + kb.ToString("f2") + "KB， 高:800，宽:1200"));

            Click("timescale");
            // Host.Log is locked on every read here; the timescale click's last entry must be the
            // current Time.time.
            lock (Host.Log) Assert.Equal(Time.time + "", Host.Log[Host.Log.Count - 1]);
        }
        finally
        {
            http.Stop();
            // streamingAssetsPath is global, so it is reset for the tests that follow.
            Application.streamingAssetsPath = null;
        }
    }

    [Fact]
    public void WithoutADebugPanelOneIsBuiltAndSwitchingKeepsOnlyTheNewPanel()
    {
        Host.NewScene();
        UIPanelControl pc = Scene(false);
        Assert.NotNull(Object.FindObjectOfType<ClientObject>());
        Assert.NotNull(pc.panel_centerfront.Find("Panel_Debug"));
        foreach (string key in new[] { "gundong", "message", "start", "show" }) Click(key);
        EngineHost.Frame();
        Assert.Equal(1, pc.panel_center.childCount);
        Assert.NotNull(pc.panel_center.Find("Panel_Show"));
        Assert.NotNull(pc.panel_centerfront.Find("Panel_Debug"));
    }

    [Fact]
    public void DebugPanelKeepsTheLogWhileEnabledPausesCleansAndShowsFpsAndMemory()
    {
        Host.NewScene();
        UIDebug d = DebugPanel(Host.Ui("Canvas").transform);
        EngineHost.Frame();
        // UIDebug.Log is static, so the text is cleared first to drop lines from earlier logging.
        d.CleanStr();
        UIDebug.Log("first");
        EngineHost.Frame();
        // Each line is a HH:mm:ss.fff stamp, "=>", the coloured message and a newline.
        Assert.Matches(@"^\d\d:\d\d:\d\d\.\d{3}=><color=#\w+>first</color>\n$", d.showText.text);
        Assert.Matches(@"^\d+\.\d\dFPS\n\d+MB / \d+MB\nverts:0  tris:0  bones:0$", d.fpsText.text);

        // The first call pauses, the label reads 开始 and logs are dropped; the second resumes and
        // the label reads 暂停.
        d.PauseStr();
        UIDebug.Log("paused");
        Assert.Equal("开始", d.PauseText.text);
        d.PauseStr();
        UIDebug.Log("second");
        EngineHost.Frame();
        Assert.Equal("暂停", d.PauseText.text);
        Assert.DoesNotContain("paused", d.showText.text);
        // Newest lines come first.
        Assert.Matches(@"=><color=#\w+>second</color>\n.*=><color=#\w+>first</color>\n$", d.showText.text);

        for (int i = 0; i < 50; i++) UIDebug.Log(new string('x', 1000));
        // Past 40000 characters each line drops the oldest one: the short first lines go, the rest stay near the limit.
        EngineHost.Frame();
        // The upper bound allows about two lines over the limit, at 1000 characters plus the stamp
        // each.
        Assert.InRange(d.showText.text.Length, 40000, 40000 + 2 * 1050);
        Assert.DoesNotContain("first", d.showText.text);

        d.CleanStr();
        // A log made while the panel is inactive is not kept, so the text stays empty after
        // re-enabling.
        d.gameObject.SetActive(false);
        UIDebug.Log("hidden");
        d.gameObject.SetActive(true);
        EngineHost.Frame();
        Assert.Equal("", d.showText.text);
        // The panel is 640 high, and its width follows 1280/720, about 1137.8.
        Assert.Equal(new Vector2(640 * 1280 / 720f, 640), d.GetComponent<RectTransform>().sizeDelta);
    }
}
