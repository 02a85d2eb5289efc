/*
 * Bridges the scene to a native plugin for login and sharing. Editor2Json packs an outgoing
 * request into a JSON string, and SendAndroidMesssage sends it to the Android activity or to the
 * iOS extern; Plugins asks the Java class named by javaClassName for a login. Replies come back as
 * JSON strings into the private callback methods. These parse the replies with MiniJSON, keep the
 * token and profile fields on the instance, and pass them on to WeiXinUtl or, through UnityToLua,
 * to Lua. unityInfo reads the tokens stored by unityToken or unityRefresh, so a token reply must
 * arrive before the info reply.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine.UI;
using System.Runtime.InteropServices;
using MiniJSON;
using System.IO;

public class QPWX : AndroidBehaviour<QPWX> {
	
	public string Type = "friend"; //分享类型
	public string Way = "Picture"; //分享方式 
	public string Url = "Url";	//URL
	public string Title = "Title"; //Title
	public string Text = "Text"; //文本
	public string Path = "Path"; //图片路径
	public string ReToken = "ReToken";//refresh_token
	
	
	
 		
	/// <summary>
	/// Last serialized request; SendAndroidMesssage sends whatever this holds, so Editor2Json must
	/// fill it first.
	/// </summary>
	string QPJson= ""; //传到原生端数据
	string _token; //微信请求返回源json数据
	string _refresh_token; //微信请求返回源json数据
	string _openid; //微信请求返回源json数据
	string _unionid; //微信请求返回源json数据
	string _nickname; //微信请求返回源json数据
	string _headimgurl; //微信请求返回源json数据
	
	
	/// <summary>
	/// __Internal binds to code linked into the player binary itself, as on iOS builds.
	/// </summary>
	[DllImport("__Internal")]
	private static extern void Unity2OC(string QPJson);
	
    [DllImport ("__Internal")]  
	private static extern bool CheckWeChatUseable();  
	
	void Start () {
	
	}
	
	
	
	//方法调用的接口
	public void  Editor2Json(string Type,string Way, string Url, string Title , string Text, string Path, string OpenId, string AccessToken, string RefreshToken )
	{
	
	//字典 序列化
	Dictionary<string,object> dict = new Dictionary<string,object>();
	
	// The keys are the names the native side reads, and all nine are always present with the
	// strings the caller passed.
	dict.Add("Type", Type);
	dict.Add("Way", Way);
	dict.Add("Url", Url);
	dict.Add("Title", Title);
	dict.Add("Text", Text);
    dict.Add("Path", Path);
	dict.Add("OpenId", OpenId);
	dict.Add("AccessToken", AccessToken);
	dict.Add("RefreshToken", RefreshToken);
	
	QPJson = Json.Serialize(dict);
	SendAndroidMesssage();
	}
	
	
	//方法回调
	public void SendAndroidMesssage(){
	
	
	DateTime time1 = DateTime.Now;
	UnityEngine.Debug.Log("发起微信申请请求： " + time1.ToString());
	
		UnityEngine.Debug.Log("QPJson length = " + (QPJson == null ? 0 : QPJson.Length));
		UnityEngine.Debug.Log("微信开始");
	
		// Only Android and iOS players send anything; in the editor and on other platforms the
		// request is just logged.
		if (Application.platform == RuntimePlatform.Android) {
			
			// Both wrappers sit in using blocks, so the Java references are released right after
			// the single WeiXin call.
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
				jo.Call("WeiXin", QPJson);
			}

		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Unity2OC (QPJson);
		}
	
    }
	
	
	#region  被调用方法：1 accessToken
	/// <summary>
	/// Handles the token reply. Every key is read before any field is assigned, so a reply missing
	/// one of them throws and leaves the stored tokens unchanged. A reply that is not a JSON object
	/// makes dict null, which also throws.
	/// </summary>
	void unityToken (string unityToken)
    {
		
		
		DateTime time1 = DateTime.Now;            
		UnityEngine.Debug.Log("unityToken请求返回： " + time1.ToString());
		
        UnityEngine.Debug.Log("打印unityToken");
		var dict = Json.Deserialize(unityToken) as Dictionary<string, object>;
		
		//源数据
		string access_token = dict["access_token"].ToString();
		string expires_in = dict["expires_in"].ToString();
		string refresh_token = dict["refresh_token"].ToString();
		string openid = dict["openid"].ToString();
		string scope = dict["scope"].ToString();
		string unionid = dict["unionid"].ToString();
		
		UnityEngine.Debug.Log("refresh_token~~~~~~~~~~~~~~" + (string.IsNullOrEmpty(refresh_token) ? "empty" : "received"));
		
		print(dict);
		
		
		_token = access_token ;
		_refresh_token = refresh_token ;
		_openid = openid ;
		_unionid = unionid ;
    }
	#endregion

	
	
	#region  被调用方法： 2 info 
    /// <summary>
    /// Handles the profile reply. It overwrites only the profile fields and reuses _token and
    /// _refresh_token from an earlier token or refresh reply; these stay null if no such reply
    /// came.
    /// </summary>
    void unityInfo(string unityInfo)
    {
	
	    DateTime time1 = DateTime.Now;
	UnityEngine.Debug.Log("unityInfo请求返回： " + time1.ToString());
	
	UnityEngine.Debug.Log("打印unityInfo  " + unityInfo  );
	
	var dict = Json.Deserialize(unityInfo) as Dictionary<string, object>;
	string openid = dict["openid"].ToString();
	string nickname = dict["nickname"].ToString();
	string sex = dict["sex"].ToString();
	string language = dict["language"].ToString();
	string city = dict["city"].ToString();
	string province = dict["province"].ToString();
	string country = dict["country"].ToString();
	string headimgurl = dict["headimgurl"].ToString();
	string privilege = dict["privilege"].ToString();
    string unionid = dict["unionid"].ToString();
	
	UnityEngine.Debug.Log("nickname" + nickname);
	print(dict);
	
	_unionid = unionid;
	_openid = openid ;
	_nickname = nickname;
	_headimgurl = headimgurl;
	
	WeiXinUtl.WeiXinInfoCallBack( _token, _refresh_token,  _openid,  _unionid,  _nickname,  _headimgurl);
	
    }
	#endregion
	
	#region  被调用方法： 3 refresh token
	/// <summary>
	/// Parses like unityToken but without unionid. Any exception from bad JSON or a missing key is
	/// caught and ignored, so the stored tokens stay as they were.
	/// </summary>
	void unityRefresh(string unityRefresh )
    {
		
		DateTime time1 = DateTime.Now;            
		UnityEngine.Debug.Log("unityRefresh请求返回： " + time1.ToString());
		
		
        UnityEngine.Debug.Log("打印unityRefresh");
		try{
			
			var dict = Json.Deserialize(unityRefresh) as Dictionary<string, object>;
			string access_token = dict["access_token"].ToString();
			string expires_in = dict["expires_in"].ToString();
			string refresh_token = dict["refresh_token"].ToString();
			string openid = dict["openid"].ToString();
			string scope = dict["scope"].ToString();
			
			
			UnityEngine.Debug.Log("access_token" + (string.IsNullOrEmpty(access_token) ? "empty" : "received"));
			print(dict);
			
			
			_token = access_token;
			_refresh_token = refresh_token ;
			_openid = openid ;
			
		}catch{
		
		
		}
		
    }
	#endregion
	
	
	#region  被调用方法： 2 info 
    /// <summary>
    /// Handles a combined reply that carries the tokens and the profile together, so it does not
    /// need an earlier token reply before calling WeiXinInfoCallBack.
    /// </summary>
    void unityAllInfo(string allinfo )
    {
	
	DateTime time1 = DateTime.Now;
	UnityEngine.Debug.Log("unityAllInfo： " + time1.ToString());
	
	UnityEngine.Debug.Log("打印unityAllInfo");
	
	var dict = Json.Deserialize(allinfo) as Dictionary<string, object>;
	string openid = dict["openid"].ToString();
	string nickname = dict["nickname"].ToString();
	string sex = dict["sex"].ToString();
	string language = dict["language"].ToString();
	string city = dict["city"].ToString();
	string province = dict["province"].ToString();
	string country = dict["country"].ToString();
	string headimgurl = dict["headimgurl"].ToString();
	string privilege = dict["privilege"].ToString();
    string unionid = dict["unionid"].ToString();
	string access_token = dict["access_token"].ToString();
	string refresh_token = dict["refresh_token"].ToString();
	
	
	UnityEngine.Debug.Log("nickname" + nickname);
	
	_unionid = unionid;
	_openid = openid ;
	_nickname = nickname;
	_headimgurl = headimgurl;
	_token = access_token ;
	_refresh_token = refresh_token ;
	
	WeiXinUtl.WeiXinInfoCallBack( _token, _refresh_token,  _openid,  _unionid,  _nickname,  _headimgurl);
	
	}
	#endregion
	#region  被调用方法： 3 resultType 
	/// <summary>
	/// Routes a result by ShareType and errCode, compared as strings. A failed Login goes to
	/// WeiXinProcessErr. A successful friends share reports 3 to Lua when
	/// WeiXinUtl.bLastSharedGameResult is set, and clears that flag; otherwise it reports 1. A
	/// successful friend share reports 2. Every other combination, such as a successful Login or a
	/// failed share, is only logged.
	/// </summary>
	void ResultAndType(string unityResultType)
    {
		
		
		DateTime time1 = DateTime.Now;
	UnityEngine.Debug.Log("resultType请求返回： " + time1.ToString());
	
	UnityEngine.Debug.Log("打印resultType  " + unityResultType);
	
	var dict = Json.Deserialize(unityResultType) as Dictionary<string, object>;
	string _ShareType = dict["ShareType"].ToString();
	string _errCode = dict["errCode"].ToString();
	
	if (_ShareType == "Login" && _errCode != "0")
	{
		WeiXinUtl.WeiXinProcessErr(_errCode);
	}
	else if (_ShareType == "friends" && _errCode == "0")
	{
		UnityEngine.Debug.Log("打印resultType friends ");
		if (WeiXinUtl.bLastSharedGameResult)
		{
			UnityToLua.CallLua("OnShareCallBack", "Success","3");
			WeiXinUtl.bLastSharedGameResult = false;
		}
		else
		{
			UnityToLua.CallLua("OnShareCallBack", "Success","1");

		}
	}
	else if (_ShareType == "friend" && _errCode == "0")
	{
		UnityEngine.Debug.Log("打印resultType friend ");
		UnityToLua.CallLua("OnShareCallBack", "Success","2");

	}
	UnityEngine.Debug.Log("errCode" + _errCode);
	print(dict);
    
	}
	#endregion
	
	
	#region //plugin的方法//
	
	/// <summary>
	/// Java class name given to the AndroidBehaviour base.
	/// </summary>
	protected override string javaClassName {
		
		get {
			
			return "com.moon.xzdd122.task.QP2UNITY";
			
		}
		
	}
	//android插件
	public static void Unity2Java(string method,string message,bool isLong){
		
		
		// Calls a static Java method through the shared instance; Plugins uses it with method
		// WXCALL and message Login.
		QPWX.instance.CallStatic(method, message, isLong);
		
		
	}
	
	//开启微信方法
	public void Plugins(){
	
	print("插件开始调用");
	
	//请求微信授权
	Unity2Java("WXCALL", "Login", false);
	
	}



	#endregion
	
	public bool CheckWXUseable()
	{
		return CheckWeChatUseable();
	}
	
	#region //退出 单纯退出webview//
	
	
	public void WebCallBack(){
	
		
	
	}
	
	
	#region//webview完成
	
	/// <summary>
	/// Only signals Lua; no state in this class changes.
	/// </summary>
	public void WebViewDone(){
		UnityToLua.CallLua("ResetWebViewFlag");
	}
	#endregion
	
	#endregion
	
}
