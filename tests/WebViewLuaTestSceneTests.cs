/*
 * Exercises the web view components against a small local HTTP site, plus the message parser and
 * two Lua test scenes. The Site class records every requested URL so that tests can check which
 * requests were made. Phone builds a scene with the client object and a web view, runs one frame
 * so the components start, and returns the chosen component. Margins reads back the four pixel
 * margins that a load produced. Tests that change static PerfMonitorManager settings restore them
 * in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Net;
using UnityEngine;
using Xunit;

// The web views against pages on 127.0.0.1, and the Lua test scenes.
public class WebViewLuaTestSceneTests
{
    // /page is 200, any other path 404.
    sealed class Site : IDisposable
    {
        readonly HttpListener http;
        readonly List<string> asked = new List<string>();
        public readonly string Root;

        public Site()
        {
            http = Host.Serve(c =>
            {
                // The lock pairs with the one in WasAsked, so the request handler and the test
                // never touch the list at the same time.
                lock (asked) asked.Add(c.Request.RawUrl);
                Host.Send(c, new byte[0], c.Request.Url.AbsolutePath == "/page" ? 200 : 404);
            }, out Root);
        }

        public bool WasAsked(string part) { lock (asked) return asked.Exists(a => a.Contains(part)); }
        public void Dispose() { http.Close(); }
    }

    // A phone scene: the client object (XcodeSDK, UnityToLua), and the web view with T.
    static T Phone<T>(RuntimePlatform platform) where T : Component
    {
        Host.NewScene(platform);
        // A fixed 1280x720 screen makes the expected margins exact, for example 0.25 of the width
        // is 320.
        Screen.width = 1280; Screen.height = 720;
        GameObject client = new GameObject("UnityToLua");
        client.AddComponent<XcodeSDKManager>();
        client.AddComponent<UnityToLua>();
        GameObject go = new GameObject("Web");
        go.AddComponent<WebViewBehavior>();
        T t = go.AddComponent<T>();
        // One frame lets the added components run their start-up code before the test calls Load.
        EngineHost.Frame();
        return t;
    }

    static int[] Margins(Component c)
    {
        WebViewBehavior w = c.GetComponent<WebViewBehavior>();
        return new[] { w.MarginLeft, w.MarginTop, w.MarginRight, w.MarginBottom };
    }

    [Fact]
    public void WebLoadShowsThePageInsideItsRect()
    {
        using (Site site = new Site())
        {
            WebLoad web = Phone<WebLoad>(RuntimePlatform.IPhonePlayer);
            web.rect = new Vector4(0.25f, 0.126f, 0.5f, 0.25f);
            web.Load(site.Root + "page");
            // A top of 0.126 × 720 = 90.72 is expected as 90, so the fraction is dropped. Right
            // and bottom are 0.5 × 1280 = 640 and 0.25 × 720 = 180.
            Assert.Equal(new[] { 320, 90, 640, 180 }, Margins(web));
            Assert.True(web.GetComponent<WebViewBehavior>().Visibility);
            Assert.True(Host.WaitLog("call onLoadFinish : " + site.Root + "page"));
            Assert.True(Host.Logged("call onLoadStart : " + site.Root + "page"));
            Assert.False(Host.Logged("Exception"));
        }
    }

    [Fact]
    public void BYActivityReportsAFailedPageThroughPerfMonitorAndCloses()
    {
        using (Site site = new Site())
        {
            // The publish platform, cast to int, is the index into the static upload address
            // table.
            int plat = (int)AssetsBundleControl.PublishPlatform;
            string upload = PerfMonitorManager.UploadBugAddress[plat];
            try
            {
                BYActivity by = Phone<BYActivity>(RuntimePlatform.Android);
                // The report URL is redirected to the local site, which answers 404 for anything
                // but /page.
                PerfMonitorManager.UploadBugAddress[plat] = site.Root + "report";
                by.gameObject.AddComponent<PerfMonitorManager>()._logLevel = PerfLogLevel.Perf_Error;
                EngineHost.Frame();
                by.Load(site.Root + "missing");
                Assert.True(by.GetComponent<WebViewBehavior>().Visibility);
                // The request to /report with fault id 30006 shows that the failed check was
                // uploaded.
                Assert.True(EngineHost.RunUntil(() => site.WasAsked("/report?handle=clientfaultupload&faultid=30006")));
                Assert.True(Host.Logged("网页校验:地址=" + site.Root + "missing, 连接失败, "));
                Assert.True(Host.WaitLog("上报数据失败2"));
                by.Close();
                Assert.False(by.GetComponent<WebViewBehavior>().Visibility);
            }
            finally
            {
                // These statics outlive the test, so they are put back even when an assertion
                // fails.
                PerfMonitorManager.UploadBugAddress[plat] = upload;
                PerfMonitorManager.logLevel = PerfLogLevel.Perf_Normal;
            }
        }
    }

    [Fact]
    public void WebViewTestShowsTheLastCallback()
    {
        using (Site site = new Site())
        {
            Host.NewScene();
            GameObject go = new GameObject("WebViewTest");
            WebViewBehavior view = go.AddComponent<WebViewBehavior>();
            WebViewTest test = go.AddComponent<WebViewTest>();
            test.Url = site.Root + "page";
            test.textshow = new GameObject("Text").AddComponent<UnityEngine.UI.Text>();
            // The view works without Phone, and the text field ends up holding the final load
            // callback.
            Assert.True(EngineHost.RunUntil(() => test.textshow.text == "call onLoadFinish : " + site.Root + "page"));
            Assert.True(view.Visibility);
        }
    }

    [Fact]
    public void UniWebViewMessageParsesSchemePathAndQuery()
    {
        Host.NewScene();
        // The query holds a duplicate id, an escaped space and a key with no value.
        UniWebViewMessage m = new UniWebViewMessage("uniwebview://pay/done/?id=7&name=a%20b&flag&id=8");
        Assert.Equal("uniwebview", m.scheme);
        Assert.Equal("pay/done", m.path);
        // Only id=8 is kept, so the later duplicate wins. "flag" has no value and is not kept, %20
        // becomes a space, and the trailing slash is cut from the path.
        Assert.Equal(new Dictionary<string, string> { { "id", "8" }, { "name", "a b" } }, m.args);
    }

    [Fact]
    public void ULuaTestSumsNumbersAndJoinsTexts()
    {
        Host.NewScene();
        new GameObject("ULuaTest").AddComponent<ULuaTest>();
        EngineHost.Frame();
        Assert.True(Host.Logged("和第四个附件"));
        GUI.Type(0, "2");
        GUI.Type(1, "40");
        GUI.Click("计算");
        EngineHost.Frame();
        // Two numeric inputs are added, 2 + 40 = 42.
        Assert.True(Host.Logged("42"));
        GUI.Type(0, "2a");
        GUI.Click("计算");
        EngineHost.Frame();
        // Once the first input is not a number, the two texts are joined instead.
        Assert.True(Host.Logged("2a40"));
    }

    [Fact]
    public void LuaProtobufTestStartsAndLogsItsMissingModule()
    {
        Host.NewScene();
        Host.StartLua();
        new GameObject("LuaProtobufTest").AddComponent<LuaProtobufTest>();
        EngineHost.RunFrames(99);
        // Nothing is logged within 99 frames, yet WaitLog later finds the entry, so the log is
        // written some time after start-up.
        Assert.False(Host.Logged("BY/Message_pb.lua"));
        Assert.True(Host.WaitLog("BY/Message_pb.lua"));
    }

    const string Dead = "http://127.0.0.1:1/";

    [Fact]
    public void MarginsFollowStrictModeAndOnlyPhonesLoad()
    {
        BYActivity by = Phone<BYActivity>(RuntimePlatform.Android);
        by.rect = new Vector4(0.25f, 0.125f, 0.375f, 0.25f);
        by.Load(Dead);
        Assert.Equal(new[] { 320, 90, 480, 180 }, Margins(by));
        by.isStrictMode = true;
        by.Load(Dead);
        Assert.Equal(new[] { 320, 90, 480, 180 }, Margins(by));
        by.isMargin = false;
        by.Load(Dead);
        // When isMargin is false, the same rect gives different top and right margins. Strict mode
        // alone left them as they were.
        Assert.Equal(new[] { 320, 270, 160, 180 }, Margins(by));

        WebLoad web = Phone<WebLoad>(RuntimePlatform.WindowsPlayer);
        web.Load(Dead);
        Assert.True(Host.Logged("请发布到真机预览"));
        // A desktop platform logs a notice and never sets the view's Url.
        Assert.Null(web.GetComponent<WebViewBehavior>().Url);

        UniWebViewMessage m = new UniWebViewMessage("close?x=1");
        Assert.True(Host.Logged("Bad url scheme. Can not be parsed"));
        Assert.Null(m.scheme);
    }
}
