/*
 * Builds outgoing packets for ClientConnect: a 4-byte length, then the raw bytes of a header
 * struct, then the body Lua left in LuaSendData.buffer. SendFrameMessage fills a HEAD_BASE for a
 * hall command and a target server. SendGameMessage fills a GameDataHeader for CMD_GAME_DATA, with
 * the room as node ID and the game message as tag. Two helpers also produce lowercase hex MD5
 * digests of text.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public class SocketSend : MonoBehaviour
{
    //游厅协议消息
    public static void SendFrameMessage(int nMsg, int nServerType, int nServerID)
    {
        HEAD_BASE head = new HEAD_BASE();
        // Convert throws OverflowException for values outside a field's range, such as a command
        // above 65535 or a server type above 255.
        head.nCommand = System.Convert.ToUInt16(nMsg);
        head.iTargetType = System.Convert.ToByte(nServerType);
        head.iServerID = System.Convert.ToUInt16(nServerID);
        head.reve = 0;
        head.dwReserve = 0;

        SendPack(head, BuYuLuaProtol.LuaSendData.buffer);
    }

    //游戏消息
    public static void SendGameMessage(int nMsg, int nRoomId)
    {
        GameDataHeader head = new GameDataHeader();
        head.header.m_Command = SocketDefine.CMD_GAME_DATA;
        head.header.m_NodeType =System.Convert.ToByte (NODE_TYPE.NODE_TYPE_GS);
        head.header.m_Reserve = 0;
        head.header.m_NodeID = Convert.ToUInt32(nRoomId);
        head.tag = nMsg;

        SendPack(head, BuYuLuaProtol.LuaSendData.buffer);

    }

    //发送基础协议包
    public static void SendPack(HEAD_BASE head, byte[] BODY)
    {
        byte[] HEAD = MakeHeader(head);
        // The prefix counts the header plus the body but not itself: a 12-byte header with a
        // 20-byte body gives 32, which RecvHeader in ClientConnect reads back.
        byte[] BYTELEN = BitConverter.GetBytes(HEAD.Length + BODY.Length);
        //头消息数据进行合并
        byte[] data = BYTELEN.Concat(HEAD.Concat(BODY)).ToArray();
    
        //可解决大厅<->游戏服务器消息顺序问题
        ClientConnect.Instance.SendData(data);
    }

    //发送游戏协议包
    public static void SendPack(GameDataHeader head, byte[] BODY)
    {
        byte[] HEAD = MakeHeader(head);
        byte[] BYTELEN = BitConverter.GetBytes(HEAD.Length + BODY.Length);
        //头消息数据进行合并
        byte[] data = BYTELEN.Concat(HEAD.Concat(BODY)).ToArray();
        ClientConnect.Instance.SendData(data);
    }
    
	//文本登陆类
	public static string Md5Encrypt(string input)  //字符串 
	{  
		MD5 md5 = MD5.Create();  
			
		//将字符编码为一个字节序列
		byte[] data = Encoding.UTF8.GetBytes(input);
		byte[] md5Data = md5.ComputeHash(data);  
			
		StringBuilder str =new StringBuilder(); 
		for (int i = 0; i < md5Data.Length; i++) {  
			// Two hex digits per byte give a 32-character string for the 16-byte digest.
			str.Append(md5Data[i].ToString("x2")); 
		}  
		return str.ToString();  
	} 
    public static string Md5Encrypt_Gb2312(string input)  //字符串 
    {
        MD5 md5 = MD5.Create();

        //将字符编码为一个字节序列,GB2312 中文  
        string dedatastr = string.Empty;
        // Uses the same digest format as Md5Encrypt but hashes the GB2312 bytes, so the results
        // differ only where the two encodings differ, such as for Chinese text.
        byte[] md5data = md5.ComputeHash(Encoding.GetEncoding("gb2312").GetBytes(input));
        for (int i = 0; i < md5data.Length; i++)
        {
            dedatastr += md5data[i].ToString("x2");
        }
        return dedatastr;
    } 
	private static unsafe byte[] MakeHeader(HEAD_BASE head)
	{
		byte[] arr = new byte[sizeof(HEAD_BASE)];
		fixed (byte* p = arr)
		{
			*(HEAD_BASE*)p = head;
		}
		return arr;
	}
    private static unsafe byte[] MakeHeader(GameDataHeader head)
    {
        byte[] arr = new byte[sizeof(GameDataHeader)];
        fixed (byte* p = arr)
        {
            *(GameDataHeader*)p = head;
        }
        return arr;
    }

}
