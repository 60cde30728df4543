/*
 * With fewer than five arguments, starts a local HttpListener that serves random bytes with Range
 * support and points the FileManager at it. The manager downloads the whole file to a temp path,
 * reporting through its progress callback, then opens a stream over the same remote file and reads
 * its last 16 bytes.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using NetworkFileLibWrapper;

namespace Examples
{
    /// <summary>NetworkFileLibWrapper: download a call's file with progress, then read its end through a NetInputStream.</summary>
    public static class NetworkFileLibWrapperExample
    {
        /// <summary>args: [host user hashedPassword callId startTime]; with none, a generated file is served on this machine.</summary>
        public static void Run(string[] args)
        {
            HttpListener listener = null;
            if (args.Length < 5)
            {
                var content = new byte[300000];
                // Seed 1 gives the same content on every run.
                new Random(1).NextBytes(content);
                listener = new HttpListener();
                listener.Prefixes.Add("http://localhost:18766/");
                listener.Start();
                new Thread(() => ServeOne(listener, content)) { IsBackground = true }.Start();
                // The five values fill the FileManager's host, user, password, call id and start
                // time in the same order as given arguments.
                args = new[] { "localhost:18766", "user", "0cc175b9", "call-1", "2020-05-01 10:00" };
            }
            var local = Path.GetTempFileName();
            // The callback prints only when done equals total, so just the final progress line
            // appears; it returns 0.
            using (var manager = new FileManager(args[0], args[1], args[2], args[3], args[4],
                (done, total) => { if (done == total) Console.WriteLine("progress: {0} of {1} bytes", done, total); return 0; }))
            {
                Console.WriteLine("download to {0}: {1}, {2} bytes", local, manager.Download(local), new FileInfo(local).Length);
                using (var stream = manager.OpenStream())
                {
                    // Seeking relative to the end targets the last 16 bytes, and only the count
                    // Read returns is printed.
                    stream.Seek(-16, StreamSeekDir.End);
                    var tail = new byte[16];
                    int read = stream.Read(tail, 0, tail.Length);
                    Console.WriteLine("stream {0}: {1} bytes; last {2}: {3}; eof {4}", stream.FileName, stream.Length, read, BitConverter.ToString(tail, 0, read), stream.Eof);
                }
            }
            File.Delete(local);
            listener?.Close();
        }

        static void ServeOne(HttpListener listener, byte[] content)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Close stops the listener, and this ends the serving
                // thread.
                try { context = listener.GetContext(); } catch (Exception) { return; }
                int from = 0, to = content.Length - 1;
                var range = context.Request.Headers["Range"];
                if (range != null)
                {
                    // Drops the six-character "bytes=" prefix and clamps the end to the last byte,
                    // so "bytes=299990-400000" serves 299990..299999, ten bytes, with status 206.
                    var bounds = range.Substring(6).Split('-');
                    from = int.Parse(bounds[0]);
                    to = Math.Min(to, int.Parse(bounds[1]));
                    context.Response.StatusCode = 206;
                }
                context.Response.ContentLength64 = to - from + 1;
                // A HEAD request gets only the length header, with no body.
                if (context.Request.HttpMethod != "HEAD")
                    context.Response.OutputStream.Write(content, from, to - from + 1);
                context.Response.Close();
            }
        }
    }
}
