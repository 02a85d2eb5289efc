/*
 * Wraps native functions linked into the iOS player through __Internal imports: SDK init, a test
 * button, saving and reading user data, device info and HTTPDNS host setup and lookup. Init,
 * TestButton, SaveData, GetData and GetDevicesInfo call native code only on iPhone, so elsewhere
 * they do nothing or return an empty string. The shared object lives in the static Instance field,
 * which XcodeSDKManager assigns on Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;

public class XcodeSDK
{
	
	/// <summary>
	/// Null until assigned from outside; XcodeSDKManager sets it in Awake before calling Init.
	/// </summary>
	public static XcodeSDK Instance;
    #region DLL区,与OC交互的接口.
    [DllImport("__Internal")]
    private static extern void SDKInit(string callbackPath);
  
    [DllImport("__Internal")]
    private static extern void PressTestButton();

    [DllImport("__Internal")]
    private static extern void SaveUserData(string data);

    [DllImport("__Internal")]
    private static extern string GetUserData();

	[DllImport("__Internal")]
	private static extern string DeletUserData();

    [DllImport("__Internal")]
    private static extern string GetIOSDevices();

    [DllImport("__Internal")]
    private static extern void SetHTTPDNSHostFilterIOS(string lstPreResolve, string lstDegradation);

	[DllImport("__Internal")]
	private static extern string GetIpByHTTPDNSAsyncIOS(string url);
	#endregion



	/// <summary>
	/// callback is passed straight to SDKInit as its callbackPath; XcodeSDKManager supplies its
	/// callback field here.
	/// </summary>
	public void Init(string callback)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
			SDKInit(callback);
        }
	}

	public void TestButton()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
			PressTestButton ();
        }
	}

    public void SaveData(string data)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            SaveUserData(data);
        }
    }

    public string GetData()
    {
        // Starts empty so that off iOS the caller gets an empty string rather than null.
        string Data = string.Empty;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Data = GetUserData();
        }

        return Data;
    }

    public string GetDevicesInfo()
    {
        string Data = string.Empty;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Data = GetIOSDevices();
        }
        // Logs on every platform, including the empty result off iOS.
        UIDebug.Log("GetDevicesInfo==" + Data);
        return Data;
    }

    public void SetHTTPDNSHostFilter(string lstPreResolve, string lstDegradation)
    {
        SetHTTPDNSHostFilterIOS(lstPreResolve, lstDegradation);
    }

	/// <summary>
	/// Returns whatever string the native lookup gives for url, with no platform check before the
	/// call.
	/// </summary>
	public string GetIpByHTTPDNSAsync(string url)
	{	
		return GetIpByHTTPDNSAsyncIOS (url);
	}
}
