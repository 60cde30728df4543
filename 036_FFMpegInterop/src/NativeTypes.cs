using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Native types of the FFmpeg wrapper library that the managed classes hold pointers to. Blocks the
// managed code only passes on are opaque; the ones it reads or writes have their fields, laid out
// as the wrapper library (stubs/FFMpegWrapper) lays them out, with pointer-sized fields, so that
// the same layout holds on 32-bit and 64-bit runtimes.

/// <summary>
/// FFmpeg's rational number, numerator first.
/// </summary>
[NativeCppClass]
public struct AVRational
{
    public int num;
    public int den;
}

/// <summary>
/// FFmpeg's sample format ids (AV_SAMPLE_FMT_*); -1 is none.
/// </summary>
public enum AVSampleFormat
{
    AV_SAMPLE_FMT_NONE = -1,
    AV_SAMPLE_FMT_U8,
    AV_SAMPLE_FMT_S16,
    AV_SAMPLE_FMT_S32,
    AV_SAMPLE_FMT_FLT,
    AV_SAMPLE_FMT_DBL,
    AV_SAMPLE_FMT_U8P,
    AV_SAMPLE_FMT_S16P,
    AV_SAMPLE_FMT_S32P,
    AV_SAMPLE_FMT_FLTP,
    AV_SAMPLE_FMT_DBLP,
}

/// <summary>
/// One reference to an FFmpeg data buffer (AVBufferRef*).
/// </summary>
[NativeCppClass]
public struct BufferRef
{
    internal IntPtr _ref;
}

/// <summary>
/// Slot holding a GCHandle, in IntPtr form.
/// </summary>
[NativeCppClass]
public struct OwnerHandle
{
    internal IntPtr _handle;
}

/// <summary>
/// Holds the ANSI copy of a managed string while a native call uses it; see
/// Module1.CreateAnsiConverter.
/// </summary>
[NativeCppClass]
public struct Tm_StringConverter
{
    internal IntPtr _buffer;
}

namespace std
{
    [StructLayout(LayoutKind.Explicit)]
    [NativeCppClass]
    public unsafe struct _String_val_Bxty
    {
        [FieldOffset(0)] public fixed sbyte _Buf[16];
        [FieldOffset(0)] public sbyte* _Ptr;
    }

    /// <summary>
    /// std::string: up to 15 characters stand in _Buf; a longer text is on the heap at _Ptr, and then
    /// _Myres (the capacity) is 16 or more.
    /// </summary>
    [NativeCppClass]
    public struct NativeString
    {
        public _String_val_Bxty _Bx;
        public nuint _Mysize;
        public nuint _Myres;
    }

    namespace tr1
    {
        /// <summary>
        /// Holds the native mutex.
        /// </summary>
        [NativeCppClass]
        public struct NativeLock
        {
            private IntPtr _mutex;
        }
    }
}

namespace FFMpegInterop
{
    /// <summary>
    /// Native receiver of decoded frames: a GCHandle of the managed IOwnerSource in its second slot.
    /// </summary>
    [NativeCppClass]
    public struct DataOwner
    {
        internal IntPtr _vtbl;
        internal OwnerHandle _owner;
    }

    /// <summary>
    /// Native face of a managed frame provider: the GCHandle of the provider in its second slot.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 20)]
    [NativeCppClass]
    public struct VideoFrameDataProviderStub
    {
        internal IntPtr _vtbl;
        internal OwnerHandle _provider;
    }

    [StructLayout(LayoutKind.Sequential, Size = 20)]
    [NativeCppClass]
    public struct AudioFrameDataProviderStub
    {
        internal IntPtr _vtbl;
        internal OwnerHandle _provider;
    }

    /// <summary>
    /// Pixel formats, numbered as FFmpeg numbers them (AV_PIX_FMT_*).
    /// </summary>
    public enum PixFmts
    {
        pix_fmt_none = -1,
        pix_fmt_yuv420p,
        pix_fmt_yuyv422,
        pix_fmt_rgb24,
        pix_fmt_bgr24,
        pix_fmt_yuv422p,
        pix_fmt_yuv444p,
        pix_fmt_gray8 = 8,
        pix_fmt_argb = 25,
        pix_fmt_rgba,
        pix_fmt_abgr,
        pix_fmt_bgra,
    }
}

namespace FFMpegWrapper
{
    /// <summary>
    /// Every reader and writer block starts with the pointer to the native object that does the
    /// work; the rest of the block is the size the managed code allocates.
    /// </summary>
    [NativeCppClass]
    public struct Pkt_Source
    {
        internal IntPtr _impl;
    }

    [NativeCppClass] public struct URL_Reader { internal IntPtr _impl; }
    [NativeCppClass] public struct URL_SyncReader { internal IntPtr _impl; }
    [NativeCppClass] public struct URL_Graph_Reader { internal IntPtr _impl; }
    [NativeCppClass] public struct URL_Pkt_Reader { internal IntPtr _impl; }
    [NativeCppClass] public struct URL_Frame_Reader { internal IntPtr _impl; }
    [NativeCppClass] public struct URL_Pkt_Writer { internal IntPtr _impl; }
    [NativeCppClass] public struct URL_Writer { internal IntPtr _impl; }

    [StructLayout(LayoutKind.Sequential, Size = 36)]
    [NativeCppClass]
    public struct PktDataProvider
    {
        internal IntPtr _source;
        internal int _index;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    public struct IDataOwner
    {
        private long storage;
    }

    [NativeCppClass]
    public struct FilterGraph
    {
        public enum GraphType
        {
            Unknown,
            Audio,
            Video
        }

        public struct VideoOut
        {
            public int _width;
            public int _height;
            public int _pixFmt;
        }

        public struct AudioOut
        {
            public ulong _channelLayout;
            public int _rate;
            public int _sampleFmt;
        }

        public GraphType _type;
        public VideoOut _videoOut;
        public AudioOut _audioOut;
        internal IntPtr _impl;
    }

    [NativeCppClass] public struct FilterGraphAudio { internal FilterGraph _base; }
    [NativeCppClass] public struct FilterGraphVideo { internal FilterGraph _base; }

    /// <summary>
    /// Frame common part: planes, their line sizes and buffer references, and the timestamps.
    /// </summary>
    [NativeCppClass]
    public unsafe struct AVFrameU
    {
        public struct Planes
        {
            public byte* p0, p1, p2, p3, p4, p5, p6, p7;
        }

        public struct Buffers
        {
            public BufferRef* b0, b1, b2, b3, b4, b5, b6, b7;
        }

        internal IntPtr _reserved;
        public Planes data;
        public fixed int linesize[8];
        public Buffers buf;
        public long pts;
        public long pkt_dts;
        public long pkt_pts;
        public long best_effort_timestamp;
        public int stream_index;
        public int format;
    }

    [NativeCppClass]
    public struct AudioFrameUnmanaged
    {
        public struct Frame
        {
            public int nb_samples;
            public int sample_rate;
            public int channels;
            private int reserved;
        }

        public AVFrameU _base;
        public Frame frame;
    }

    [NativeCppClass]
    public struct VideoFrameUnmanaged
    {
        public AVFrameU _base;
        public int width;
        public int height;
    }

    [NativeCppClass]
    public struct AudioStreamDescr
    {
        public int index;
        public int codecId;
        public AVRational timeUnit;
        public long channelLayout;
        public int channelNumb;
        public int sampleRate;
        public long sampleFormat;
        public long nSamples;
        public long duration;
        public int bitsPerRawSample;
        public int bitsPerCodedSample;
        public std.NativeString codecName;
    }

    [NativeCppClass]
    public struct VideoStreamDescr
    {
        public int index;
        public int codecId;
        public int width;
        public int height;
        public AVRational rate;
        public AVRational timeUnit;
        public long nFrames;
        public long duration;
        public std.NativeString codecName;
    }

    namespace Utils
    {
        [NativeCppClass]
        public struct TimelineManager
        {
            internal std.tr1.NativeLock _lock;
            internal long _ptsOffset;
            internal long _dtsOffset;
            internal long _pts;
            internal long _dts;
        }
    }
}
