/*
 * Runs Lua monitor steps through PerfMonitorManager and checks the reports it uploads to a local
 * HttpListener. Upload records each request's query string and answers according to the fault id,
 * so one report is accepted and the others are refused with a message. It also points the upload
 * address for the current publish platform at that server. The tests then check the logs and the
 * recorded query: handle, game id, time, MD5 signature and JSON details.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using UnityEngine;
using Xunit;

// Fault and timing reports, from PerfMonitor through PerfMonitorManager's signed upload to a server on 127.0.0.1.
public class ReportTests
{
    static HttpListener Upload(List<NameValueCollection> got)
    {
        string root;
        HttpListener http = Host.Serve(c =>
        {
            // Requests are answered on worker tasks, so the shared list is locked.
            lock (got) got.Add(c.Request.QueryString);
            // Fault 30004 gets result value 0, which is logged as success; any other id gets value
            // 1 with the message "bad sign", and both appear in the failure log.
            Host.Send(c, Encoding.UTF8.GetBytes(c.Request.QueryString["faultid"] == "30004"
                ? "{\"result\":{\"value\":\"0\"}}" : "{\"result\":{\"value\":\"1\",\"message\":\"bad sign\"}}"));
        }, out root);
        PerfMonitorManager.UploadBugAddress[(int)AssetsBundleControl.PublishPlatform] = root + "Services/api.ashx";
        return http;
    }

    static void Scene(PerfLogLevel level)
    {
        new GameObject("PerfMonitor").AddComponent<PerfMonitorManager>()._logLevel = level;
        Host.StartLua();
    }

    [Fact]
    public void LuaStepIsReportedSignedOneAFrameAndBothAnswersAreRead()
    {
        Host.NewScene();
        List<NameValueCollection> got = new List<NameValueCollection>();
        using HttpListener http = Upload(got);
        Scene(PerfLogLevel.Perf_All);
        UnityToLua.luaMgr.DoString(@"
            UnityToLua.MonitorStart('u7', 30004, 'login ', 0)
            UnityToLua.MonitorEnd('u7', 30004, 'ok ', false)
            UnityToLua.MonitorEnd('u8', 10001, string.rep('x', 300), true)");

        // Reports go out one per frame: 30004 is logged while 10001 waits, and one more frame
        // sends it.
        Assert.True(EngineHost.RunUntil(() => Host.Logged("===数据上报 id:30004")));
        Assert.False(Host.Logged("===数据上报 id:10001"));
        EngineHost.Frame();
        Assert.True(Host.Logged("===数据上报 id:10001"));
        Assert.True(Host.WaitLog("上报数据成功"));
        Assert.True(Host.WaitLog("上报数据失败1: bad sign"));

        NameValueCollection q = got.Find(r => r["faultid"] == "30004");
        int gameId = 117; // every platform's Config
        Assert.Equal("clientfaultupload", q["handle"]);
        Assert.Equal(gameId.ToString(), q["gameid"]);
        Assert.Equal("json", q["datatype"]);
        Assert.InRange(long.Parse(q["faulttime"]), DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        // The sign is the lowercase hex MD5 of handle, fault id, game id, fault time and
        // SECURITY_KEY, joined in that order with no separators.
        string signed = "clientfaultupload30004" + gameId + q["faulttime"] + PerfMonitorManager.SECURITY_KEY;
        Assert.Equal(Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(signed))), q["sign"]);
        JsonData details = JsonMapper.ToObject(q["details"]);
        // The desc joins the start and end descriptions, 'login ' then 'ok ', ahead of the timing
        // text.
        Assert.StartsWith("login ok 耗时=", (string)details["desc"]);
        Assert.Equal("WindowsEditor", (string)details["device"]);
        Assert.Equal("u7", (string)details["userid"]);

        details = JsonMapper.ToObject(got.Find(r => r["faultid"] == "10001")["details"]);
        // The 300-character description is cut to its first 256 characters, and a MonitorEnd with
        // no matching start is still reported.
        Assert.Equal(new string('x', 256), (string)details["desc"]);
        Assert.Equal("u8", (string)details["userid"]);
    }

    [Fact]
    public void EachLevelReportsItsSteps()
    {
        Host.NewScene();
        using HttpListener http = Upload(new List<NameValueCollection>());
        Scene(PerfLogLevel.Perf_None);
        try
        {
            // Steps are timed in real time (DateTime ticks), not game time: a late step waits past its 1 ms.
            void Step(PerfLogLevel level, int id, bool ask, bool late)
            {
                // Each step sets the static level first. A late step gets a 1 ms limit and then
                // waits more than 20 ms of real time before it ends.
                PerfMonitorManager.logLevel = level;
                UnityToLua.MonitorStart("u", id, "step" + id + " ", late ? 1 : 0);
                Stopwatch sw = Stopwatch.StartNew();
                if (late) EngineHost.RunUntil(() => sw.ElapsedMilliseconds > 20);
                UnityToLua.MonitorEnd("u", id, "", ask);
            }
            Step(PerfLogLevel.Perf_None, 40001, true, true);
            Step(PerfLogLevel.Perf_Error, 40002, false, false);
            Step(PerfLogLevel.Perf_Error, 40003, true, false);
            Step(PerfLogLevel.Perf_Error, 40004, false, true);
            Step(PerfLogLevel.Perf_All, 40005, false, false);
            Assert.True(EngineHost.RunUntil(() => Host.Logged("desc:step40005")));
            // Perf_None reports nothing, even for a step that is asked for and late. Perf_Error
            // reports a step that is asked for or that overran its limit, but not a plain one.
            // Perf_All reports every step.
            Assert.False(Host.Logged("desc:step40001"));
            Assert.False(Host.Logged("desc:step40002"));
            Assert.True(Host.Logged("desc:step40003"));
            Assert.True(Host.Logged("desc:step40004"));
        }
        finally
        {
            // logLevel is static, so it is set back here for the tests that follow.
            PerfMonitorManager.logLevel = PerfLogLevel.Perf_Normal;
        }
    }
}
