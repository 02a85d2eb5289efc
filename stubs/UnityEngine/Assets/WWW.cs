// Stand-in for Unity's WWW and WWWForm: real HTTP(S) GET/POST, file:// and jar:file://APK!/entry reads, on a background task.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        byte[] data;
        string err;
        long received, total;
        AssetBundle bundle;

        public string url { get; private set; }

        public WWW(string url) : this(url, (byte[])null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Task.Run(() => Load(postData, headers));
        }

        public override bool keepWaiting { get { return !done; } }
        public bool isDone { get { return done; } }
        public string error { get { return done ? err : null; } }

        public float progress
        {
            get
            {
                if (done) return 1f;
                long t = Interlocked.Read(ref total);
                return t > 0 ? Math.Min(0.99f, Interlocked.Read(ref received) / (float)t) : 0f;
            }
        }

        public byte[] bytes { get { Ready(); return data ?? new byte[0]; } }
        public string text { get { Ready(); return TextAsset.Decode(data); } }

        public Texture2D texture
        {
            get
            {
                Ready();
                // Data that is not an image leaves this blank 2x2 texture in this stub. Unity
                // returns a small question-mark image instead.
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(data);
                return tex;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                Ready();
                if (bundle == null && data != null) bundle = AssetBundle.LoadFromMemory(data);
                return bundle;
            }
        }

        public void Dispose()
        {
            if (!done) cancel.Cancel();
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        public static string UnEscapeURL(string s)
        {
            return WebUtility.UrlDecode(s);
        }

        void Ready()
        {
            if (!done) throw new UnityException("WWW is not ready downloading yet");
        }

        void Load(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                string u = url ?? "";
                if (u.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || u.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                    LoadHttp(postData, headers);
                else if (u.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase))
                    LoadJar(u.Substring("jar:file://".Length));
                else if (u.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    LoadFile(u.Substring("file://".Length));
                else if (Path.IsPathRooted(u))
                    LoadFile(u);
                else
                    err = "<url> malformed";
            }
            catch (Exception e)
            {
                err = e.Message;
            }
            done = true;
        }

        void LoadFile(string path)
        {
            if (!File.Exists(path) && File.Exists(Uri.UnescapeDataString(path))) path = Uri.UnescapeDataString(path);
            if (!File.Exists(path)) { err = "Couldn't open file " + path; return; }
            data = File.ReadAllBytes(path);
            received = total = data.Length;
        }

        void LoadJar(string rest)
        {
            int bang = rest.IndexOf("!/", StringComparison.Ordinal);
            if (bang < 0) { err = "<url> malformed"; return; }
            string archive = rest.Substring(0, bang), entryName = rest.Substring(bang + 2);
            if (!File.Exists(archive)) { err = "Couldn't open file " + archive; return; }
            using (ZipArchive zip = ZipFile.OpenRead(archive))
            {
                ZipArchiveEntry entry = zip.GetEntry(entryName);
                if (entry == null) { err = "Couldn't open file " + entryName + " in " + archive; return; }
                using (Stream s = entry.Open())
                using (MemoryStream ms = new MemoryStream())
                {
                    s.CopyTo(ms);
                    data = ms.ToArray();
                }
            }
            received = total = data.Length;
        }

        // The standard phrase of the status code, e.g. "404 Not Found".
        static string Reason(HttpResponseMessage resp)
        {
            string named = resp.StatusCode.ToString();
            if (char.IsDigit(named[0])) return resp.ReasonPhrase;
            return Regex.Replace(named, "(?<=[a-z])(?=[A-Z])", " ");
        }

        void LoadHttp(byte[] postData, Dictionary<string, string> headers)
        {
            HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
            if (postData != null) req.Content = new ByteArrayContent(postData);
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (string.IsNullOrEmpty(h.Value)) continue;
                    if (string.Equals(h.Key, "Host", StringComparison.OrdinalIgnoreCase)) req.Headers.Host = h.Value;
                    else if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
                    {
                        req.Content.Headers.Remove(h.Key);
                        req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
            }
            using (HttpResponseMessage resp = client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, cancel.Token).GetAwaiter().GetResult())
            {
                total = resp.Content.Headers.ContentLength ?? 0;
                using (Stream s = resp.Content.ReadAsStreamAsync().GetAwaiter().GetResult())
                using (MemoryStream ms = new MemoryStream())
                {
                    byte[] buf = new byte[16384];
                    int n;
                    while ((n = s.ReadAsync(buf, 0, buf.Length, cancel.Token).GetAwaiter().GetResult()) > 0)
                    {
                        ms.Write(buf, 0, n);
                        Interlocked.Add(ref received, n);
                    }
                    data = ms.ToArray();
                }
                if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + Reason(resp);
            }
        }
    }

    public class WWWForm
    {
        readonly StringBuilder fields = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (fields.Length > 0) fields.Append('&');
            fields.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value ?? ""));
        }

        public byte[] data { get { return Encoding.UTF8.GetBytes(fields.ToString()); } }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = "application/x-www-form-urlencoded";
                return h;
            }
        }
    }
}
