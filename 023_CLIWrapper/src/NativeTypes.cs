/*
 * Declares the native C++ types that the wrapper passes only by pointer or holds as raw bytes, so
 * managed code can allocate, offset and cast them without knowing their fields. Each struct's one
 * private field is never read. The Size in StructLayout fixes the byte count that sizeof,
 * stackalloc and pointer steps use, and the field's type sets the alignment: int gives 4, long
 * gives 8 and byte gives 1. These sizes must agree with the offsets that Module1 and PlayerCase
 * hard-code. For example, NativeString's 28 bytes is the step between strings in FileListReserve
 * and AllocateStrings.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Native types of the player core wrapper, opaque and sized as the x86 build used them.

/// <summary>
/// The player core object. Its stand-in (stubs/PCORE) keeps a pointer to its state in the
/// first word.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct PCORE { private long storage; }

/// <summary>
/// The player core's notification interface: the base of PlayerEvents.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct PCORE_NOTIFY { private int storage; }

/// <summary>
/// The notification table: a vtable word, then per event a GC handle and the callback's
/// function pointer (offsets in Module1.PlayerEventsSet*). 180 bytes on x86; it is allocated
/// as 45 pointers.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 180)]
internal struct PlayerEvents { private int storage; }

/// <summary>
/// The native logger.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct JOURNAL { private int storage; }

/// <summary>
/// WAVEOUTCAPSW: ids, driver version, the 32-character name, formats, channels, support.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 84)]
internal struct tagWAVEOUTCAPSW { private int storage; }

/// <summary>
/// A gcroot: the GC handle of a managed object.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcHandleSlot { private int storage; }

/// <summary>
/// Each GcHandleRef* type is one word: the GC handle slot of one event in PlayerEvents.
/// PlayerEventsConstruct and PlayerEventsDestruct pass this one at pointer offset 1, and the others
/// follow in declaration order at offsets 3, 5 and so on up to 43. The separate types only let each
/// Alloc and Free helper take its own slot type. Their offsets in PlayerEvents must stay matched
/// between the two methods.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcHandleRefNative { private int storage; }

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcHandleRefClose { private int storage; }

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcHandleRefMonitor { private int storage; }

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcHandleRefState { private int storage; }

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcHandleRefFileSize { private int storage; }

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcHandleRefPosition { private int storage; }

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcHandleRefVolume { private int storage; }

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcHandleRefRing { private int storage; }

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcHandleRefBeginGroup { private int storage; }

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcHandleRefEndGroup { private int storage; }

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcHandleRefRingSize { private int storage; }

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcHandleRefGainBalance { private int storage; }

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcHandleRefObject { private int storage; }

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcHandleRefChannels { private int storage; }

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcHandleRefChannelState { private int storage; }

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcHandleRefLevel { private int storage; }

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcHandleRefAgc { private int storage; }

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcHandleRefSpeechSearch { private int storage; }

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcHandleRefStretcher { private int storage; }

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcHandleRefDenoiser { private int storage; }

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcHandleRefHLFilter { private int storage; }

/// <summary>
/// This is the last handle slot, at offset 43, which is byte 172 on x86. Its function pointer at
/// byte 176 then ends the 180-byte PlayerEvents.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcHandleRefEndOfFile { private int storage; }

/// <summary>
/// std::string: buffer or heap pointer at 0, size at 16, capacity at 20.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct NativeString { private int storage; }

/// <summary>
/// std::vector: begin, end and end of storage, then the allocator.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct NativeByteBuffer { private long storage; }

/// <summary>
/// This has the same 16-byte vector layout as NativeByteBuffer: three 4-byte pointers on x86, then
/// the allocator. FileListReserve reads the allocator at byte 12 of this layout, and the long field
/// gives 8-byte alignment.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct NativeCharBuffer { private long storage; }

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct NativeVectorOfStrings { private long storage; }

/// <summary>
/// Each iterator struct is one 4-byte word. UninitCopyStringsCore takes NativeStringIterator by
/// value and moves it only through the StringIterator helpers, while its destination steps 28 bytes
/// per string.
/// </summary>
[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct NativeIterator { private int storage; }

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct NativePtrIterator { private int storage; }

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct NativeSByteIterator { private int storage; }

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct NativeSByteIterator2 { private int storage; }

[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct NativeStringIterator { private int storage; }

namespace CrtImplementationDetails
{
    /// <summary>
    /// Marks this module, whose handle resolves the module's method tokens.
    /// </summary>
    internal class ThisModule
    {
    }
}

namespace std
{
    /// <summary>
    /// std::vector<std::wstring>: the file names of an open.
    /// </summary>
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct NativeFileList { private long storage; }

    /// <summary>
    /// std::vector<int>: levels per channel.
    /// </summary>
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct NativeIntRange { private long storage; }

    /// <summary>
    /// A C++ class with no data still occupies one byte, so the empty base and tag types here are
    /// declared with Size 1.
    /// </summary>
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct _Container_base0 { private byte storage; }

    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct _Iterator_base0 { private byte storage; }

    /// <summary>
    /// This is eight bytes, yet IteratorBase12Assign copies only its first int; the second word of
    /// the target is left unchanged.
    /// </summary>
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct _Iterator_base12 { private long storage; }

    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct _Exception_ptr { private long storage; }

    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct _Lockit { private int storage; }

    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct _Nonscalar_ptr_iterator_tag { private byte storage; }

    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct _Scalar_ptr_iterator_tag { private byte storage; }

    /// <summary>
    /// exception and runtime_error are both 12 bytes, and system_error is 8 bytes larger at 20.
    /// </summary>
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct exception { private int storage; }

    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct runtime_error { private int storage; }

    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 20)]
    internal struct system_error { private int storage; }

    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct bx { private byte storage; }

    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ey { private int storage; }

    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ez { private int storage; }

    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct fc { private int storage; }

    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct fd { private int storage; }

    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct fe { private int storage; }

    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ff { private int storage; }

    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct fj { private int storage; }

    /// <summary>
    /// locale is a single 4-byte word, while its nested facet type is declared separately with 8
    /// bytes and long alignment.
    /// </summary>
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct locale
    {
        private int storage;

        [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
        internal struct facet { private long storage; }
    }

    /// <summary>
    /// This static class exists only to scope the nested failure type as std::ios_base::failure; it
    /// has no instances or members of its own.
    /// </summary>
    internal static class ios_base
    {
        [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 20)]
        internal struct failure { private int storage; }
    }
}
