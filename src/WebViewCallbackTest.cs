/*
 * Implements the web view callback interface by writing a message for each load start, finish or
 * failure into the static WebViewTest.callbacks string and the log. Each call overwrites the
 * previous text.
 */
using UnityEngine;
using Kogarasi.WebView;

class WebViewCallbackTest : IWebViewCallback
{
    public WebViewCallbackTest()
    {
    }

    public void onLoadStart(string url)
    {
        WebViewTest.callbacks = "call onLoadStart : " + url;
        Debug.Log("call onLoadStart : " + url);
    }

    public void onLoadFinish(string url)
    {
        WebViewTest.callbacks = "call onLoadFinish : " + url;
        Debug.Log("call onLoadFinish : " + url);
    }

    public void onLoadFail(string url)
    {
        WebViewTest.callbacks = "call onLoadFail : " + url;
        Debug.Log("call onLoadFail : " + url);
    }
}
