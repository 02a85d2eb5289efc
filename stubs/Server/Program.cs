// Stand-in for the game's servers: serves a folder over HTTP (GET/POST, Range) and echoes TCP, on 127.0.0.1.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

static class Program
{
    static string root;

    static int Main(string[] args)
    {
        if (args.Length < 3)
        {
            Console.WriteLine("usage: Server <folder> <httpPort> <tcpPort>");
            return 1;
        }
        root = Path.GetFullPath(args[0]).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        var http = new HttpListener();
        http.Prefixes.Add("http://127.0.0.1:" + args[1] + "/");
        http.Start();
        var tcp = new TcpListener(IPAddress.Loopback, int.Parse(args[2]));
        tcp.Start();
        Console.WriteLine("serving " + root + " on http://127.0.0.1:" + args[1] + "/, echo on 127.0.0.1:" + args[2]);
        Task.Run(async () =>
        {
            while (true)
            {
                TcpClient client = await tcp.AcceptTcpClientAsync();
                _ = Echo(client);
            }
        });
        while (true)
        {
            HttpListenerContext context = http.GetContext();
            Task.Run(() => Serve(context));
        }
    }

    static async Task Echo(TcpClient client)
    {
        Console.WriteLine("TCP connect " + client.Client.RemoteEndPoint);
        using (client)
        {
            NetworkStream stream = client.GetStream();
            byte[] buffer = new byte[8192];
            int n;
            try
            {
                while ((n = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    await stream.WriteAsync(buffer, 0, n);
            }
            catch (IOException) { }
        }
        Console.WriteLine("TCP closed");
    }

    static void Serve(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        HttpListenerResponse response = context.Response;
        string path = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/')));
        long start = 0;
        string range = request.Headers["Range"];
        try
        {
            if (!path.StartsWith(root) || !File.Exists(path))
            {
                response.StatusCode = 404;
                return;
            }
            using (FileStream file = File.OpenRead(path))
            {
                long length = file.Length;
                if (range != null && range.StartsWith("bytes=") && range.EndsWith("-"))
                    start = long.Parse(range.Substring(6, range.Length - 7));
                if (start > 0 && start >= length)
                {
                    response.StatusCode = 416;
                    response.Headers["Content-Range"] = "bytes */" + length;
                    return;
                }
                if (start > 0)
                {
                    response.StatusCode = 206;
                    response.Headers["Content-Range"] = "bytes " + start + "-" + (length - 1) + "/" + length;
                }
                response.Headers["Accept-Ranges"] = "bytes";
                response.ContentLength64 = length - start;
                file.Seek(start, SeekOrigin.Begin);
                file.CopyTo(response.OutputStream);
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("error " + e.Message);
        }
        finally
        {
            Console.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery + (range != null ? " " + range : "") + " -> " + response.StatusCode);
            try { response.Close(); } catch (Exception) { }
        }
    }
}
