/*
 * Hands server packets from the socket threads to the main thread and dispatches them to Lua.
 * GetDataFromSever queues each completed packet under a lock, and UpdateDo, called every frame,
 * dispatches the queue in arrival order and clears it. Each packet starts with a HEAD_BASE, read
 * by copying raw bytes into the struct. Game-data packets are reread as a GameDataHeader, and the
 * bytes after the matching header reach Lua through the shared LuaGetData buffer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class SocketReceive {

    public SocketReceive() { }
    
    //连接服务器的所有的数据包，用于延迟执行，解决报文顺序问题。
    static List<byte[]> BYTES = new List<byte[]>();

    /// <summary>
    /// The header sizes are the structs' in-memory sizes, so the wire layout must match the struct
    /// layout byte for byte.
    /// </summary>
    static unsafe int headLength = sizeof(HEAD_BASE);
    static unsafe int nGDHLength = sizeof(GameDataHeader);
    //--接收服务器数据，存储到链表中
    public static void GetDataFromSever(byte[] data)
    {
        lock (BYTES)
        {
            BYTES.Add(data);
        }
    }

    public static void UpdateDo()
    {
        // The lock is held while Lua runs, so the socket thread waits to queue new packets until
        // the batch is done; packets keep their arrival order.
        lock (BYTES)
        {
            if (BYTES.Count > 0)
            {
                for (var i = 0; i < BYTES.Count; i++)
                {
                    DoDistribution(BYTES[i]);
                }
                BYTES.Clear();
            }
        }
    }

    private static void DoDistribution(byte[] data)
    {
        //空包检查: 不足一个HEAD_BASE的包丢弃;
        if (data == null || data.Length < headLength) return;

        //--截取HEAD_BASE结构体长度给byte[] arr变量
        byte[] head = new byte[headLength];
        System.Buffer.BlockCopy(data, 0, head, 0, head.Length);
        HEAD_BASE myHead = GetHead(head);
        switch (myHead.nCommand)
        {
            case SocketDefine.CMD_GS_HALL_GAMEDATA:
                Debug.Log("recive a old message:" + myHead.nCommand);
                break;
            case SocketDefine.CMD_GAME_DATA: //游戏消息
                // The game header is also read from offset 0, so the whole packet must be at least
                // that long.
                if (data.Length < nGDHLength) break; //不足游戏消息头的包丢弃
                byte[] headdata=new byte[nGDHLength];
                System.Buffer.BlockCopy(data, 0, headdata, 0, headdata.Length);
                GameDataHeader gdh = GetGameDataHeader(headdata);

                byte[] bodydata=new byte[data.Length - nGDHLength];
                System.Buffer.BlockCopy(data, nGDHLength, bodydata, 0, bodydata.Length);

                // LuaGetData is one shared object whose buffer is replaced for each packet, so Lua
                // must read it during this call.
                BuYuLuaProtol.LuaGetData.buffer = bodydata;//更换新的body部分
                object[] gd_param = { gdh.tag, BuYuLuaProtol.LuaGetData };
                try
                {
                    UnityToLua.CallLua("OnGameMessage", gd_param);
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.ToString());
                }
                break;

            default://公共消息
                // Any other command sends the bytes after HEAD_BASE to ServerPack, together with
                // the command number.
                byte[] bodydata2 = new byte[data.Length - headLength];
                System.Buffer.BlockCopy(data, headLength, bodydata2, 0, bodydata2.Length);
                BuYuLuaProtol.LuaGetData.buffer = bodydata2;
                object[] param = { myHead.nCommand, BuYuLuaProtol.LuaGetData };
                try
                {
                    UnityToLua.CallLua("ServerPack", param);
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.ToString());
                }

                break;

        }
    }


    /// 通过STRUCT获得封包数据  缩略写
    private static unsafe HEAD_BASE GetHead(byte[] arr)
    {
        if (arr.Length < sizeof(HEAD_BASE))
        {
            throw new ArgumentException();
        }

        HEAD_BASE obj;
        fixed (byte* p = arr)
        {
            obj = *(HEAD_BASE*)p;
        }
        return obj;
    }
    private static unsafe GameDataHeader GetGameDataHeader(byte[] arr)
    {
        if (arr.Length < sizeof(GameDataHeader))
        {
            throw new ArgumentException();
        }

        GameDataHeader obj;
        fixed (byte* p = arr)
        {
            obj = *(GameDataHeader*)p;
        }
        return obj;
    }
}
