// Stand-in for the game's servers: serves a folder over HTTP (GET/POST, Range) and echoes TCP, on 127.0.0.1.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

public static class Server
{
    static int Main(string[] args)
    {
        if (args.Length < 3)
        {
            Console.WriteLine("usage: Server <folder> <httpPort> <tcpPort>");
            return 1;
        }
        Start(args[0], int.Parse(args[1]), int.Parse(args[2]));
        System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        return 0;
    }

    // Serves folder in the background; port 0 takes a free port. Returns the HTTP port.
    public static int Start(string folder, int httpPort, int tcpPort)
    {
        string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        if (httpPort == 0)
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            httpPort = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
        }
        var http = new HttpListener();
        http.Prefixes.Add("http://127.0.0.1:" + httpPort + "/");
        http.Start();
        var tcp = new TcpListener(IPAddress.Loopback, tcpPort);
        tcp.Start();
        Console.WriteLine("serving " + root + " on http://127.0.0.1:" + httpPort + "/, echo on " + tcp.LocalEndpoint);
        Task.Run(async () =>
        {
            while (true)
            {
                TcpClient client = await tcp.AcceptTcpClientAsync();
                _ = Echo(client);
            }
        });
        Task.Run(async () =>
        {
            while (true)
            {
                HttpListenerContext context = await http.GetContextAsync();
                _ = Task.Run(() => Serve(context, root));
            }
        });
        return httpPort;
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

    static void Serve(HttpListenerContext context, string root)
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
