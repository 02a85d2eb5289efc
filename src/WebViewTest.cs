/*
 * Loads Url into the sibling web view at Start, with a bottom margin of a quarter of the screen
 * height, and copies the latest callback text into a label each frame.
 */
using UnityEngine;

public class WebViewTest : MonoBehaviour
{
    public UnityEngine.UI.Text textshow;
    WebViewCallbackTest  m_callback;

    public static string callbacks = "测试显示部";

    void Start()
    {
        m_callback = new WebViewCallbackTest();

        WebViewBehavior webViewBehavior = GetComponent<WebViewBehavior>();
        if (webViewBehavior != null)
        {
            
            webViewBehavior.LoadURL(Url);
            webViewBehavior.SetMargins(10, 10, 10, Screen.height / 4);
            webViewBehavior.SetVisibility(true);
            webViewBehavior.setCallback(m_callback);
        }
    }

    public string Url = "http://www.webportal.example";

    void Update()
    {
        // textshow must be assigned, or this throws every frame.
        textshow.text = callbacks;
    }
}
