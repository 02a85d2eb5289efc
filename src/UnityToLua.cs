/*
 * Bridges C# and a Lua state. InitLua creates the LuaState, opens native libraries, binds C#
 * types, runs the entry script, attaches a LuaLooper and then pushes language, config and
 * server-list data into Lua. C# reaches Lua only through the CallLua overloads, which route every
 * call through the global Lua functions SimpleInterface or UniInterface; Lua reaches C# through
 * the public static methods. Static flags and queues (connected, connectTimeout,
 * canRefreshServerList, m_dictTicks, m_dictURLS, mykeys) are filled by callers and drained in
 * Update and FixedUpdate, where ticks become WaitForSeconds coroutines and queued URLs become WWW
 * or BestHTTP download coroutines. Android calls go through the Java activity captured in Start
 * and iOS calls through XcodeSDK.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.IO;
using System;
using UnityEngine.UI;
using BestHTTP; 
using LuaInterface;


/// <summary>
/// Lua calls the static members, but ticks and URL requests are only started from an instance's
/// FixedUpdate, so they run only while an instance of this component is active.
/// </summary>
public class UnityToLua : MonoBehaviour
{
    /// <summary>
    /// Null until InitLua runs; CallLua dereferences it directly, which is why the pause handler,
    /// the Escape check and UnloadAssets test it first.
    /// </summary>
    public static LuaState luaMgr = null;

	/// <summary>
	/// Created in Start; MonitorStart and MonitorEnd use it, so they need Start to have run.
	/// </summary>
	public static PerfMonitor monitor;

    /// <summary>
    /// Added to this GameObject by InitLua and given luaMgr.
    /// </summary>
    public static LuaLooper loop = null;

    private int fish_i;

    /// <summary>
    /// Timers keyed by the id Lua passes to RegsiterTick. FixedUpdate starts a TickNotify coroutine
    /// for each entry whose bExcuted is false, and TickNotify sets it true before waiting, so each
    /// tick has at most one pending wait.
    /// </summary>
    static Dictionary<int, stTickInfo> m_dictTicks = new Dictionary<int, stTickInfo>();

    /// <summary>
    /// Requests queued by GetFromURL and GetFromURLAction; FixedUpdate starts one AskUrl per entry
    /// and then clears the list, so each entry is fetched once.
    /// </summary>
    static List<stURLInfo> m_dictURLS = new List<stURLInfo>();

    /// <summary>
    /// Keys polled every Update; Addmykey keeps the list free of duplicates.
    /// </summary>
    static List<KeyCode> mykeys = new List<KeyCode>();

    /// <summary>
    /// Joined with commas in Start and passed to SetHTTPDNSHostFilter as its first argument.
    /// </summary>
    static List<string> lstPreResolveHost = new List<string>() {
        "www.gamehost.example",
        "test-d.gamehost.example",
        "dev-d.gamehost.example",
        "d.gamehost.example",
        "m.gamehost.example",
        "mdq.gamehost.example",
        "mapi.gamehost.example",
        "mpay.gamehost.example",
        "dsy.gamehost.example",
    };

    /// <summary>
    /// Joined the same way and passed as the second argument of SetHTTPDNSHostFilter.
    /// </summary>
    static List<string> lstDegradationHost = new List<string>() {
        "degrade-api.partner.example",
    };

    /// <summary>
    /// A class rather than a struct, so m_dictTicks[key].bExcuted = true changes the stored entry;
    /// with a struct the indexer returns a copy and that assignment would not compile.
    /// </summary>
    class stTickInfo
    {
        public float fTime;
        public bool bOnce;
        public int nId;
        public bool bExcuted;
    };

    /// <summary>
    /// A value type: the list and each AskUrl coroutine hold their own copy.
    /// </summary>
    struct stURLInfo
    {
        public string URL;          //访问的URL
        public string backFuncName;     //回调的方法名称，如果为空，则不调用
        public Action<WWW> backAction;      //回调使用委托
        public GameObject TextureObj;   //下载内容为Texture如果为空，则不将texture赋值给GameObject
        public string DownloadPath;     //存储下载内容的位置
    }

    //暂时当连接成功和失败的数据包，在此处，当更新后，迁移出去
    public static bool connected = false;

    //连接过期，重试！
    public static bool connectTimeout = false;

    /// <summary>
    /// Set only in Start and only on Android; every Java call below checks the platform before
    /// using it.
    /// </summary>
    public static AndroidJavaObject m_JavaActivity;     //Java的activity

    //打开lua扩展库
    void OpenLibs()
    {
        // Called by InitLua on a fresh LuaState before binding and the entry script, so the
        // scripts can use these native modules as soon as they run.
        luaMgr.OpenLibs(LuaDLL.luaopen_pb);
        luaMgr.OpenLibs(LuaDLL.luaopen_lpeg);
        luaMgr.OpenLibs(LuaDLL.luaopen_cjson);
        luaMgr.OpenLibs(LuaDLL.luaopen_cjson_safe);
        luaMgr.OpenLibs(LuaDLL.luaopen_bit);
        luaMgr.OpenLibs(LuaDLL.luaopen_socket_core);
    }

    //初始化lua环境
    public void InitLua()
    {
        // The order matters: libraries and bindings must exist before Start and DoFile, and the
        // data calls below must come before CallLua("Start") so Lua's start handler already has
        // them.
        luaMgr = new LuaState();
        OpenLibs();
        // Empties the Lua stack that the library registration may have left values on.
        luaMgr.LuaSetTop(0);
        LuaBinder.Bind(luaMgr);
        LuaCoroutine.Register(luaMgr, this);
        luaMgr.Start();
        // CallLua looks up SimpleInterface and UniInterface as globals, so they must be defined
        // once this script has run; otherwise every CallLua returns null without calling anything.
        luaMgr.DoFile("BY/UnityToLua.Lua");
        loop = gameObject.AddComponent<LuaLooper>();
        loop.luaState = luaMgr;

        // PlayerPrefs.GetInt returns 0 when the key was never saved; the same value is sent as
        // both the old and the new language.
        int nLangage = PlayerPrefs.GetInt("Langage");
        CallLua("OnLangageChange", nLangage, nLangage);
        // The third argument joins two version numbers with a dot, so a big version 2 and an
        // assets version 7 give "2.7".
        CallLua("OnGetConfig", AssetsBundleControl.GetCurrentConfig().GameID.ToString(),
            AssetsBundleControl.GetCurrentConfig().Market.ToString(),
            AssetsBundleControl.myBigVersion + "." + AssetsBundleControl.myAssetsVersion);
        // Without a list nothing is sent here; a later list reaches Lua only through
        // RefreshServerList, which Update turns into OnRefreshServerList.
        if (AssetsBundleControl.getWebSg() != null)
        {
            UIDebug.Log("call_OnSetServerList" + AssetsBundleControl.getWebSg());
            CallLua("OnSetServerList", AssetsBundleControl.getWebSg());
        }
        CallLua("Start");
    }

    void Start()
    {
        // The Java activity is fetched before the host filter below, because on Android
        // SetHTTPDNSHostFilter calls it.
        monitor = new PerfMonitor();
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            m_JavaActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            Debug.Log("====UnityToLua::Start JavaActivity=" + m_JavaActivity.ToString());
        }
        // With hosts a and b this gives "a,b"; an empty list would give an empty string.
        string sPreResolve = string.Join(",", lstPreResolveHost.ToArray());
        string sDegradation = string.Join(",", lstDegradationHost.ToArray());
        Debug.Log("Set HTTPDNS HostFilter  LIST::" + sPreResolve + "; " + sDegradation);
        SetHTTPDNSHostFilter(sPreResolve, sDegradation);
    }

    void OnApplicationFocus(bool bFocus)
    {
    }

    /// <summary>
    /// Unity passes true when the app goes to the background and false when it returns; the null
    /// checks cover a pause before InitLua has created the Lua state.
    /// </summary>
    void OnApplicationPause(bool bPause)
    {
        Debug.Log("--------OnApplicationPause---" + bPause);
        UIDebug.Log("OnApplicationPause");
        if (bPause)
        {
            Debug.Log("游戏暂停 一切停止");
            if (luaMgr != null)
            {
                CallLua("OnPauseGame");
            }
        }
        else
        {
            Debug.Log("游戏开始  万物生机");
            if (luaMgr != null)
            {
                CallLua("OnReturnGame");
            }
        }
    }

    void Update()
    {
        // Each flag is cleared before Lua is called, so an exception thrown from Lua does not
        // repeat the call on every later frame.
        if (connected)
        {
            connected = false;
            CallLua("OnConnected");
            Debug.Log("连接服务器成功！");
        }

        if (connectTimeout)
        {
            connectTimeout = false;
            CallLua("ConnectTimeOut");
            Debug.LogError("连接服务器失败, 重试！");
        }

        // Several RefreshServerList calls between two frames collapse into one OnRefreshServerList
        // call.
        if (canRefreshServerList)
        {
            canRefreshServerList = false;
            Debug.Log("call_OnRefreshServerList:" + string.Join(",", AssetsBundleControl.getWebSg()));
            CallLua("OnRefreshServerList", AssetsBundleControl.getWebSg());
        }

        if (luaMgr != null && Input.GetKeyUp(KeyCode.Escape))
        {
            CallLua("OnMenuBack");
        }

        if (mykeys.Count > 0)
        {
            for (int i = 0; i < mykeys.Count; i++)
            {
                // Down is checked first, so a key that goes down and up within one frame reports
                // only GetKeyDown. The key is wrapped in an array, which selects the UniInterface
                // overload.
                if (Input.GetKeyDown(mykeys[i]))
                {
                    object[] objs = { mykeys[i] };
                    CallLua("GetKeyDown", objs);
                }
                else if (Input.GetKeyUp(mykeys[i]))
                {
                    object[] objs = { mykeys[i] };
                    CallLua("GetKeyUp", objs);
                }
            }
        }
    }

    void LateUpdate()
    {
    }

    /// <summary>
    /// Runs at the physics rate, so queued ticks and URLs start at the next fixed step rather than
    /// the next frame.
    /// </summary>
    void FixedUpdate()
    {
        if (m_dictTicks.Count > 0)
        {
            // StartCoroutine runs TickNotify at once up to its first yield; that part only changes
            // a field of an entry and not the dictionary itself, so this enumeration stays valid.
            foreach (int key in m_dictTicks.Keys)
            {
                if (!m_dictTicks[key].bExcuted)
                {
                    StartCoroutine(TickNotify(key));
                }
            }
        }

        if (m_dictURLS.Count > 0)
        {
            for (int i = 0; i < m_dictURLS.Count; i++)
            {
                StartCoroutine(AskUrl(m_dictURLS[i]));
            }
            // Cleared only after every queued entry has been started; the copies passed to AskUrl
            // keep their data.
            m_dictURLS.Clear();
        }
    }

    //----------------回调lua ---------------
    //C#调用lua的函数接口
    //

    public static object[] CallLua(string sFuncName)
    {
        // The fixed-arity overloads all call Lua's SimpleInterface with the function name followed
        // by each argument as a separate Lua value. The global is looked up on every call; when it
        // is missing, null is returned.
        LuaFunction method = luaMgr.GetFunction("SimpleInterface", true);
        if (method != null)
        {
            return method.Call(new object[] { sFuncName });
        }
        return null;
    }




    public static object[] CallLua(string sFuncName, string para1)
    {
        LuaFunction method = luaMgr.GetFunction("SimpleInterface", true);
        if (method != null)
        {
            return method.Call(new object[] { sFuncName, para1 });
        }
        return null;
    }


    /// <summary>
    /// Selected for non-string arguments, such as TickNotify's int id and bool flag.
    /// </summary>
    public static object[] CallLua(string sFuncName, object para1, object para2)
    {
        LuaFunction method = luaMgr.GetFunction("SimpleInterface", true);
        if (method != null)
        {
            return method.Call(new object[] { sFuncName, para1, para2 });
        }
        return null;
    }


    public static object[] CallLua(string sFuncName, string para1, string para2, string para3)
    {
        LuaFunction method = luaMgr.GetFunction("SimpleInterface", true);
        if (method != null)
        {
            return method.Call(new object[] { sFuncName, para1, para2, para3 });
        }
        return null;
    }

    public static object[] CallLua(string sFuncName, string para1, string para2, string para3, string para4,
        string para5, string para6, string para7)
    {
        LuaFunction method = luaMgr.GetFunction("SimpleInterface", true);
        if (method != null)
        {
            return method.Call(new object[] { sFuncName, para1, para2, para3, para4, para5, para6, para7 });
        }
        return null;
    }


    /// <summary>
    /// Calls UniInterface instead, passing the name and the whole array as one value rather than
    /// spreading the elements. A C# object[] selects this overload.
    /// </summary>
    public static object[] CallLua(string sFuncName, object[] args)
    {
        LuaFunction method = luaMgr.GetFunction("UniInterface", true);
        if (method != null)
        {
            return method.Call(new object[] { sFuncName, args });
        }
        return null;
    }
    //---------------发送服务器中的游戏部分--------------------------
    public static void SendFrameMessage(int nMsg, int nServerType, int nServerID)
    {
        // Thin forwarders to SocketSend for Lua.
        SocketSend.SendFrameMessage(nMsg, nServerType, nServerID);
    }

    public static void SendGameMessage(int nMsg, int nRoomId)
    {
        SocketSend.SendGameMessage(nMsg, nRoomId);
    }

    //lua调用unity资源加载的入口
    public static GameObject CreatResouce(String path,String parentpath,String point,String scale,String rotation,bool worldPositionStays=true)
    {
        // Paths have the form "bundle/asset": "ui/Panel" loads asset "Panel" from the bundle
        // registered as "ui" in AssetsDic, and further segments are ignored. A path with no '/'
        // throws when namestrs[1] is read. A path equal to a name registered by AddToPackge is
        // taken from PackageManager instead of being instantiated.
        RectTransform tempr = null;
        if (PACKAGE.Contains(path)) {
             tempr = PackageManager.Getobj(path);
        } else { 
           namestrs = path.Split('/');
           Debug.Log(namestrs[0]+"____"+namestrs[1]);
           GameObject temp = GameObject.Instantiate(AssetsBundleControl.AssetsDic[namestrs[0]].LoadAsset(namestrs[1])) as GameObject;
           try
           {
                tempr = temp.GetComponent<RectTransform>();
                if (tempr == null)
                {
                    return temp;
                }
           }
           catch (Exception e)
           {
                // When the object has no RectTransform or is no GameObject, it is returned as it
                // is, without a parent or a transform being applied.
                return temp;
           }
        }
        // Parents are cached by their path on first use, and looked up again once destroyed.
        // GameObject.Find only sees active objects: with no such parent the object stays at the root.
        if (!parentsDic.ContainsKey(parentpath) || parentsDic[parentpath] == null)
        {
            GameObject parent = GameObject.Find(parentpath);
            parentsDic[parentpath] = parent == null ? null : parent.transform;
        }
        tempr.transform.SetParent(parentsDic[parentpath], worldPositionStays);
        // point, scale and rotation are strings parsed by StrToVec3. The position is applied as an
        // anchored position, not as a world position.
        tempr.anchoredPosition3D = MethodLibrary.StrToVec3(point);
        tempr.transform.localScale =MethodLibrary.StrToVec3(scale);
        tempr.transform.localEulerAngles = MethodLibrary.StrToVec3(rotation);
        // Activated only after parent, position, scale and rotation are set.
        tempr.gameObject.SetActive(true);
        return tempr.gameObject;
    }

    static Transform Tpack;
    static string Packname;
    /// <summary>
    /// Each name is instantiated and handed to PackageManager once; repeat calls with the same
    /// Pname do nothing. The clone is renamed to Pname, and CreatResouce matches its whole path
    /// against these names, so it has to be called with Pname alone.
    /// </summary>
    public static void AddToPackge(String Ppath,string Pname) {
        if (!PACKAGE.Contains(Pname)) {
            PACKAGE.Add(Pname);
            GameObject temp = GameObject.Instantiate(AssetsBundleControl.AssetsDic[Ppath].LoadAsset(Pname)) as GameObject;
            temp.name =Pname;
            PackageManager.InitObj(temp);
        }
    }

    /// <summary>
    /// Names registered by AddToPackge.
    /// </summary>
    static List<String> PACKAGE = new List<String>();
    /// <summary>
    /// Shared scratch array for the split paths, overwritten by each loader call.
    /// </summary>
    static String[] namestrs;
    /// <summary>
    /// Parent transforms cached by path; a value may be null when no active object had that path.
    /// </summary>
    static Dictionary<String, Transform> parentsDic = new Dictionary<string, Transform>();
	//lua调用unity资源加载的入口
	public static object LoadResouce(String path)
	{
        // Same "bundle/asset" convention as CreatResouce; an unknown bundle name throws
        // KeyNotFoundException from the dictionary.
        namestrs = path.Split('/');
        return AssetsBundleControl.AssetsDic[namestrs[0]].LoadAsset(namestrs[1]);
	}

    public static Sprite LoadResouceBySprite(String path)
    {
        namestrs = path.Split('/');
        // Passing the type makes LoadAsset look for an asset of that type; the as cast yields null
        // if none matches.
        return AssetsBundleControl.AssetsDic[namestrs[0]].LoadAsset(namestrs[1], typeof(Sprite)) as Sprite;
    }

    public static Font LoadResouceByFont(String path)
    {
        namestrs = path.Split('/');
        return AssetsBundleControl.AssetsDic[namestrs[0]].LoadAsset(namestrs[1], typeof(Font)) as Font;
    }


	public static void DestroyGameObject(GameObject obj)
	{
        GameObject.Destroy(obj);
	}

    /// <summary>
    /// Dictionary.Add throws ArgumentException for an id that is already registered, so Lua must
    /// unregister an id before reusing it. bExcuted starts false, so the next FixedUpdate starts
    /// the wait. t is in seconds of scaled time, as WaitForSeconds uses.
    /// </summary>
    public static void RegsiterTick(int id, float t, bool once)
    {
       
        stTickInfo st = new stTickInfo();
        st.fTime = t;
        st.bOnce = once;
        st.nId = id;
        
        m_dictTicks.Add(id, st);
    }

    public static bool UnRegsiterTick(int id)
    {
        // Returns false for an unknown id. A wait that is already pending is not stopped;
        // TickNotify then finds the key gone.
        if (m_dictTicks.ContainsKey(id))
        {
            m_dictTicks.Remove(id);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Started by FixedUpdate. It marks the tick busy, waits fTime, calls Lua's TickNotify with the
    /// id and once flag, and then removes a one-shot tick or clears bExcuted so the next
    /// FixedUpdate starts a new wait. A repeating tick with fTime 0.5 therefore fires about every
    /// 0.5 s plus up to one fixed step.
    /// </summary>
    IEnumerator TickNotify(int key)
    {
        // The tick may be unregistered during the wait. The try block covers the lookups that
        // would then throw, so the notification is simply dropped. An error in Lua is logged, and
        // the tick then ends or goes on as after a call.
        if (m_dictTicks.ContainsKey(key))
        {
            m_dictTicks[key].bExcuted = true;
            yield return new WaitForSeconds(m_dictTicks[key].fTime);
            try
            {
                try
                {
                    UnityToLua.CallLua("TickNotify", m_dictTicks[key].nId, m_dictTicks[key].bOnce);
                }
                catch (Exception e) when (m_dictTicks.ContainsKey(key))
                {
                    Debug.LogError(e.ToString());
                }
                if (m_dictTicks[key].bOnce)
                {
                    m_dictTicks.Remove(key);
                }
                else
                {
                    m_dictTicks[key].bExcuted = false;
                }
            }
            catch
            {
            }
        }
    }

    public static void ConnectServer(string ip,int port)
    {
        // The address is set on the singleton before ConnectServer is called.
        ClientConnect.Instance.IP = ip;
        ClientConnect.Instance.Port = port;

        ClientConnect.Instance.ConnectServer();
    }

    public static void DisConnect()
    {
        ClientConnect.Instance.DisConnect(false);
    }

    /// <summary>
    /// Returns -1 with no network, 1 when the client reports a connection and 0 otherwise.
    /// NotReachable covers Wi-Fi and carrier data together, and it is checked first, so an offline
    /// device reports -1 whatever the socket state.
    /// </summary>
    public static int GetConnected()
    {
        //检查WIFI状态
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return -1;
        }

        if (ClientConnect.Instance.IsConnected())
            return 1;
        else
            return 0;
    }

    public static string GetMD5(string str)
    {
        // The input is lowercased, hashed, base64-encoded as UTF-8 text and hashed again, so "ABC"
        // and "abc" give the same result.
        string strMD51 = SocketSend.Md5Encrypt(str.ToLower());
        
        //字符串转 base64
        string str1 = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(strMD51));

        //再碾MD5成功
        return SocketSend.Md5Encrypt(str1);

    }

    public static string GetMD5String(string str)
    {
        // One hash of the exact input with no lowercasing, so the result differs from GetMD5 for
        // the same string.
        return SocketSend.Md5Encrypt(str);
    }

    public static string GetBasePath()
    {
        return MethodLibrary.ApplicationPath();
    }

    public static int GetPlatform()
    {
        return (int)MethodLibrary.GetPlaform();
    }

    public static void SetUserInfo(string key, string value)
    {
        // Values are kept in PlayerPrefs; GetUserInfo returns an empty string for a key that was
        // never set.
        PlayerPrefs.SetString(key, value);
    }

    public static string GetUserInfo(string key)
    {
        return PlayerPrefs.GetString(key);
    }

    //java测试接口
    public static int JavaTest1(int a,int b)
    {
        // Off Android it returns 0 without calling Java.
        Debug.Log("JavaTest1 a:" + a);
        Debug.Log("JavaTest1 b:" + b);
        int iRet = 0;
        if (Application.platform == RuntimePlatform.Android)
        {
            iRet = m_JavaActivity.Call<int>("Max", a, b);
        }
        return iRet;
    }

    //java测试接口
    public static void JavaTest2()
    {
        Debug.Log("JavaTest2~!!!!!");
        if (Application.platform == RuntimePlatform.Android)
        {
            m_JavaActivity.Call("ClickShake");
        }
    }

    public static void SetAliPayInfo(string sPartner, string sSeller, string sPrivate)
    {
        // This and the payment requests below only forward their arguments to the Java method of
        // the same name on Android and return nothing; on other platforms they do nothing.
        if (Application.platform == RuntimePlatform.Android)
        {
            m_JavaActivity.Call("SetAliPayInfo", sPartner, sSeller, sPrivate);
        }
    }

    //支付宝支付
    public static void RequestAlixPay(string id, string subject, string body, float price, string notify_url)
    {
        Debug.Log("RequestAlixPay~!!!!!");
        if (Application.platform == RuntimePlatform.Android)
        {
            m_JavaActivity.Call("RequestAlixPay", id, subject, body, price, notify_url);
        }
    }

    //unionpay
    public static void RequestUnionPay(string orderid, string TN, string ItemName, float price)
    {
        Debug.Log("RequestUnionPay~!!!!!");
        if (Application.platform == RuntimePlatform.Android)
        {
            m_JavaActivity.Call("RequestUnionPay", orderid, TN, ItemName, price);
        }
    }

    public static void RequestWeixinPay(string orderid,string name,float cost, string orderAmount,string mark, string notify_url,string sBusinessID,string sBusinessKey)
    {
        Debug.Log("RequestWeixinPay~!!!!!");
        if (Application.platform == RuntimePlatform.Android)
        {
            m_JavaActivity.Call("RequestWeixinPay", orderid, name,cost, orderAmount,mark, notify_url,sBusinessID,sBusinessKey);
        }
    }
    //********************************************************
    //检查app是否已经安装
    public static int CheckHasInstallAPK(string strPackageName)
    {
        // Returns 0 on platforms other than Android; other values come from the Java method.
        int iRet = 0;
        if (Application.platform == RuntimePlatform.Android)
        {
            UIDebug.Log("CheckHasInstallAPK strPackageName="+strPackageName);
            iRet = m_JavaActivity.Call<int>("CheckHasInstallAPK", strPackageName);
        }
        return iRet;
    }

    
    //********************************************************
    //启动app
    public static void LauchApp(string packageName,string className)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            UIDebug.Log("LauchApp packageName=" + packageName + "\nclassName=" + className);
            m_JavaActivity.Call("LauchApp", packageName, className);

        }
    }

    //********************************************************
    //安装app
    public static void InstallAPK(string filename)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            m_JavaActivity.Call("InstallAPK",filename);
        }
    }
    

    //********************************************************
    //卸载app
    public static void RemoveApp(string packageName)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            m_JavaActivity.Call("RemoveApp", packageName);
        }
    }
    
   
    public static string GetDeviceInfo()
    {
        // Empty on platforms other than Android and iOS.
        string s = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            s = m_JavaActivity.Call<string>("GetDeviceInfo");
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            s = XcodeSDK.Instance.GetDevicesInfo();
        }
        return s;
    }

    public static void SetHTTPDNSHostFilter(string lstPreResolve, string lstDegradation)
    {
        // On other platforms no filter is set.
        if (Application.platform == RuntimePlatform.Android)
        {
            m_JavaActivity.Call("SetHTTPDNSHostFilter", lstPreResolve, lstDegradation);
        }
        else
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            XcodeSDK.Instance.SetHTTPDNSHostFilter(lstPreResolve, lstDegradation);
        }
    }

    /// <summary>
    /// Returned as an int by GetIpByHTTPDNSAsync: 0 for local, 1 for http and 2 for https.
    /// </summary>
    enum UrlType
    {
        localUrl,
        httpUrl,
        httpsUrl,
    }

    public static int GetIpByHTTPDNSAsync(string originalUrl, out string newUrl, out string hostname)
    {
        // newUrl defaults to the input, so when HTTPDNS is off or no lookup succeeds the caller
        // gets the original URL. A relative string makes uri.Host throw.
        newUrl = originalUrl;

        Uri uri = new Uri(originalUrl, UriKind.RelativeOrAbsolute);
        hostname = uri.Host;

        var t = UrlType.localUrl;
        // https is tested first because every https URL also starts with "http". Any other scheme,
        // such as file, stays localUrl and is never looked up.
        if (uri.AbsoluteUri.StartsWith("https", StringComparison.OrdinalIgnoreCase))
        {
            t = UrlType.httpsUrl;
        }
        else if (uri.AbsoluteUri.StartsWith("http", StringComparison.OrdinalIgnoreCase))
        {
            t = UrlType.httpUrl;
        }
        
        if (!AssetsBundleControl.useHTTPDNS)
        {
            Debug.Log("不使用HTTTPDNS");
            return (int)t;
        }
        int tryCount = 0;

        // Up to three attempts, stopping at the first result that differs from the input. If the
        // first two return the input and the third returns a rewritten URL, tryCount is 3 and that
        // URL is used. On other platforms the loop runs three times without changing newUrl.
        do
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (t == UrlType.httpUrl || t == UrlType.httpsUrl)
                    newUrl = m_JavaActivity.Call<string>("GetIpByHTTPDNSAsync", originalUrl);
            }
            else
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (t == UrlType.httpUrl || t == UrlType.httpsUrl)
                    newUrl = XcodeSDK.Instance.GetIpByHTTPDNSAsync(originalUrl);
            }
            else
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                // In the Windows editor two test host names are mapped to fixed addresses.
                // string.Replace swaps every occurrence of the host text, including any in the
                // path or query.
                if (uri.Host.Equals("test-d.gamehost.example", StringComparison.OrdinalIgnoreCase))
                {
                    newUrl = originalUrl.Replace(uri.Host, "203.0.113.10");
                }
                else
                if (uri.Host.Equals("d.gamehost.example", StringComparison.OrdinalIgnoreCase))
                {
                    newUrl = originalUrl.Replace(uri.Host, "203.0.113.11");
                }
            }

            tryCount++;

            Debug.Log(string.Format("GetIpByHTTPDNSAsync Ret:{0}->{1}, by{2}", originalUrl, newUrl, tryCount));
        } while (tryCount < 3 && originalUrl.Equals(newUrl));

        return (int)t;
    }

    /// <summary>
    /// 查找GameObject
    /// </summary>
    /// <param name="str">str路径</param>
    /// <returns></returns>
    public static GameObject FindGameObject(string str)
    {
        // GameObject.Find only returns active objects; a path containing '/' is looked up through
        // the hierarchy.
        if (str == null)
        {
            return null;
        }
        return GameObject.Find(str);
    }

    public static void ConnectToUpdate(string ip,int port,int gameid,int lversion)
    {
        ConnectUpdate.Instance.ConnectUpdateServer(ip, port, gameid, lversion, String.Empty);
    }

    public static void RetryGetWebSGInfo()
    {
        ConnectUpdate.Instance.RetryGetWebSG();
    }

    /// <summary>
    /// Set by RefreshServerList and consumed by the next Update, so Lua is told on the main thread.
    /// </summary>
    static bool canRefreshServerList = false;
    public static void RefreshServerList()
    {
        canRefreshServerList = true;
    }

    //强制释放内存
    public static void UnloadAssets()
    {
        // The C# collection runs first so objects it frees no longer hold assets;
        // UnloadUnusedAssets returns an operation that is not awaited here, and the Lua state then
        // runs a full collection.
        GC.Collect();
        Resources.UnloadUnusedAssets();
        if (null != luaMgr)
        {
            luaMgr.LuaGC(LuaGCOptions.LUA_GCCOLLECT, 0);
        }
    }

    //播放音效和音乐
    public static void PlaySound(string name,bool isSound)
    {
        // isSound true plays a sound effect; false plays background music by name.
        if (isSound)
        {
            SoundControl.PlaySound(name);
        }
        else
        {
            SoundControl.PlayBackMusicName(name);
        }
    }

    /// <summary>
    /// 从URL获取东西
    /// </summary>
    /// <param name="_url">Url地址</param>
    /// <param name="_backFunc">lua中的回调</param>
    /// <param name="_textureObj">返回如果是texture要赋值过去的GameObject</param>
    public static void GetFromURL(string _url, string _backFunc, GameObject _textureObj, string _downloadPath)
    {
        // Only queues the request; FixedUpdate starts it. An empty or whitespace _downloadPath
        // means a plain WWW request, anything else a BestHTTP download written to that path; the
        // path must not be null, because AskUrl trims it. An empty _backFunc skips the Lua
        // callback.
        stURLInfo st = new stURLInfo();

        st.URL = _url;
        st.backFuncName = _backFunc;
        st.backAction = null;
        st.TextureObj = _textureObj;
        st.DownloadPath = _downloadPath;
        
        m_dictURLS.Add(st);
    }

    /// <summary>
    /// 从URL获取东西
    /// </summary>
    /// <param name="_url">Url地址</param>
    public static void GetFromURLAction(string _url, Action<WWW> _backAction, GameObject _textureObj,string _downloadPath)
    {
       // backAction is invoked only on the WWW path, that is with an empty _downloadPath; on the
       // download path it only causes a log entry.
       stURLInfo st = new stURLInfo()
       {
           URL = _url,
           backFuncName = string.Empty,
           backAction = _backAction,
           TextureObj = _textureObj,
           DownloadPath = _downloadPath,
        };

        m_dictURLS.Add(st);
    }

    //使用webview打开一个url
    public static void OpenUrlWithWebView(string _url)
    {
        print("尝试用webview打开网页~！！");
        UIDebug.Log("_url=" + _url);

        // On other platforms it only logs.
        if (Application.platform == RuntimePlatform.Android)
        {
            print("安卓平台，使用java接口进行webview方式打开网页~！");
            m_JavaActivity.Call("OpenUrlByWebView", _url);
            print("0000000000000000");
        }
        print("11111111111111111");
    }

    //关闭用webview打开的网页
    public static void CloseUrlForWebView()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            m_JavaActivity.Call("CloseUrlForWebView");
        }
    }

    //发送支付信息至服务器
    public static void PostMsgToWeb(string _url, string _content)
    {
        // The "OpenURL" content is a command that opens _url in the system browser instead of
        // posting.
        if (_content == "OpenURL")
        {
            print("url===" + _url);
            Application.OpenURL(_url);
            return;
        }
        System.Text.Encoding encoding = System.Text.Encoding.UTF8;
        byte[] postData = encoding.GetBytes(_content);

        // The POST runs synchronously, so the calling thread waits for the whole response; a
        // failed request throws from GetResponse and Lua is not called.
        System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(_url);

        request.Method = "POST";
        request.ContentType = "application/x-www-form-urlencoded";

        using (System.IO.Stream writer = request.GetRequestStream())
        {
            writer.Write(postData, 0, postData.Length);
        }

        string result;
        using (System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse())
        using (System.IO.StreamReader reader = new System.IO.StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8))
        {
            result = reader.ReadToEnd();
        }
        Debug.LogError("支付返回数据:" + result);
        // An empty body skips the callback. Otherwise it must be JSON, and Lua receives the raw
        // body plus orderId, or an empty string when that key is missing.
        if (result != string.Empty)
        {
            LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(result);
            System.Collections.IDictionary jsonDataD = jsonData;
            string order_id = string.Empty;
            if (jsonDataD.Contains("orderId"))
            {
                order_id = jsonData["orderId"].ToString();
                Debug.LogError("支付返回 orderId:" + order_id);
            }
            else
            {
                Debug.LogError("没有这个值");
            }
            CallLua("onQzsdkH5PayRsp", result, order_id);
        }
    }

    //开一个协程访问URL
    IEnumerator AskUrl(stURLInfo st)
    {
        // Started by FixedUpdate for each queued request. Both paths register progress, wait for
        // completion, assign a texture on success, notify Lua through UniInterface with the
        // callback name and the request object, and dispose the request. Lua gets the object even
        // when the request failed, so it must check the error itself, and it must not keep the
        // object after the callback returns.
        bool isHttpGet = string.IsNullOrEmpty(st.DownloadPath.Trim());
        if (isHttpGet)
        {
            WWW www = new WWW(st.URL);
            // Progress is keyed by URL: a second request for the same URL at once takes its entry.
            UrlProgress[www.url] = new UrlProgInfo(www, null);
            yield return www;
            UrlProgress.Remove(www.url);
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                //下载成功
                if (null != st.TextureObj)
                {
                    // TextureObj must have a RawImage; without one GetComponent returns null and
                    // the assignment throws.
                    st.TextureObj.GetComponent<RawImage>().texture = www.texture;
                }

            }
            else
            {
                print("www.error=" + www.error);
                Debug.LogError("下载出错：" + www.error);
            }
            if (!string.IsNullOrEmpty(st.backFuncName))
            {
                object[] objs = { st.backFuncName, www };
                UnityToLua.CallLua("OnUrlReponse", objs);
            }

            if (null != st.backAction)
            {
                st.backAction(www);
            }

            www.Dispose();
        }
        else   
        {
            WWWBestHttp www = new WWWBestHttp(st.URL);
            UrlProgress[st.URL] = new UrlProgInfo(null, www);
            // The BestHTTP request is waited on as a nested coroutine.
            yield return StartCoroutine(www);
            UrlProgress.Remove(st.URL);
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                //下载成功

                if (null != st.TextureObj)
                {
                    st.TextureObj.GetComponent<RawImage>().texture = www.texture;
                }

                // In the macOS editor the path is relative to the folder two levels above Assets:
                // a dataPath of /p/Proj/Assets and a DownloadPath of "/dl/a.bin" give
                // "/p/dl/a.bin". The parts are concatenated with no separator, so DownloadPath
                // needs a leading one.
                if (Application.platform == RuntimePlatform.OSXEditor)
                {
                    DirectoryInfo di = new DirectoryInfo(Application.dataPath);
                    string strName = di.Parent.Parent.FullName + st.DownloadPath;
                    File.WriteAllBytes(strName, www.bytes);
                }
                else
                {
                    // File.WriteAllBytes does not create folders, so the target directory must
                    // already exist; WriteBytes below creates it.
                    File.WriteAllBytes(st.DownloadPath, www.bytes);
                }
            }
            else
            {
                print("www.error=" + www.error + "\n"
                    + www.isDone + ", " + www.downloaded + "/" + www.downloadLength + ", " + www.url);
                Debug.LogError("下载出错：" + www.error);

            }
            if (!string.IsNullOrEmpty(st.backFuncName))
            {
                object[] objs = { st.backFuncName, www };
                UnityToLua.CallLua("OnUrlReponse", objs);
            }

            if (null != st.backAction)
            {
                Debug.LogError("USE WWW!!!");
            }

            www.Dispose();
        }
    }

    /// <summary>
    /// Exactly one field is set: www1 on the WWW path and www2 on the download path.
    /// </summary>
    internal class UrlProgInfo
    {
        internal UrlProgInfo(WWW _www1, WWWBestHttp _www2)
        {
            www1 = _www1; www2 = _www2;
        }

        internal WWW www1;
        internal WWWBestHttp www2;
    }

    /// <summary>
    /// Entries exist only while a request is in flight; AskUrl removes them once it finishes.
    /// </summary>
    static Dictionary<string, UrlProgInfo> UrlProgress = new Dictionary<string, UrlProgInfo>();
    //获取某个URL请求进度
    public static float GetUrlProgress(string sUrl)
    {
        float f = 1.0f;
        UrlProgInfo info;
        if (UrlProgress.Count > 0 && UrlProgress.TryGetValue(sUrl, out info) && null != info)
        {
            if (null != info.www1)
                f = info.www1.progress;
            else
               if (null != info.www2)
                f = info.www2.progress;
            else
                Debug.Log("info.www1 null,info.www2 null");
        }
        return f;
    }
    //-------------Debug用--------------
    public static string GetAppDataPath()
    {
        return MethodLibrary.ApplicationPath();
    }

    public static void CreateDirectory(string path)
    {
        // Takes a file path and creates its parent folder: "a/b/c.txt" creates "a/b". A bare file
        // name gives an empty directory name, which Directory.CreateDirectory rejects.
        string dir = System.IO.Path.GetDirectoryName(path);
        if (!System.IO.Directory.Exists(dir))
        {
            System.IO.Directory.CreateDirectory(dir);
        }
    }
    public static void WriteBytes(string path, byte[] content)
    {
        CreateDirectory(path);
        // The folder is created first, then the file is written, replacing any existing content.
        System.IO.File.WriteAllBytes(path, content);
    }

    public static bool IsNetAvailable()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    //load加密的lua文件
    public static string LoadFileByXXTea(string strFile)
    {
        return XXTeaFile.LoadFileByXXTea(strFile);
    }

    //save加密的lua文件
    public static void SaveFileByXXTea(string strFile, string strBody)
    {
        XXTeaFile.SaveFileByXXTea(strFile, strBody);
    }

    //设置LOG保存路径
    public static void SetLogSavePath(string strPath)
    {
        LogSystem.SetSavePath(strPath);
    }

    //增加监控
    public static void Addmykey(KeyCode key)
    {
        // Duplicates are refused, so each key is reported at most once per frame.
        if (!mykeys.Contains(key))
        {
            mykeys.Add(key);
        }
    }

    //删除监控
    public static void RemovemyKey(KeyCode key)
    {
        if (mykeys.Contains(key))
        {
            mykeys.Remove(key);
        }
    }

    public static void Log(string strMess)
    {
        UIDebug.Log(strMess);
    }

    /// <summary>
    /// Reads four entries, so fewer than four arguments throw IndexOutOfRangeException.
    /// </summary>
    public static void Test(params object[] datas)
    {
        Debug.Log(datas[0]);
        Debug.Log(datas[1]);
        Debug.Log(datas[2]);
        Debug.Log(datas[3]);

    }

    public static void Test2(string strTest, int a, int b, int c)
    {

    }

    //获取语种
    public static int GetLangageValue()
    {
        return PlayerPrefs.GetInt("Langage");
    }

    public static GameObject CreatGameObject(GameObject obj, string point)
    {
        GameObject tempp = null;
        // Every exception is swallowed: a null obj gives null, while a failure in StrToVec3
        // returns the clone at the position it was instantiated with.
        try
        {
            tempp = GameObject.Instantiate<GameObject>(obj);
            tempp.transform.position =MethodLibrary.StrToVec3(point);
        }
        catch
        {
        }

        return tempp;
    }
    //设置世界坐标
    public static void SetRectPosition(Transform target, string vec)
    {
        // Sets anchoredPosition3D, so target must have a RectTransform.
        target.GetComponent<RectTransform>().anchoredPosition3D = MethodLibrary.StrToVec3(vec);
    }
    //设置scale大小
    public static void SetLocalScale(Transform target, string vec)
    {
        target.localScale = MethodLibrary.StrToVec3(vec);
    }
    //设置本地坐标
    public static void SetLocalPosition(Transform target, string vec)
    {
        target.localPosition = MethodLibrary.StrToVec3(vec);
    }
    //设置旋转
    public static void SetRotation(Transform target, Transform from)
    {
        // Copies the world rotation, not the local one.
        target.rotation = from.rotation;
    }
    //看向一点
    public static void TransformLookAt(Transform target, string vec)
    {
        // The string is parsed into a world-space point for LookAt.
        target.LookAt(MethodLibrary.StrToVec3(vec));
    }
    //设置动画整数
    public static void SetAnimInter(Transform target, string _name, int value)
    {
        // These animator setters require an Animator on target; without one GetComponent returns
        // null and the call throws.
        target.GetComponent<Animator>().SetInteger(_name, value);
    }
    //设置动画布尔
    public static void SetAnimBool(Transform target, string _name, bool value)
    {
        target.GetComponent<Animator>().SetBool(_name, value);
    }
    //设置动画Trigger
    public static void SetAnimTrigger(Transform target, string _name)
    {
        target.GetComponent<Animator>().SetTrigger(_name);
    }


    public static void MonitorStart(string UserID,int faultid, string msg, int MaxTicks)
    {
        // faultid is cast to PerfMonitor.FaultID without a range check.
        monitor.Start((PerfMonitor.FaultID)faultid, msg,UserID, MaxTicks);
    }

    public static void MonitorEnd(string UserID, int faultid, string msg, bool needUpdate)
    {
        monitor.End((PerfMonitor.FaultID)faultid, msg, needUpdate, UserID);
    }

    /// <summary>
    ///得到包名
    /// </summary>
    /// <returns></returns>
    public static string GetBundleId()
    {
        Debug.Log("!!!!!!BundleId:"+Application.bundleIdentifier);
        return Application.bundleIdentifier; 
    }

    /// <summary>
    ///得到资源保存路径
    /// </summary>
    /// <returns></returns>
    public static string GetWritePath()
    {
        return Application.persistentDataPath;
    }

    public static bool IsInBriveBexCenter()
    {
        return AssetsBundleControl.isInBriveBexCenter;
    }
}
