using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System;

    /// <summary>
    /// Pack 1 removes padding so the bytes match the wire header; this one is 1+2+2+4+2 = 11 bytes,
    /// and field order must not change.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct HEAD_BASE
    {
        public Byte		iTargetType;							//目标类型	 0用户，1桌子，2房间，3游戏服务器，4处理服务器，5控制服务器，6子游戏服务器
        public ushort	iServerID;								//目标编号（人数少传全局userID，人数多可传名称通讯器的machineID）
        public ushort	reve;
        public uint	    dwReserve;								//保留	
        public ushort	nCommand;								//命令号码	
    };


    /// <summary>
    /// Values start at 1, so 0 matches no node type.
    /// </summary>
    internal enum NODE_TYPE
    {
        NODE_TYPE_HALL	   = 1,		//大厅
	    NODE_TYPE_PS		= 2,		//房间
	    NODE_TYPE_MC		= 3,		//匹配
	    NODE_TYPE_GS 	   = 4,		//游戏
	    NODE_TYPE_CC		= 5,		//中心控制
	    NODE_TYPE_CS		= 6,		//中间服务
	    NODE_TYPE_SG		= 7,		//子游戏
	    NODE_TYPE_IS		= 8,		//银行服务
	    NODE_TYPE_DBE		= 9,		//数据报表
	    NODE_TYPE_CHAT   = 10		// 聊天服务器
    };

    /// <summary>
    /// Packed to 1+4+4+2 = 11 bytes; the field order is the wire order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Header
    {
        public Byte m_NodeType;
        public uint m_NodeID;
        public uint m_Reserve;
        public ushort m_Command;
    };

    /// <summary>
    /// The 11 byte Header followed by a 4 byte tag, 15 bytes in all.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct GameDataHeader
    {
        public Header header;
        public Int32			tag;				// COMMAND类型
    };

namespace BestHTTP
{
    public interface IProtocol
    {
        void HandleEvents();

        /// <summary>
        /// Gets if the protocol closed and there's no more data to consume.
        /// </summary>
        bool IsClosed { get; }
    }
}
