/*
 * Fetches version information either over HTTP or by a raw TCP request, then hands the result to
 * AssetsBundleControl. With a web URL, ConnectUpdateServer builds a path from game id, platform,
 * big version and market, and sends it through BestHTTP after HTTP-DNS resolution. parseWebUpdate
 * then stores the server list and either refreshes servers on a retry or runs the version check.
 * Without a URL it opens a socket, sends a length-prefixed ReqFullVersion struct and reads back a
 * 2-byte length header followed by a body decoded into that same struct. Failure paths report
 * CheckVersion(-1, -1, 0), and the haddone and getHead flags keep a timeout and a late callback
 * from both reporting.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// 版本服务器连接
/// </summary>
public class WebClientto : System.Net.WebClient
{
    static System.Net.Security.RemoteCertificateValidationCallback ey;
    /// <summary>
    /// Timeout is assigned before the request is built because GetWebRequest reads it; the request
    /// is created once here and kept in req.
    /// </summary>
    public WebClientto(int timeout, string url)
    {
        Timeout = timeout;
        uri = new Uri(url, UriKind.RelativeOrAbsolute);
        req = GetWebRequest(uri);
    }
    public int Timeout { get; set; }

    public Uri uri { get; set; }

    public System.Net.WebRequest req { get; private set; }

    /// <summary>
    /// Applies Timeout in milliseconds as both the connect and read/write timeout. For https
    /// addresses it replaces the process-wide ServicePointManager certificate callback with one
    /// that accepts only certificates with no policy errors, and forces HTTP/1.0. If the base
    /// request is not an HttpWebRequest, or creation throws, it logs and returns null.
    /// </summary>
    protected override System.Net.WebRequest GetWebRequest(Uri address)
    {
        try
        {
            var rq = (System.Net.HttpWebRequest)base.GetWebRequest(address);
            rq.Timeout = Timeout;
            rq.ReadWriteTimeout = Timeout;
            if (address.AbsoluteUri.StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                System.Net.ServicePointManager.ServerCertificateValidationCallback = (a, b, c, d) =>
                {
                    return d == System.Net.Security.SslPolicyErrors.None;
                };
                rq.ProtocolVersion = System.Net.HttpVersion.Version10;
            }
            return rq;
        }
        catch (Exception e)
        {
            Debug.LogError("GetWebRequest exception: " + e.ToString());
            return null;
        }
    }
}

/// <summary>
/// 版本服务器连接
/// </summary>
public class ConnectUpdate
{
    public static ConnectUpdate Instance;
    public Socket clientSocket;
    public int _nGameID;
    public int _lPlatform;
    /// <summary>
    /// Set by the web path of ConnectUpdateServer so RetryGetWebSG can repeat the same request;
    /// stays empty after a socket-only connect.
    /// </summary>
    private string urlWebSG = "";
    /// <summary>
    /// Set by RetryGetWebSG so that parseWebUpdate only refreshes the server list and skips the
    /// version check; cleared once used.
    /// </summary>
    private bool isRetryGetWebSG = false;
    //是否全部完成
    private bool haddone = false;
    //读Header
    private bool getHead = false;
    //读取Header长度
    private int lLen;
    /// <summary>
    /// Byte size of ReqFullVersion, taken with sizeof in an unsafe context; sent as the 2-byte
    /// length prefix ahead of the struct.
    /// </summary>
    static unsafe short FullVersionLen = (short)sizeof(ReqFullVersion);
    //头部
    private byte[] headData = new byte[2];

    public ConnectUpdate() { }
    
    /// <summary>
    /// 发送http请求
    /// </summary>
    private void sendHttpGet(string url)
    {
        string newUrl, domain;
        // newUrl is the address actually requested, and domain is sent as the Host header.
        UnityToLua.GetIpByHTTPDNSAsync(url, out newUrl, out domain);
        Debug.Log("sendHttpGet: " + url + ", newUrl:" + newUrl);

        // 监测记录一下
        UnityToLua.monitor.Start(PerfMonitor.FaultID.INFO_VERSION_CHECK,
            string.Format("更新版本校验:连接地址={0}, ", url), string.Empty, 0L);
        var requestUri = new Uri(newUrl);

        // Only the Finished state is treated as a response; any other end state logs the state and
        // exception and closes the monitor entry with a failure description.
        var httpRequest = new BestHTTP.HTTPRequest(requestUri, (req, rsp) =>
        {
            if (req.State == BestHTTP.HTTPRequestStates.Finished)
            {
                UnityToLua.monitor.End(PerfMonitor.FaultID.INFO_VERSION_CHECK, string.Empty, false, string.Empty);
                string result = rsp.DataAsText;
                req.Dispose();
                Debug.Log("XML:" + result);
                parseWebUpdate(result);
            }
            else
            {
                string str = "Request Fail, " + req.State + "\n" + (req.Exception != null? req.Exception.Message + "\n" + req.Exception.StackTrace : "No Exception");
                UnityToLua.monitor.End(PerfMonitor.FaultID.INFO_VERSION_CHECK, string.Format("描述={0}, ", str), true, string.Empty);
                Debug.LogError(str);
            }
        });
        httpRequest.AddHeader("Host", domain);
        httpRequest.ConnectTimeout = TimeSpan.FromSeconds(4.5f);
        httpRequest.Send();
    }

    /// <summary>
    /// 解析三网服务器回传更新列表
    /// </summary>
    private void parseWebUpdate(string strXML)
    {
        // Reads the keys sg, bigVer, hotfixVer, forceBigVer, forceHotfix and size; a value that
        // fails to parse leaves 0 or false.
        var results = LitJson.JsonMapper.ToObject(strXML);
        int count = results["sg"].Count;

        // Element 0 is the count as text, followed by each sg entry; for two servers a and b,
        // setWebSg gets {"2", a, b}.
        string[] temp = new string[count + 1];
        temp[0] = string.Format("{0}", count);
        for (int i = 0; i < count; i++)
        {
            temp[i + 1] = results["sg"][i].ToString();
        }
        AssetsBundleControl.setWebSg(temp);
        int bigVer = 0;
        int hotVer = 0;
        bool isUpBig = false;
        bool isUpHot = false;
        int bigSize = 0;
        int.TryParse(results["bigVer"].ToString(), out bigVer);
        int.TryParse(results["hotfixVer"].ToString(), out hotVer);
        bool.TryParse(results["forceBigVer"].ToString(), out isUpBig);
        bool.TryParse(results["forceHotfix"].ToString(), out isUpHot);
        int.TryParse(results["size"].ToString(), out bigSize);

        if (isRetryGetWebSG)
        {
            // 只是重新获取SG列表，则拿到列表后开始短连接
            isRetryGetWebSG = false;
            UnityToLua.RefreshServerList();
        }
        else
        {
            updateApp(bigVer, hotVer, isUpBig, isUpHot, bigSize);
        }
    }
    /// <summary>
    /// 是否更新本地app
    /// </summary>
    /// <param name="bigVer">大版本号</param>
    /// <param name="hotVer">游戏版本号</param>
    /// <param name="isUpBig">是否大版本号更新</param>
    /// <param name="isUpHot">是否游戏版本号更新</param>
    private void updateApp(int bigVer, int hotVer, bool isUpBig, bool isUpHot, int bigSize)
    {
        // Passes the negated force flags, so a forced big update gives false as the first
        // setIsJump argument, then runs the version check with the server's versions and size.
        AssetsBundleControl.setIsJump(!isUpBig, !isUpHot);
        AssetsBundleControl.CheckVersion(bigVer, hotVer, bigSize);
    }
    /// <summary>
    /// 连接更新服务器
    /// </summary>
    /// <param name="IP">连接服务器IP</param>
    /// <param name="Port">连接服务器Port</param>
    /// <param name="gameid">游戏ID</param>
    public void ConnectUpdateServer(string IP, int Port, int gameid, int lplatform, string updateWebUrl = "")
    {
        _nGameID = gameid;
        _lPlatform = lplatform;
        // Starts as android; iPhone players and the macOS editor switch to ios, and any other
        // platform keeps android.
        string platformName = "android";
        if (Application.platform == RuntimePlatform.Android)
        {
            platformName = "android";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            platformName = "ios";
        }
        else if (Application.platform == RuntimePlatform.OSXEditor)
        {
            platformName = "ios";
        }
        // Socket path: resets both one-shot flags, starts an async connect and registers
        // CheckConnect with TimeControl (5f) as a fallback in case ConnectCallback has not set
        // haddone by then.
        if (string.IsNullOrEmpty(updateWebUrl))
        {
            //无网页地址：用socket连接版本服务器（urlWebSG留给RetryGetWebSG）
            haddone = false;
            getHead = false;
            clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            clientSocket.BeginConnect(IP, Port, ConnectCallback, clientSocket);
            TimeControl.TC.AddTick(CheckConnect, 5f);
            return;
        }
        // Example: updateWebUrl "u/" with game id 7 on iOS gives u/7/ios/{big version}/{market};
        // no separator is inserted before the game id.
        urlWebSG = string.Format("{0}{1}/{2}/{3}/{4}", updateWebUrl, gameid, platformName, AssetsBundleControl.myBigVersion, AssetsBundleControl.GetCurrentConfig().Market);
        sendHttpGet(urlWebSG);
    }

    /// <summary>
    /// 重新获取SG列表
    /// </summary>
    public void RetryGetWebSG()
    {
        // Works only after the web path of ConnectUpdateServer, since the socket path never sets
        // urlWebSG.
        if (string.IsNullOrEmpty(urlWebSG))
        {
            Debug.LogError("必须先连接过一次后，才能重新获取sg列表");
            return;
        }

        Debug.Log("重新获取SG列表");
        isRetryGetWebSG = true;

        sendHttpGet(urlWebSG);
    }

    //连接服务器检测
    public void CheckConnect()
    {
        // haddone is shared with ConnectCallback; whichever of the two runs first sets it, and the
        // other returns without reporting.
        if (haddone)
        {
            return;
        }
        haddone = true;
        AssetsBundleControl.CheckVersion(-1, -1, 0);
        UIDebug.LogError("哦豁，连接不上版本服务器");
    }
    //发送字段
    private void SendCallback(IAsyncResult asyncConnect)
    {
        // Send errors are only logged; an unanswered request ends through HeadTimeOut instead.
        Socket client = (Socket)asyncConnect.AsyncState;
        try
        {
            client.EndSend(asyncConnect);
        }
        catch (Exception e)
        {
            UIDebug.LogError(e.ToString());
        }
    }
    //连接字段
    private void ConnectCallback(IAsyncResult asyncConnect)
    {
        // Does nothing if the CheckConnect fallback already reported. On success it sends the
        // request, starts reading the 2-byte header and registers HeadTimeOut, and on failure it
        // reports CheckVersion(-1, -1, 0).
        if (haddone)
        {
            return;
        }
        haddone = true;
        if (clientSocket.Connected)
        {
            Socket client = (Socket)asyncConnect.AsyncState;
            client.EndConnect(asyncConnect);
            SendData();
            UIDebug.Log("数据更新服务器连接成功！");
            clientSocket.BeginReceive(headData, 0, headData.Length, SocketFlags.None, RecvHeader, clientSocket);
            //清理请求服务器没返回
            TimeControl.TC.AddTick(HeadTimeOut, 5f);
        }
        else
        {
            AssetsBundleControl.CheckVersion(-1, -1, 0);
            UIDebug.LogError("连接版本服务器失败！");
        }
    }

    //服务器无反应
    private void HeadTimeOut()
    {
        // getHead is shared with RecvHeader: it is set either when a full header arrives or when
        // this timeout fires, so whichever comes second is ignored.
        if (getHead)
        {
            return;
        }
        getHead = true;
        AssetsBundleControl.CheckVersion(-1, -1, 0);
        UIDebug.LogError("版本服务器没有返回消息，不求等了！");
    }
    /// <summary>
    /// 读取头部长度
    /// </summary>
    private void RecvHeader(IAsyncResult aResult)
    {
        try
        {
            if (!clientSocket.Connected||getHead)
            {
                return;
            }
            int received = clientSocket.EndReceive(aResult);
            if (received == 0) //服务器已断开
            {
                DisConnect();
                return;
            }
            // A header may arrive in pieces: lLen counts the bytes so far and the next read
            // resumes at that offset until both bytes are in. The length is decoded with
            // BitConverter, so in the machine's byte order.
            lLen += received;
            if (lLen == headData.Length)
            {
                // getHead stays true afterwards, so only the first response is handled; a later
                // header read started by Receive returns at the getHead check.
                getHead = true;
                lLen = 0;
                int len = BitConverter.ToInt16(headData, 0);
                SocketData socket_Data = new SocketData();
                socket_Data.bodySize = len;
                // A length of 0 gives an empty body that Receive completes at once without
                // decoding; a negative length throws here and disconnects through the catch.
                socket_Data.bodyData = new byte[len];
                clientSocket.BeginReceive(socket_Data.bodyData, 0, socket_Data.bodySize, SocketFlags.None, Receive, socket_Data);
            }
            else
            {
                clientSocket.BeginReceive(headData, lLen, headData.Length - lLen, SocketFlags.None, RecvHeader, clientSocket);
            }
        }
        catch (Exception e)
        {
            DisConnect();
            Debug.Log(e.ToString());
        }
    }

    /// <summary>
    /// 读取返回数据
    /// </summary>
    private void Receive(IAsyncResult asyncConnect)
    {
        try
        {
            if (!clientSocket.Connected)
            {
                return;
            }
            var data = asyncConnect.AsyncState as SocketData;
            int received = clientSocket.EndReceive(asyncConnect);
            if (received == 0 && data.bodySize > 0) //服务器已断开
            {
                DisConnect();
                return;
            }
            // Partial reads add up in data.nowSize, and the read resumes at that offset until the
            // body is complete.
            data.nowSize += received;
            if (data.nowSize == data.bodySize)
            {
                if (data.bodySize > 0)
                {
                    // The body's first sizeof(ReqFullVersion) bytes are read as the struct; a
                    // shorter body makes GetReqFullVersion throw, and the outer catch turns that
                    // into a disconnect.
                    byte[] buffer = new byte[data.bodySize];
                    Array.Copy(data.bodyData, 0, buffer, 0, data.bodySize);
                    ReqFullVersion header = GetReqFullVersion(buffer);

                    string strtips = string.Format("获得版本信息=> lBigVersion:{0}\nlPlatform:{1}\nlReserved1:{2}\nlUpdateFlag:{3}\nlVersion:{4}\nlVersionSize:{5}\nError:{6}\nGameID:{7}",
                            header.lBigVersion, header.lPlatform, header.lReserved1, header.lUpdateFlag, header.lVersion, header.lVersionSize, header.nError, header.nGameID);
                    UIDebug.Log(strtips);
                    // CheckVersion errors are only logged, so the read loop keeps going.
                    try
                    {
                        AssetsBundleControl.CheckVersion(header.lBigVersion, header.lVersion, header.lVersionSize);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.ToString());
                    }
                }
                //accept next requeset
                clientSocket.BeginReceive(headData, 0, headData.Length, SocketFlags.None, RecvHeader, clientSocket);
            }
            else
            {
                clientSocket.BeginReceive(data.bodyData, data.nowSize, data.bodySize - data.nowSize, SocketFlags.None, Receive, data);
            }
        }
        catch (Exception ex)
        {
            DisConnect();
            Debug.Log(ex.ToString());
        }
    }
    /// <summary>
    /// 向onlinegame发送包体信息
    /// </summary>
    public void SendData()
    {
        if (clientSocket.Connected)
        {
            
            // Only the game id and platform are filled in; the other fields keep their defaults.
            ReqFullVersion header = new ReqFullVersion()
            {
                nGameID = _nGameID,
                lPlatform = _lPlatform
            };
            // Wire format: FullVersionLen as 2 bytes in machine byte order, then the raw struct
            // bytes. This local headData hides the receive buffer field.
            byte[] headData = BitConverter.GetBytes(FullVersionLen);
            byte[] headDataArray = MakeHeader(header);
            byte[] sendData = headData.Concat(headDataArray).ToArray();
            clientSocket.BeginSend(sendData, 0, sendData.Length, SocketFlags.None, SendCallback, clientSocket);
        }
        else
        {
            DisConnect();
        }
    }

    /// <summary>
    /// Close follows Disconnect(true) immediately, so the socket cannot be used again; each socket
    /// connect in ConnectUpdateServer creates a new one.
    /// </summary>
    public void DisConnect()
    {
        if (clientSocket != null)
        {
            if (clientSocket.Connected)
            {
                clientSocket.Disconnect(true);
            }
            clientSocket.Close();
            Debug.Log("已经成功断开连接。 By ConnectedUpdate");
        }
    }

    #region 静态
    /// <summary>
    /// 构造协议头
    /// </summary>
    private static unsafe byte[] MakeHeader(ReqFullVersion head)
    {
        // Copies the struct's in-memory bytes, padding included, into a buffer of exactly its size
        // through a pinned pointer.
        byte[] buffer = new byte[sizeof(ReqFullVersion)];
        fixed (byte* p = buffer)
        {
            *((ReqFullVersion*)p) = head;
        }
        return buffer;
    }
    /// <summary>
    /// 获取头部数据
    /// </summary>
    private static unsafe ReqFullVersion GetReqFullVersion(byte[] arr)
    {
        // Buffers shorter than the struct are rejected; with longer ones, the extra bytes are
        // ignored.
        if (arr.Length < sizeof(ReqFullVersion))
            throw new ArgumentException();

        ReqFullVersion package;
        fixed (byte* p = arr)
        {
            package = *((ReqFullVersion*)p);
        }
        return package;
    }
    #endregion
}
