/*
 * Runs the managed side of opening, reading and writing media through the native wrapper. Each
 * class keeps a pointer to a native block, passes it to Module1 calls, and frees it in its release
 * methods. Strings and option dictionaries become ANSI buffers before each native call, and a
 * finally block frees them whether the call returns or throws. A negative result from the open and
 * add calls becomes an FFMpegException carrying that code. Graphs and provider stubs handed to
 * native code are kept in per-index collections, so the managed objects stay reachable while
 * native code may use them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace FFMpegInterop
{
    public abstract partial class PacketSource
    {
        /// <summary>
        /// Destroys the native source, which also closes the data provider it read through.
        /// </summary>
        internal unsafe void CloseNativeSource()
        {
            // The null check makes a call before any source exists, or a second call, do nothing;
            // clearing _reader below keeps that true.
            if (_reader != null)
            {
                // DestroySource tears down the native source while its block still exists, and
                // only then is the block itself deleted.
                Module1.DestroySource(_reader);
                Module1.delete(_reader);
                _reader = null;
            }
        }

        private void ReleaseUnmanagedData()
        {
            CloseNativeSource();
        }
    }

    public abstract partial class FFMpegInteropBase
    {
        /// <summary>
        /// Opens the url in a new native source, through the data provider of the factory when one is
        /// set; a source opened before by this reader is closed first. Options go to FFmpeg's open
        /// as they are.
        /// </summary>
        public unsafe void Open(string url, string mime, IDictionary<string, string> options)
        {
            // Callbacks are registered on every Open, before any native source is made.
            Module1.RegisterCallbacks();
            // Reopening closes the previous native source first. The stored graphs belonged to
            // that source, so they are cleared as well.
            CloseNativeSource();
            _grafReferenceStorage.Clear();
            // MakeNativeSource creates the fresh block that NativeSource returns on the next line.
            MakeNativeSource();
            FFMpegWrapper.Pkt_Source* source = NativeSource;

            IntPtr provider = IntPtr.Zero;
            // Without a factory, provider stays IntPtr.Zero and is passed to OpenSource as that.
            if (_factory != null)
            {
                var slot = new Module1.DataProviderSlot { Provider = Make(url) };
                // The GCHandle keeps the slot and its provider reachable while native code holds
                // it only as an IntPtr; GCHandle.FromIntPtr turns that IntPtr back into the slot.
                provider = GCHandle.ToIntPtr(GCHandle.Alloc(slot));
            }

            Tm_StringConverter urlText, mimeText;
            Module1.CreateAnsiConverter(&urlText, url);
            Module1.CreateAnsiConverter(&mimeText, mime);
            int count;
            // count receives the number of option entries; opts and count always travel together,
            // into OpenSource and into FreeOptions.
            Tm_StringConverter* opts = Module1.CreateOptions(options, out count);
            int ret;
            // The finally frees the options and both ANSI copies even if OpenSource throws, and
            // before the return code is checked.
            try
            {
                ret = Module1.OpenSource(source, (sbyte*)urlText._buffer, (sbyte*)mimeText._buffer, opts, count, provider);
            }
            finally
            {
                Module1.FreeOptions(opts, count);
                Module1.FreeAnsiConverter(&mimeText);
                Module1.FreeAnsiConverter(&urlText);
            }
            // A negative code is rethrown with the url. For example, ret -2 gives "Can't open:
            // <url>" with code -2, and the newly made source is not closed.
            if (ret < 0)
            {
                throw new FFMpegException(string.Format("Can't open: {0}", url), ret);
            }
        }

        /// <summary>
        /// The audio and video streams of the opened media, each with a description of its own.
        /// </summary>
        public unsafe StreamDescription[] GetStreams()
        {
            FFMpegWrapper.Pkt_Source* source = NativeSource;
            var streams = new List<StreamDescription>();
            int count = Module1.GetSourceStreamCount(source);
            for (int i = 0; i < count; i++)
            {
                void* descr;
                // GetSourceStream fills descr and returns the stream kind: 0 is audio, 1 is video.
                // Any other value is skipped, so the array can hold fewer entries than count.
                switch (Module1.GetSourceStream(source, i, &descr))
                {
                    case 0:
                        streams.Add(new StreamDescription
                        {
                            StreamType = StreamDescription.Type.Audio,
                            AudioDescription = new AudioStreamDescription((FFMpegWrapper.AudioStreamDescr*)descr)
                        });
                        break;
                    case 1:
                        streams.Add(new StreamDescription
                        {
                            StreamType = StreamDescription.Type.Video,
                            VideoDescription = new VideoStreamDescription((FFMpegWrapper.VideoStreamDescr*)descr)
                        });
                        break;
                }
            }
            return streams.ToArray();
        }

        /// <summary>
        /// Starts decoding stream idx through the graph; fin names a decoder to use instead of the
        /// stream's own, opts are the decoder's options.
        /// </summary>
        public void AddStreamAudio(int idx, FFilterGraphAudio graph, Boolean lLive, string fin, IDictionary<string, string> opts)
        {
            // The add and replace methods all funnel into AttachGraph; the last argument alone
            // chooses between the two native calls.
            AttachGraph(idx, graph, lLive, fin, opts, false);
        }

        public void AddStreamVideo(int idx, FFilterGraphVideo graph, Boolean lLive, string fin, IDictionary<string, string> opts)
        {
            AttachGraph(idx, graph, lLive, fin, opts, false);
        }

        /// <summary>
        /// Swaps the graph of a stream already added; what the old graph still held is dropped.
        /// </summary>
        public void RepleaceGraphAudio(int idx, FFilterGraphAudio graph, string fin, IDictionary<string, string> opts)
        {
            // Replacing always passes live as false; the live flag only matters when a stream is
            // added.
            AttachGraph(idx, graph, false, fin, opts, true);
        }

        public void RepleaceGraphVideo(int idx, FFilterGraphVideo graph, string fin, IDictionary<string, string> opts)
        {
            AttachGraph(idx, graph, false, fin, opts, true);
        }

        private unsafe void AttachGraph(int idx, FFilterGraph graph, bool live, string fin, IDictionary<string, string> opts, bool replace)
        {
            FFMpegWrapper.Pkt_Source* source = NativeSource;
            Tm_StringConverter decoder;
            Module1.CreateAnsiConverter(&decoder, fin);
            int count;
            Tm_StringConverter* options = Module1.CreateOptions(opts, out count);
            int ret;
            try
            {
                // A null graph is passed to native code as a null pointer rather than throwing.
                FFMpegWrapper.FilterGraph* native = graph != null ? graph.NativeGraph : null;
                ret = replace
                    ? Module1.ReplaceSourceGraph(source, idx, native, (sbyte*)decoder._buffer, options, count)
                    : Module1.AddSourceStream(source, idx, native, live, (sbyte*)decoder._buffer, options, count);
            }
            finally
            {
                Module1.FreeOptions(options, count);
                Module1.FreeAnsiConverter(&decoder);
            }
            if (ret < 0)
            {
                throw new FFMpegException(string.Format("Can't set the graph of stream {0}", idx), ret);
            }
            // The graph is stored only after the native call succeeded. It overwrites any graph
            // kept for idx, which drops the reference to the old one; a null graph is stored as
            // null.
            _grafReferenceStorage[idx] = graph;
        }
    }

    public unsafe partial class FFGraphReader
    {
        public int AddStreamVideo(FFilterGraphVideo graph, IDictionary<string, string> opts)
        {
            // An index of -1 makes AddGraph add a stream, and the index the native reader picks
            // comes back.
            return AddGraph(-1, graph, opts);
        }

        public int AddStreamAudio(FFilterGraphAudio graph, IDictionary<string, string> opts)
        {
            return AddGraph(-1, graph, opts);
        }

        public void RepleaceGraphAudio(int idx, FFilterGraphAudio graph, IDictionary<string, string> opts)
        {
            // When replacing, the returned index is not used.
            AddGraph(idx, graph, opts);
        }

        public void RepleaceGraphVideo(int idx, FFilterGraphVideo graph, IDictionary<string, string> opts)
        {
            AddGraph(idx, graph, opts);
        }

        /// <summary>
        /// A negative idx adds a stream; the index the native reader gives it is returned.
        /// </summary>
        private int AddGraph(int idx, FFilterGraph graph, IDictionary<string, string> opts)
        {
            // _reader is null before initialisation and after DisposeUnmanaged; both cases throw
            // with code 0.
            if (_reader == null)
            {
                throw new FFMpegException("Graph reader not initialized!", 0x00);
            }
            int count;
            Tm_StringConverter* options = Module1.CreateOptions(opts, out count);
            int ret;
            try
            {
                // graph.NativeGraph is read without a null check, so graph must not be null here.
                ret = Module1.AddGraphReaderStream(_reader, idx, graph.NativeGraph, options, count);
            }
            finally
            {
                Module1.FreeOptions(options, count);
            }
            if (ret < 0)
            {
                throw new FFMpegException("Can't add graph", ret);
            }
            // The graph is keyed by the index the native reader returned, not by idx. For example,
            // adding with -1 and getting 2 stores the graph under 2.
            _grafReferenceStorage[ret] = graph;
            return ret;
        }

        private void DisposeManaged()
        {
            // Consumers and graph references are dropped before the native blocks are freed.
            _audioConsumer = null;
            _videoConsumer = null;
            _grafReferenceStorage.Clear();
            DisposeUnmanaged();
        }

        private void DisposeUnmanaged()
        {
            if (_reader != null)
            {
                // The native reader is destroyed and deleted before the data owner is released.
                Module1.DestroyGraphReader(_reader);
                Module1.delete(_reader);
                _reader = null;
            }
            if (_dataOwner != null)
            {
                // The owner's GCHandle lives inside the block, so it is freed before the block is
                // deleted.
                Module1.FreeOwnerHandle(&_dataOwner->_owner);
                Module1.delete(_dataOwner);
                _dataOwner = null;
            }
        }
    }

    public unsafe partial class FFMpegPacketProvider
    {
        /// <summary>
        /// The time base of the source stream the provider is set on.
        /// </summary>
        public AVRational TimeBase
        {
            get
            {
                // global:: picks the root-namespace native struct, which is a different type from
                // the managed AVRational the property returns; its two fields are copied into the
                // managed value.
                global::AVRational tb = Module1.GetPacketDataTimeBase(NativeProvider);
                return new AVRational(tb.num, tb.den);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // The native provider block is freed whether disposing or not. The managed _source
            // reference is cleared only on an explicit dispose.
            if (_provider != null)
            {
                Module1.delete(_provider);
                _provider = null;
            }
            if (disposing)
            {
                _source = null;
            }
        }
    }

    public partial class FFPacketWriter
    {
        private void ReleaseUnmanaged()
        {
            // The stored providers are only cleared here; none of them is disposed.
            _providerReferenceStorage.Clear();
        }
    }

    public unsafe partial class FFWriter
    {
        /// <summary>
        /// Adds a stream that encodes the provider's frames with the codec, after the graph when one
        /// is given; the stub that native code reads the frames through is kept under the index.
        /// </summary>
        public int AddVideoStream(IFFMpegVideoFrameProvider provider, FFilterGraphVideo graph, string codec, IDictionary<string, string> options)
        {
            // The stub exists first so its native block can be handed to the writer. If adding
            // fails, the stub is disposed and the exception rethrown, so its handle and block
            // don't outlive the failure.
            var stub = new VideoFrameDataProviderStubManaged(provider);
            int idx;
            try
            {
                idx = AddFrameStream(stub.NativeProvider, graph, codec, options);
            }
            catch
            {
                stub.Dispose();
                throw;
            }
            // Keying the stub by the writer's index lets ReleaseUnmanaged find and dispose it
            // later.
            _videoProviders.Add(idx, stub);
            return idx;
        }

        public int AddAudioStream(IFFMpegAudioFrameProvider provider, FFilterGraphAudio graph, string codec, IDictionary<string, string> options)
        {
            var stub = new AudioFrameDataProviderStubManaged(provider);
            int idx;
            try
            {
                idx = AddFrameStream(stub.NativeProvider, graph, codec, options);
            }
            catch
            {
                stub.Dispose();
                throw;
            }
            _audioProviders.Add(idx, stub);
            return idx;
        }

        private int AddFrameStream(void* stub, FFilterGraph graph, string codec, IDictionary<string, string> options)
        {
            // _reader holds the writer's native block; if it is null, the call throws with code 0.
            if (_reader == null)
            {
                throw new FFMpegException("Can't use not inited Writer.", 0x00);
            }
            Tm_StringConverter codecText;
            Module1.CreateAnsiConverter(&codecText, codec);
            int count;
            Tm_StringConverter* opts = Module1.CreateOptions(options, out count);
            int idx;
            try
            {
                // The same block is cast to URL_Writer here, and a null graph becomes a null
                // pointer.
                idx = Module1.AddFrameWriterStream((FFMpegWrapper.URL_Writer*)_reader, stub, graph != null ? graph.NativeGraph : null, (sbyte*)codecText._buffer, opts, count);
            }
            finally
            {
                Module1.FreeOptions(opts, count);
                Module1.FreeAnsiConverter(&codecText);
            }
            // On failure, the writer's name, read through the block cast as URL_Pkt_Writer, goes
            // into the message along with the negative code.
            if (idx < 0)
            {
                string s = Module1.PtrToAnsiString(Module1.GetPacketWriterName((FFMpegWrapper.URL_Pkt_Writer*)_reader));
                throw new FFMpegException(string.Format("Can't add stream: {0}", s), idx);
            }
            return idx;
        }

        private void ReleaseUnmanaged()
        {
            // Each stub frees its GCHandle and native block when disposed, and then both
            // dictionaries are emptied.
            foreach (var stub in _videoProviders.Values)
                stub.Dispose();
            foreach (var stub in _audioProviders.Values)
                stub.Dispose();
            _videoProviders.Clear();
            _audioProviders.Clear();
        }
    }

    public unsafe partial class VideoFrameDataProviderStubManaged
    {
        private void ReleaseManaged()
        {
            // Managed and unmanaged release do the same work for this stub.
            ReleaseUnmanaged();
        }

        private void ReleaseUnmanaged()
        {
            // The null check plus clearing _stub makes a repeated release do nothing. The handle
            // sits inside the block, so it is freed before the block is deleted.
            if (_stub != null)
            {
                Module1.FreeOwnerHandle(&_stub->_provider);
                Module1.delete(_stub);
                _stub = null;
            }
        }
    }

    public unsafe partial class AudioFrameDataProviderStubManaged
    {
        private void ReleaseManaged()
        {
            ReleaseUnmanaged();
        }

        private void ReleaseUnmanaged()
        {
            // Same order as the video stub: free the handle, then delete the block, then clear the
            // pointer.
            if (_stub != null)
            {
                Module1.FreeOwnerHandle(&_stub->_provider);
                Module1.delete(_stub);
                _stub = null;
            }
        }
    }
}
