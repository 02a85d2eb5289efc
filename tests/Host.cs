using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// The host's part for the tests: a fresh scene on the engine stand-in, the project's Assets as the data path, the log.
static class Host
{
    public static readonly List<string> Log = new List<string>();
    public static readonly string Root = FindRoot();

    static Host()
    {
        Application.logMessageReceived += (text, trace, type) => { lock (Log) Log.Add(text); };
    }

    static string FindRoot([CallerFilePath] string source = "")
    {
        string dir = AppContext.BaseDirectory;
        while (dir != null && !Directory.Exists(Path.Combine(dir, "Assets", "Lua"))) dir = Path.GetDirectoryName(dir);
        return dir ?? Path.GetDirectoryName(Path.GetDirectoryName(source));
    }

    public static void NewScene(RuntimePlatform platform = RuntimePlatform.WindowsEditor)
    {
        Application.platform = platform;
        Application.dataPath = Path.Combine(Root, "Assets");
        Application.persistentDataPath = Directory.CreateTempSubdirectory("persistent").FullName;
        EngineHost.Reset();
        lock (Log) Log.Clear();
    }

    // The scene's client object with UnityToLua started and Lua running, as AssetsBundleControl leaves it.
    public static UnityToLua StartLua()
    {
        GameObject go = new GameObject("ClientObject");
        go.AddComponent<ClientObject>();
        UnityToLua utl = go.AddComponent<UnityToLua>();
        EngineHost.Frame();
        utl.InitLua();
        return utl;
    }

    public static bool Logged(string text)
    {
        lock (Log) return Log.Exists(l => l.Contains(text));
    }

    public static bool WaitLog(string text, float seconds = 10f)
    {
        return EngineHost.RunUntil(() => Logged(text), seconds);
    }
}
