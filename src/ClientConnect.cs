/*
 * Keeps one TCP connection to the game server and reads length-prefixed packets from it
 * asynchronously. ConnectServer resolves the host and starts a non-blocking connect, and its
 * callback starts the receive loop. That loop alternates between RecvHeader, which reads a 4-byte
 * body length, and Receive, which reads that many bytes into a growing buffer before queuing a
 * copy with SocketReceive. The callbacks run on socket I/O threads, which is why packets are only
 * queued there. SendData writes packets that are already framed, and DisConnect tells Lua before
 * closing the socket.
 */
using UnityEngine;
using System;
using System.Net;
using System.Net.Sockets;
public class ClientConnect {
	
	public static ClientConnect Instance;
	private Socket clientSocket;
	public string IP ="127.0.0.1";
	public int Port =4444;
    /// <summary>
    /// Counts header bytes received so far; a header read can complete partially, so this
    /// accumulates until all four bytes arrive.
    /// </summary>
    private int lLen=0;
    private byte[] headData = new byte[4];
    /// <summary>
    /// Initial body buffer size; larger bodies grow the buffer by doubling as data arrives.
    /// </summary>
    private const int bodyChunkSize = 4096;
    public bool Connected{
        get{
            return clientSocket == null ? false : clientSocket.Connected;
        }
    }
    
	
	/// <summary>
	/// Poll waits up to 1000 microseconds. Readable with zero bytes available means the peer has
	/// closed, so that counts as disconnected, as does any exception, for example on a socket
	/// already closed.
	/// </summary>
	public bool IsConnected()
	{
	if (clientSocket == null)
		{
			return false;
		}else
		{
			try{
				bool ispoll=clientSocket.Poll(1000, SelectMode.SelectRead);
				if ((ispoll && clientSocket.Available == 0) || !clientSocket.Connected)
				{
					return false;
				}else{
					return true;
				}
				
			}catch(Exception){
				return false;
			}
			
		}
	}

	public  void ConnectServer() //--连接服务器
	{
		if(IsConnected())
		{
			return;
		}

		// The family of the first resolved address decides whether an IPv4 or an IPv6 socket is
		// created.
		IPAddress[] ips = Dns.GetHostAddresses(IP);
		if (ips[0].AddressFamily == AddressFamily.InterNetwork)
		{
			clientSocket = new Socket (AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		} 
		else
		{
            clientSocket = new Socket (AddressFamily.InterNetworkV6, SocketType.Stream, ProtocolType.Tcp);
		}
        IPAddress  serverIP;
        // A literal address is used as is; a host name is resolved again and its first address is
        // taken.
        if (!IPAddress.TryParse(IP, out serverIP))
        {
            Debug.Log("游戏服务器域名：" + IP);
            IPHostEntry ipHostInfo = Dns.GetHostEntry(IP);
            serverIP = ipHostInfo.AddressList[0];
        }
        UIDebug.Log(string.Format("开始连接服务器：{0}:{1}", serverIP, Port));
        // Returns at once; the outcome arrives in ConnectCallback, which ends the connection-check
        // measurement started below.
        clientSocket.BeginConnect (serverIP, this.Port, new System.AsyncCallback (ConnectCallback), clientSocket);
        UnityToLua.monitor.Start(PerfMonitor.FaultID.INFO_LOGIN_CONNECTION_CHECK, string.Format("连接网关校验:网关地址={0}:{1}, ", serverIP, Port));
    }

	private void SendCallback(IAsyncResult asyncConnect){
        Socket client = (Socket)asyncConnect.AsyncState;
        try{
            client.EndSend(asyncConnect);
        }catch (Exception ex){
            UIDebug.LogError(ex.ToString());
        }
	}
	private void ConnectCallback(IAsyncResult asyncConnect){
        try
        {
            var client = (Socket) asyncConnect.AsyncState;
            // EndConnect throws on failure, which leads to the catch and sets connectTimeout
            // instead of connected.
            client.EndConnect(asyncConnect);
            UIDebug.Log("服务器连接成功！");
            // The receive loop starts only after a successful connect.
            clientSocket.BeginReceive(headData, 0, headData.Length, SocketFlags.None, RecvHeader,
                clientSocket);//--异步接收信息
            UnityToLua.monitor.End(PerfMonitor.FaultID.INFO_LOGIN_CONNECTION_CHECK, "");
            UnityToLua.connected = true;

        }
        catch (Exception ex)
        {
            UnityToLua.monitor.End(PerfMonitor.FaultID.INFO_LOGIN_CONNECTION_CHECK, string.Format("描述={0}, ", ex.ToString()), true);
            UnityToLua.connectTimeout = true;
        }
    }

    void RecvHeader(IAsyncResult aResult)
    {
        try
        {
            // If the socket is gone, no further receive is started and the loop ends.
            if(!IsConnected()) return;
            lLen += clientSocket.EndReceive(aResult); //==
            if (lLen == headData.Length)
            {
                lLen = 0;
                // The length is read in this machine's byte order and counts the bytes that follow
                // the length field.
                int nLen = BitConverter.ToInt32(headData, 0);
                // A negative length ends the receive loop without reading further.
                if (nLen < 0)
                {
                    UIDebug.LogError("Invalid packet length: " + nLen);
                    return;
                }
                SocketData data = new SocketData();
                data.bodySize = nLen;
                //--按实际收到的数据逐步扩充缓冲区
                data.bodyData = new byte[Math.Min(nLen, bodyChunkSize)];
                // The body buffer starts at min(length, 4096). A zero length gives an empty
                // buffer; Receive then sees nowSize equal to bodySize at 0, dispatches nothing and
                // restarts the header read.
                clientSocket.BeginReceive(data.bodyData, 0, data.bodyData.Length, SocketFlags.None, Receive, data);
            }
            else
            {
                // For a partial header, reading continues from offset lLen for the bytes still
                // missing.
                clientSocket.BeginReceive(headData, lLen, headData.Length-lLen, SocketFlags.None, RecvHeader
                           , clientSocket);//--异步接收信息
            }
        }
        catch (Exception ex)
        {
            UIDebug.Log(ex.ToString());
        }
    }
    private void Receive(IAsyncResult asyncConnect)
    {
        try
        {
            if (!IsConnected()) return;
            SocketData lastData = asyncConnect.AsyncState as SocketData;
            // nowSize counts body bytes received so far across calls.
            lastData.nowSize += clientSocket.EndReceive(asyncConnect); //==
            if (lastData.nowSize == lastData.bodySize)
            {
                if (lastData.bodySize > 0)
                {
                    // A separate copy is queued, so the queued packet is detached from the receive
                    // buffer.
                    byte[] _data = new byte[lastData.bodySize];
                    Array.Copy(lastData.bodyData, 0, _data, 0, lastData.bodySize);   
                    SocketReceive.GetDataFromSever(_data); //--处理接收的服务器数据
                }
                // The header read restarts at offset 0; lLen was reset when the previous header
                // completed.
                clientSocket.BeginReceive(headData, 0, headData.Length, SocketFlags.None, RecvHeader, null);  //--接收下一次封包长度
                
            }
            else
            {
                if (lastData.nowSize >= lastData.bodyData.Length)
                {
                    // Doubles the buffer but never past bodySize: for a 10000-byte body the buffer
                    // grows to 4096, 8192 and then 10000.
                    int newSize = (int)Math.Min(lastData.bodySize, (long)lastData.bodyData.Length * 2);
                    Array.Resize(ref lastData.bodyData, newSize);
                }
                // Reads into the space after the bytes already received.
                clientSocket.BeginReceive(lastData.bodyData, lastData.nowSize, lastData.bodyData.Length - lastData.nowSize, SocketFlags.None, Receive
                    , lastData);//--异步接收信息
            }
        }
        catch (Exception ex)
        {
            UIDebug.Log(ex.ToString());
        }
    }
    public void SendData(byte[] datas)
    {
        // When the socket is not connected, the packet is not sent and the disconnect path runs
        // instead.
        if (clientSocket.Connected)
        {
            clientSocket.BeginSend(datas, 0, datas.Length, SocketFlags.None,
                new AsyncCallback(SendCallback), clientSocket); //--异步发送信息
        }
        else
        {
            DisConnect(false);
        }
    }
    public void DisConnect(bool isAppQuit=false)
    {
        if (clientSocket != null)
        {
            // Lua's OnDisconnect learns whether the app is quitting before the socket is shut
            // down.
            object[] param = { isAppQuit };
            UnityToLua.CallLua("OnDisconnect", param); //断开连接调用;
            if (clientSocket.Connected)
            {
                clientSocket.Disconnect(true);
            }
            // clientSocket keeps the closed instance, so later IsConnected calls fail inside Poll
            // and return false, and ConnectServer then creates a new socket.
            clientSocket.Close();

            UIDebug.Log("已经成功断开连接。By GameConnect, isAppQuit:"+isAppQuit);
        }
    }
}
