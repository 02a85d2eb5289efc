/*
 * Forwards incoming string messages to Lua. OnMoneyChange passes the message to Lua's
 * OnMoneyChange. Each pay response goes to Lua's OnPayResponse with a route tag, Unknow for the
 * generic handler, and the raw message. OnJavaMessage only logs.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 接收安卓传入的数据
/// </summary>
public class JavaInterface : MonoBehaviour
{
    void Start()
    {
        Debug.Log("JavaInterface Scripte Start~!!!!!");
    }

    void OnJavaMessage(string strMsg)
    {
        Debug.Log(strMsg);
    }

    void OnMoneyChange(string strMsg)
    {
        Debug.Log("Unity JavaInterface OnMoneyChange~~~!!!");
        UnityToLua.CallLua("OnMoneyChange", strMsg, string.Empty);
    }

    void OnPayResponse(string strMsg)
    {
        Debug.Log("Unity JavaInterface OnPayResponse~~~!!!");
        Debug.Log(strMsg);
        UnityToLua.CallLua("OnPayResponse", "Unknow", strMsg);
    }

    void OnAliPayResponse(string strMsg)
    {
        Debug.Log("Unity JavaInterface OnAliPayResponse~~~!!!");
        Debug.Log(strMsg);
        UnityToLua.CallLua("OnPayResponse", "AliPay", strMsg);
    }

    void OnUnionPayResponse(string strMsg)
    {
        Debug.Log("Unity JavaInterface OnUnionPayResponse~~~!!!");
        Debug.Log(strMsg);
        UnityToLua.CallLua("OnPayResponse", "UnionPay", strMsg);
    }

    void OnWeiXinPayResponse(string strMsg)
    {
        Debug.Log("Unity JavaInterface OnWeiXinPayResponse~~~!!!");
        Debug.Log(strMsg);
        UnityToLua.CallLua("OnPayResponse", "WeiXinPay", strMsg);
    }
}
