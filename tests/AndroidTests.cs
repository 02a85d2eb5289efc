/*
 * Builds the Android start scene with Example.BuildScene and then drives the game's bridges from
 * both ends. Calls made from C# and Lua must show up in AndroidJavaObject.Calls. Messages are sent
 * to named objects the way the Java side sends them, and their results must show up as "Lua call"
 * lines in Host.Log. NewPhoneScene clears the recorded calls first, so Called sees only what the
 * current scene and test made. Both shared lists are read under lock, and the pay, web view and
 * sign-in answers are awaited with Host.WaitLog instead of being checked at once.
 */
using System;
using LuaInterface;
using UnityEngine;
using Xunit;

// The Android bridges, as UnityToLua, JavaInterface and QPWX reach the activity stand-in and its answers reach Lua.
public class AndroidTests
{
    // The start scene's objects, with Lua started here instead of by its loader.
    static QPWX NewPhoneScene()
    {
        Host.NewScene(RuntimePlatform.Android);
        // Clearing here keeps calls recorded by an earlier test from satisfying Called.
        lock (AndroidJavaObject.Calls) AndroidJavaObject.Calls.Clear();
        AssetsBundleControl loader = Example.BuildScene(PublishPlatformType.外网_lanbevio, true);
        UnityEngine.Object.Destroy(loader.gameObject);
        LuaFileUtils.Instance.AddSearchPath(Application.dataPath + "/Lua/");
        EngineHost.Frame();
        loader.UTL.InitLua();
        return UnityEngine.Object.FindObjectOfType<QPWX>();
    }

    static bool Called(string method)
    {
        // A call matches only when its text contains a dot, then the name, then "(". So
        // "ClickShake" matches any class's ClickShake, while
        // "UnityPlayerActivity.SetHTTPDNSHostFilter" also needs a dot before the class name, as in
        // a package-qualified name.
        lock (AndroidJavaObject.Calls) return AndroidJavaObject.Calls.Exists(c => c.ToString().Contains("." + method + "("));
    }

    static int Errors()
    {
        // Counts every logged line that mentions KeyNotFoundException. A test compares two counts,
        // so it sees only errors logged between them.
        lock (Host.Log) return Host.Log.FindAll(l => l.Contains("KeyNotFoundException")).Count;
    }

    static void Phone(string obj, string method, string text)
    {
        // GameObject.Find returns null for a missing name, so a wrong object name fails here with
        // a null reference instead of being ignored.
        GameObject.Find(obj).SendMessage(method, text);
    }

    [Fact]
    public void CallsReachTheActivityAndAnswersReachLua()
    {
        QPWX wx = NewPhoneScene();
        Assert.Equal(7, UnityToLua.JavaTest1(3, 7));
        UnityToLua.JavaTest2();
        Assert.Contains("\"cores\"", UnityToLua.GetDeviceInfo());
        string url, host;
        Assert.Equal(1, UnityToLua.GetIpByHTTPDNSAsync("http://example.test/a", out url, out host));
        Assert.Equal("http://example.test/a", url);

        UnityToLua.SetAliPayInfo("p", "s", "k");
        UnityToLua.RequestAlixPay("1", "gold", "100 gold", 6f, "http://127.0.0.1/n");
        Assert.True(Host.WaitLog("Lua call: OnPayResponse(AliPay, cancel)"));
        UnityToLua.RequestUnionPay("2", "tn", "gold", 6f);
        Assert.True(Host.WaitLog("Lua call: OnPayResponse(UnionPay, cancel)"));
        UnityToLua.RequestWeixinPay("3", "gold", 6f, "6", "m", "http://127.0.0.1/n", "b", "k");
        Assert.True(Host.WaitLog("Lua call: OnPayResponse(WeiXinPay, cancel)"));

        Assert.Equal(0, UnityToLua.CheckHasInstallAPK("com.other.game"));
        UnityToLua.LauchApp("com.other.game", "Main");
        UnityToLua.InstallAPK("other.apk");
        UnityToLua.RemoveApp("com.other.game");
        UnityToLua.OpenUrlWithWebView("http://127.0.0.1/page");
        UnityToLua.CloseUrlForWebView();
        // The web view is expected to report its closing back to Lua as ResetWebViewFlag.
        Assert.True(Host.WaitLog("Lua call: ResetWebViewFlag()"));
        // SetHTTPDNSHostFilter and ClickShake are not called directly in this test, so they must
        // come from the scene start or from the calls above. OpenUrlByWebView is the Java name
        // reached by OpenUrlWithWebView.
        foreach (string m in new[] { "UnityPlayerActivity.SetHTTPDNSHostFilter", "ClickShake", "SetAliPayInfo",
            "GetIpByHTTPDNSAsync", "LauchApp", "InstallAPK", "RemoveApp", "OpenUrlByWebView" })
            Assert.True(Called(m), m);

        // A share through the activity, sign-in through the plugin class; WeChat answers both "cancelled".
        wx.Editor2Json("friend", "Url", "http://127.0.0.1/", "Title", "Text", "", "", "", "");
        Assert.True(Called("WeiXin"));
        // Sign-in is started from Lua through the QPWX instance, not from C#.
        UnityToLua.luaMgr.DoString("QPWX.instance:Plugins()");
        Assert.True(Called("QP2UNITY.WXCALL"));
        Assert.True(Host.WaitLog("Lua call: OnWeiXinLogin(Fail, -2)"));

        // The phone's own messages, sent as Unity sends them.
        Phone(AndroidJavaObject.MessageReceiver, "OnMoneyChange", "1200");
        Phone(AndroidJavaObject.MessageReceiver, "OnPayResponse", "ok");
        // The money change reaches Lua with an empty second argument.
        Assert.True(Host.Logged("Lua call: OnMoneyChange(1200, )"));
        // A pay answer sent with no pay type is reported as Unknow.
        Assert.True(Host.Logged("Lua call: OnPayResponse(Unknow, ok)"));
    }

    [Fact]
    public void SignInCallbacksNeedEveryKey()
    {
        NewPhoneScene();
        // A token reply missing a key throws before anything is kept; the info then goes on without a token.
        Phone("QPWX", "unityToken", "{\"access_token\":\"T1\",\"expires_in\":\"7200\",\"refresh_token\":\"R1\",\"openid\":\"O1\",\"scope\":\"s\"}");
        Assert.True(Host.Logged("KeyNotFoundException"));
        string info = "\"openid\":\"O2\",\"nickname\":\"Nick\",\"sex\":\"1\",\"language\":\"zh\",\"city\":\"c\",\"province\":\"p\",\"country\":\"cn\",\"headimgurl\":\"h.png\",\"privilege\":\"[]\",\"unionid\":\"U2\"";
        Phone("QPWX", "unityInfo", "{" + info + "}");
        // With no token kept, both token fields reach Lua as nil, while openid, unionid, nickname
        // and headimgurl come from the info.
        Assert.True(Host.Logged("Lua call: OnWeiXinLogin(Success, nil, nil, O2, U2, Nick, h.png)"));

        // A refresh reply missing a key is swallowed; a whole one is kept and used by the next info.
        int errors = Errors();
        Phone("QPWX", "unityRefresh", "{\"access_token\":\"T3\"}");
        Assert.Equal(errors, Errors());
        Phone("QPWX", "unityRefresh", "{\"access_token\":\"T3\",\"expires_in\":\"7200\",\"refresh_token\":\"R3\",\"openid\":\"O3\",\"scope\":\"s\"}");
        Phone("QPWX", "unityInfo", "{" + info + "}");
        Assert.True(Host.Logged("Lua call: OnWeiXinLogin(Success, T3, R3, O2, U2, Nick, h.png)"));

        // unityAllInfo carries its own tokens, so T4 and R4 replace the T3 and R3 kept by the
        // refresh.
        Phone("QPWX", "unityAllInfo", "{" + info + ",\"access_token\":\"T4\",\"refresh_token\":\"R4\"}");
        Assert.True(Host.Logged("Lua call: OnWeiXinLogin(Success, T4, R4, O2, U2, Nick, h.png)"));
    }

    [Fact]
    public void ShareResultsGiveCodesOneTwoAndThree()
    {
        NewPhoneScene();
        // The doubled braces are literal braces, so format arguments "friends" and "0" give
        // {"ShareType":"friends","errCode":"0"}.
        string result = "{{\"ShareType\":\"{0}\",\"errCode\":\"{1}\"}}";
        // With the flag false, a successful "friends" share gives code 1 and a "friend" share
        // gives 2. With the flag true, "friends" gives 3 and the flag is expected to be reset to
        // false.
        WeiXinUtl.bLastSharedGameResult = false;
        Phone("QPWX", "ResultAndType", string.Format(result, "friends", "0"));
        Assert.True(Host.Logged("Lua call: OnShareCallBack(Success, 1)"));
        Phone("QPWX", "ResultAndType", string.Format(result, "friend", "0"));
        Assert.True(Host.Logged("Lua call: OnShareCallBack(Success, 2)"));
        WeiXinUtl.bLastSharedGameResult = true;
        Phone("QPWX", "ResultAndType", string.Format(result, "friends", "0"));
        Assert.True(Host.Logged("Lua call: OnShareCallBack(Success, 3)"));
        Assert.False(WeiXinUtl.bLastSharedGameResult);

        // Failed shares and a successful login are not reported; a failed login is.
        lock (Host.Log) Host.Log.Clear();
        Phone("QPWX", "ResultAndType", string.Format(result, "friends", "-2"));
        Phone("QPWX", "ResultAndType", string.Format(result, "Login", "0"));
        Assert.False(Host.Logged("Lua call:"));
        Phone("QPWX", "ResultAndType", string.Format(result, "Login", "-4"));
        Assert.True(Host.Logged("Lua call: OnWeiXinLogin(Fail, -4)"));
    }
}
