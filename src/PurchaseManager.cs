/*
 * Wraps native functions linked into the player for in-app purchase and for WeChat login and
 * sharing, and forwards purchase and share results to Lua through UnityToLua. The static wrappers
 * call the natives directly; the instance methods need the component that Awake registered,
 * reached through GetInstance. Image sharing runs a coroutine that captures the screen after
 * rendering, writes it as a PNG under persistentDataPath and passes that path to the native share.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices; 
using System.IO;

public class PurchaseManager : MonoBehaviour {
    public static PurchaseManager PurchaseManagerInstance;
    /// <summary>
    /// "__Internal" binds to functions statically linked into the app, so these calls work only in
    /// a build that contains them, such as the iOS player.
    /// </summary>
    [DllImport("__Internal")] 
    private static extern void InitIAPManager();
    [DllImport("__Internal")]
    private static extern bool IsProductAvailable();
    [DllImport("__Internal")]
    private static extern void RequstProductInfo(string s);
    [DllImport("__Internal")]
    private static extern void BuyProduct(string s);
    [DllImport("__Internal")]
    private static extern void setOrderid(string s);
    [DllImport("__Internal")]
    private static extern void setAppleID(string s);

    [DllImport("__Internal")]
    private static extern void IOSWXLogin(string callback);

    [DllImport("__Internal")]
    private static extern void IOSWXImgShare(int scene, string path);

    [DllImport("__Internal")]
    private static extern void IOSWXWebShare(int scene, string title, string description, string url);

    [DllImport("__Internal")]
    private static extern void IOSWXTextShare(int scene, string text);

    /// <summary>
    /// Passed unchanged to the native login as its callback argument.
    /// </summary>
    public static string callback = "_GameObject_";

    public static void PlayerRequestAppleID(string appleid)
    {
        Debug.Log("appleid:" + appleid);
        setAppleID(appleid);
    }
    public static void InitProduct()
    {
        InitIAPManager();
    }
    public static void PlayerBuyProduct(string id)
    {

        BuyProduct(id);
    }

    public static bool PlayerCanPurchase()
    {
        return IsProductAvailable();
    }

    public static void PlayerRequstProductInfo(string table)
    {
        RequstProductInfo(table);
    }

    public void PlayerBuySuecess(string id)
    {
        Debug.Log("id=" + id);
        // Sends the product id and the fixed "success" status to the Lua handler.
        UnityToLua.CallLua("OnIOSPurchesResult", id, "success");

    }


    public static void PlayerRequestOrderid(string orderid)
    {
        setOrderid(orderid);
    }

    public static PurchaseManager GetInstance()
    {
        return PurchaseManagerInstance;
    }

    public void Awake()
    {
        // The first instance to wake keeps the slot and later ones do not replace it; GetInstance
        // returns null before any has woken.
        if (null == PurchaseManagerInstance)
        {
            PurchaseManagerInstance = gameObject.GetComponent<PurchaseManager>();
        }
    }

    public void IOSWXLOGIN()
    {
        IOSWXLogin(callback);
    }

    public void IOSWXSHAREIMG(int scene)
    {
        // Capture is deferred to a coroutine because reading the screen must wait for the frame to
        // finish rendering.
        StartCoroutine(ScreenShot(scene));
    }

    public void IOSWXSHAREWEB(int scene, string title, string description, string url)
    {
        IOSWXWebShare(scene, title, description, url);
    }

    public void IOSWXTEXT(int scene, string text)
    {
        IOSWXTextShare(scene, text);
    }

    void WXCallBack(string p)
    {
        Debug.Log("是否安装微信--->" + p);
    }

    void WXInfo(string p)
    {
        Debug.Log("收到用户数据userInfo--->" + p);
    }

    IEnumerator ScreenShot(int scene)
    {
        int width = Screen.width;
        int height = Screen.height;

        //等到渲染完一帧
        yield return new WaitForEndOfFrame();

        //初始化一个Tex
        Texture2D mTexture = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Reads the finished back buffer, hence the end-of-frame wait; the size was taken before
        // the wait.
        mTexture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        mTexture.Apply();

        //将图片写入文件
        byte[] bytes = mTexture.EncodeToPNG();
        // The PNG bytes are already encoded, so the texture can be freed before the file is
        // written.
        Destroy(mTexture);
        // A fixed name means each share overwrites the previous capture.
        string filename =Application.persistentDataPath+"/iosImg.png";
        System.IO.File.WriteAllBytes(filename, bytes);
        Debug.Log(string.Format("成功截屏:{0}", filename));
        Debug.Log("检查截屏图片路径" + filename);

        // The native share receives the file path, not the image data.
        IOSWXImgShare(scene, filename);

    }

    public void WXShareResult(string unityResultString)
    {
       
        UIDebug.Log("分享返回信息");
        UIDebug.Log("result=" + unityResultString);
        // Passes the raw result with an empty second argument, matching the two-argument form used
        // for purchases.
        UnityToLua.CallLua("onWXShareResultRsp",unityResultString, string.Empty);
    }
}
