/*
 * Shows a URL in the WebViewBehavior on the same GameObject, but only on iOS or Android players;
 * elsewhere it just logs a message. The margins come from rect scaled by
 * ScreenWide.GetScreenWide(), with x and z scaled by its x and y and w by its y.
 */
using UnityEngine;

public class WebLoad : MonoBehaviour
{
    [TextArea(5, 5)]
    public string URL = "http://www.webportal.example";

    public Vector4 rect;

    WebViewCallback  m_callback;

    public void Load(string url)
    {
        // URL is stored even when the platform check below fails.
        URL = url;

        if (MethodLibrary.GetPlaform() == RuntimePlatform.IPhonePlayer || MethodLibrary.GetPlaform() == RuntimePlatform.Android)
        {
            m_callback = new WebViewCallback();

            WebViewBehavior webViewBehavior = GetComponent<WebViewBehavior>();

            if (webViewBehavior != null)
            {
                webViewBehavior.LoadURL(url);
                // Example: rect (0.1, 0, 0.1, 0.2) with a vector of (1080, 1920) gives margins
                // 108, 0, 108, 384, each truncated to int.
                webViewBehavior.SetMargins((int)(rect.x * ScreenWide.GetScreenWide().x), (int)(rect.y * ScreenWide.GetScreenWide().y), (int)(rect.z * ScreenWide.GetScreenWide().x), (int)(rect.w * ScreenWide.GetScreenWide().y));
                webViewBehavior.SetVisibility(true);
                webViewBehavior.setCallback(m_callback);
            }
        }
        else
        {
            Debug.Log("请发布到真机预览");
        }
    }
}
