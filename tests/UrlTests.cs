using System;
using System.IO;
using System.Net;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// URL fetch (WWW), download with cache and resume (WWWBestHttp), and the pay post, against a server on 127.0.0.1.
public class UrlTests
{
    static void StartLua()
    {
        Host.StartLua();
        // The callbacks log either the error or the byte count; tostring of a missing error gives
        // "nil".
        UnityToLua.luaMgr.DoString(@"
            function OnUrlReponse(name, www) UnityToLua.Log(name .. ' error=' .. tostring(www.error) .. (www.error and '' or ' size=' .. www.bytes.Length)) end
            function onQzsdkH5PayRsp(result, orderId) UnityToLua.Log('pay ' .. result .. ' order=[' .. orderId .. ']') end");
    }

    [Fact]
    public void GetGoesThroughWWWToLuaToTheActionAndToTheRawImage()
    {
        Host.NewScene();
        byte[] png = new Texture2D(3, 2).EncodeToPNG();
        string root;
        using HttpListener http = Host.Serve(c =>
        {
            string path = c.Request.Url.AbsolutePath;
            if (path == "/a.txt") Host.Send(c, new byte[] { 104, 105 });
            else if (path == "/p.png") Host.Send(c, png);
            else Host.Send(c, new byte[0], 404);
        }, out root);
        StartLua();
        GameObject pic = new GameObject("pic", typeof(RawImage));
        string got = null;

        UnityToLua.GetFromURL(root + "a.txt", "onText", null, "");
        // The same URL requested twice still reaches both callbacks.
        UnityToLua.GetFromURL(root + "a.txt", "onSameText", null, "");
        UnityToLua.GetFromURL(root + "x.txt", "onMissing", null, "");
        // The action receives the error or the URL, and the fetched texture is put on the
        // RawImage.
        UnityToLua.GetFromURLAction(root + "p.png", www => got = www.error ?? www.url, pic, "");
        Assert.True(Host.WaitLog("onText error=nil size=2"));
        Assert.True(Host.WaitLog("onSameText error=nil size=2"));
        Assert.True(Host.WaitLog("onMissing error=404 Not Found"));
        Assert.True(EngineHost.RunUntil(() => got != null));
        Assert.Equal(root + "p.png", got);
        Assert.Equal(3, pic.GetComponent<RawImage>().texture.width);
    }

    [Fact]
    public void DownloadCutOffHalfWayResumesWithARangeRequest()
    {
        Host.NewScene();
        byte[] body = new byte[10000];
        // The fixed seed gives the same body on every run.
        new System.Random(5).NextBytes(body);
        ManualResetEventSlim cut = new ManualResetEventSlim();
        string range = null, root;
        using HttpListener http = Host.Serve(c =>
        {
            range = c.Request.Headers["Range"];
            if (range == null)
            {
                // The first request announces the full 10000 bytes, sends 5000, then aborts once
                // the test has checked progress.
                c.Response.ContentLength64 = body.Length;
                c.Response.OutputStream.Write(body, 0, 5000);
                c.Response.OutputStream.Flush();
                cut.Wait();
                c.Response.Abort();
                return;
            }
            // "bytes=4096-" minus "bytes=" and the trailing dash gives 4096.
            int from = int.Parse(range.Substring(6).TrimEnd('-'));
            c.Response.AddHeader("Content-Range", "bytes " + from + "-" + (body.Length - 1) + "/" + body.Length);
            Host.Send(c, body.AsSpan(from).ToArray(), 206);
        }, out root);
        StartLua();
        // The name has a space; the cache file and pref keys use it unescaped.
        string url = root + "big file.bin", saved = Path.Combine(Application.persistentDataPath, "big file.bin");
        string tmp = saved + ".tmp", target = Path.Combine(Application.persistentDataPath, "out.bin");

        UnityToLua.GetFromURL(url, "onBig", null, target);
        Assert.True(EngineHost.RunUntil(() => UnityToLua.GetUrlProgress(url) < 1f && UnityToLua.GetUrlProgress(url) > 0f));
        // Only 4096 of the 5000 bytes sent were written, so progress is 4096/10000.
        Assert.Equal(0.4096f, UnityToLua.GetUrlProgress(url), 4);
        cut.Set();
        Assert.True(Host.WaitLog("onBig error=Request Finished with Error!"));
        // The partial data stays in the .tmp file with its length in PlayerPrefs, and the target
        // is not created.
        Assert.Equal(4096, new FileInfo(tmp).Length);
        Assert.Equal(4096, PlayerPrefs.GetInt("Downloaded_big file.bin"));
        Assert.False(File.Exists(target));

        UnityToLua.GetFromURL(url, "onBigAgain", null, target);
        Assert.True(Host.WaitLog("onBigAgain error=nil size=10000"));
        // The second request resumes from the saved length; on success the .tmp and both keys are
        // removed.
        Assert.Equal("bytes=4096-", range);
        Assert.Equal(body, File.ReadAllBytes(target));
        Assert.False(File.Exists(tmp));
        Assert.False(PlayerPrefs.HasKey("Downloaded_big file.bin") || PlayerPrefs.HasKey("DownloadLength_big file.bin"));
        Assert.Equal(1f, UnityToLua.GetUrlProgress(url));
    }

    [Fact]
    public void PayPostHandsTheAnswerAndItsOrderIdToLua()
    {
        Host.NewScene();
        string answer = "{\"result\":\"unpaid\"}", posted = null, root;
        using HttpListener http = Host.Serve(c =>
        {
            posted = c.Request.HttpMethod + " " + new StreamReader(c.Request.InputStream).ReadToEnd();
            Host.Send(c, System.Text.Encoding.UTF8.GetBytes(answer));
        }, out root);
        StartLua();

        UnityToLua.PostMsgToWeb(root + "pay", "goods=7&price=6");
        Assert.Equal("POST goods=7&price=6", posted);
        // An answer without orderId hands Lua an empty order.
        Assert.True(Host.Logged("pay {\"result\":\"unpaid\"} order=[]"));

        answer = "{\"result\":\"paid\",\"orderId\":\"A42\"}";
        UnityToLua.PostMsgToWeb(root + "pay", "goods=8");
        Assert.True(Host.Logged("order=[A42]"));

        posted = null;
        // "OpenURL" as the body opens the address instead of posting to it.
        UnityToLua.PostMsgToWeb(root + "shop", "OpenURL");
        Assert.Contains(root + "shop", Application.OpenedURLs);
        Assert.Null(posted);
    }
}
