// Stand-in for the phone's Java side: the Unity activity, its SDK calls (pay, WeChat, HTTPDNS, apps, web view) and the WeChat plugin.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.Json;
using UnityEngine;

namespace AndroidSide
{
    static class Native
    {
        // UnityPlayer.UnitySendMessage: the answer reaches the scripts on the main thread during a frame.
        public static void UnitySendMessage(string objectName, string method, string text)
        {
            EngineHost.Post(() =>
            {
                GameObject go = GameObject.Find(objectName);
                if (go != null)
                    go.SendMessage(method, text);
            });
        }

        public static void WeChatResult(string shareType)
        {
            // No WeChat app and no account here: every request ends as cancelled by the user (-2).
            UnitySendMessage(AndroidJavaObject.WeChatReceiver, "ResultAndType",
                JsonSerializer.Serialize(new Dictionary<string, string> { { "ShareType", shareType }, { "errCode", "-2" } }));
        }
    }

    class UnityPlayer
    {
        public static UnityPlayerActivity currentActivity = new UnityPlayerActivity();
    }

    class UnityPlayerActivity
    {
        public int Max(int a, int b) { return Math.Max(a, b); }
        public void ClickShake() { }

        public void SetAliPayInfo(string partner, string seller, string privateKey) { }

        // Pay requests are billing: nothing is paid, the SDK reports the payment cancelled.
        public void RequestAlixPay(string id, string subject, string body, float price, string notifyUrl)
        {
            Native.UnitySendMessage(AndroidJavaObject.MessageReceiver, "OnAliPayResponse", "cancel");
        }

        public void RequestUnionPay(string orderId, string tn, string itemName, float price)
        {
            Native.UnitySendMessage(AndroidJavaObject.MessageReceiver, "OnUnionPayResponse", "cancel");
        }

        public void RequestWeixinPay(string orderId, string name, float cost, string orderAmount, string mark,
            string notifyUrl, string businessId, string businessKey)
        {
            Native.UnitySendMessage(AndroidJavaObject.MessageReceiver, "OnWeiXinPayResponse", "cancel");
        }

        // No other app is installed on this phone.
        public int CheckHasInstallAPK(string packageName) { return 0; }
        public void LauchApp(string packageName, string className) { }
        public void InstallAPK(string fileName) { }
        public void RemoveApp(string packageName) { }

        public string GetDeviceInfo()
        {
            return JsonSerializer.Serialize(new Dictionary<string, object> { { "model", Environment.MachineName },
                { "os", RuntimeInformation.OSDescription }, { "cpu", RuntimeInformation.OSArchitecture.ToString() },
                { "cores", Environment.ProcessorCount } });
        }

        public void SetHTTPDNSHostFilter(string preResolve, string degradation) { }

        // No HTTPDNS service here: the URL comes back unresolved.
        public string GetIpByHTTPDNSAsync(string url) { return url; }

        public void OpenUrlByWebView(string url) { }

        public void CloseUrlForWebView()
        {
            Native.UnitySendMessage(AndroidJavaObject.WeChatReceiver, "WebViewDone", "");
        }

        // WeChat share or sign-in described by QPWX's JSON.
        public void WeiXin(string json)
        {
            JsonElement type;
            bool hasType = JsonDocument.Parse(json).RootElement.TryGetProperty("Type", out type);
            Native.WeChatResult(hasType ? type.ToString() : "Login");
        }

        public override string ToString() { return "com.unity3d.player.UnityPlayerActivity@" + GetHashCode().ToString("x"); }
    }

    // The WeChat plugin QPWX reaches with CallStatic.
    class QP2UNITY
    {
        public static void WXCALL(string message, bool isLong)
        {
            Native.WeChatResult(message);
        }
    }
}
