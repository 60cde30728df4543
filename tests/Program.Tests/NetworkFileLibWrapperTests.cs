using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NetworkFileLibWrapper;
using Xunit;

public class NetworkFileLibWrapperTests
{
    /// <summary>
    /// Serves one call's file on this machine, whole or by byte range, to the right user only.
    /// </summary>
    static string Serve(byte[] content, out HttpListener listener)
    {
        // HttpListener cannot choose a free port, so one is taken from a TcpListener bound to port
        // 0 and then released.
        var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        var host = "localhost:" + ((IPEndPoint)socket.LocalEndpoint).Port;
        socket.Stop();
        listener = new HttpListener();
        listener.Prefixes.Add("http://" + host + "/");
        listener.Start();
        var server = listener;
        new Thread(() =>
        {
            while (server.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once the listener is closed, and that ends the thread.
                try { context = server.GetContext(); } catch (Exception) { return; }
                var request = context.Request;
                var response = context.Response;
                // Any other path or credentials get 404, which the client reports as a failed
                // download or an IOException.
                if (request.Url.AbsolutePath != "/call-7" || request.QueryString["user"] != "ivanov" || request.QueryString["password"] != "5f4dcc3b")
                    response.StatusCode = 404;
                else
                {
                    int from = 0, to = content.Length - 1;
                    if (request.Headers["Range"] != null)
                    {
                        // "bytes=a-b" becomes [a, b] once the six-character prefix is cut off. The
                        // end is clamped to the last byte, so asking for bytes 2097152-4194303 of
                        // this file returns only the 1048676 bytes that exist.
                        var range = request.Headers["Range"].Substring(6).Split('-');
                        from = int.Parse(range[0]);
                        to = Math.Min(to, int.Parse(range[1]));
                        response.StatusCode = 206;
                    }
                    response.ContentLength64 = to - from + 1;
                    // HEAD gets the length header without a body.
                    if (request.HttpMethod != "HEAD")
                        response.OutputStream.Write(content, from, to - from + 1);
                }
                response.Close();
            }
        }) { IsBackground = true }.Start();
        return host;
    }

    [Fact]
    public void FetchesTheCallsFileFromTheServer()
    {
        // Just over 3 MB, so the file spans more than one 2 MB buffer and ends in a short range.
        var content = new byte[3 * 1024 * 1024 + 100];
        new Random(7).NextBytes(content);
        var host = Serve(content, out var listener);
        try
        {
            var progress = new List<double>();
            var local = Path.GetTempFileName();
            using (var manager = new FileManager(host, "ivanov", "5f4dcc3b", "call-7", "2020-05-01 10:00", (done, total) => { progress.Add(done / total); return 0; }))
            {
                Assert.True(manager.Download(local));
                Assert.Equal(content, File.ReadAllBytes(local));
                // The last progress report is done == total.
                Assert.Equal(1.0, progress.Last());

                using (var stream = manager.OpenStream())
                {
                    Assert.Equal("call-7", stream.FileName);
                    Assert.Equal(content.Length, stream.Length);
                    var read = new byte[content.Length];
                    // the 2 MB buffer is refilled once across these reads
                    Assert.Equal(2 * 1024 * 1024 - 10, stream.Read(read, 0, 2 * 1024 * 1024 - 10));
                    Assert.Equal(1000, stream.Read(read, 2 * 1024 * 1024 - 10, 1000));
                    Assert.Equal(content.Take(2 * 1024 * 1024 + 990), read.Take(2 * 1024 * 1024 + 990));
                    stream.Seek(-50, StreamSeekDir.End);
                    Assert.Equal(content.Length - 50, stream.Position);
                    // A read past the end returns only the 50 bytes left, and sets Eof.
                    Assert.Equal(50, stream.Read(read, 0, 100));
                    Assert.Equal(content.Skip(content.Length - 50), read.Take(50));
                    Assert.True(stream.Eof);
                    stream.Seek(10, StreamSeekDir.Beg);
                    Assert.Equal(1, stream.Read(read, 0, 1));
                    Assert.Equal(content[10], read[0]);
                }
            }
            // A progress callback that returns nonzero aborts the download, so Download returns
            // false.
            using (var manager = new FileManager(host, "ivanov", "5f4dcc3b", "call-7", "", (done, total) => 1))
                Assert.False(manager.Download(local));
            // Wrong credentials make Download return false, while OpenStream throws.
            using (var manager = new FileManager(host, "petrov", "00", "call-7", ""))
            {
                Assert.False(manager.Download(local));
                Assert.Throws<IOException>(() => manager.OpenStream());
            }
            File.Delete(local);
        }
        finally
        {
            listener.Close();
        }
    }
}
