/*
 * Creates the shared XcodeSDK on Awake and initializes it with the callback string;
 * GetUserDataCallBack only logs data.
 */
using UnityEngine;
using LuaInterface;

public class XcodeSDKManager : MonoBehaviour
{
	public string callback = "_GameObject_";
	void Awake()
    {
        XcodeSDK.Instance = new XcodeSDK();
		XcodeSDK.Instance.Init(callback);        
	}

    void GetUserDataCallBack(string data)
    {
        UIDebug.Log("Get Data=" + data);
    }

}
