/*
 * Drives the iOS bridge classes in a scene set up as an iPhone player and checks each outgoing
 * call by the text the native library recorded last. NewPhoneScene resets the static store
 * instance, builds the "_GameObject_" that answers are addressed to, and puts a copy of the entry
 * Lua script with an extra Start function on the search path, so a test can run Lua while the
 * scene starts. Answers come back either as Unity messages sent to that object or as Lua calls
 * that show up in the log.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using LuaInterface;
using UnityEngine;
using Xunit;

// The iOS bridges, as XcodeSDKManager, PurchaseManager, QPWX and btnWXShare reach the "__Internal" stand-in.
public class IosTests
{
    /// <summary>
    /// Returns the text of the most recent native call, such as "InitIAPManager()", so each
    /// assertion has to come straight after the call it checks.
    /// </summary>
    [DllImport("libInternal.so")]
    static extern string InternalLastCall();

    // The scene's "_GameObject_" holding the SDK manager and the store, with Lua started; the entry script's
    // Start runs start.
    static PurchaseManager NewPhoneScene(string start = "")
    {
        Host.NewScene(RuntimePlatform.IPhonePlayer);
        PurchaseManager.PurchaseManagerInstance = null;
        // The name matters: the login call passes it to the native side, as
        // "IOSWXLogin(_GameObject_)" shows, and the purchase answer is sent to it through
        // GameObject.Find.
        GameObject go = new GameObject("_GameObject_");
        go.AddComponent<XcodeSDKManager>();
        PurchaseManager pm = go.AddComponent<PurchaseManager>();
        string entry = Directory.CreateTempSubdirectory("lua").FullName;
        Directory.CreateDirectory(entry + "/BY");
        File.WriteAllText(entry + "/BY/UnityToLua.Lua", File.ReadAllText(Application.dataPath + "/Lua/BY/UnityToLua.Lua")
            + "\nfunction Start() " + start + " end");
        // The test's copy of BY/UnityToLua.Lua is found in this folder, so its Start runs the
        // start code when StartLua starts Lua.
        LuaFileUtils.Instance.AddSearchPath(entry);
        Host.StartLua();
        return pm;
    }

    [Fact]
    public void CallsReachTheNativeSideAndAnswersReachTheScripts()
    {
        PurchaseManager pm = NewPhoneScene();
        Assert.StartsWith("SetHTTPDNSHostFilterIOS(", InternalLastCall());
        Assert.True(Host.Logged("Get Data="));
        XcodeSDK.Instance.TestButton();
        Assert.Equal("PressTestButton()", InternalLastCall());
        Assert.Contains("\"cores\"", UnityToLua.GetDeviceInfo());
        string url, host;
        // The HTTP DNS lookup is expected to return 2 and hand back the URL unchanged.
        Assert.Equal(2, UnityToLua.GetIpByHTTPDNSAsync("https://example.test/a", out url, out host));
        Assert.Equal("https://example.test/a", url);

        PurchaseManager.InitProduct();
        Assert.Equal("InitIAPManager()", InternalLastCall());
        PurchaseManager.PlayerRequstProductInfo("gold6");
        Assert.Equal("RequstProductInfo(gold6)", InternalLastCall());
        PurchaseManager.PlayerRequestOrderid("A1");
        Assert.Equal("setOrderid(A1)", InternalLastCall());
        PurchaseManager.PlayerRequestAppleID("apple-1");
        Assert.Equal("setAppleID(apple-1)", InternalLastCall());

        pm.IOSWXLOGIN();
        Assert.Equal("IOSWXLogin(_GameObject_)", InternalLastCall());
        Assert.True(Host.WaitLog("是否安装微信--->0"));

        // The image share sends a screenshot taken at the end of the frame, saved as PNG.
        pm.IOSWXSHAREIMG(1);
        // The screenshot waits for the end of the frame, so the share result only reaches Lua
        // after frames run, and the log is waited for.
        Assert.True(Host.WaitLog("Lua call: onWXShareResultRsp(-2, )"));
        string png = Application.persistentDataPath + "/iosImg.png";
        Assert.Equal("IOSWXImgShare(1, " + png + ")", InternalLastCall());
        byte[] bytes = File.ReadAllBytes(png);
        // Bytes 1 to 3 of a PNG signature read "PNG". The IHDR width is a big-endian 32-bit value
        // at bytes 16 to 19, and bytes 18 and 19 give its low 16 bits, enough for any width under
        // 65536. For example, 1920 = 0x0780 gives bytes 7 and 128.
        Assert.Equal("PNG", System.Text.Encoding.ASCII.GetString(bytes, 1, 3));
        Assert.Equal(Screen.width, bytes[18] << 8 | bytes[19]);

        pm.IOSWXTEXT(0, "hello");
        Assert.Equal("IOSWXTextShare(0, hello)", InternalLastCall());
        GameObject button = new GameObject("btnWXShare");
        button.AddComponent<btnWXShare>().puch = pm;
        button.GetComponent<btnWXShare>().btnClick(1, "Title", "Desc", "http://127.0.0.1/");
        Assert.Equal("IOSWXWebShare(1, Title, Desc, http://127.0.0.1/)", InternalLastCall());

        QPWX wx = new GameObject("QPWX").AddComponent<QPWX>();
        wx.Editor2Json("friend", "Url", "http://127.0.0.1/", "Title", "Text", "", "", "", "");
        // Only the start of the JSON is checked: the Type and Way fields carry the first two
        // arguments in order.
        Assert.StartsWith("Unity2OC({\"Type\":\"friend\",\"Way\":\"Url\"", InternalLastCall());
        Assert.False(wx.CheckWXUseable());

        // A paid purchase is answered as Unity sends it.
        GameObject.Find("_GameObject_").SendMessage("PlayerBuySuecess", "gold6");
        Assert.True(Host.Logged("Lua call: OnIOSPurchesResult(gold6, success)"));
    }

    [Fact]
    public void UserDataIsKeptAndNothingIsBoughtFromLua()
    {
        // The Lua Start saves user data and asks to buy a product while Lua starts, so both calls
        // are made before NewPhoneScene returns.
        PurchaseManager pm = NewPhoneScene("XcodeSDK.Instance:SaveData('{\"uid\":42}') PurchaseManager.PlayerBuyProduct('gems_60')");
        Assert.Equal("BuyProduct(gems_60)", InternalLastCall());
        // On an iPhone player GetData returns what was saved, while on WindowsEditor it returns an
        // empty string. The platform is set back because the rest of the test needs the iPhone
        // path.
        Assert.Equal("{\"uid\":42}", XcodeSDK.Instance.GetData());
        // The SDK's init answers with the kept data.
        XcodeSDK.Instance.Init("_GameObject_");
        Assert.True(Host.WaitLog("Get Data={\"uid\":42}"));
        Application.platform = RuntimePlatform.WindowsEditor;
        Assert.Equal("", XcodeSDK.Instance.GetData());
        Application.platform = RuntimePlatform.IPhonePlayer;

        // The buy request went out as BuyProduct, but nothing answers it, so no purchase result
        // reaches Lua even after five frames.
        Assert.False(PurchaseManager.PlayerCanPurchase());
        EngineHost.RunFrames(5);
        Assert.False(Host.Logged("OnIOSPurchesResult"));
    }
}
