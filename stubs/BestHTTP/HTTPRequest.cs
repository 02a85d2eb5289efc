// Stand-in for BestHTTP's HTTPRequest: real HTTP through HttpClient on a worker; callbacks run on the main thread (EngineHost.Post).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPRequestStates
    {
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut,
    }

    // Stand-in for BestHTTP's connection base class: connections are HttpClient's own here.
    public abstract class ConnectionBase
    {
    }

    public sealed class HTTPRequest : IEnumerator
    {
        static readonly HttpRequestOptionsKey<HTTPRequest> OwnerKey = new HttpRequestOptionsKey<HTTPRequest>("BestHTTP.HTTPRequest");
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { ConnectCallback = ConnectAsync, UseCookies = false })
        {
            Timeout = System.Threading.Timeout.InfiniteTimeSpan
        };

        readonly Dictionary<string, List<string>> headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        readonly object gate = new object();
        CancellationTokenSource cts;
        volatile bool aborted, connectTimedOut;
        volatile int downloaded, downloadLength;
        int progressPosted, fragmentsPosted;

        public HTTPRequest(Uri uri) : this(uri, null) { }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            Callback = callback;
        }

        public Uri Uri { get; private set; }
        public OnRequestFinishedDelegate Callback { get; set; }
        public OnDownloadProgressDelegate OnProgress { get; set; }
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
        public TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(20);
        public bool IsKeepAlive { get; set; } = true;
        public bool DisableCache { get; set; }
        public bool UseStreaming { get; set; }
        public int StreamFragmentSize { get; set; } = 4 * 1024;
        public HTTPRequestStates State { get; private set; }
        public HTTPResponse Response { get; private set; }
        public Exception Exception { get; private set; }

        public void AddHeader(string name, string value)
        {
            List<string> values;
            if (!headers.TryGetValue(name, out values))
                headers[name] = values = new List<string>();
            values.Add(value);
        }

        public void SetRangeHeader(int firstBytePos)
        {
            headers["Range"] = new List<string> { "bytes=" + firstBytePos + "-" };
        }

        public HTTPRequest Send()
        {
            if (!TrySetState(HTTPRequestStates.Queued))
                return this;
            cts = new CancellationTokenSource();
            Limit(cts, Timeout);
            Task.Run(RunAsync);
            return this;
        }

        public void Abort()
        {
            if (!TrySetState(HTTPRequestStates.Aborted))
                return;
            aborted = true;
            if (cts != null)
                cts.Cancel();
            EngineHost.Post(() => { if (Callback != null) Callback(this, Response); });
        }

        /// <summary>
        /// This stub does nothing here, unlike BestHTTP, whose Dispose releases the request's
        /// response and upload stream.
        /// </summary>
        public void Dispose()
        {
        }

        public object Current { get { return null; } }

        public bool MoveNext()
        {
            return State < HTTPRequestStates.Finished;
        }

        public void Reset()
        {
            throw new NotSupportedException();
        }

        bool TrySetState(HTTPRequestStates state)
        {
            lock (gate)
            {
                if (State >= HTTPRequestStates.Finished || (state == HTTPRequestStates.Queued && State != HTTPRequestStates.Initial))
                    return false;
                State = state;
                return true;
            }
        }

        async Task RunAsync()
        {
            HTTPRequestStates end = HTTPRequestStates.Finished;
            try
            {
                using (var msg = new HttpRequestMessage(HttpMethod.Get, Uri))
                {
                    msg.Options.Set(OwnerKey, this);
                    foreach (var h in headers)
                    {
                        if (h.Key.Equals("Host", StringComparison.OrdinalIgnoreCase))
                        {
                            if (!string.IsNullOrEmpty(h.Value[0]))
                                msg.Headers.Host = h.Value[0];
                        }
                        else
                            msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    TrySetState(HTTPRequestStates.Processing);
                    using (var rsp = await client.SendAsync(msg, HttpCompletionOption.ResponseHeadersRead, cts.Token))
                    using (var body = await rsp.Content.ReadAsStreamAsync(cts.Token))
                    {
                        var response = new HTTPResponse(rsp);
                        Response = response;
                        downloadLength = (int)(rsp.Content.Headers.ContentLength ?? 0);
                        var all = UseStreaming ? null : new MemoryStream();
                        var buffer = new byte[Math.Max(StreamFragmentSize, 1)];
                        int filled = 0, n;
                        while ((n = await body.ReadAsync(buffer, filled, buffer.Length - filled, cts.Token)) > 0)
                        {
                            downloaded += n;
                            if (all != null)
                                all.Write(buffer, 0, n);
                            else if ((filled += n) == buffer.Length)
                            {
                                response.AddFragment(buffer, filled);
                                filled = 0;
                                PostOnce(ref fragmentsPosted, StreamedFragments);
                            }
                            PostOnce(ref progressPosted, Progress);
                        }
                        if (all != null)
                            response.Data = all.ToArray();
                        else
                        {
                            response.AddFragment(buffer, filled);
                            response.IsStreamingFinished = true;
                        }
                        if (downloadLength == 0)
                            downloadLength = downloaded;
                        PostOnce(ref progressPosted, Progress);
                    }
                }
            }
            catch (Exception e)
            {
                Exception = e;
                end = aborted ? HTTPRequestStates.Aborted
                    : connectTimedOut ? HTTPRequestStates.ConnectionTimedOut
                    : cts.IsCancellationRequested ? HTTPRequestStates.TimedOut : HTTPRequestStates.Error;
            }
            EngineHost.Post(() => { if (TrySetState(end) && Callback != null) Callback(this, Response); });
        }

        // One pending main-thread action per kind; it clears its flag before reading, so nothing is missed.
        static void PostOnce(ref int posted, Action action)
        {
            if (Interlocked.Exchange(ref posted, 1) == 0)
                EngineHost.Post(action);
        }

        void Progress()
        {
            Volatile.Write(ref progressPosted, 0);
            if (OnProgress != null && State == HTTPRequestStates.Processing)
                OnProgress(this, downloaded, downloadLength);
        }

        void StreamedFragments()
        {
            Volatile.Write(ref fragmentsPosted, 0);
            if (Callback != null && State == HTTPRequestStates.Processing)
                Callback(this, Response);
        }

        static void Limit(CancellationTokenSource source, TimeSpan time)
        {
            if (time > TimeSpan.Zero && time.TotalMilliseconds < int.MaxValue)
                source.CancelAfter(time);
        }

        static async ValueTask<Stream> ConnectAsync(SocketsHttpConnectionContext context, CancellationToken token)
        {
            HTTPRequest owner;
            context.InitialRequestMessage.Options.TryGetValue(OwnerKey, out owner);
            var socket = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
            using (var limit = CancellationTokenSource.CreateLinkedTokenSource(token))
            {
                if (owner != null)
                    Limit(limit, owner.ConnectTimeout);
                try
                {
                    await socket.ConnectAsync(context.DnsEndPoint, limit.Token);
                    return new NetworkStream(socket, true);
                }
                catch (OperationCanceledException) when (!token.IsCancellationRequested && owner != null)
                {
                    socket.Dispose();
                    owner.connectTimedOut = true;
                    throw new TimeoutException("Connection to " + context.DnsEndPoint + " timed out");
                }
                catch
                {
                    socket.Dispose();
                    throw;
                }
            }
        }
    }
}
