/// <summary>
/// Declares a parameterless callback delegate and enums for download caching mode, performance log
/// level, publish platform and tween repetition.
/// </summary>
public delegate void CallbackEvent();

public enum DownloadMode
{
    DM_HTTP = 0,
    DM_HTTP_NoCache = 1,
}

public enum PerfLogLevel
{
    Perf_Normal = 0,
    Perf_None = 1,
    Perf_All = 2,
    Perf_Error = 3,
}

public enum PublishPlatformType
{
    内网_程序 = 0,
    内网_测试 = 1,
    外网_lanbevio = 2,
    priterel = 3,
    冠通_发布 = 4,
    外网_马甲包 = 5,
}

public enum TweenType
{
    once = 0,
    loop = 1,
    pingPang = 2,
}
