/*
 * Declares the FFmpeg wrapper library's exports as static extern methods of Module1 and
 * NativeMethods, and supplies the managed functions the library calls back. RegisterCallbacks
 * hands over function pointers for the frame and I/O callbacks once, keeping the delegates in
 * static fields while native code holds them. A frame callback that fails stores its exception in
 * a thread-static field and returns -1, and wrappers such as SetUrlReaderOption rethrow it after
 * the native call returns. Managed objects reach native code as GCHandles, and option arrays from
 * CreateOptions go back through FreeOptions with the same count.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using FFMpegInterop;
using FFMpegWrapper;

/// <summary>
/// Entry points of the native FFmpeg wrapper library (libFFMpegWrapper), and the managed ends it
/// calls back: frames for a DataOwner, reads and seeks of a managed data provider, log lines.
/// </summary>
internal unsafe partial class Module1
{
	/// <summary>
	/// Every import below names this library, so all of them resolve to one native module.
	/// </summary>
	internal const string WrapperLibrary = "FFMpegWrapper";

	/// <summary>
	/// Blocks from ffw_alloc go back through delete (ffw_free), as FreeOptions and the filter graph
	/// release do.
	/// </summary>
	[DllImport(WrapperLibrary, EntryPoint = "ffw_alloc")]
	internal static extern void* AllocateMemory(uint size);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_alloc")]
	internal static extern void* AllocateRawMemory(uint size);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_free")]
	internal static extern void delete(void* memory);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_reader_create")]
	internal static extern URL_Reader* OpenUrlReader(URL_Reader* reader, IDataOwner* owner);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_sync_reader_create")]
	internal static extern URL_SyncReader* CreateSyncReader(URL_SyncReader* reader);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_pkt_reader_create")]
	internal static extern URL_Pkt_Reader* CreatePacketReader(URL_Pkt_Reader* reader);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_frame_reader_create")]
	internal static extern URL_Frame_Reader* CreateFrameReader(URL_Frame_Reader* reader);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_graph_reader_create")]
	internal static extern URL_Graph_Reader* OpenGraphReader(URL_Graph_Reader* reader, IDataOwner* owner);

	/// <summary>
	/// Proceed: demuxes one packet; returns the wait in ms before the next call, or a negative code
	/// at the end of the input.
	/// </summary>
	[DllImport(WrapperLibrary, EntryPoint = "ffw_source_proceed")]
	internal static extern int CloseUrlReader(URL_Reader* reader);

	/// <summary>
	/// Private, so callers go through SetUrlReaderOption, which rethrows an exception left by a
	/// frame callback.
	/// </summary>
	[DllImport(WrapperLibrary, EntryPoint = "ffw_source_proceed_stream")]
	private static extern int ProceedSourceStream(URL_Reader* reader, int idx);

	/// <summary>
	/// ProceedStream: decodes and filters the queued packets of one stream; frames go to the data
	/// owner, and an exception thrown there leaves this call.
	/// </summary>
	internal static int SetUrlReaderOption(URL_Reader* reader, int idx)
	{
		// Frame callbacks may run during this call and leave an exception for this thread.
		int ret = ProceedSourceStream(reader, idx);
		// The check comes right after the call, before another native call on this thread can
		// store a new exception.
		RethrowCallbackException();
		return ret;
	}

	/// <summary>
	/// The double overload seeks by a time in seconds, and the long overload by a stream timestamp.
	/// </summary>
	[DllImport(WrapperLibrary, EntryPoint = "ffw_source_seek_time")]
	internal static extern int SeekUrlReader(URL_Reader* reader, double seconds, int stream, bool any);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_source_seek_ts")]
	internal static extern int SeekUrlReader(URL_Reader* reader, int stream, long ts);

	/// <summary>
	/// SeekOnTimeSync: moves every stream of the synced reader to the time, dropping what was
	/// buffered; true when the seek succeeded.
	/// </summary>
	[DllImport(WrapperLibrary, EntryPoint = "ffw_sync_seek")]
	internal static extern bool IsSyncReaderEof(URL_SyncReader* reader, double seconds);

	/// <summary>
	/// SetNumberOfHW_Buffers: how many output buffers of audio the synced reader keeps decoded ahead.
	/// </summary>
	[DllImport(WrapperLibrary, EntryPoint = "ffw_sync_set_buffers")]
	internal static extern void ReleaseSyncReader(URL_SyncReader* reader, int count);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_source_set_loop")]
	internal static extern void SetUrlReaderFlag(URL_Reader* reader, bool loop);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_source_set_drop")]
	internal static extern void SetUrlReaderEnabled(URL_Reader* reader, bool drop);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_source_flush_stream")]
	internal static extern bool IsUrlReaderAtEnd(URL_Reader* reader, int idx);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_source_queue_size")]
	internal static extern int GetUrlReaderPosition(URL_Reader* reader, int idx);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_source_close")]
	internal static extern void GetUrlReaderStatus(URL_Reader* reader);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_graph_reader_proceed")]
	internal static extern int CloseGraphInput(URL_Graph_Reader* reader, int idx);

	/// <summary>
	/// Three ways to get a native video frame: the next one, one at a time in seconds, or one by
	/// number.
	/// </summary>
	[DllImport(WrapperLibrary, EntryPoint = "ffw_frame_read")]
	internal static extern VideoFrameUnmanaged* ReadFrame(URL_Frame_Reader* reader, int stream);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_frame_read_at")]
	internal static extern VideoFrameUnmanaged* ReadFrameAtSeconds(URL_Frame_Reader* reader, int stream, double seconds);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_frame_read_number")]
	internal static extern VideoFrameUnmanaged* ReadFrameAtTimestamp(URL_Frame_Reader* reader, int stream, int number);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_pkt_writer_create")]
	internal static extern URL_Pkt_Writer* CreatePacketWriter(URL_Pkt_Writer* writer);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_pkt_writer_create")]
	internal static extern URL_Writer* CreateUrlWriter(URL_Writer* writer);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_writer_add_packets")]
	internal static extern int AddPacketWriterStream(URL_Pkt_Writer* writer, PktDataProvider* provider, bool allowTimeBaseOverride);

	/// <summary>
	/// The two-argument form passes false, so the stream's time base is not overridden.
	/// </summary>
	internal static int AddPacketWriterStream(URL_Pkt_Writer* writer, PktDataProvider* provider)
	{
		return AddPacketWriterStream(writer, provider, false);
	}

	[DllImport(WrapperLibrary, EntryPoint = "ffw_writer_name")]
	internal static extern sbyte* GetPacketWriterName(URL_Pkt_Writer* writer);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_writer_open")]
	internal static extern int FlushPacketWriter(URL_Pkt_Writer* writer);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_writer_proceed")]
	internal static extern int ClosePacketWriter(URL_Pkt_Writer* writer);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_writer_queue_size")]
	internal static extern int FlushUrlWriter(URL_Writer* writer, int idx);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_writer_flush")]
	internal static extern void CloseUrlWriter(URL_Writer* writer);

	/// <summary>
	/// options and count come from CreateOptions, where count is the number of key and value pairs.
	/// </summary>
	[DllImport(WrapperLibrary, EntryPoint = "ffw_writer_add_frames")]
	internal static extern int AddFrameWriterStream(URL_Writer* writer, void* provider, FilterGraph* graph, sbyte* codec, Tm_StringConverter* options, int count);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_pkt_provider_create")]
	internal static extern PktDataProvider* CreatePacketDataProvider(PktDataProvider* provider, Pkt_Source* source);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_pkt_provider_set_index")]
	internal static extern int SetPacketDataIndex(PktDataProvider* provider, int idx);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_pkt_provider_time_base")]
	internal static extern AVRational GetPacketDataTimeBase(PktDataProvider* provider);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_timeline_set_pts_offset")]
	internal static extern void SetTimelinePosition(FFMpegWrapper.Utils.TimelineManager* manager, long offset);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_timeline_set_dts_offset")]
	internal static extern void SetTimelineDuration(FFMpegWrapper.Utils.TimelineManager* manager, long offset);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_timeline_get_pts")]
	internal static extern long GetTimelineStart(FFMpegWrapper.Utils.TimelineManager* manager);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_timeline_get_dts")]
	internal static extern long GetTimelineEnd(FFMpegWrapper.Utils.TimelineManager* manager);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_timeline_destroy_lock")]
	internal static extern void DestroyTimelineLock(std.tr1.NativeLock* timelineLock);

	/// <summary>
	/// Entries of {int class; char* name; char* mime}, ended by a null name.
	/// </summary>
	[DllImport(WrapperLibrary, EntryPoint = "ffw_format_translations")]
	internal static extern void* GetFormatTranslations();

	/// <summary>
	/// Each version export returns a pointer to a native ANSI string.
	/// </summary>
	[DllImport(WrapperLibrary, EntryPoint = "ffw_version_wrapper")]
	internal static extern sbyte* GetStringPointer1();

	[DllImport(WrapperLibrary, EntryPoint = "ffw_version_avutil")]
	internal static extern sbyte* GetStringPointer2();

	[DllImport(WrapperLibrary, EntryPoint = "ffw_version_avcodec")]
	internal static extern sbyte* GetStringPointer3();

	[DllImport(WrapperLibrary, EntryPoint = "ffw_version_avdevice")]
	internal static extern sbyte* GetStringPointer4();

	[DllImport(WrapperLibrary, EntryPoint = "ffw_version_avfilter")]
	internal static extern sbyte* GetStringPointer5();

	[DllImport(WrapperLibrary, EntryPoint = "ffw_version_avformat")]
	internal static extern sbyte* GetStringPointer6();

	[DllImport(WrapperLibrary, EntryPoint = "ffw_version_swresample")]
	internal static extern sbyte* GetStringPointer7();

	[DllImport(WrapperLibrary, EntryPoint = "ffw_version_swscale")]
	internal static extern sbyte* GetStringPointer8();

	/// <summary>
	/// url and mime are ANSI strings; options and count are a CreateOptions result.
	/// </summary>
	[DllImport(WrapperLibrary, EntryPoint = "ffw_source_open")]
	internal static extern int OpenSource(Pkt_Source* source, sbyte* url, sbyte* mime, Tm_StringConverter* options, int count, IntPtr dataProvider);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_source_destroy")]
	internal static extern void DestroySource(Pkt_Source* source);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_source_stream_count")]
	internal static extern int GetSourceStreamCount(Pkt_Source* source);

	/// <summary>
	/// Returns 0 for audio (descr is an AudioStreamDescr), 1 for video (a VideoStreamDescr), -1 for
	/// a stream of another kind.
	/// </summary>
	[DllImport(WrapperLibrary, EntryPoint = "ffw_source_stream")]
	internal static extern int GetSourceStream(Pkt_Source* source, int i, void** descr);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_source_add_stream")]
	internal static extern int AddSourceStream(Pkt_Source* source, int idx, FilterGraph* graph, bool live, sbyte* decoder, Tm_StringConverter* options, int count);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_source_replace_graph")]
	internal static extern int ReplaceSourceGraph(Pkt_Source* source, int idx, FilterGraph* graph, sbyte* decoder, Tm_StringConverter* options, int count);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_sync_read_audio")]
	internal static extern int ReadSyncAudio(URL_SyncReader* reader, int idx, byte* buffer, int count, double* position);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_sync_read_video")]
	internal static extern VideoFrameUnmanaged* ReadSyncVideo(URL_SyncReader* reader, int idx, long* delay);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_graph_reader_add")]
	internal static extern int AddGraphReaderStream(URL_Graph_Reader* reader, int idx, FilterGraph* graph, Tm_StringConverter* options, int count);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_graph_reader_destroy")]
	internal static extern void DestroyGraphReader(URL_Graph_Reader* reader);

	/// <summary>
	/// Private: only RegisterCallbacks installs these pointers, so the delegates behind them stay
	/// referenced.
	/// </summary>
	[DllImport(WrapperLibrary, EntryPoint = "ffw_set_frame_callbacks")]
	private static extern void SetFrameCallbacks(IntPtr audio, IntPtr video);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_set_io_callbacks")]
	private static extern void SetIoCallbacks(IntPtr read, IntPtr seek, IntPtr close);

	/// <summary>
	/// Unlike the frame and I/O setters, the log callback is installed by callers directly and
	/// carries a level.
	/// </summary>
	[DllImport(WrapperLibrary, EntryPoint = "ffw_set_log_callback")]
	internal static extern void SetLogCallback(IntPtr log, int level);

	/// <summary>
	/// Key and value pairs as ANSI strings, key first, for a native call; FreeOptions releases them.
	/// </summary>
	internal static Tm_StringConverter* CreateOptions(System.Collections.Generic.IDictionary<string, string> options, out int count)
	{
		// A null dictionary counts as empty: there are no pairs, yet one entry is still allocated
		// below.
		count = options == null ? 0 : options.Count;
		// Room for 2 * count converters plus one more; with 3 options that is 7 entries, of which
		// the first 6 are filled.
		var converters = (Tm_StringConverter*)AllocateMemory((uint)(sizeof(Tm_StringConverter) * (2 * count + 1)));
		int i = 0;
		if (options != null)
		{
			foreach (var option in options)
			{
				// Keys land at even offsets and values at odd ones, so pair k sits at 2k and 2k +
				// 1.
				CreateAnsiConverter(converters + i++, option.Key);
				CreateAnsiConverter(converters + i++, option.Value);
			}
		}
		return converters;
	}

	internal static void FreeOptions(Tm_StringConverter* converters, int count)
	{
		// Only the 2 * count filled converters are freed, so count must be the value CreateOptions
		// returned for this block.
		for (int i = 0; i < 2 * count; i++)
			FreeAnsiConverter(converters + i);
		// The block itself goes back through ffw_free.
		delete(converters);
	}

	/// <summary>
	/// Stores a GCHandle of the owner in the native DataOwner, so the wrapper can hand frames to it.
	/// </summary>
	internal static DataOwner* CreateDataOwner(DataOwner* owner, IOwnerSource source)
	{
		// The native owner gets no vtable; only the handle is filled in.
		owner->_vtbl = IntPtr.Zero;
		// A normal GCHandle keeps the source reachable until FreeOwnerHandle frees it, and its
		// IntPtr form is what native code stores.
		owner->_owner._handle = GCHandle.ToIntPtr(GCHandle.Alloc(source));
		return owner;
	}

	internal static void FreeOwnerHandle(OwnerHandle* handle)
	{
		// A zero handle means it was already freed, so a second call does nothing.
		if (handle->_handle != IntPtr.Zero)
		{
			GCHandle.FromIntPtr(handle->_handle).Free();
			handle->_handle = IntPtr.Zero;
		}
	}

	internal static VideoFrameDataProviderStub* CreateVideoFrameDataProviderStub(VideoFrameDataProviderStub* stub, IFFMpegVideoFrameProvider provider, int type)
	{
		// The type code is stored in the vtable slot as an integer, and the GCHandle keeps the
		// provider reachable from the stub.
		stub->_vtbl = (IntPtr)type;
		stub->_provider._handle = GCHandle.ToIntPtr(GCHandle.Alloc(provider));
		return stub;
	}

	internal static AudioFrameDataProviderStub* CreateAudioFrameDataProviderStub(AudioFrameDataProviderStub* stub, IFFMpegAudioFrameProvider provider, int type)
	{
		// Same layout as the video stub: the type code goes in the vtable slot and the provider
		// goes behind a GCHandle.
		stub->_vtbl = (IntPtr)type;
		stub->_provider._handle = GCHandle.ToIntPtr(GCHandle.Alloc(provider));
		return stub;
	}

	/// <summary>
	/// The attribute gives the function pointer made from each delegate the cdecl calling
	/// convention.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	private delegate int AudioFrameCallback(DataOwner* owner, AudioFrameUnmanaged* frame, bool* owned);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	private delegate int VideoFrameCallback(DataOwner* owner, VideoFrameUnmanaged* frame, bool* owned);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	private delegate int IoReadCallback(IntPtr handle, byte* buffer, int size);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	private delegate long IoSeekCallback(IntPtr handle, long offset, int whence);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	private delegate void IoCloseCallback(IntPtr handle);

	// The delegates stay referenced here for as long as native code may call them.
	private static AudioFrameCallback _audioFrameCallback;
	private static VideoFrameCallback _videoFrameCallback;
	private static IoReadCallback _ioRead;
	private static IoSeekCallback _ioSeek;
	private static IoCloseCallback _ioClose;
	/// <summary>
	/// Serializes RegisterCallbacks, so two threads cannot install the callbacks at the same time.
	/// </summary>
	private static readonly object _callbacksLock = new object();

	/// <summary>
	/// One slot per thread, so RethrowCallbackException sees only an exception stored on the thread
	/// that calls it.
	/// </summary>
	[ThreadStatic]
	private static Exception _callbackException;

	/// <summary>
	/// Hands the wrapper its managed ends once per process, before the first source opens.
	/// </summary>
	internal static void RegisterCallbacks()
	{
		lock (_callbacksLock)
		{
			// _audioFrameCallback marks completion: it is assigned last, so if a setter below
			// throws it stays null and a later call tries again.
			if (_audioFrameCallback != null)
				return;
			_videoFrameCallback = OnVideoFrame;
			_ioRead = OnIoRead;
			_ioSeek = OnIoSeek;
			_ioClose = OnIoClose;
			// Held in a local until both setters have run; the local keeps the delegate reachable
			// in the meantime.
			AudioFrameCallback audio = OnAudioFrame;
			SetFrameCallbacks(Marshal.GetFunctionPointerForDelegate(audio), Marshal.GetFunctionPointerForDelegate(_videoFrameCallback));
			SetIoCallbacks(Marshal.GetFunctionPointerForDelegate(_ioRead), Marshal.GetFunctionPointerForDelegate(_ioSeek), Marshal.GetFunctionPointerForDelegate(_ioClose));
			_audioFrameCallback = audio;
		}
	}

	/// <summary>
	/// An exception cannot cross the native frames, so the callback keeps it and the managed
	/// caller of the native call throws it on return.
	/// </summary>
	internal static void RethrowCallbackException()
	{
		// Read once, so the check and the throw use the same value.
		Exception e = _callbackException;
		if (e != null)
		{
			// Cleared before throwing, so a later call does not raise the same exception again.
			_callbackException = null;
			// ExceptionDispatchInfo keeps the stack trace from the callback instead of starting a
			// new one here.
			ExceptionDispatchInfo.Capture(e).Throw();
		}
	}

	private static int OnAudioFrame(DataOwner* owner, AudioFrameUnmanaged* frame, bool* owned)
	{
		try
		{
			// Success returns 0; the catch turns a failure into -1 and leaves the exception for
			// RethrowCallbackException.
			WrapAudioFrameOwner(owner, frame, owned);
			return 0;
		}
		catch (Exception e)
		{
			_callbackException = e;
			return -1;
		}
	}

	private static int OnVideoFrame(DataOwner* owner, VideoFrameUnmanaged* frame, bool* owned)
	{
		try
		{
			// Same contract as OnAudioFrame: 0 on success, or -1 with the exception stored for
			// this thread.
			WrapVideoFrameOwner(owner, frame, owned);
			return 0;
		}
		catch (Exception e)
		{
			_callbackException = e;
			return -1;
		}
	}

	/// <summary>
	/// The provider a factory made for a url, with the array its reads go through.
	/// </summary>
	internal class DataProviderSlot
	{
		internal IFFMpegDataProvider Provider;
		/// <summary>
		/// Starts empty, and OnIoRead grows it to the largest size requested so far.
		/// </summary>
		internal byte[] Buffer = new byte[0];
	}

	/// <summary>
	/// Returns the byte count read, 0 at the end, or -1 when the provider throws.
	/// </summary>
	private static int OnIoRead(IntPtr handle, byte* buffer, int size)
	{
		try
		{
			// The handle must be a GCHandle whose target is a DataProviderSlot; any other target
			// makes the cast throw, and the catch returns -1.
			var slot = (DataProviderSlot)GCHandle.FromIntPtr(handle).Target;
			// The array only grows: a 4096-byte request after an 8192-byte one reuses the
			// 8192-byte array.
			if (slot.Buffer.Length < size)
				slot.Buffer = new byte[size];
			// The provider fills the managed array, and only the bytes it reports are copied out;
			// for size 4096 with 1000 bytes read, 1000 are copied and 1000 is returned.
			int read = slot.Provider.Read(slot.Buffer, 0, size);
			if (read > 0)
				Marshal.Copy(slot.Buffer, 0, (IntPtr)buffer, read);
			// Zero or a negative count from the provider is passed back unchanged.
			return read;
		}
		catch (Exception e)
		{
			// Read errors are logged as warnings rather than rethrown, and the native reader sees
			// -1.
			LogWarningMessage("data provider read: " + e.Message);
			return -1;
		}
	}

	private static long OnIoSeek(IntPtr handle, long offset, int whence)
	{
		try
		{
			// offset and whence reach the provider unchanged, and its result is returned to native
			// code as the new position.
			return ((DataProviderSlot)GCHandle.FromIntPtr(handle).Target).Provider.Seek(offset, whence);
		}
		catch (Exception e)
		{
			LogWarningMessage("data provider seek: " + e.Message);
			return -1;
		}
	}

	private static void OnIoClose(IntPtr handle)
	{
		// The handle is resolved before the try, so it can be freed even when Dispose throws.
		GCHandle slot = GCHandle.FromIntPtr(handle);
		try
		{
			((DataProviderSlot)slot.Target).Provider.Dispose();
		}
		catch (Exception e)
		{
			LogWarningMessage("data provider close: " + e.Message);
		}
		// After Free the handle is invalid, so it must not be passed to read or seek again.
		slot.Free();
	}
}

/// <summary>
/// The wrapper's entry points as the frame, buffer, description and graph classes call them.
/// </summary>
internal unsafe class NativeMethods : Module1
{
	[DllImport(WrapperLibrary, EntryPoint = "ffw_audio_frame_init")]
	internal static extern AudioFrameUnmanaged* ReleaseAudioFrame(AudioFrameUnmanaged* frame);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_video_frame_init")]
	internal static extern VideoFrameUnmanaged* ReleaseVideoFrame(VideoFrameUnmanaged* frame);

	/// <summary>
	/// Frees a native frame; AVFrame.Dispose calls it for a frame taken over with Take.
	/// </summary>
	[DllImport(WrapperLibrary, EntryPoint = "ffw_frame_free")]
	internal static extern void FreeFrame(AVFrameU* frame);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_frame_set_buffer")]
	internal static extern void SetFrameBuffer(AVFrameU* frame, int plane, BufferRef* buffer);

	/// <summary>
	/// The reference takes the memory over and frees it with the last reference.
	/// </summary>
	[DllImport(WrapperLibrary, EntryPoint = "ffw_buffer_wrap")]
	internal static extern BufferRef* InitBufferRef(BufferRef* buffer, byte* data, int size);

	/// <summary>
	/// This overload adds a reference to an existing buffer instead of wrapping new memory.
	/// </summary>
	[DllImport(WrapperLibrary, EntryPoint = "ffw_buffer_ref")]
	internal static extern BufferRef* InitBufferRef(BufferRef* buffer, BufferRef* source);

	/// <summary>
	/// Drops one reference made by either InitBufferRef overload.
	/// </summary>
	[DllImport(WrapperLibrary, EntryPoint = "ffw_buffer_unref")]
	internal static extern void ReleaseBufferRef(BufferRef* buffer);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_buffer_size")]
	internal static extern int GetBufferRefCount(BufferRef* buffer);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_buffer_data")]
	internal static extern byte* GetBufferData(BufferRef* buffer);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_audio_descr_copy")]
	internal static extern AudioStreamDescr* ResetAudioStreamName(AudioStreamDescr* descr, AudioStreamDescr* source);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_video_descr_copy")]
	internal static extern VideoStreamDescr* CopyVideoStreamDescr(VideoStreamDescr* descr, VideoStreamDescr* source);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_graph_create")]
	internal static extern FilterGraph* CreateFilterGraph(FilterGraph* graph, FilterGraph.GraphType type);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_graph_destroy")]
	internal static extern void DestroyFilterGraph(FilterGraph* graph);

	/// <summary>
	/// Takes the source of an audio graph from the stream description, with the sample format its
	/// output has.
	/// </summary>
	[DllImport(WrapperLibrary, EntryPoint = "ffw_graph_audio_source")]
	internal static extern int ConfigureSourceAudioGraph(AudioStreamDescr* descr, AVSampleFormat format, FilterGraphAudio* graph);

	internal static int ConfigureSourceAudioGraph(AudioStreamDescr* descr, FilterGraphAudio* graph)
	{
		// Without an explicit format, the audio graph's output is signed 16-bit samples.
		return ConfigureSourceAudioGraph(descr, AVSampleFormat.AV_SAMPLE_FMT_S16, graph);
	}

	[DllImport(WrapperLibrary, EntryPoint = "ffw_graph_audio_output")]
	internal static extern int SetAudioGraphRate(ulong channelLayout, int rate, FilterGraphAudio* graph);

	/// <summary>
	/// FFilterGraph.SetFilters calls this and treats a negative result as a failed build.
	/// </summary>
	[DllImport(WrapperLibrary, EntryPoint = "ffw_graph_set_filters")]
	internal static extern int SetGraphFilters(FilterGraph* graph, sbyte* filters, Tm_StringConverter* options, int count);

	/// <summary>
	/// PrepareVideoGraph passes RGB24 here unless given a pixel format, and throws on a negative
	/// result.
	/// </summary>
	[DllImport(WrapperLibrary, EntryPoint = "ffw_graph_video_source")]
	internal static extern int ConfigureSourceVideoGraph(VideoStreamDescr* descr, int pixFmt, FilterGraphVideo* graph);

	[DllImport(WrapperLibrary, EntryPoint = "ffw_graph_video_output")]
	internal static extern int SetVideoGraphSize(int width, int height, FilterGraphVideo* graph);
}
