/*
 * Times named operations and reports slow or flagged ones to PerfMonitorManager. Start stamps the
 * current time for a FaultID in FaultTickManager. End, called later with the same ID, measures the
 * gap and queues an upload through RequestUploadBug when the log level asks for it or the gap
 * reaches the entry's limit. Entries are kept after End, so each End measures from the most recent
 * Start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


// 性能、错误上报监控系统
public class PerfMonitor
{
    private Dictionary<FaultID, FaultTick> FaultTickManager = new Dictionary<FaultID, FaultTick> ();

    /// <summary>
    /// Codes are grouped by range: 1000s fatal, 10000s error, 20000s warning and 30000s info; End
    /// sends them as plain ints.
    /// </summary>
    public enum FaultID
    {
        FAULT_OK = 0,
        FAULT_FATAL = 1000,
        FATAL_MONEY_ASYNC = 1001,	//致命：本地余额不同步

        FAULT_ERROR = 10000, //错误
        ERROR_LUA_EXCEPTION = 10001,	//错误：lua代码或引擎插件报错
        ERROR_ASSETS_LOAD_FAILED = 10002, //错误：读取资产失败

        FAULT_WARN = 20000, //警告


        FAULT_INFO = 30000,	//错误信息
        INFO_VERSION_CHECK = 30001, //版本检测、管理、上下线流程
        INFO_UPDATE_CHECK = 30002, //热更新检测时长、进度
        INFO_LOGIN_CONNECTION_CHECK = 30003, //登录连接耗时
        INFO_LOGIN_CHECK = 30004, //登录耗时
        INFO_ENTER_ROOM_CHECK = 30005, //进大厅耗时
        INFO_WEBVIEW_CHECK = 30006, //打开web耗时
    }
	// 故障间隔消息
	private class FaultTick
	{
		public FaultTick(long _ticks = 0, short _checkTimes = 0, string _msg = "", string _userid = "", long _maxTicks = 0)
		{
            ticks = _ticks;
            checkTimes = _checkTimes;
            msg = _msg;
            userid = _userid;
            // A limit of zero or below falls back to 2000 ms.
            MaxTicks = _maxTicks>0?_maxTicks:2000;
        }
		public long ticks {get;set;} // 记录开始时间
		public long MaxTicks {get;set;} // 预期警告时长：单位毫秒（默认：发送日志超过2秒报警）
		public short checkTimes {get;set;} // 记录检查次数
		public string msg {get;set;} // 故障错误详情
		public string userid {get;set;} // 用户名
	}
    	
	private void RequestUploadBug(string UserID, int faultid, string desc)
	{
	    PerfMonitorManager.AddRequest(UserID, faultid, desc);
	}

	public void Start(FaultID id, string msg, string userid="", long maxTicks = 0)
	{
        FaultTick mFaultTick = null;
    	long ticks = DateTime.Now.Ticks;

        // A repeat Start restarts the clock, bumps the count and replaces the message, but keeps
        // the userid and limit from the first call.
        if( FaultTickManager.TryGetValue(id,out mFaultTick) ) {
            mFaultTick.ticks = ticks;
            mFaultTick.checkTimes ++;
            mFaultTick.msg = msg;
        } else { // 第一次检测
            FaultTickManager.Add(id, new FaultTick(ticks, 1, msg, userid, maxTicks));
        }
	}

    public void End(FaultID id, string msg="", bool _needUpdate = false, string userid="")
    {
        if(PerfMonitorManager.logLevel == PerfLogLevel.Perf_None)
            return;

        //需要上传日志，或者只上传有问题的
        bool needUpdate = PerfMonitorManager.logLevel == PerfLogLevel.Perf_Error ? _needUpdate : (PerfMonitorManager.logLevel == PerfLogLevel.Perf_All ? true : false);

        FaultTick mFaultTick = null;
        long ticks = DateTime.Now.Ticks;

        if( FaultTickManager.TryGetValue(id,out mFaultTick) ) {
            TimeSpan ts = new TimeSpan(ticks - mFaultTick.ticks);
            double ms = ts.TotalMilliseconds;
            // Ticks are 100 ns units, so TotalMilliseconds can be compared with the limit in ms.
            // For example, End 2.5 s after Start with the 2000 ms default gives 2500 >= 2000, so
            // the start message, the end message and 耗时=2500ms are uploaded.
            if( needUpdate || ms >= mFaultTick.MaxTicks ) { // 单次时间控制
                msg = mFaultTick.msg + msg + string.Format("耗时={0}ms", (int)ms);
                RequestUploadBug(mFaultTick.userid, (int)id, msg);
            }
        } else if(needUpdate) {
            RequestUploadBug(userid, (int)id, msg);
        }
    }
}
