// Stand-in for the Kogarasi web view plugin: the page is fetched over HTTP, start and finish/fail go to the callback; nothing is drawn.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using Kogarasi.WebView;

namespace Kogarasi.WebView
{
    public interface IWebViewCallback
    {
        void onLoadStart(string url);
        void onLoadFinish(string url);
        void onLoadFail(string url);
    }
}

public class WebViewBehavior : MonoBehaviour
{
    static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

    public IWebViewCallback Callback { get; private set; }
    public string Url { get; private set; }
    public bool Visibility { get; private set; }
    public int MarginLeft { get; private set; }
    public int MarginTop { get; private set; }
    public int MarginRight { get; private set; }
    public int MarginBottom { get; private set; }

    public void LoadURL(string url)
    {
        Url = url;
        EngineHost.Post(() => { if (this != null && Callback != null) Callback.onLoadStart(url); });
        Task.Run(async () =>
        {
            bool loaded;
            try
            {
                using (var response = await client.GetAsync(url))
                    loaded = response.IsSuccessStatusCode;
            }
            catch (Exception)
            {
                loaded = false;
            }
            EngineHost.Post(() =>
            {
                if (this == null || Callback == null)
                    return;
                if (loaded)
                    Callback.onLoadFinish(url);
                else
                    Callback.onLoadFail(url);
            });
        });
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
        MarginLeft = left;
        MarginTop = top;
        MarginRight = right;
        MarginBottom = bottom;
    }

    public void SetVisibility(bool visibility)
    {
        Visibility = visibility;
    }

    public void setCallback(IWebViewCallback callback)
    {
        Callback = callback;
    }
}
