/*
 * Queues fault reports and uploads one per frame as a signed GET request. AddRequest enqueues;
 * Update takes the oldest entry and RequestUploadBug builds the URL. The endpoint is
 * UploadBugAddress indexed by AssetsBundleControl.PublishPlatform, the details are URL-escaped
 * JSON with desc, device and userid, and sign is the UnityToLua MD5 of handle, fault id, game id,
 * timestamp and key joined in that order. The callback treats a result.value of "0" as success.
 */
using UnityEngine;
using System.Collections;
using System;

using LitJson;
using System.Collections.Generic;

public class PerfMonitorManager : MonoBehaviour
{
    public static PerfLogLevel logLevel = PerfLogLevel.Perf_Normal;

    public PerfLogLevel _logLevel;

    struct RequestInfo
    {
        public string UserID;
        public int faultid;
        public string desc;

        public RequestInfo(string _userID, int _faultid, string _desc)
        {
            this.UserID = _userID;
            this.faultid = _faultid;
            this.desc = _desc;
        }
    }

    static System.Collections.Generic.Queue<RequestInfo> lstRequests = new Queue<RequestInfo>();

    public static string[] UploadBugAddress = {
        "http://192.168.1.167:7012/Services/api.ashx",      // 测试和release服的接口
        "http://192.168.1.167:7012/Services/api.ashx",      // 正式服的接口
        "http://mapi.example/Services/api.ashx",      //tt 测试服
        "http://192.168.1.167:7012/Services/api.ashx",      //tt 正式服
        "http://mapi.example/Services/api.ashx"       //pp 正式服
    };

    public static string SECURITY_KEY = "YOUR_SECURITY_KEY";

    public static long GetTimeStamp()
    {
        // Both times are local, so the difference counts seconds since the Unix epoch; a tick is
        // 100 ns, hence the division by 10,000,000.
        DateTime d1970 = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
        return (DateTime.Now.Ticks - d1970.Ticks) / 10000000;
    }

    // userid, 错误id, 具体信息
    public static void AddRequest(string UserID, int faultid, string desc)
    {
        lstRequests.Enqueue(new RequestInfo(UserID, faultid,desc));
    }

    // Use this for initialization
    void Start()
    {
        // The inspector value replaces the static level when the component starts.
        logLevel = _logLevel;
    }

    // Update is called once per frame
    void Update()
    {
        // 无数据
        if (lstRequests.Count == 0)
            return;

        // 队首
        RequestInfo data = lstRequests.Dequeue();

        // Only one report is sent per frame, so five queued reports take five frames.
        RequestUploadBug(data.UserID, data.faultid, data.desc);
    }

    void RequestUploadBug(string UserID, int faultid, string desc)
    {
        // 时间戳
        long nTimeStamp = GetTimeStamp();

        string clientCfg = UnityToLua.GetDeviceInfo();

        // 默认按照平台发送
        if (string.IsNullOrEmpty(clientCfg) == true)
            clientCfg = Application.platform.ToString();

        // Descriptions of 256 characters or more are cut to the first 256, so a 300-character text
        // sends 256.
        if (desc.Length >= 256) // 超出长度
        {
            Debug.Log("待截取，原始长度:" + desc.Length + ", desc:" + desc);
            desc = desc.Substring(0, 256);
        }

        Debug.Log(string.Format("===数据上报 id:{0} desc:{1} device:{2}, time={3}, platform={4}", faultid, desc, clientCfg, DateTime.Now, AssetsBundleControl.PublishPlatform));

        // url
        int platx = (int)AssetsBundleControl.PublishPlatform;
        // The platform's integer value must lie from 0 to 4 to index the five addresses, or this
        // throws.
        string sUrl = UploadBugAddress[platx];                       // api文档地址
        string handle = "clientfaultupload";

        // GameID
        Config _config = AssetsBundleControl.GetCurrentConfig();
        int gameID = _config.GameID;

        JsonData data = new JsonData();
        data["desc"] = desc;
        data["device"] = clientCfg;
        data["userid"] = UserID;
        string jsData = data.ToJson();
        // 编码json字符串
        string jsDataEncode = WWW.EscapeURL(jsData);

        // Values are joined with no separator, e.g. fault 3 and game 7 give "clientfaultupload37"
        // followed by the timestamp and key.
        string s = handle + faultid + gameID + nTimeStamp + SECURITY_KEY;
        string sign = UnityToLua.GetMD5String(s);

        sUrl = string.Format("{0}?handle={1}&faultid={2}&gameid={3}&faulttime={4}&details={5}&datatype=json&sign={6}",
            sUrl, handle, faultid, gameID, nTimeStamp, jsDataEncode, sign);

        Debug.Log("sUrl:" + sUrl);

        UnityToLua.GetFromURLAction(sUrl, RequestUploadBugCallback, null, string.Empty);
    }

    void RequestUploadBugCallback(WWW www)
    {
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            JsonData jsonobj = LitJson.JsonMapper.ToObject(www.text);
            if (jsonobj["result"]["value"].Equals("0")) // 成功
            {
                Debug.Log("上报数据成功");
            }
            else
            {
                Debug.Log("上报数据失败1: " + jsonobj["result"]["message"]);
            }
        }
        else
        {
            Debug.Log("上报数据失败2: " + www.error);
        }
    }
}
