public class SocketDefine {

    //////////////////////////////////////////SERVER MSG Define
    //全局协议定义//
    public const int CONNECT_SEND = 1;       //--连接发送数据
    public const int LOGIN_SEND = 2;         //--登陆发送数据
    public const int REGISTER_SEND = 3;      //--注册发送数据

    /// <summary>
    /// Both game-data commands below lie above this offset: 1026 is base + 2 and 1039 is base + 15.
    /// </summary>
    public const int GS_MSG_BASE = 1024; //-- 全局消息枚举起始偏移量
    public const int CMD_GS_HALL_GAMEDATA = 1026;//CMD_GS_GAMEDATA	消息数据	GS->CL

    public const int CMD_GAME_DATA = 1039;//CMD_GAME_GAMEDATA	消息数据	GS->CL或CL->GS
}
