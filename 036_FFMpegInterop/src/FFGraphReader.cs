/*
 * Wraps a native graph reader and turns its output into managed frame callbacks. The constructor
 * first creates a native data owner bound to this instance, then opens the native graph reader
 * against that owner, so the owner must exist before the reader. OnAudioFrame and OnVideoFrame
 * send each frame to a consumer installed by SetFrameConsumer when one is set, and otherwise to
 * the obsolete events. The short overloads forward with null as their last argument. Dispose()
 * takes the managed path and then suppresses finalization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using std;


namespace FFMpegInterop
{
    public unsafe partial class FFGraphReader:IOwnerSource, IDisposable
    {
        // required to enable derived classes raise correponding events
        // and to avoid direct access to this class members
        // encapsulate delegates declarations and do it protected!
        protected void raise_AudioFrameReady(AudioFrame value0)
        {
            // The event is copied to a local before the null check, so an unsubscribe between the
            // check and the call cannot leave a null delegate to invoke.
            OnAudioFrameDelegate local = AudioFrameReady;
            if (local != null)
                local(value0);
        }

        // required to enable derived classes raise correponding events
        // and to avoid direct access to this class members
        // encapsulate delegates declarations and do it protected!
        protected void raise_VideoFrameReady(VideoFrame value0)
        {
            // Same local-copy pattern as the audio raiser: the null check and the invocation use
            // one snapshot of the delegate.
            OnVideoFrameDelegate local = VideoFrameReady;
            if (local != null)
                local(value0);
        }

        [Obsolete("Use SetFrameConsumer instead")]
        public event OnAudioFrameDelegate AudioFrameReady;
        [Obsolete("Use SetFrameConsumer instead")]
        public event OnVideoFrameDelegate VideoFrameReady;

        /// <summary>
        /// Native owner bound to this instance, passed to the native reader as its owner.
        /// </summary>
        protected DataOwner* _dataOwner;
        protected FFMpegWrapper.URL_Graph_Reader* _reader;
        protected Action<AudioFrame> _audioConsumer;
        protected Action<VideoFrame> _videoConsumer;
        
        protected Dictionary<int, FFilterGraph> _grafReferenceStorage;

        public FFGraphReader()
        {
            DataOwner* native = (DataOwner*)Module1.AllocateMemory((uint)sizeof(DataOwner));
            // If the allocation returns null, _dataOwner stays null and no exception is thrown.
            _dataOwner = native != null ? Module1.CreateDataOwner(native, this) : null;

            FFMpegWrapper.URL_Graph_Reader* native2 = (FFMpegWrapper.URL_Graph_Reader*)Module1.AllocateMemory(2464u);
            // Same pattern with a fixed byte count: _reader is null when allocation fails, and the
            // reader is opened with whatever _dataOwner holds, possibly null.
            _reader = native2 != null ? Module1.OpenGraphReader(native2, (FFMpegWrapper.IDataOwner*)_dataOwner) : null;
            
            _grafReferenceStorage = new Dictionary<int, FFilterGraph>();

            // Both consumers start unset, so frames go to the events until SetFrameConsumer
            // installs a delegate.
            _audioConsumer = null;
            _videoConsumer = null;
        }

        public int AddStreamVideo(FFilterGraphVideo graph)
        {
            // Forwards with a null second argument to the two-parameter overload.
            return AddStreamVideo(graph, null);
        }

        public int AddStreamAudio(FFilterGraphAudio graph)
        {
            return AddStreamAudio(graph, null);
        }

        public void RepleaceGraphAudio(int idx, FFilterGraphAudio graph)
        {
            RepleaceGraphAudio(idx, graph, null);
        }

        public void RepleaceGraphVideo(int idx, FFilterGraphVideo graph)
        {
            RepleaceGraphVideo(idx, graph, null);
        }

        public int ProceedGraph(int idx)
        {
            // The native result for the given graph index is returned unchanged.
            return Module1.CloseGraphInput(_reader, idx);
        }

        /// <summary>
        /// The overload is chosen by delegate type; passing null turns delivery back over to the
        /// matching event.
        /// </summary>
        public void SetFrameConsumer(Action<VideoFrame> consumer)
        {
            _videoConsumer = consumer;
        }

        public void SetFrameConsumer(Action<AudioFrame> consumer)
        {
            _audioConsumer = consumer;
        }

        public virtual void OnAudioFrame(AudioFrame f)
        {
            // An installed consumer takes precedence: when it is set, the event is not raised at
            // all, even if it has subscribers.
            if(_audioConsumer != null) {
                _audioConsumer(f);
            } else {
                OnAudioFrameDelegate eEvent = AudioFrameReady;
                if(eEvent != null) {
                    eEvent(f);
                }
            }
        }

        public virtual void OnVideoFrame(VideoFrame f)
        {
            if(_videoConsumer != null) {
                _videoConsumer(f);
            } else {
                OnVideoFrameDelegate eEvent = VideoFrameReady;
                if(eEvent != null) {
                    eEvent(f);
                }
            }
        }

        /// <summary>
        /// true selects the managed path and false the unmanaged path, and only one of them runs
        /// per call; U1 marshals the flag as a single byte.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean c)
        {
            if(c) {
                DisposeManaged();
            } else {
                DisposeUnmanaged();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // After an explicit disposal the finalizer is suppressed, so cleanup is not run a
            // second time by the GC.
            GC.SuppressFinalize(this);
        }
    }
} // namespace FFMpegInterop
