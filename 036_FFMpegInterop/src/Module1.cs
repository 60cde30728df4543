/*
 * Static helpers for the native side of the interop layer. They translate audio channel-layout
 * masks and sample-format ids to and from the managed enums, and marshal ANSI strings into and out
 * of CoTaskMem buffers. They also recover managed objects from GCHandle values stored inside
 * native structures. Frame and stub callbacks find that handle at a fixed offset and resolve it to
 * an owner or a provider. They then either hand a newly wrapped frame to the owner or read a
 * property back for native code. Filter-graph getters read fields directly at fixed byte offsets
 * of native graph structures, so those offsets must match the native layout.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// When no logger is registered the message is silently dropped; the message is passed on as an
	/// object and is not converted here.
	/// </summary>
	internal static void LogDebugMessage(object message)
	{
		if (FFMpegInterop.Logging.GetLogger() != null)
		{
			FFMpegInterop.Logging.GetLogger().PrintDebug(message);
		}
	}

	internal static void LogWarningMessage(object message)
	{
		if (FFMpegInterop.Logging.GetLogger() != null)
		{
			FFMpegInterop.Logging.GetLogger().PrintWarning(message);
		}
	}

	/// <summary>
	/// This is an exact-match lookup, not a bit test: the mask must equal one of the listed values,
	/// so any extra or missing bit yields ch_layout_unsuported. It mirrors
	/// AudioChannelsLayoutToMask, e.g. 3 maps to ch_layout_stereo and back to 3, so a value added
	/// to one switch needs its twin in the other.
	/// </summary>
	internal static FFMpegInterop.AudioChannelsLayout AudioChannelsLayoutFromMask(long ch_layout)
	{
		switch (ch_layout)
		{
			case 4L: return FFMpegInterop.AudioChannelsLayout.ch_layout_mono;
			case 3L: return FFMpegInterop.AudioChannelsLayout.ch_layout_stereo;
			case 11L: return FFMpegInterop.AudioChannelsLayout.ch_layout_2point1;
			case 259L: return FFMpegInterop.AudioChannelsLayout.ch_layout_2_1;
			case 7L: return FFMpegInterop.AudioChannelsLayout.ch_layout_surround;
			case 15L: return FFMpegInterop.AudioChannelsLayout.ch_layout_3point1;
			case 263L: return FFMpegInterop.AudioChannelsLayout.ch_layout_4point0;
			case 271L: return FFMpegInterop.AudioChannelsLayout.ch_layout_4point1;
			case 1539L: return FFMpegInterop.AudioChannelsLayout.ch_layout_2_2;
			case 51L: return FFMpegInterop.AudioChannelsLayout.ch_layout_quad;
			case 1543L: return FFMpegInterop.AudioChannelsLayout.ch_layout_5point0;
			case 1551L: return FFMpegInterop.AudioChannelsLayout.ch_layout_5point1;
			case 55L: return FFMpegInterop.AudioChannelsLayout.ch_layout_5point0_back;
			case 63L: return FFMpegInterop.AudioChannelsLayout.ch_layout_5point1_back;
			case 1799L: return FFMpegInterop.AudioChannelsLayout.ch_layout_6point0;
			case 1731L: return FFMpegInterop.AudioChannelsLayout.ch_layout_6point0_front;
			case 311L: return FFMpegInterop.AudioChannelsLayout.ch_layout_hexagonal;
			case 1807L: return FFMpegInterop.AudioChannelsLayout.ch_layout_6point1;
			case 319L: return FFMpegInterop.AudioChannelsLayout.ch_layout_6point1_back;
			case 1739L: return FFMpegInterop.AudioChannelsLayout.ch_layout_6point1_front;
			case 1591L: return FFMpegInterop.AudioChannelsLayout.ch_layout_7point0;
			case 1735L: return FFMpegInterop.AudioChannelsLayout.ch_layout_7point0_front;
			case 1599L: return FFMpegInterop.AudioChannelsLayout.ch_layout_7point1;
			case 1743L: return FFMpegInterop.AudioChannelsLayout.ch_layout_7point1_wide;
			case 255L: return FFMpegInterop.AudioChannelsLayout.ch_layout_7point1_wide_back;
			case 1847L: return FFMpegInterop.AudioChannelsLayout.ch_layout_octagonal;
			case 1610612736L: return FFMpegInterop.AudioChannelsLayout.ch_layout_stereo_downmix;
			default: return FFMpegInterop.AudioChannelsLayout.ch_layout_unsuported;
		}
	}

	/// <summary>
	/// Enum values that are not listed, including ch_layout_unsuported, return -1, and
	/// AudioChannelsLayoutFromMask maps -1 back to ch_layout_unsuported.
	/// </summary>
	internal static long AudioChannelsLayoutToMask(FFMpegInterop.AudioChannelsLayout ch_layout)
	{
		switch (ch_layout)
		{
			case FFMpegInterop.AudioChannelsLayout.ch_layout_mono: return 4L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_stereo: return 3L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_2point1: return 11L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_2_1: return 259L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_surround: return 7L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_3point1: return 15L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_4point0: return 263L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_4point1: return 271L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_2_2: return 1539L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_quad: return 51L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_5point0: return 1543L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_5point1: return 1551L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_5point0_back: return 55L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_5point1_back: return 63L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_6point0: return 1799L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_6point0_front: return 1731L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_hexagonal: return 311L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_6point1: return 1807L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_6point1_back: return 319L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_6point1_front: return 1739L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_7point0: return 1591L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_7point0_front: return 1735L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_7point1: return 1599L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_7point1_wide: return 1743L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_7point1_wide_back: return 255L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_octagonal: return 1847L;
			case FFMpegInterop.AudioChannelsLayout.ch_layout_stereo_downmix: return 1610612736L;
			default: return -1L;
		}
	}

	/// <summary>
	/// Ids 0 to 10 map one-to-one onto the enum; -1 and every other id fall to sample_fmt_none, so
	/// an id of 42 comes back as -1 through AudioSampleFormatToId.
	/// </summary>
	internal static FFMpegInterop.AudioSampleFormat AudioSampleFormatFromId(long sample_fmt)
	{
		switch (sample_fmt)
		{
			case -1L: return FFMpegInterop.AudioSampleFormat.sample_fmt_none;
			case 0L: return FFMpegInterop.AudioSampleFormat.sample_fmt_u8;
			case 1L: return FFMpegInterop.AudioSampleFormat.sample_fmt_s16;
			case 2L: return FFMpegInterop.AudioSampleFormat.sample_fmt_s32;
			case 3L: return FFMpegInterop.AudioSampleFormat.sample_fmt_flt;
			case 4L: return FFMpegInterop.AudioSampleFormat.sample_fmt_dbl;
			case 5L: return FFMpegInterop.AudioSampleFormat.sample_fmt_u8p;
			case 6L: return FFMpegInterop.AudioSampleFormat.sample_fmt_s16p;
			case 7L: return FFMpegInterop.AudioSampleFormat.sample_fmt_s32p;
			case 8L: return FFMpegInterop.AudioSampleFormat.sample_fmt_fltp;
			case 9L: return FFMpegInterop.AudioSampleFormat.sample_fmt_dblp;
			case 10L: return FFMpegInterop.AudioSampleFormat.sample_fmt_nb;
			default: return FFMpegInterop.AudioSampleFormat.sample_fmt_none;
		}
	}

	/// <summary>
	/// This is the inverse of AudioSampleFormatFromId; enum values that are not listed give -1, the
	/// same id as sample_fmt_none.
	/// </summary>
	internal static long AudioSampleFormatToId(FFMpegInterop.AudioSampleFormat sample_fmt)
	{
		switch (sample_fmt)
		{
			case FFMpegInterop.AudioSampleFormat.sample_fmt_none: return -1L;
			case FFMpegInterop.AudioSampleFormat.sample_fmt_u8: return 0L;
			case FFMpegInterop.AudioSampleFormat.sample_fmt_s16: return 1L;
			case FFMpegInterop.AudioSampleFormat.sample_fmt_s32: return 2L;
			case FFMpegInterop.AudioSampleFormat.sample_fmt_flt: return 3L;
			case FFMpegInterop.AudioSampleFormat.sample_fmt_dbl: return 4L;
			case FFMpegInterop.AudioSampleFormat.sample_fmt_u8p: return 5L;
			case FFMpegInterop.AudioSampleFormat.sample_fmt_s16p: return 6L;
			case FFMpegInterop.AudioSampleFormat.sample_fmt_s32p: return 7L;
			case FFMpegInterop.AudioSampleFormat.sample_fmt_fltp: return 8L;
			case FFMpegInterop.AudioSampleFormat.sample_fmt_dblp: return 9L;
			case FFMpegInterop.AudioSampleFormat.sample_fmt_nb: return 10L;
			default: return -1L;
		}
	}

	internal static unsafe string PtrToAnsiString(sbyte* text)
	{
		return Marshal.PtrToStringAnsi(new IntPtr(text));
	}

	/// <summary>
	/// The converter's first pointer-sized slot holds the buffer. It is zeroed first so that a null
	/// text leaves a zero slot, which FreeAnsiConverter then skips. A non-null text gets a
	/// CoTaskMem copy that must later be released through FreeAnsiConverter with the same
	/// converter. The converter pointer is returned so the call can be used inline.
	/// </summary>
	internal static unsafe Tm_StringConverter* CreateAnsiConverter(Tm_StringConverter* converter, string text)
	{
		*(IntPtr*)converter = IntPtr.Zero;
		if (text != null)
		{
			*(IntPtr*)converter = Marshal.StringToCoTaskMemAnsi(text);
		}
		return converter;
	}

	/// <summary>
	/// Frees with FreeCoTaskMem to match the StringToCoTaskMemAnsi allocation in
	/// CreateAnsiConverter, and leaves a zero slot alone. The slot is not cleared afterwards, so
	/// the same converter must not be freed twice.
	/// </summary>
	internal static unsafe void FreeAnsiConverter(Tm_StringConverter* converter)
	{
		IntPtr buffer = *(IntPtr*)converter;
		if (buffer != IntPtr.Zero)
		{
			Marshal.FreeCoTaskMem(buffer);
		}
	}

	/// <summary>
	/// root points at a stored GCHandle value, not at the object itself. FromIntPtr throws for a
	/// zero value, and the cast throws if the target is not an IOwnerSource.
	/// </summary>
	internal static unsafe FFMpegInterop.IOwnerSource GetOwnerSource(void* root)
	{
		GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)root);
		return (FFMpegInterop.IOwnerSource)handle.Target;
	}

	/// <summary>
	/// Does the same lookup as GetFrameProvider: both read the handle value at root and cast its
	/// target to IFFMpegFrameProvider.
	/// </summary>
	internal static unsafe FFMpegInterop.IFFMpegFrameProvider GetFrameProviderFromHandle(void* root)
	{
		GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)root);
		return (FFMpegInterop.IFFMpegFrameProvider)handle.Target;
	}

	internal static unsafe FFMpegInterop.IFFMpegFrameProvider GetFrameProvider(void* root)
	{
		GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)root);
		return (FFMpegInterop.IFFMpegFrameProvider)handle.Target;
	}

	/// <summary>
	/// The native frame pointer is reinterpreted as the shared AVFrameU type for Take. *owned is
	/// set before the owner is called, so the native caller sees the frame as taken even if
	/// OnVideoFrame throws.
	/// </summary>
	internal static unsafe void WrapVideoFrameOwner(FFMpegInterop.DataOwner* owner, FFMpegWrapper.VideoFrameUnmanaged* frame, bool* owned)
	{
		FFMpegInterop.VideoFrame managedFrame = new FFMpegInterop.VideoFrame();
		managedFrame.Take((FFMpegWrapper.AVFrameU*)frame);
		*owned = true;
		// The owner's GCHandle is the second slot of the native DataOwner.
		GetOwnerSource(&owner->_owner).OnVideoFrame(managedFrame);
	}

	/// <summary>
	/// The audio counterpart of WrapVideoFrameOwner, with the same order of Take, the owned flag
	/// and the owner callback.
	/// </summary>
	internal static unsafe void WrapAudioFrameOwner(FFMpegInterop.DataOwner* owner, FFMpegWrapper.AudioFrameUnmanaged* frame, bool* owned)
	{
		FFMpegInterop.AudioFrame managedFrame = new FFMpegInterop.AudioFrame();
		managedFrame.Take((FFMpegWrapper.AVFrameU*)frame);
		*owned = true;
		GetOwnerSource(&owner->_owner).OnAudioFrame(managedFrame);
	}

	/// <summary>
	/// The provider's GCHandle sits 8 bytes into the stub. The as-cast yields null for a provider
	/// that is not a video provider, and the property access then throws NullReferenceException.
	/// </summary>
	internal static unsafe int GetVideoStubWidth(FFMpegInterop.VideoFrameDataProviderStub* stub)
	{
		return (GetFrameProviderFromHandle((byte*)stub + 8) as FFMpegInterop.IFFMpegVideoFrameProvider).Width;
	}

	internal static unsafe int GetVideoStubHeight(FFMpegInterop.VideoFrameDataProviderStub* stub)
	{
		return (GetFrameProviderFromHandle((byte*)stub + 8) as FFMpegInterop.IFFMpegVideoFrameProvider).Height;
	}

	/// <summary>
	/// The provider's enum goes through AudioSampleFormatToId, so a format that is not listed
	/// reaches native code as -1.
	/// </summary>
	internal static unsafe AVSampleFormat GetAudioStubSampleFormat(FFMpegInterop.AudioFrameDataProviderStub* stub)
	{
		return (AVSampleFormat)AudioSampleFormatToId((GetFrameProviderFromHandle((byte*)stub + 8) as FFMpegInterop.IFFMpegAudioFrameProvider).SampleFmt);
	}

	internal static unsafe int GetAudioStubSampleRate(FFMpegInterop.AudioFrameDataProviderStub* stub)
	{
		return (GetFrameProviderFromHandle((byte*)stub + 8) as FFMpegInterop.IFFMpegAudioFrameProvider).SampleRate;
	}

	/// <summary>
	/// Returns the channel-layout mask narrowed to int, not a channel count; e.g. ch_layout_stereo
	/// gives 3 and a layout that is not listed gives -1.
	/// </summary>
	internal static unsafe int GetAudioStubChannels(FFMpegInterop.AudioFrameDataProviderStub* stub)
	{
		return (int)AudioChannelsLayoutToMask((GetFrameProviderFromHandle((byte*)stub + 8) as FFMpegInterop.IFFMpegAudioFrameProvider).ChannelsLayout);
	}

	/// <summary>
	/// provider points 8 bytes past the handle slot, the reverse of the stub getters' +8. The
	/// result is written as two ints, numerator in the first and denominator in the second, and the
	/// same result pointer is returned.
	/// </summary>
	internal static unsafe AVRational* GetAudioTimeBase(void* provider, AVRational* result)
	{
		FFMpegInterop.AVRational timeBase = GetFrameProvider((byte*)provider - 8).TimeBase;
		*((int*)result + 1) = timeBase._den;
		*(int*)result = timeBase._num;
		return result;
	}

	/// <summary>
	/// Identical to GetAudioTimeBase; only the caller's stream kind differs.
	/// </summary>
	internal static unsafe AVRational* GetVideoTimeBase(void* provider, AVRational* result)
	{
		FFMpegInterop.AVRational timeBase = GetFrameProvider((byte*)provider - 8).TimeBase;
		*((int*)result + 1) = timeBase._den;
		*(int*)result = timeBase._num;
		return result;
	}

	/// <summary>
	/// The result is constant and graph is not read.
	/// </summary>
	internal static unsafe FFMpegWrapper.FilterGraph.GraphType GetVideoGraphType(FFMpegWrapper.FilterGraph* graph)
	{
		return FFMpegWrapper.FilterGraph.GraphType.Unknown;
	}

	internal static unsafe FFMpegWrapper.FilterGraph.GraphType GetVideoGraphTypeAlt(FFMpegWrapper.FilterGraphVideo* graph)
	{
		return FFMpegWrapper.FilterGraph.GraphType.Video;
	}

	/// <summary>
	/// Reads an int at byte offset 88 of the native video graph. Width, height and pixel format are
	/// consecutive ints at 88, 92 and 96, so any change to the native struct layout must move these
	/// offsets with it.
	/// </summary>
	internal static unsafe int GetVideoGraphWidth(FFMpegWrapper.FilterGraphVideo* graph)
	{
		return *(int*)((byte*)graph + 88);
	}

	internal static unsafe int GetVideoGraphHeight(FFMpegWrapper.FilterGraphVideo* graph)
	{
		return *(int*)((byte*)graph + 92);
	}

	internal static unsafe int GetVideoGraphPixelFormat(FFMpegWrapper.FilterGraphVideo* graph)
	{
		return *(int*)((byte*)graph + 96);
	}

	internal static unsafe FFMpegWrapper.FilterGraph.GraphType GetAudioGraphType(FFMpegWrapper.FilterGraphAudio* graph)
	{
		return FFMpegWrapper.FilterGraph.GraphType.Audio;
	}

	/// <summary>
	/// The audio graph stores the sample rate as an 8-byte unsigned value at offset 88, which is
	/// why the channels int sits at 96 rather than 92.
	/// </summary>
	internal static unsafe ulong GetAudioGraphSampleRate(FFMpegWrapper.FilterGraphAudio* graph)
	{
		return *(ulong*)((byte*)graph + 88);
	}

	internal static unsafe int GetAudioGraphChannels(FFMpegWrapper.FilterGraphAudio* graph)
	{
		return *(int*)((byte*)graph + 96);
	}
}
