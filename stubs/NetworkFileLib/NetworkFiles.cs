// Stand-in for the native network-file library behind NetworkFileLibWrapper (011), compiled into
// that assembly. A file manager stands for one call on a server: the call's file is fetched over
// HTTP from http://<host>/<callId>?start=<startTime>&user=<user>&password=<hashed password>, whole
// (with progress reports; a nonzero answer stops it) or by byte ranges (HTTP Range) for a stream. Each native
// object holds a GCHandle of its managed half.
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using NetworkFileLibWrapper;

namespace nfl
{
    internal unsafe struct BaseFileManager
    {
        private IntPtr m_uri;

        public static BaseFileManager* Create(string _host, string _user, string _hashedPassword, string _callId, string _startTime)
        {
            var manager = (BaseFileManager*)Marshal.AllocHGlobal(sizeof(BaseFileManager));
            string uri = string.Format("http://{0}/{1}?start={2}&user={3}&password={4}", _host, Uri.EscapeDataString(_callId),
                Uri.EscapeDataString(_startTime ?? ""), Uri.EscapeDataString(_user ?? ""), Uri.EscapeDataString(_hashedPassword ?? ""));
            manager->m_uri = GCHandle.ToIntPtr(GCHandle.Alloc(new Uri(uri)));
            return manager;
        }

        public static void Delete(BaseFileManager* _manager)
        {
            GCHandle.FromIntPtr(_manager->m_uri).Free();
            Marshal.FreeHGlobal((IntPtr)_manager);
        }

        private Uri Uri
        {
            get { return (Uri)GCHandle.FromIntPtr(m_uri).Target; }
        }

        public bool Download(string _localFileName, ProgressCallbackProxy* _progress)
        {
            try
            {
                using (var response = WebRequest.Create(Uri).GetResponse())
                using (var input = response.GetResponseStream())
                using (var output = File.Create(_localFileName))
                {
                    var buffer = new byte[65536];
                    long done = 0;
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                        done += read;
                        if (_progress->Report(done, response.ContentLength) != 0)
                            return false;
                    }
                    return response.ContentLength < 0 || done == response.ContentLength;
                }
            }
            catch (WebException)
            {
                return false;
            }
        }

        /// <summary>A stream over the call's file, or null when the server does not give it.</summary>
        public BaseFileStreamExt* Open()
        {
            try
            {
                var request = WebRequest.Create(Uri);
                request.Method = "HEAD";
                using (var response = request.GetResponse())
                    return BaseFileStreamExt.Create(Uri, (uint)response.ContentLength);
            }
            catch (WebException)
            {
                return null;
            }
        }
    }

    internal unsafe struct BaseFileStreamExt
    {
        private IntPtr m_uri;
        private uint m_size;

        public static BaseFileStreamExt* Create(Uri _uri, uint _size)
        {
            var stream = (BaseFileStreamExt*)Marshal.AllocHGlobal(sizeof(BaseFileStreamExt));
            stream->m_uri = GCHandle.ToIntPtr(GCHandle.Alloc(_uri));
            stream->m_size = _size;
            return stream;
        }

        public static void Delete(BaseFileStreamExt* _stream)
        {
            GCHandle.FromIntPtr(_stream->m_uri).Free();
            Marshal.FreeHGlobal((IntPtr)_stream);
        }

        public uint Size()
        {
            return m_size;
        }

        /// <summary>The call's id, the last part of the address.</summary>
        public string Name()
        {
            return Uri.UnescapeDataString(((Uri)GCHandle.FromIntPtr(m_uri).Target).Segments[1]);
        }

        /// <summary>Reads _count bytes from _position into _buffer; returns the bytes read.</summary>
        public uint Read(uint _position, byte* _buffer, uint _count)
        {
            var request = (HttpWebRequest)WebRequest.Create((Uri)GCHandle.FromIntPtr(m_uri).Target);
            request.AddRange((long)_position, (long)_position + _count - 1);
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var input = response.GetResponseStream())
            {
                var bytes = new byte[_count];
                int done = 0, read;
                while (done < _count && (read = input.Read(bytes, done, (int)_count - done)) > 0)
                    done += read;
                Marshal.Copy(bytes, 0, (IntPtr)_buffer, done);
                return (uint)done;
            }
        }
    }
}

/// <summary>Hands the native progress reports to FileManager.ProgressCallback.</summary>
internal unsafe struct ProgressCallbackProxy
{
    private IntPtr m_owner;

    public static ProgressCallbackProxy* Create(FileManager _owner)
    {
        var proxy = (ProgressCallbackProxy*)Marshal.AllocHGlobal(sizeof(ProgressCallbackProxy));
        proxy->m_owner = GCHandle.ToIntPtr(GCHandle.Alloc(_owner, GCHandleType.Weak));
        return proxy;
    }

    public static void Delete(ProgressCallbackProxy* _proxy)
    {
        GCHandle.FromIntPtr(_proxy->m_owner).Free();
        Marshal.FreeHGlobal((IntPtr)_proxy);
    }

    public int Report(double _download, double _total)
    {
        return ((FileManager)GCHandle.FromIntPtr(m_owner).Target).ProgressCallback(_download, _total);
    }
}
