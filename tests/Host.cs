using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;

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
        LuaInterface.LuaFileUtils.Instance = null; // the search paths and bundles of the last scene's Lua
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

    // An HTTP server on a free port of 127.0.0.1; answer runs on a worker for each request.
    public static HttpListener Serve(Action<HttpListenerContext> answer, out string root)
    {
        root = "http://127.0.0.1:" + FreePort() + "/";
        HttpListener http = new HttpListener();
        http.Prefixes.Add(root);
        http.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                HttpListenerContext c = await http.GetContextAsync();
                _ = Task.Run(() => answer(c));
            }
        });
        return http;
    }

    public static int FreePort()
    {
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        return port;
    }

    public static void Send(HttpListenerContext c, byte[] body, int status = 200)
    {
        c.Response.StatusCode = status;
        c.Response.OutputStream.Write(body, 0, body.Length);
        c.Response.Close();
    }

    public static GameObject Ui(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }

    // A pointer event delivered as the event system delivers it.
    public static void Press<T>(Component c, ExecuteEvents.EventFunction<T> f) where T : IEventSystemHandler
    {
        ExecuteEvents.Execute(c.gameObject, new PointerEventData(EventSystem.current), f);
    }

    // A zip (an APK or a bundle): entry names and their bytes, in pairs.
    public static byte[] Zip(params object[] entries)
    {
        MemoryStream ms = new MemoryStream();
        using (ZipArchive z = new ZipArchive(ms, ZipArchiveMode.Create, true))
            for (int i = 0; i < entries.Length; i += 2)
                using (Stream s = z.CreateEntry((string)entries[i]).Open())
                    s.Write((byte[])entries[i + 1]);
        return ms.ToArray();
    }
}
