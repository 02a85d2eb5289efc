/*
 * Shows a web page in a WebViewBehavior on Android and iPhone players and hides it again; on other
 * platforms both methods only log. Load stores and loads the URL, computes margins from the rect
 * field scaled by ScreenWide factors, makes the view visible and attaches a new WebViewCallback.
 * Close only hides the view and leaves the loaded page in place. WebViewCallback opens a
 * performance-monitor entry when a page starts loading and closes it with a success or failure
 * message when loading ends.
 */
using UnityEngine;
public class BYActivity : MonoBehaviour
{
    [TextAreaAttribute(5,5)]
    public string URL = "http://www.portal.example";
    public Vector4 rect;
    public bool isMargin = true;
    public bool isStrictMode;
    WebViewCallback m_callback;
    /// <summary>
    /// 视图转转乐
    /// </summary>
    /// <param name="url"></param>
	public void Load(string url)
	{
        URL = url;
        Debug.Log("转转乐地址："+url);
        if (MethodLibrary.GetPlaform() == RuntimePlatform.Android || MethodLibrary.GetPlaform() == RuntimePlatform.IPhonePlayer)
        {
            m_callback = new WebViewCallback();

            WebViewBehavior webView = GetComponent<WebViewBehavior>();
            if (webView != null)
            {
                Resolution res = Screen.currentResolution;

                webView.LoadURL(url);

                Vector4 rectTemp;
                rectTemp = new Vector4();

                // In strict mode with isMargin false, rect is read as distances from the screen
                // centre: each margin is half of ScreenWide.rects on that axis minus the matching
                // rect component. In every other case rect is used as the margins directly.
                if (isStrictMode)
				{
                    if (isMargin)
                    {
                        rectTemp = rect;
                    }
                    else
                    {
						rectTemp.Set(ScreenWide.rects.x / 2 - rect.x, ScreenWide.rects.y / 2 - rect.y, ScreenWide.rects.x / 2 - rect.z, ScreenWide.rects.y / 2 - rect.w);
					}
				}
				else
				{
					rectTemp = rect;
				}
                    // Left and right margins use the x factor of GetScreenWide and top and bottom
                    // the y factor, truncated to int.
                    webView.SetMargins((int)(rectTemp.x * ScreenWide.GetScreenWide().x), (int)(rectTemp.y * ScreenWide.GetScreenWide().y), (int)(rectTemp.z * ScreenWide.GetScreenWide().x), (int)(rectTemp.w * ScreenWide.GetScreenWide().y)); //The screen will be drawn offset by these amounts
                    webView.SetVisibility(true); //Show the WebView

                    webView.setCallback(m_callback);
            }
        }
        else
        {
            Debug.Log("请发布到真机预览 Load");
        }
    }
	/// <summary>
	/// 关闭转转乐
	/// </summary>
	public void Close()
	{
        if (MethodLibrary.GetPlaform() == RuntimePlatform.Android || MethodLibrary.GetPlaform() == RuntimePlatform.IPhonePlayer)
        {
            WebViewBehavior webView = GetComponent<WebViewBehavior>();
            if (webView != null)
            {
                webView.SetVisibility(false);
            }
        }
        else
        {
			Debug.Log("请发布到真机预览 Close");
		}
    }
}

class WebViewCallback : Kogarasi.WebView.IWebViewCallback
{
    public void onLoadStart(string url)
    {
        Debug.Log("call onLoadStart : " + url);
        // 监测记录一下
        UnityToLua.monitor.Start(PerfMonitor.FaultID.INFO_WEBVIEW_CHECK,
            string.Format("网页校验:地址={0}, ", url), string.Empty, 0L);
    }

    public void onLoadFinish(string url)
    {
        Debug.Log("call onLoadFinish : " + url);
        UnityToLua.monitor.End(PerfMonitor.FaultID.INFO_WEBVIEW_CHECK, "连接成功, ", false, string.Empty);
    }

    public void onLoadFail(string url)
    {
        Debug.Log("call onLoadFail : " + url);
        UnityToLua.monitor.End(PerfMonitor.FaultID.INFO_WEBVIEW_CHECK, "连接失败, ", true, string.Empty);
    }
}
