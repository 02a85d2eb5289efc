using UnityEngine;

/// <summary>
/// Hands the WeChat plugin's results (QPWX) to Lua.
/// </summary>
public static class WeiXinUtl
{
    /// <summary>
    /// Set when the share under way is a game result, so its "friends" reply reports code 3.
    /// </summary>
    public static bool bLastSharedGameResult = false;

    /// <summary>
    /// Login done: Lua's OnWeiXinLogin gets "Success", the tokens and the user info.
    /// </summary>
    public static void WeiXinInfoCallBack(string token, string refresh_token, string openid, string unionid, string nickname, string headimgurl)
    {
        UnityToLua.CallLua("OnWeiXinLogin", "Success", token, refresh_token, openid, unionid, nickname, headimgurl);
    }

    /// <summary>
    /// Login failed: Lua's OnWeiXinLogin gets "Fail" and the error code.
    /// </summary>
    public static void WeiXinProcessErr(string errCode)
    {
        Debug.Log("WeiXin login error:" + errCode);
        UnityToLua.CallLua("OnWeiXinLogin", "Fail", errCode);
    }
}
