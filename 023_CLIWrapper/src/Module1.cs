/*
 * Binds managed code to native libraries and edits native objects from the managed side. Extern
 * declarations reach PCORE.dll, kernel32, winmm and the MSVCR100, MSVCP100 and msvcrt runtimes,
 * while the helpers work on native strings and vectors through raw offsets: a string holds its
 * text inline or a heap pointer at offset 0, its size at 16 and its capacity at 20, and a vector
 * holds first, last and end pointers at 0, 4 and 8, with string vectors stepping in 28-byte
 * elements. Delegates reach native code as GC-handle and function-pointer pairs in a PlayerEvents
 * table. Start-up counts initialized domains and undoes that count on failure. Exit lists grow
 * under a monitor whose lock object is created on first use and handed to FreeLockObject when
 * LockDepth returns to zero.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using std;

internal partial class Module1
{
    /// <summary>
    /// Once-only guard for the unload path: UnloadEventHandler swaps in 1 with Interlocked.Exchange
    /// and goes on only if the old value was 0, and ResetExitHandled sets it back to 0.
    /// FixedAddressValueType keeps this and every static below at one address for the life of the
    /// domain, so their addresses can be handed to native code.
    /// </summary>
    [FixedAddressValueType]
    internal static int ExitHandled;
    /// <summary>
    /// Start-up progress marker; in this code it is only written, by ResetStartupProgress, which
    /// returns it to Uninitialized. ShutdownProgress, LoadProgress and UnloadProgress below follow
    /// the same pattern, each with its own reset method.
    /// </summary>
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State StartupProgress;
    [FixedAddressValueType]
    internal static bool ExitPending;
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State ShutdownProgress;
    /// <summary>
    /// Gate for UnloadEventHandler: while this is 0 the handler returns before it touches
    /// ExitHandled or the domain count, so an unload event that arrives while it is 0 runs no exit
    /// callbacks. ResetExitEventsEnabled sets it back to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int ExitEventsEnabled;
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State LoadProgress;
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State UnloadProgress;
    /// <summary>
    /// Capacity of the per-domain exit list, counted in 4-byte slots; _initatexit_app_domain sets
    /// it to 32, which matches its 128-byte block (128 / 4 = 32).
    /// </summary>
    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;
    /// <summary>
    /// First slot of the per-domain exit list, stored only in the form EncodePointer returns, so it
    /// must pass through DecodePointer before it is dereferenced.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;
    /// <summary>
    /// One past the last used slot, encoded like the begin pointer; right after
    /// _initatexit_app_domain it equals the begin pointer, which means the list is empty.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;
    /// <summary>
    /// Raw GC handle value read by GetValueHandleTarget; null means there is no handle, and
    /// SetValueHandleTarget nulls it before it hands the new object to SetLockObject.
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe void* ValueHandle;
    /// <summary>
    /// Nesting count for the shared lock object: EnterLockDepth raises it and creates the object
    /// when none exists, and ExitLockDepth lowers it and calls FreeLockObject when it reaches 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int LockDepth;

    /// <summary>
    /// Windows pointer decoding, the inverse of EncodePointer below; the exit-list begin and end
    /// pointers are kept encoded and pass through here before any use.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [System.Security.SecurityCritical, ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* DecodePointer(void* Ptr);

    /// <summary>
    /// Returns the encoded form of a null pointer from the MSVCR100 runtime, declared with the
    /// Cdecl convention of that runtime's C exports.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCR100.dll", EntryPoint = "_encoded_null", CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity, ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success), SecurityCritical]
    public static extern unsafe void* _encoded_null();

    /// <summary>
    /// Windows pointer encoding: only DecodePointer in the same process turns the result back into
    /// the original pointer, which is why _atexit_helper re-encodes both exit-list pointers after
    /// every change.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [System.Security.SecurityCritical, ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success), SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* EncodePointer(void* Ptr);

    /// <summary>
    /// The PCORE exports are declared with ThisCall, so the first argument, here the JOURNAL
    /// pointer, travels as the native this pointer, and bool arguments are marshaled as a single
    /// byte (U1). SetLastError lets a caller read the native error code with
    /// Marshal.GetLastWin32Error right after the call.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "JournalSetFlags", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void JournalSetFlags(JOURNAL* p0, uint p1, [MarshalAs(UnmanagedType.U1)] bool p2);

    /// <summary>
    /// The __Cxx entries that follow are C++ exception-handling support functions of the MSVCR100
    /// runtime; they take opaque exception and frame pointers as void*.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCR100.dll", EntryPoint = "__CxxUnregisterExceptionObject", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

    [System.Runtime.InteropServices.DllImport("MSVCR100.dll", EntryPoint = "__CxxQueryExceptionSize", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxQueryExceptionSize();

    [System.Runtime.InteropServices.DllImport("MSVCR100.dll", EntryPoint = "__CxxDetectRethrow", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxDetectRethrow(void* p0);

    [System.Runtime.InteropServices.DllImport("MSVCR100.dll", EntryPoint = "__CxxRegisterExceptionObject", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

    [System.Runtime.InteropServices.DllImport("MSVCR100.dll", EntryPoint = "__CxxExceptionFilter", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    /// <summary>
    /// Returns a JOURNAL pointer produced on the native side; p1 is a narrow sbyte character buffer
    /// that must stay valid for the length of the call.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "JournalOpen", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe JOURNAL* JournalOpen(JOURNAL* p0, sbyte* p1, int p2, int p3, [MarshalAs(UnmanagedType.U1)] bool p4);

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", EntryPoint = "free", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void* p0);

    /// <summary>
    /// Named new but bound to msvcrt malloc: p0 is a byte count and the returned block is not
    /// initialized.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcrt.dll", EntryPoint = "malloc", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* @new(uint p0);

    /// <summary>
    /// A ThisCall into MSVCP100 with a container base object as this; the vector clear and tidy
    /// helpers call it just before they free a vector's block.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCP100.dll", EntryPoint = "?_Orphan_all@_Container_base0@std@@QAEXXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ContainerBaseDestroy(std._Container_base0* p0);

    /// <summary>
    /// LocaleFacetRelease and LocaleFacetAddRef adjust a locale facet's reference count through
    /// MSVCP100; LocaleAssign uses them as a pair.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCP100.dll", EntryPoint = "?_Decref@facet@locale@std@@QAEPAV123@XZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void LocaleFacetRelease(std.locale.facet* p0);

    [System.Runtime.InteropServices.DllImport("MSVCP100.dll", EntryPoint = "?_Incref@facet@locale@std@@QAEXXZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void LocaleFacetAddRef(std.locale.facet* p0);

    /// <summary>
    /// Bound to free in MSVCR100.dll rather than msvcrt.dll, so it must receive only buffers
    /// allocated from the MSVCR100 heap.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCR100.dll", EntryPoint = "free", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void FreeNarrowBuffer(sbyte* p0);

    /// <summary>
    /// Like every PCORE binding that follows, the object pointer p0 goes first as this and a bool
    /// result is read from one byte (U1). The value overloads pass numbers directly, while the int*
    /// and double* overloads pass addresses of caller-owned storage that must stay valid for the
    /// call.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreAssignDouble", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreAssignDouble(PCORE* p0, double p1);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreCompareDouble", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreCompareDouble(PCORE* p0, double p1);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreSetInt", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreSetInt(PCORE* p0, int p1);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreTestInt", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreTestInt(PCORE* p0, int p1);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreCheckInt", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreCheckInt(PCORE* p0, int p1);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreApplyInt", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreApplyInt(PCORE* p0, int p1);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreIsReady", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreIsReady(PCORE* p0);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreSetFlag", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreSetFlag(PCORE* p0, int p1);

    /// <summary>
    /// The int* argument must point at a live int owned by the caller, for example a local taken
    /// with &amp;, for the duration of the call.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreReadIntPtr", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreReadIntPtr(PCORE* p0, int* p1);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreReadIntPtrAlt", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreReadIntPtrAlt(PCORE* p0, int* p1);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreReadDoublePtr", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreReadDoublePtr(PCORE* p0, double* p1);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreWriteDoublePtr", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreWriteDoublePtr(PCORE* p0, double* p1);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreQueryIntPtr", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreQueryIntPtr(PCORE* p0, int* p1);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreFetchIntPtr", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreFetchIntPtr(PCORE* p0, int* p1);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreLoadIntPtr", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreLoadIntPtr(PCORE* p0, int* p1);

    /// <summary>
    /// p1 points at a NativeString object, so it must already be initialized, for example by
    /// NativeStringInit, before the call.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreAssignString", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreAssignString(PCORE* p0, NativeString* p1);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreGetIntPtr", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreGetIntPtr(PCORE* p0, int* p1);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreGetIntPtrAlt", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreGetIntPtrAlt(PCORE* p0, int* p1);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreGetIntPtrExtra", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreGetIntPtrExtra(PCORE* p0, int* p1);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreIsEmpty", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreIsEmpty(PCORE* p0);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreTryIntPtr", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreTryIntPtr(PCORE* p0, int* p1);

    /// <summary>
    /// Returns void, so a reset gives the caller no success flag.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreReset", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void PcoreReset(PCORE* p0);

    /// <summary>
    /// Passes two caller-owned int addresses; both must be valid for the duration of the call.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreTryPair", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreTryPair(PCORE* p0, int* p1, int* p2);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreTryIndex", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreTryIndex(PCORE* p0, int* p1);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreTryOffset", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreTryOffset(PCORE* p0, int* p1);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreTryLength", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreTryLength(PCORE* p0, int* p1);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreTryAdvance", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreTryAdvance(PCORE* p0, int p1);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreTrySeek", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreTrySeek(PCORE* p0, int p1);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreTryRange", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreTryRange(PCORE* p0, int p1, int p2);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreTryRemove", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreTryRemove(PCORE* p0, int p1);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreTryReplace", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreTryReplace(PCORE* p0, int p1, int p2);

    /// <summary>
    /// Returns void and takes two bools, each marshaled as one byte, between int arguments.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreAssignFlags", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void PcoreAssignFlags(PCORE* p0, int p1, [MarshalAs(UnmanagedType.U1)] bool p2, [MarshalAs(UnmanagedType.U1)] bool p3, int p4, int p5);

    /// <summary>
    /// p1 is a NativeByteBuffer, whose first, last and end pointers sit at offsets 0, 4 and 8, as
    /// DjInit sets them.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreInsertRange", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreInsertRange(PCORE* p0, NativeByteBuffer* p1, int p2, int p3);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreClearAll", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreClearAll(PCORE* p0);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreTruncate", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreTruncate(PCORE* p0, int p1);

    /// <summary>
    /// Two C# overloads share the name PcoreRing: this one, which takes only the object, is bound
    /// to the export named PcoreRingOn, and the four-argument one below is bound to PcoreRing, so
    /// the argument list picks the export.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreRingOn", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreRing(PCORE* p0);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreRing", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreRing(PCORE* p0, [MarshalAs(UnmanagedType.U1)] bool p1, int p2, int p3);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreFlush", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreFlush(PCORE* p0);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreCommit", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreCommit(PCORE* p0);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreRollback", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreRollback(PCORE* p0);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreIsOpen", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreIsOpen(PCORE* p0);

    /// <summary>
    /// p1 is a NativeFileList, a vector of 28-byte wide strings set up with FileListInit and filled
    /// with FileListPushBack.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreAttach", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreAttach(PCORE* p0, NativeFileList* p1);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreSetNotify", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void PcoreSetNotify(PCORE* p0, PCORE_NOTIFY* p1);

    /// <summary>
    /// The third argument is a 16-bit short; the returned PCORE pointer comes from the native side.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreAdvanceNode", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe PCORE* PcoreAdvanceNode(PCORE* p0, int p1, short p2);

    /// <summary>
    /// PcoreDestroyAndFree calls this first and then frees the storage itself when bit 0 of its
    /// flags is set.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreDispose", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void PcoreDispose(PCORE* p0);

    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreIsDisposed", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool PcoreIsDisposed(PCORE* p0);

    /// <summary>
    /// Unlike the other PCORE bindings this one is Cdecl, a free function that takes only the sbyte
    /// buffer.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("PCORE.dll", EntryPoint = "PcoreFreeName", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void PcoreFreeName(sbyte* p0);

    /// <summary>
    /// Copy-constructs a std::exception in place at p0 from p1 through MSVCR100; the overload
    /// further down builds one from a pointer to a message pointer instead.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCR100.dll", EntryPoint = "??0exception@std@@QAE@ABV01@@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.exception* ExceptionConstruct(std.exception* p0, std.exception* p1);

    /// <summary>
    /// Throws a native C++ exception: p0 is the exception object and p1 the throw information that
    /// describes its type; StdCall matches this export.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCR100.dll", EntryPoint = "_CxxThrowException", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    /// <summary>
    /// LockitAcquire and LockitRelease construct and destroy a std::_Lockit at the given address;
    /// p1 of LockitAcquire selects which runtime lock is taken, and each acquire must be matched by
    /// exactly one release on the same object.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCP100.dll", EntryPoint = "??1_Lockit@std@@QAE@XZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void LockitRelease(std._Lockit* p0);

    [System.Runtime.InteropServices.DllImport("MSVCP100.dll", EntryPoint = "??0_Lockit@std@@QAE@H@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std._Lockit* LockitAcquire(std._Lockit* p0, int p1);

    /// <summary>
    /// A third free binding, to MSVCR100 like FreeNarrowBuffer, so blocks passed here must come
    /// from that runtime's heap.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCR100.dll", EntryPoint = "free", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void NativeFreeCookie(void* p0);

    /// <summary>
    /// msvcrt memmove copies p2 bytes and allows the source and destination to overlap; it returns
    /// the destination pointer, which ByteBufferCopyRange and UninitCopyRelocatable build their
    /// results on.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("msvcrt.dll", EntryPoint = "memmove", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* memmove(void* p0, void* p1, uint p2);

    /// <summary>
    /// Copies one exception_ptr into another; ExceptionPtrAssign wraps it.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCP100.dll", EntryPoint = "?__ExceptionPtrCopy@@YAXPAXPBX@Z", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __ExceptionPtrCopy(void* p0, void* p1);

    /// <summary>
    /// Runs the std::exception destructor on the object at p0; the runtime_error, system_error and
    /// ios_base failure destroy helpers all reduce to this call.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCR100.dll", EntryPoint = "??1exception@std@@UAE@XZ", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ExceptionDestroy(std.exception* p0);

    /// <summary>
    /// Overload of ExceptionConstruct that builds the exception from a pointer to a narrow message
    /// pointer.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCR100.dll", EntryPoint = "??0exception@std@@QAE@ABQBD@Z", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.exception* ExceptionConstruct(std.exception* p0, sbyte** p1);

    /// <summary>
    /// winmm device query: p0 is the output device index, p1 receives the capability structure and
    /// p2 must be that structure's size in bytes; the result is an MMRESULT code, 0 on success.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("winmm.dll", EntryPoint = "waveOutGetDevCapsW", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint waveOutGetDevCapsW(uint p0, tagWAVEOUTCAPSW* p1, uint p2);

    /// <summary>
    /// Returns the number of waveform output devices; valid device indexes for waveOutGetDevCapsW
    /// run from 0 to this count minus 1.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("winmm.dll", EntryPoint = "waveOutGetNumDevs", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern uint waveOutGetNumDevs();

    /// <summary>
    /// No DllImport: MethodImplOptions.Unmanaged marks the body as native code inside this module,
    /// and PreserveSig keeps the signature exactly as declared.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* _getFiberPtrId();

    /// <summary>
    /// _amsg_exit from MSVCR100 reports a runtime error by its number and ends the process, so it
    /// does not return.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCR100.dll", EntryPoint = "_amsg_exit", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void _amsg_exit(int p0);

    /// <summary>
    /// Native body inside this module, like _getFiberPtrId; it sets up the security cookie that
    /// native stack checks compare against.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();

    /// <summary>
    /// kernel32 Sleep suspends the calling thread for p0 milliseconds.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "Sleep", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint p0);

    /// <summary>
    /// _cexit runs the C runtime's exit processing, such as registered atexit functions and stream
    /// flushing, without ending the process; ExitCallbackHandler calls it only when
    /// NativeStartedByDomain is set.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCR100.dll", EntryPoint = "_cexit", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();

    /// <summary>
    /// Filter used while frames unwind; it receives the EXCEPTION_POINTERS of the exception in
    /// flight and returns a filter result code.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCR100.dll", EntryPoint = "__FrameUnwindFilter", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    /// <summary>
    /// terminate from MSVCR100 ends the program through the C++ terminate handler and does not
    /// return.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCR100.dll", EntryPoint = "?terminate@@YAXXZ", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void terminate();

    /// <summary>
    /// Copies _Rhs into self through __ExceptionPtrCopy and returns self, so assignments can be
    /// chained.
    /// </summary>
    [SpecialName]
    internal static unsafe std._Exception_ptr* ExceptionPtrAssign(std._Exception_ptr* self, std._Exception_ptr* _Rhs)
    {
        __ExceptionPtrCopy(self, _Rhs);
        return self;
    }

    /// <summary>
    /// Placement form of new: the size argument is ignored and _Where comes back unchanged, so
    /// nothing is allocated and the caller keeps ownership of the storage.
    /// </summary>
    internal static unsafe void* @new(uint __unnamed000, void* _Where)
    {
        return _Where;
    }

    /// <summary>
    /// Placement partner of the two-argument new: it releases nothing. The construct helpers call
    /// it from their finally blocks when construction did not finish, so a failed construction
    /// leaves the storage with its owner.
    /// </summary>
    internal static unsafe void delete(void* ptr, void* place)
    {
    }

    /// <summary>
    /// _N counts 16-bit characters, so it is shifted left by one to get bytes: 5 characters move 10
    /// bytes. memmove lets the two ranges overlap.
    /// </summary>
    internal static unsafe char* wmemmove(char* _S1, char* _S2, uint _N)
    {
        return (char*)memmove(_S1, _S2, _N << 1);
    }

    /// <summary>
    /// Counts 16-bit units up to the first zero unit, which is not counted. For "AB" followed by a
    /// zero the cursor steps twice and ends 4 bytes past _First, and 4 &gt;&gt; 1 gives 2; an empty
    /// string skips the loop and yields 0.
    /// </summary>
    internal static unsafe uint WideStringLength(char* _First)
    {
        char* cursor = _First;
        if (*(short*)_First != 0)
        {
            do
            {
                cursor = (char*)((nint)cursor + 2);
            }
            while (*(short*)cursor != 0);
        }
        return (uint)(int)((nint)cursor - (nint)_First >> 1);
    }

    /// <summary>
    /// Same byte conversion as wmemmove: _Count characters become _Count * 2 bytes for memmove.
    /// </summary>
    internal static unsafe char* WideMemCopy(char* _First1, char* _First2, uint _Count)
    {
        return (char*)memmove(_First1, _First2, _Count << 1);
    }

    internal static unsafe void WideCharAssign(char* _Left, char* _Right)
    {
        *(ushort*)_Left = *(ushort*)_Right;
    }

    /// <summary>
    /// For narrow characters _Count is already a byte count, so it goes to memmove unchanged.
    /// </summary>
    internal static unsafe sbyte* NarrowMemCopy(sbyte* _First1, sbyte* _First2, uint _Count)
    {
        return (sbyte*)memmove(_First1, _First2, _Count);
    }

    internal static unsafe void NarrowCharAssign(sbyte* _Left, sbyte* _Right)
    {
        *_Left = *_Right;
    }

    internal static unsafe void IteratorBase0Release(std._Iterator_base0* self, void* place)
    {
    }

    /// <summary>
    /// Both words are zeroed first, so IteratorBase12Assign receives an unlinked iterator.
    /// </summary>
    [SpecialName]
    internal static unsafe std._Iterator_base12* IteratorBase12Copy(std._Iterator_base12* self, std._Iterator_base12* _Right)
    {
        *((int*)self) = 0;
        *((int*)self + 4 / 4) = 0;
        IteratorBase12Assign(self, _Right);
        return self;
    }

    internal static unsafe void IteratorBase12Destroy(std._Iterator_base12* self)
    {
    }

    internal static unsafe void NarrowCharDestroy(sbyte* self)
    {
    }

    /// <summary>
    /// Copies nothing from other; self is returned unchanged.
    /// </summary>
    [SpecialName]
    internal static unsafe std.bx* BxAssign(std.bx* self, std.bx* other)
    {
        return self;
    }

    /// <summary>
    /// Reduces to the std::exception destructor on the same address; SystemErrorDestroy and
    /// IosFailureDestroy below do the same.
    /// </summary>
    internal static unsafe void RuntimeErrorDestroy(std.runtime_error* self)
    {
        ExceptionDestroy((std.exception*)self);
    }

    /// <summary>
    /// A locale here is one word, its facet pointer. The new facet is add-ref'd before the old one
    /// is released, so assigning a locale to itself raises the count and lowers it again instead of
    /// dropping it to zero and releasing the facet before it is re-added.
    /// </summary>
    [SpecialName]
    internal static unsafe std.locale* LocaleAssign(std.locale* self, std.locale* _Right)
    {
        int facet = *(int*)_Right;
        LocaleFacetAddRef((std.locale.facet*)facet);
        LocaleFacetRelease((std.locale.facet*)*(int*)self);
        *(int*)self = facet;
        return self;
    }

    internal static unsafe void SystemErrorDestroy(std.system_error* self)
    {
        ExceptionDestroy((std.exception*)self);
    }

    internal static unsafe void IosFailureDestroy(std.ios_base.failure* self)
    {
        ExceptionDestroy((std.exception*)self);
    }

    /// <summary>
    /// Deleting-destructor pattern: the native destructor always runs, and bit 0 of flags decides
    /// whether the storage is also freed with msvcrt free. With flags 0 the object is destroyed in
    /// place; with flags 1 the returned pointer no longer refers to live memory and must not be
    /// used.
    /// </summary>
    internal static unsafe void* EventsDestroyAndFree(PlayerEvents* self, uint flags)
    {
        PlayerEventsDestruct(self);
        if ((flags & 1u) != 0u)
        {
            delete(self);
        }
        return self;
    }

    /// <summary>
    /// Same pattern for PCORE: PcoreDispose always runs, and bit 0 of flags adds a free of the
    /// block.
    /// </summary>
    internal static unsafe void* PcoreDestroyAndFree(PCORE* self, uint flags)
    {
        PcoreDispose(self);
        if ((flags & 1u) != 0u)
        {
            delete(self);
        }
        return self;
    }

    /// <summary>
    /// Offsets 0 to 15 form the inline area, so 15 narrow characters plus a terminating zero fit
    /// before a heap block is needed; capacity 15, size 0 and a zero first byte are therefore the
    /// empty inline state.
    /// </summary>
    [SpecialName]
    internal static unsafe NativeString* NativeStringInit(NativeString* self, NativeString* _Right)
    {
        *((int*)self + 20 / 4) = 15;
        *((int*)self + 16 / 4) = 0;
        *(sbyte*)self = 0;
        // The copy starts from an empty string in inline mode, so NativeStringAssignRange never sees
        // garbage size or capacity fields.
        NativeStringAssignRange(self, _Right, 0u, uint.MaxValue);
        return self;
    }

    /// <summary>
    /// Default construction: the same empty inline state with no copy. Whatever self held before is
    /// overwritten without being freed, so this is only for raw memory.
    /// </summary>
    internal static unsafe NativeString* NativeStringInit(NativeString* self)
    {
        *((int*)self + 20 / 4) = 15;
        *((int*)self + 16 / 4) = 0;
        *(sbyte*)self = 0;
        return self;
    }

    /// <summary>
    /// A capacity of 16 or more means offset 0 holds a heap pointer, which is freed; below that the
    /// text is inline and nothing is freed. Capacity 31 frees the block and capacity 15 does not;
    /// either way the string ends empty and inline, so a second call frees nothing.
    /// </summary>
    internal static unsafe void BzClear(NativeString* self)
    {
        if (16u <= (uint)*((int*)self + 20 / 4))
        {
            delete((void*)*(int*)self);
        }
        *((int*)self + 20 / 4) = 15;
        *((int*)self + 16 / 4) = 0;
        *(sbyte*)self = 0;
    }

    internal static unsafe uint BzSize(NativeString* self)
    {
        return (uint)*((int*)self + 16 / 4);
    }

    /// <summary>
    /// Wide version of the empty state: capacity 7 and a zero 16-bit first unit. The same 16 inline
    /// bytes hold 7 wide characters plus the zero, which is why the heap threshold for wide strings
    /// is 8 rather than 16.
    /// </summary>
    [SpecialName]
    internal static unsafe NativeString2* NativeString2Init(NativeString2* self, NativeString2* _Right)
    {
        *((int*)self + 20 / 4) = 7;
        *((int*)self + 16 / 4) = 0;
        *(short*)self = 0;
        NativeString2AssignRange(self, _Right, 0u, uint.MaxValue);
        return self;
    }

    /// <summary>
    /// Measures _Ptr the same way as WideStringLength, counting units before the first zero, then
    /// passes pointer and length on; _Ptr must be non-null and zero-terminated, since the scan
    /// reads it before any check.
    /// </summary>
    internal static unsafe NativeString2* NativeString2Init(NativeString2* self, char* _Ptr)
    {
        *((int*)self + 20 / 4) = 7;
        *((int*)self + 16 / 4) = 0;
        *(short*)self = 0;
        char* end = _Ptr;
        if (*(short*)_Ptr != 0)
        {
            do
            {
                end = (char*)((nint)end + 2);
            }
            while (*(short*)end != 0);
        }
        uint length = (uint)(int)((nint)end - (nint)_Ptr >> 1);
        NativeString2AssignRange(self, _Ptr, length);
        return self;
    }

    /// <summary>
    /// Wide counterpart of BzClear: a capacity of 8 or more means a heap block at offset 0 to free,
    /// and then the string returns to the empty inline state with capacity 7.
    /// </summary>
    internal static unsafe void CkClear(NativeString2* self)
    {
        if (8u <= (uint)*((int*)self + 20 / 4))
        {
            delete((void*)*(int*)self);
        }
        *((int*)self + 20 / 4) = 7;
        *((int*)self + 16 / 4) = 0;
        *(short*)self = 0;
    }

    internal static unsafe uint CkSize(NativeString2* self)
    {
        return (uint)*((int*)self + 16 / 4);
    }

    /// <summary>
    /// Destroys the string vector through VectorOfStringsTidy, which frees each element's heap text
    /// and then the vector's block.
    /// </summary>
    internal static unsafe void DgDestroy(NativeVectorOfStrings* self)
    {
        VectorOfStringsTidy(self);
    }

    /// <summary>
    /// Frees the block only when the first pointer is non-zero, after ContainerBaseDestroy has run
    /// on the container, and then zeroes first, last and end. A buffer that is already empty is
    /// just zeroed again, so a second call frees nothing.
    /// </summary>
    internal static unsafe void DhClear(NativeCharBuffer* self)
    {
        if (*(int*)self != 0)
        {
            ContainerBaseDestroy((std._Container_base0*)self);
            delete((void*)*(int*)self);
        }
        *(int*)self = 0;
        *((int*)self + 4 / 4) = 0;
        *((int*)self + 8 / 4) = 0;
    }

    /// <summary>
    /// Three zero words make an empty vector: no block, size 0 and capacity 0.
    /// </summary>
    internal static unsafe NativeByteBuffer* DjInit(NativeByteBuffer* self)
    {
        *(int*)self = 0;
        *((int*)self + 4 / 4) = 0;
        *((int*)self + 8 / 4) = 0;
        return self;
    }

    /// <summary>
    /// Same clearing as DhClear, for a byte buffer.
    /// </summary>
    internal static unsafe void DjClear(NativeByteBuffer* self)
    {
        if (*(int*)self != 0)
        {
            ContainerBaseDestroy((std._Container_base0*)self);
            delete((void*)*(int*)self);
        }
        *(int*)self = 0;
        *((int*)self + 4 / 4) = 0;
        *((int*)self + 8 / 4) = 0;
    }

    /// <summary>
    /// Returns first + _Pos with no range check, so the caller must keep _Pos below ByteBufferSize.
    /// </summary>
    internal static unsafe sbyte* DjDataAt(NativeByteBuffer* self, uint _Pos)
    {
        return (sbyte*)(*(int*)self + (int)_Pos);
    }

    /// <summary>
    /// Allocates a Normal GC handle with no target and stores its value in the slot's first word;
    /// GcHandleAssign later sets the target. PlayerEventsSetOpenFile expects a handle from this
    /// method at pointer offset 1 of PlayerEvents. Every Alloc/Free pair through EhAllocHandle
    /// follows this pattern for one slot type, and each Alloc needs exactly one matching Free.
    /// </summary>
    [DebuggerStepThrough, SecuritySafeCritical]
    internal static unsafe GcHandleRefNative* DlAllocHandle(GcHandleRefNative* self)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    /// <summary>
    /// Rebuilds the GCHandle from the stored word, frees it and zeroes the word. The word must hold
    /// a live handle from DlAllocHandle; zero or an already freed value names no live handle.
    /// </summary>
    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe void DlFreeHandle(GcHandleRefNative* self)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// Handle for the close-file slot; PlayerEventsSetCloseFile expects it at pointer offset 3 of
    /// PlayerEvents.
    /// </summary>
    [DebuggerStepThrough, SecuritySafeCritical]
    internal static unsafe GcHandleRefClose* DmAllocHandle(GcHandleRefClose* self)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe void DmFreeHandle(GcHandleRefClose* self)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// Handle for the monitoring slot; PlayerEventsSetMonitoring expects it at pointer offset 5.
    /// </summary>
    [DebuggerStepThrough, SecuritySafeCritical]
    internal static unsafe GcHandleRefMonitor* DnAllocHandle(GcHandleRefMonitor* self)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe void DnFreeHandle(GcHandleRefMonitor* self)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// Handle for the state slot; PlayerEventsSetState expects it at pointer offset 7.
    /// </summary>
    [DebuggerStepThrough, SecuritySafeCritical]
    internal static unsafe GcHandleRefState* DpAllocHandle(GcHandleRefState* self)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe void DpFreeHandle(GcHandleRefState* self)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// Handle for the file-size slot; PlayerEventsSetFileSize expects it at pointer offset 9.
    /// </summary>
    [DebuggerStepThrough, SecuritySafeCritical]
    internal static unsafe GcHandleRefFileSize* DqAllocHandle(GcHandleRefFileSize* self)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe void DqFreeHandle(GcHandleRefFileSize* self)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// Handle for the position slot; PlayerEventsSetPosition expects it at pointer offset 11.
    /// </summary>
    [DebuggerStepThrough, SecuritySafeCritical]
    internal static unsafe GcHandleRefPosition* DrAllocHandle(GcHandleRefPosition* self)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe void DrFreeHandle(GcHandleRefPosition* self)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// Handle for the volume slot; PlayerEventsSetVolume expects it at pointer offset 13.
    /// </summary>
    [DebuggerStepThrough, SecuritySafeCritical]
    internal static unsafe GcHandleRefVolume* DsAllocHandle(GcHandleRefVolume* self)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe void DsFreeHandle(GcHandleRefVolume* self)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// Handle for the ring slot; PlayerEventsSetRing expects it at pointer offset 15.
    /// </summary>
    [DebuggerStepThrough, SecuritySafeCritical]
    internal static unsafe GcHandleRefRing* DtAllocHandle(GcHandleRefRing* self)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe void DtFreeHandle(GcHandleRefRing* self)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// Handle for the begin-group slot; PlayerEventsSetBeginGroupConfig expects it at pointer
    /// offset 17.
    /// </summary>
    [DebuggerStepThrough, SecuritySafeCritical]
    internal static unsafe GcHandleRefBeginGroup* DuAllocHandle(GcHandleRefBeginGroup* self)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe void DuFreeHandle(GcHandleRefBeginGroup* self)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// Handle for the end-group slot; PlayerEventsSetEndGroupConfig expects it at pointer offset
    /// 19.
    /// </summary>
    [DebuggerStepThrough, SecuritySafeCritical]
    internal static unsafe GcHandleRefEndGroup* DvAllocHandle(GcHandleRefEndGroup* self)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe void DvFreeHandle(GcHandleRefEndGroup* self)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// Handle for the ring-size slot; PlayerEventsSetRingSize expects it at pointer offset 21.
    /// </summary>
    [DebuggerStepThrough, SecuritySafeCritical]
    internal static unsafe GcHandleRefRingSize* DwAllocHandle(GcHandleRefRingSize* self)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe void DwFreeHandle(GcHandleRefRingSize* self)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// Handle for the gain-balance slot; PlayerEventsSetGainBalance expects it at pointer offset
    /// 23.
    /// </summary>
    [DebuggerStepThrough, SecuritySafeCritical]
    internal static unsafe GcHandleRefGainBalance* DxAllocHandle(GcHandleRefGainBalance* self)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe void DxFreeHandle(GcHandleRefGainBalance* self)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// Handle for the object slot; PlayerEventsSetObject expects it at pointer offset 25.
    /// </summary>
    [DebuggerStepThrough, SecuritySafeCritical]
    internal static unsafe GcHandleRefObject* DyAllocHandle(GcHandleRefObject* self)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe void DyFreeHandle(GcHandleRefObject* self)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// Handle for the channels slot; PlayerEventsSetChannelsCount expects it at pointer offset 27.
    /// </summary>
    [DebuggerStepThrough, SecuritySafeCritical]
    internal static unsafe GcHandleRefChannels* DzAllocHandle(GcHandleRefChannels* self)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe void DzFreeHandle(GcHandleRefChannels* self)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// Handle for the channel-state slot; PlayerEventsSetChannelState expects it at pointer offset
    /// 29.
    /// </summary>
    [DebuggerStepThrough, SecuritySafeCritical]
    internal static unsafe GcHandleRefChannelState* EaAllocHandle(GcHandleRefChannelState* self)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe void EaFreeHandle(GcHandleRefChannelState* self)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// Handle for the level slot; PlayerEventsSetLevelIndicator expects it at pointer offset 31.
    /// </summary>
    [SecuritySafeCritical, DebuggerStepThrough]
    internal static unsafe GcHandleRefLevel* EbAllocHandle(GcHandleRefLevel* self)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe void EbFreeHandle(GcHandleRefLevel* self)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// Handle for the Agc slot; PlayerEventsSetAgc expects it at pointer offset 33.
    /// </summary>
    [SecuritySafeCritical, DebuggerStepThrough]
    internal static unsafe GcHandleRefAgc* EcAllocHandle(GcHandleRefAgc* self)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe void EcFreeHandle(GcHandleRefAgc* self)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// Handle for the speech-search slot; PlayerEventsSetSpeechSearch expects it at pointer offset
    /// 35.
    /// </summary>
    [DebuggerStepThrough, SecuritySafeCritical]
    internal static unsafe GcHandleRefSpeechSearch* EdAllocHandle(GcHandleRefSpeechSearch* self)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe void EdFreeHandle(GcHandleRefSpeechSearch* self)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// Handle for the stretcher slot; PlayerEventsSetStretcher expects it at pointer offset 37.
    /// </summary>
    [DebuggerStepThrough, SecuritySafeCritical]
    internal static unsafe GcHandleRefStretcher* EeAllocHandle(GcHandleRefStretcher* self)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe void EeFreeHandle(GcHandleRefStretcher* self)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// Handle for the denoiser slot; PlayerEventsSetDenoiser expects it at pointer offset 39.
    /// </summary>
    [SecuritySafeCritical, DebuggerStepThrough]
    internal static unsafe GcHandleRefDenoiser* EfAllocHandle(GcHandleRefDenoiser* self)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe void EfFreeHandle(GcHandleRefDenoiser* self)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// Handle for the HLFilter slot; PlayerEventsSetHLFilter expects it at pointer offset 41.
    /// </summary>
    [SecuritySafeCritical, DebuggerStepThrough]
    internal static unsafe GcHandleRefHLFilter* EgAllocHandle(GcHandleRefHLFilter* self)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe void EgFreeHandle(GcHandleRefHLFilter* self)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// Handle for the end-of-file slot, the last pair; PlayerEventsSetEndOfFile expects it at
    /// pointer offset 43.
    /// </summary>
    [DebuggerStepThrough, SecuritySafeCritical]
    internal static unsafe GcHandleRefEndOfFile* EhAllocHandle(GcHandleRefEndOfFile* self)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe void EhFreeHandle(GcHandleRefEndOfFile* self)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// An empty file list: first, last and end are all zero.
    /// </summary>
    internal static unsafe NativeFileList* FileListInit(NativeFileList* self)
    {
        *(int*)self = 0;
        *((int*)self + 4 / 4) = 0;
        *((int*)self + 8 / 4) = 0;
        return self;
    }

    /// <summary>
    /// Releases each wide string's heap text and then the list block through FileListTidy.
    /// </summary>
    internal static unsafe void FileListDestroy(NativeFileList* self)
    {
        FileListTidy(self);
    }

    /// <summary>
    /// The begin iterator is the first pointer and FileListEnd below gives the last pointer, so an
    /// empty list yields two equal iterators.
    /// </summary>
    internal static unsafe NativeIterator* FileListBegin(NativeFileList* self, NativeIterator* result)
    {
        *(int*)result = *(int*)self;
        return result;
    }

    internal static unsafe NativeIterator* FileListEnd(NativeFileList* self, NativeIterator* result)
    {
        *(int*)result = *((int*)self + 4 / 4);
        return result;
    }

    /// <summary>
    /// Bytes between first and last divided by the 28-byte element size: 84 bytes give 3 strings.
    /// </summary>
    internal static unsafe uint FileListSize(NativeFileList* self)
    {
        return (uint)((*((int*)self + 4 / 4) - *(int*)self) / 28);
    }

    /// <summary>
    /// Appends a copy of _Val. If _Val lies inside this list, its index is saved before growth,
    /// because FileListReserve may reallocate the storage and move the element.
    /// </summary>
    internal static unsafe void FileListPushBack(NativeFileList* self, NativeString2* _Val)
    {
        // The last pointer is read before any growth; it is used only to test whether the list is
        // full, and the write position is read again after FileListReserve.
        uint end = (uint)*((int*)self + 4 / 4);
        int inside;
        // _Val counts as inside when first <= _Val < last, with the addresses compared as unsigned
        // values.
        if (!((nuint)(nint)_Val >= end) && !((uint)*(int*)self > (nuint)(nint)_Val))
        {
            inside = 1;
        }
        else
        {
            inside = 0;
        }
        if (inside != 0)
        {
            // An index survives reallocation where an address does not: an element 56 bytes past
            // first has index 2, which locates it again in the new block.
            nint index = ((nint)_Val - *(int*)self) / 28;
            // The list is full when last equals end, so one more slot is reserved before anything
            // is written.
            if ((int)end == *((int*)self + 8 / 4))
            {
                FileListReserve(self, 1u);
            }
            // The source address is rebuilt from the saved index against the first pointer, which
            // FileListReserve may have changed.
            NativeString2* source = (NativeString2*)(index * 28 + *(int*)self);
            // The new element goes at the current last pointer, read after any reallocation.
            NativeString2* slot = (NativeString2*)*((int*)self + 4 / 4);
            NativeString2* place = slot;
            bool constructed = false;
            try
            {
                if (slot == null)
                {
                    constructed = true;
                }
                else
                {
                    *((int*)slot + 20 / 4) = 7;
                    *((int*)slot + 16 / 4) = 0;
                    *(short*)slot = 0;
                    NativeString2AssignRange(slot, source, 0u, uint.MaxValue);
                    constructed = true;
                }
            }
            finally
            {
                if (!constructed)
                {
                    delete(place, slot);
                }
            }
            *((int*)self + 4 / 4) = *((int*)self + 4 / 4) + 28;
        }
        else
        {
            // _Val is outside the list, so growth cannot move it and it is copied from directly.
            if ((int)end == *((int*)self + 8 / 4))
            {
                FileListReserve(self, 1u);
            }
            void* slot = (void*)*((int*)self + 4 / 4);
            NativeString2* place = (NativeString2*)slot;
            bool constructed = false;
            try
            {
                if (slot == null)
                {
                    constructed = true;
                }
                else
                {
                    *((int*)slot + 20 / 4) = 7;
                    *((int*)slot + 16 / 4) = 0;
                    *(short*)slot = 0;
                    NativeString2AssignRange((NativeString2*)slot, _Val, 0u, uint.MaxValue);
                    constructed = true;
                }
            }
            finally
            {
                if (!constructed)
                {
                    delete(place, slot);
                }
            }
            *((int*)self + 4 / 4) = *((int*)self + 4 / 4) + 28;
        }
    }

    internal static unsafe NativeString2* IteratorDeref(NativeIterator* self)
    {
        return (NativeString2*)*(int*)self;
    }

    /// <summary>
    /// Steps by the 28-byte element size.
    /// </summary>
    internal static unsafe NativeIterator* IteratorIncrement(NativeIterator* self)
    {
        *(int*)self = *(int*)self + 28;
        return self;
    }

    /// <summary>
    /// Returns true when the two iterators hold different addresses, so it tests inequality.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool DenseSameDataKey(NativeIterator* self, NativeIterator* _Right)
    {
        return (*(int*)self != *(int*)_Right ? 1 : 0) != 0;
    }

    /// <summary>
    /// Integer range: elements are 4 bytes, so begin, end and size below work in 4-byte steps.
    /// </summary>
    internal static unsafe NativePtrIterator* IntRangeBegin(NativeIntRange* self, NativePtrIterator* result)
    {
        *(int*)result = *(int*)self;
        return result;
    }

    internal static unsafe NativePtrIterator* IntRangeEnd(NativeIntRange* self, NativePtrIterator* result)
    {
        *(int*)result = *((int*)self + 4 / 4);
        return result;
    }

    /// <summary>
    /// The byte distance is shifted right by two: 12 bytes give 3 ints.
    /// </summary>
    internal static unsafe uint IntRangeSize(NativeIntRange* self)
    {
        return (uint)(*((int*)self + 4 / 4) - *(int*)self >> 2);
    }

    internal static unsafe int* PtrIteratorDeref(NativePtrIterator* self)
    {
        return (int*)*(int*)self;
    }

    internal static unsafe NativePtrIterator* PtrIteratorIncrement(NativePtrIterator* self)
    {
        *(int*)self = *(int*)self + 4;
        return self;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool PtrIteratorNotEqual(NativePtrIterator* self, NativePtrIterator* _Right)
    {
        return (*(int*)self != *(int*)_Right ? 1 : 0) != 0;
    }

    /// <summary>
    /// EyInit, EyDestroy and both MarkerInit overloads hold no state: they return self or do
    /// nothing, and _Al is not read.
    /// </summary>
    internal static unsafe std.ey* EyInit(std.ey* self, NativeMarker* _Al)
    {
        return self;
    }

    internal static unsafe void EyDestroy(std.ey* self)
    {
    }

    internal static unsafe NativeMarker* MarkerInit(NativeMarker* self)
    {
        return self;
    }

    [SpecialName]
    internal static unsafe NativeMarker* MarkerInit(NativeMarker* self, NativeMarker* other)
    {
        return self;
    }

    /// <summary>
    /// Frees _Ptr with msvcrt free; the element count is not needed.
    /// </summary>
    internal static unsafe void MarkerDeallocate(NativeMarker* self, sbyte* _Ptr, uint __unnamed001)
    {
        delete(_Ptr);
    }

    /// <summary>
    /// Moves _Right into self and skips self-assignment. Self first frees any heap block and
    /// becomes empty. An inline source (capacity below 8) is copied with memmove, size * 2 + 2
    /// bytes so the zero terminator comes along, size 3 moving 8 bytes; a heap source hands over
    /// its pointer and its own word is zeroed. Size and capacity are then copied, and _Right is
    /// reset to the empty inline state, so it stays usable and owns nothing.
    /// </summary>
    internal static unsafe NativeString2* NativeString2MoveAssign(NativeString2* self, NativeString2* _Right)
    {
        if ((nint)self != (nint)_Right)
        {
            if (8u <= (uint)*((int*)self + 20 / 4))
            {
                delete((void*)*(int*)self);
            }
            *((int*)self + 20 / 4) = 7;
            *((int*)self + 16 / 4) = 0;
            *(short*)self = 0;
            if ((uint)*((int*)_Right + 20 / 4) < 8u)
            {
                memmove(self, _Right, (uint)(*((int*)_Right + 16 / 4) * 2 + 2));
            }
            else
            {
                *(int*)self = *(int*)_Right;
                *(int*)_Right = 0;
            }
            *((int*)self + 16 / 4) = *((int*)_Right + 16 / 4);
            *((int*)self + 20 / 4) = *((int*)_Right + 20 / 4);
            *((int*)_Right + 20 / 4) = 7;
            *((int*)_Right + 16 / 4) = 0;
            *(short*)_Right = 0;
        }
        return self;
    }

    /// <summary>
    /// Same measuring as NativeString2Init from a pointer; _Ptr must be non-null and
    /// zero-terminated.
    /// </summary>
    internal static unsafe NativeString2* NativeString2AssignWide(NativeString2* self, char* _Ptr)
    {
        char* end = _Ptr;
        if (*(short*)_Ptr != 0)
        {
            do
            {
                end = (char*)((nint)end + 2);
            }
            while (*(short*)end != 0);
        }
        uint length = (uint)(int)((nint)end - (nint)_Ptr >> 1);
        return NativeString2AssignRange(self, _Ptr, length);
    }

    /// <summary>
    /// EzInit, EzDestroy and both CopyOnlyInit overloads hold no state, like the marker helpers
    /// above.
    /// </summary>
    internal static unsafe std.ez* EzInit(std.ez* self, NativeCopyOnly* _Al)
    {
        return self;
    }

    internal static unsafe void EzDestroy(std.ez* self)
    {
    }

    internal static unsafe NativeCopyOnly* CopyOnlyInit(NativeCopyOnly* self)
    {
        return self;
    }

    [SpecialName]
    internal static unsafe NativeCopyOnly* CopyOnlyInit(NativeCopyOnly* self, NativeCopyOnly* other)
    {
        return self;
    }

    /// <summary>
    /// Begin, end and size for the string vector use the 28-byte NativeString stride.
    /// </summary>
    internal static unsafe NativeStringIterator* VectorOfStringsBegin(NativeVectorOfStrings* self, NativeStringIterator* result)
    {
        *(int*)result = *(int*)self;
        return result;
    }

    internal static unsafe NativeStringIterator* VectorOfStringsEnd(NativeVectorOfStrings* self, NativeStringIterator* result)
    {
        *(int*)result = *((int*)self + 4 / 4);
        return result;
    }

    internal static unsafe uint VectorOfStringsSize(NativeVectorOfStrings* self)
    {
        return (uint)((*((int*)self + 4 / 4) - *(int*)self) / 28);
    }

    /// <summary>
    /// Resets each 28-byte string in [_First, _Last) to empty inline, freeing heap text at capacity
    /// 16 or more; the vector block and its last pointer are left alone, and an empty range does
    /// nothing.
    /// </summary>
    internal static unsafe void VectorOfStringsDestroyRange(NativeVectorOfStrings* self, NativeString* _First, NativeString* _Last)
    {
        NativeString* cursor = _First;
        if ((nint)_First != (nint)_Last)
        {
            do
            {
                if (16u <= (uint)*((int*)cursor + 20 / 4))
                {
                    delete((void*)*(int*)cursor);
                }
                *((int*)cursor + 20 / 4) = 15;
                *((int*)cursor + 16 / 4) = 0;
                *(sbyte*)cursor = 0;
                cursor = (NativeString*)((nint)cursor + 28);
            }
            while ((nint)cursor != (nint)_Last);
        }
    }

    /// <summary>
    /// Order matters: element heap blocks are freed while the vector block that holds the elements
    /// is still allocated, and only then is that block freed. Afterwards first, last and end are
    /// zero, so a second call does nothing.
    /// </summary>
    internal static unsafe void VectorOfStringsTidy(NativeVectorOfStrings* self)
    {
        if (*(int*)self != 0)
        {
            ContainerBaseDestroy((std._Container_base0*)self);
            NativeString* cursor;
            NativeString* end = (NativeString*)*((int*)self + 4 / 4);
            cursor = (NativeString*)*(int*)self;
            if ((nint)cursor != (nint)end)
            {
                do
                {
                    if (16u <= (uint)*((int*)cursor + 20 / 4))
                    {
                        delete((void*)*(int*)cursor);
                    }
                    *((int*)cursor + 20 / 4) = 15;
                    *((int*)cursor + 16 / 4) = 0;
                    *(sbyte*)cursor = 0;
                    cursor = (NativeString*)((nint)cursor + 28);
                }
                while ((nint)cursor != (nint)end);
            }
            delete((void*)*(int*)self);
        }
        *(int*)self = 0;
        *((int*)self + 4 / 4) = 0;
        *((int*)self + 8 / 4) = 0;
    }

    /// <summary>
    /// Zeroes three words of the std.fc object; the _Al argument is not read.
    /// </summary>
    internal static unsafe std.fc* FcInit(std.fc* self, NativeAssignable* _Al)
    {
        *(int*)self = 0;
        *((int*)self + 4 / 4) = 0;
        *((int*)self + 8 / 4) = 0;
        return self;
    }

    internal static unsafe void FcDestroy(std.fc* self)
    {
    }

    [SpecialName]
    internal static unsafe NativeAssignable* AssignableCopy(NativeAssignable* self, NativeAssignable* other)
    {
        return self;
    }

    internal static unsafe void AssignableDeallocate(NativeAssignable* self, NativeString* _Ptr, uint __unnamed001)
    {
        delete(_Ptr);
    }

    internal static unsafe NativeSByteIterator* CharBufferBegin(NativeCharBuffer* self, NativeSByteIterator* result)
    {
        *(int*)result = *(int*)self;
        return result;
    }

    internal static unsafe NativeSByteIterator* CharBufferEnd(NativeCharBuffer* self, NativeSByteIterator* result)
    {
        *(int*)result = *((int*)self + 4 / 4);
        return result;
    }

    /// <summary>
    /// Byte distance between first and last, since each element is a single byte.
    /// </summary>
    internal static unsafe uint CharBufferSize(NativeCharBuffer* self)
    {
        return (uint)(*((int*)self + 4 / 4) - *(int*)self);
    }

    internal static unsafe void CharBufferOrphanRange(NativeCharBuffer* self, sbyte* _First, sbyte* _Last)
    {
    }

    /// <summary>
    /// Same freeing and zeroing as DhClear.
    /// </summary>
    internal static unsafe void CharBufferTidy(NativeCharBuffer* self)
    {
        if (*(int*)self != 0)
        {
            ContainerBaseDestroy((std._Container_base0*)self);
            delete((void*)*(int*)self);
        }
        *(int*)self = 0;
        *((int*)self + 4 / 4) = 0;
        *((int*)self + 8 / 4) = 0;
    }

    /// <summary>
    /// Zeroes three words of the std.fd object; _Al is not read.
    /// </summary>
    internal static unsafe std.fd* FdInit(std.fd* self, NativeMarker* _Al)
    {
        *(int*)self = 0;
        *((int*)self + 4 / 4) = 0;
        *((int*)self + 8 / 4) = 0;
        return self;
    }

    internal static unsafe void FdDestroy(std.fd* self)
    {
    }

    /// <summary>
    /// Each end of the byte buffer has two overloads that return the same first or last pointer
    /// wrapped in different iterator types.
    /// </summary>
    internal static unsafe std.fe* ByteBufferBegin(NativeByteBuffer* self, std.fe* result)
    {
        *(int*)result = *(int*)self;
        return result;
    }

    internal static unsafe NativeSByteIterator2* ByteBufferBegin(NativeByteBuffer* self, NativeSByteIterator2* result)
    {
        *(int*)result = *(int*)self;
        return result;
    }

    internal static unsafe std.fe* ByteBufferEnd(NativeByteBuffer* self, std.fe* result)
    {
        *(int*)result = *((int*)self + 4 / 4);
        return result;
    }

    internal static unsafe NativeSByteIterator2* ByteBufferEnd(NativeByteBuffer* self, NativeSByteIterator2* result)
    {
        *(int*)result = *((int*)self + 4 / 4);
        return result;
    }

    internal static unsafe uint ByteBufferSize(NativeByteBuffer* self)
    {
        return (uint)(*((int*)self + 4 / 4) - *(int*)self);
    }

    internal static unsafe void ByteBufferTidy(NativeByteBuffer* self)
    {
        if (*(int*)self != 0)
        {
            ContainerBaseDestroy((std._Container_base0*)self);
            delete((void*)*(int*)self);
        }
        *(int*)self = 0;
        *((int*)self + 4 / 4) = 0;
        *((int*)self + 8 / 4) = 0;
    }

    /// <summary>
    /// Zeroes three words of the std.ff object; _Al is not read.
    /// </summary>
    internal static unsafe std.ff* FfInit(std.ff* self, NativeRelocatable* _Al)
    {
        *(int*)self = 0;
        *((int*)self + 4 / 4) = 0;
        *((int*)self + 8 / 4) = 0;
        return self;
    }

    internal static unsafe void FfDestroy(std.ff* self)
    {
    }

    internal static unsafe NativeRelocatable* RelocatableInit(NativeRelocatable* self)
    {
        return self;
    }

    [SpecialName]
    internal static unsafe NativeRelocatable* RelocatableInit(NativeRelocatable* self, NativeRelocatable* other)
    {
        return self;
    }

    [SpecialName]
    internal static unsafe NativeTrivialCopy* TrivialCopyAssign(NativeTrivialCopy* self, NativeTrivialCopy* other)
    {
        return self;
    }

    /// <summary>
    /// Half-open test, first &lt;= _Ptr &lt; last, with unsigned comparisons. A pointer equal to
    /// last is outside, and an empty list, where first equals last, contains nothing.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FileListInside(NativeFileList* self, NativeString2* _Ptr)
    {
        int inside;
        if (!((nuint)(nint)_Ptr >= (uint)*((int*)self + 4 / 4)) && !((uint)*(int*)self > (nuint)(nint)_Ptr))
        {
            inside = 1;
        }
        else
        {
            inside = 0;
        }
        return inside != 0;
    }

    /// <summary>
    /// Wide-string version of VectorOfStringsTidy: heap text is freed at capacity 8 or more, then
    /// the block is freed, then all three words are zeroed.
    /// </summary>
    internal static unsafe void FileListTidy(NativeFileList* self)
    {
        if (*(int*)self != 0)
        {
            ContainerBaseDestroy((std._Container_base0*)self);
            NativeString2* cursor;
            NativeString2* end = (NativeString2*)*((int*)self + 4 / 4);
            cursor = (NativeString2*)*(int*)self;
            if ((nint)cursor != (nint)end)
            {
                do
                {
                    if (8u <= (uint)*((int*)cursor + 20 / 4))
                    {
                        delete((void*)*(int*)cursor);
                    }
                    *((int*)cursor + 20 / 4) = 7;
                    *((int*)cursor + 16 / 4) = 0;
                    *(short*)cursor = 0;
                    cursor = (NativeString2*)((nint)cursor + 28);
                }
                while ((nint)cursor != (nint)end);
            }
            delete((void*)*(int*)self);
        }
        *(int*)self = 0;
        *((int*)self + 4 / 4) = 0;
        *((int*)self + 8 / 4) = 0;
    }

    internal static unsafe void FileListOrphanRange(NativeFileList* self, NativeString2* first, NativeString2* last)
    {
    }

    /// <summary>
    /// Zeroes three words of the std.fj object; _Al is not read.
    /// </summary>
    internal static unsafe std.fj* FjInit(std.fj* self, NativeBitwiseCopy* _Al)
    {
        *(int*)self = 0;
        *((int*)self + 4 / 4) = 0;
        *((int*)self + 8 / 4) = 0;
        return self;
    }

    internal static unsafe void FjDestroy(std.fj* self)
    {
    }

    internal static unsafe NativeBitwiseCopy* BitwiseCopyInit(NativeBitwiseCopy* self)
    {
        return self;
    }

    [SpecialName]
    internal static unsafe NativeBitwiseCopy* BitwiseCopyInit(NativeBitwiseCopy* self, NativeBitwiseCopy* other)
    {
        return self;
    }

    /// <summary>
    /// Stores only the element pointer; _Pvector is not read.
    /// </summary>
    internal static unsafe NativeIterator* IteratorInit(NativeIterator* self, NativeString2* _Parg, std._Container_base0* _Pvector)
    {
        *(int*)self = (int)_Parg;
        return self;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IteratorEqual(NativeIterator* self, NativeIterator* _Right)
    {
        return (*(int*)self == *(int*)_Right ? 1 : 0) != 0;
    }

    internal static unsafe NativePtrIterator* PtrIteratorInit(NativePtrIterator* self, int* _Parg, std._Container_base0* _Pvector)
    {
        *(int*)self = (int)_Parg;
        return self;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool PtrIteratorEqual(NativePtrIterator* self, NativePtrIterator* _Right)
    {
        return (*(int*)self == *(int*)_Right ? 1 : 0) != 0;
    }

    /// <summary>
    /// Self is made empty first, so NativeString2MoveAssign sees capacity 7 and does not try to
    /// free whatever bytes self held before.
    /// </summary>
    internal static unsafe NativeString2* NativeString2MoveConstruct(NativeString2* self, NativeString2* _Right)
    {
        *((int*)self + 20 / 4) = 7;
        *((int*)self + 16 / 4) = 0;
        *(short*)self = 0;
        NativeString2MoveAssign(self, _Right);
        return self;
    }

    /// <summary>
    /// Copies through NativeString2AssignRange with offset 0 and count uint.MaxValue, the same call
    /// the copy constructors use.
    /// </summary>
    internal static unsafe NativeString2* NativeString2Assign(NativeString2* self, NativeString2* _Right)
    {
        return NativeString2AssignRange(self, _Right, 0u, uint.MaxValue);
    }

    /// <summary>
    /// Returns result without writing to it.
    /// </summary>
    internal static unsafe NativeCopyOnly* NativeString2GetAllocator(NativeString2* self, NativeCopyOnly* result)
    {
        return result;
    }

    /// <summary>
    /// Sets the size and writes the zero terminator after the last character, in the heap block
    /// when capacity is 8 or more and inline otherwise; newsize 3 on an inline string zeroes bytes
    /// 6 and 7 of self. _Newsize must not exceed the capacity, since nothing checks it.
    /// </summary>
    internal static unsafe void NativeString2Eos(NativeString2* self, uint _Newsize)
    {
        *((int*)self + 16 / 4) = (int)_Newsize;
        char* data;
        if (8u <= (uint)*((int*)self + 20 / 4))
        {
            data = (char*)*(int*)self;
        }
        else
        {
            data = (char*)self;
        }
        *(short*)((int)(_Newsize * 2u) + (nint)data) = 0;
    }

    internal static unsafe void CopyOnlyDeallocate(NativeCopyOnly* self, char* _Ptr, uint __unnamed001)
    {
        delete(_Ptr);
    }

    /// <summary>
    /// 153391689 is uint.MaxValue divided by 28, rounded down, so any count up to this limit times
    /// the 28-byte element size stays within 32 bits; MaxCollectionSize, AssignableMaxSize and
    /// BitwiseCopyMaxSize return the same value.
    /// </summary>
    internal static unsafe uint MaxStringSize(NativeVectorOfStrings* self)
    {
        return 153391689u;
    }

    /// <summary>
    /// Allocation is handed to AllocateStrings with a second argument of 0.
    /// </summary>
    internal static unsafe NativeString* AssignableAllocate(NativeAssignable* self, uint _Count)
    {
        return AllocateStrings(_Count, 0);
    }

    internal static unsafe uint CharBufferMaxSize(NativeCharBuffer* self)
    {
        return uint.MaxValue;
    }

    /// <summary>
    /// Capacity in bytes: end minus first.
    /// </summary>
    internal static unsafe uint ByteBufferCapacity(NativeByteBuffer* self)
    {
        return (uint)(*((int*)self + 8 / 4) - *(int*)self);
    }

    internal static unsafe uint ByteBufferMaxSize(NativeByteBuffer* self)
    {
        return uint.MaxValue;
    }

    internal static unsafe void ByteBufferOrphanRange(NativeByteBuffer* self, sbyte* _First, sbyte* _Last)
    {
    }

    /// <summary>
    /// Grows by half: capacity 10 becomes 15. A larger request wins, so _Count 20 gives 20 while
    /// _Count 12 gives 15. If capacity plus half would pass uint.MaxValue, the grown value is 0 and
    /// _Count is returned.
    /// </summary>
    internal static unsafe uint ByteBufferGrowTo(NativeByteBuffer* self, uint _Count)
    {
        uint capacity = (uint)(*((int*)self + 8 / 4) - *(int*)self);
        uint half = capacity >> 1;
        uint grown;
        if (uint.MaxValue - half < capacity)
        {
            grown = 0u;
        }
        else
        {
            grown = half + capacity;
        }
        uint result = grown;
        if (grown < _Count)
        {
            result = _Count;
        }
        return result;
    }

    internal static unsafe void RelocatableDeallocate(NativeRelocatable* self, sbyte* _Ptr, uint __unnamed001)
    {
        delete(_Ptr);
    }

    /// <summary>
    /// Capacity in elements: bytes between first and end divided by 28.
    /// </summary>
    internal static unsafe uint FileListCapacity(NativeFileList* self)
    {
        return (uint)((*((int*)self + 8 / 4) - *(int*)self) / 28);
    }

    internal static unsafe uint MaxCollectionSize(NativeFileList* self)
    {
        return 153391689u;
    }

    /// <summary>
    /// Wide version of VectorOfStringsDestroyRange: heap text freed at capacity 8 or more, each
    /// string reset to capacity 7.
    /// </summary>
    internal static unsafe void FileListDestroyRange(NativeFileList* self, NativeString2* _First, NativeString2* _Last)
    {
        NativeString2* cursor = _First;
        if ((nint)_First != (nint)_Last)
        {
            do
            {
                if (8u <= (uint)*((int*)cursor + 20 / 4))
                {
                    delete((void*)*(int*)cursor);
                }
                *((int*)cursor + 20 / 4) = 7;
                *((int*)cursor + 16 / 4) = 0;
                *(short*)cursor = 0;
                cursor = (NativeString2*)((nint)cursor + 28);
            }
            while ((nint)cursor != (nint)_Last);
        }
    }

    /// <summary>
    /// Same half-step growth counted in elements and capped at 153391689: capacity 4 grows to 6, so
    /// _Count 5 gives 6 and _Count 9 gives 9. When capacity plus capacity / 2 would pass the cap,
    /// the grown value is 0 and _Count alone decides.
    /// </summary>
    internal static unsafe uint FileListGrowTo(NativeFileList* self, uint _Count)
    {
        uint capacity = (uint)((*((int*)self + 8 / 4) - *(int*)self) / 28);
        uint half = capacity >> 1;
        uint grown;
        if (153391689u - half < capacity)
        {
            grown = 0u;
        }
        else
        {
            grown = half + capacity;
        }
        uint result = grown;
        if (grown < _Count)
        {
            result = _Count;
        }
        return result;
    }

    internal static unsafe void BitwiseCopyDeallocate(NativeBitwiseCopy* self, NativeString2* _Ptr, uint __unnamed001)
    {
        delete(_Ptr);
    }

    internal static unsafe void IteratorCompat(NativeIterator* self, NativeIterator* other)
    {
    }

    internal static unsafe void PtrIteratorCompat(NativePtrIterator* self, NativePtrIterator* other)
    {
    }

    internal static unsafe NativeStringIterator* StringIteratorInit(NativeStringIterator* self, NativeString* _Parg, std._Container_base0* _Pvector)
    {
        *(int*)self = (int)_Parg;
        return self;
    }

    internal static unsafe NativeSByteIterator* SByteIteratorInit(NativeSByteIterator* self, sbyte* _Parg, std._Container_base0* _Pvector)
    {
        *(int*)self = (int)_Parg;
        return self;
    }

    internal static unsafe NativeSByteIterator2* SByteIterator2Init(NativeSByteIterator2* self, sbyte* _Parg, std._Container_base0* _Pvector)
    {
        *(int*)self = (int)_Parg;
        return self;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SByteIterator2NotEqual(NativeSByteIterator2* self, NativeSByteIterator2* _Right)
    {
        return (*(int*)self != *(int*)_Right ? 1 : 0) != 0;
    }

    internal static unsafe std.fe* FeInit(std.fe* self, sbyte* _Parg, std._Container_base0* _Pvector)
    {
        *(int*)self = (int)_Parg;
        return self;
    }

    /// <summary>
    /// Moves the iterator by _Off bytes; a negative _Off moves it back.
    /// </summary>
    internal static unsafe std.fe* FeAdvance(std.fe* self, int _Off)
    {
        *(int*)self = *(int*)self + _Off;
        return self;
    }

    /// <summary>
    /// 4294967294 is uint.MaxValue - 1.
    /// </summary>
    internal static unsafe uint CxxGetInfinityLimit(NativeString* self)
    {
        return 4294967294u;
    }

    internal static unsafe uint MaxSizeValue(NativeMarker* self)
    {
        return uint.MaxValue;
    }

    internal static unsafe NativeString2* NativeString2CopyAssign(NativeString2* self, NativeString2* _Right)
    {
        return NativeString2AssignRange(self, _Right, 0u, uint.MaxValue);
    }

    /// <summary>
    /// 2147483646 is int.MaxValue - 1.
    /// </summary>
    internal static unsafe uint MaxStringLength(NativeString2* self)
    {
        return 2147483646u;
    }

    /// <summary>
    /// True only for a non-null _Ptr with data &lt;= _Ptr &lt; data + size * 2, where data is the
    /// heap block at capacity 8 or more and the inline area otherwise. For size 3, text bytes 0 to
    /// 5 are inside and the terminator at 6 is not.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NativeString2Inside(NativeString2* self, char* _Ptr)
    {
        if (_Ptr != null)
        {
            uint capacity = (uint)*((int*)self + 20 / 4);
            char* first;
            if (8u <= capacity)
            {
                first = (char*)*(int*)self;
            }
            else
            {
                first = (char*)self;
            }
            if ((nuint)(nint)_Ptr >= (nuint)(nint)first)
            {
                char* data;
                if (8u <= capacity)
                {
                    data = (char*)*(int*)self;
                }
                else
                {
                    data = (char*)self;
                }
                if ((nuint)(*((int*)self + 16 / 4) * 2 + (nint)data) > (nuint)(nint)_Ptr)
                {
                    return true;
                }
            }
        }
        return false;
    }

    internal static unsafe uint AssignableMaxSize(NativeAssignable* self)
    {
        return 153391689u;
    }

    internal static unsafe uint RelocatableMaxSize(NativeRelocatable* self)
    {
        return uint.MaxValue;
    }

    /// <summary>
    /// Allocation is handed to AllocateStrings2 with a second argument of 0.
    /// </summary>
    internal static unsafe NativeString2* BitwiseCopyAllocate(NativeBitwiseCopy* self, uint _Count)
    {
        return AllocateStrings2(_Count, 0);
    }

    internal static unsafe uint BitwiseCopyMaxSize(NativeBitwiseCopy* self)
    {
        return 153391689u;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StringIteratorNotEqual(NativeStringIterator* self, NativeStringIterator* _Right)
    {
        return (*(int*)self != *(int*)_Right ? 1 : 0) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SByteIteratorNotEqual(NativeSByteIterator* self, NativeSByteIterator* _Right)
    {
        return (*(int*)self != *(int*)_Right ? 1 : 0) != 0;
    }

    internal static unsafe NativeSByteIterator2* SByteIterator2Advance(NativeSByteIterator2* self, int _Off)
    {
        *(int*)self = *(int*)self + _Off;
        return self;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SByteIterator2Equal(NativeSByteIterator2* self, NativeSByteIterator2* _Right)
    {
        return (*(int*)self == *(int*)_Right ? 1 : 0) != 0;
    }

    /// <summary>
    /// Allocation is handed to AllocateChars with a second argument of 0.
    /// </summary>
    internal static unsafe char* CopyOnlyAllocate(NativeCopyOnly* self, uint _Count)
    {
        return AllocateChars(_Count, 0);
    }

    /// <summary>
    /// 2147483647 is int.MaxValue.
    /// </summary>
    internal static unsafe uint CopyOnlyMaxSize(NativeCopyOnly* self)
    {
        return 2147483647u;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool StringIteratorEqual(NativeStringIterator* self, NativeStringIterator* _Right)
    {
        return (*(int*)self == *(int*)_Right ? 1 : 0) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SByteIteratorEqual(NativeSByteIterator* self, NativeSByteIterator* _Right)
    {
        return (*(int*)self == *(int*)_Right ? 1 : 0) != 0;
    }

    internal static unsafe void SByteIterator2Compat(NativeSByteIterator2* self, NativeSByteIterator2* other)
    {
    }

    internal static unsafe void StringIteratorCompat(NativeStringIterator* self, NativeStringIterator* other)
    {
    }

    internal static unsafe void SByteIteratorCompat(NativeSByteIterator* self, NativeSByteIterator* other)
    {
    }

    /// <summary>
    /// The allocator lives 12 bytes into the vector, right after its first, last and end words;
    /// CharBufferUninitCopy, ByteBufferUninitCopy and FileListUninitMove use the same offset.
    /// </summary>
    internal static unsafe NativeString* VectorOfStringsUninitCopy(NativeVectorOfStrings* self, NativeStringIterator _First, NativeStringIterator _Last, NativeString* _Ptr)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        return UninitCopyStringsCore(_First, _Last, _Ptr, (NativeAssignable*)((nint)self + 12), tag);
    }

    internal static unsafe sbyte* CharBufferUninitCopy(NativeCharBuffer* self, NativeSByteIterator _First, NativeSByteIterator _Last, sbyte* _Ptr)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        return UninitCopyCharsCore(_First, _Last, _Ptr, (NativeMarker*)((nint)self + 12), tag);
    }

    internal static unsafe sbyte* ByteBufferUninitCopy(NativeByteBuffer* self, NativeSByteIterator2 _First, NativeSByteIterator2 _Last, sbyte* _Ptr)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        return UninitCopyBytesCore(_First, _Last, _Ptr, (NativeRelocatable*)((nint)self + 12), tag);
    }

    internal static unsafe NativeString2* ForwardString2(NativeString2* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Copy-constructs into _Pdest: the empty wide state first, then NativeString2AssignRange from
    /// offset 0 with count uint.MaxValue. A null _Pdest is left untouched and still counts as
    /// constructed. If the copy throws, the finally calls the two-argument delete, whose body is
    /// empty, so nothing is freed and the exception keeps propagating.
    /// </summary>
    internal static unsafe void ConstructString2(NativeBitwiseCopy* _Alval, NativeString2* _Pdest, NativeString2* _Src)
    {
        NativeString2* place = _Pdest;
        bool constructed = false;
        try
        {
            if (_Pdest == null)
            {
                constructed = true;
            }
            else
            {
                *((int*)_Pdest + 20 / 4) = 7;
                *((int*)_Pdest + 16 / 4) = 0;
                *(short*)_Pdest = 0;
                NativeString2AssignRange(_Pdest, _Src, 0u, uint.MaxValue);
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(place, _Pdest);
            }
        }
    }

    /// <summary>
    /// Same steps as ConstructString2; the extra memory local only feeds the two-argument delete.
    /// </summary>
    internal static unsafe void ConstructString2Copy(NativeBitwiseCopy* _Alval, NativeString2* _Pdest, NativeString2* _Src)
    {
        void* memory = _Pdest;
        NativeString2* place = _Pdest;
        bool constructed = false;
        try
        {
            if (_Pdest == null)
            {
                constructed = true;
            }
            else
            {
                *((int*)_Pdest + 20 / 4) = 7;
                *((int*)_Pdest + 16 / 4) = 0;
                *(short*)_Pdest = 0;
                NativeString2AssignRange(_Pdest, _Src, 0u, uint.MaxValue);
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(place, memory);
            }
        }
    }

    /// <summary>
    /// Always returns false; AlwaysEqual further down always returns true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NeverEqual(NativeCopyOnly* _Left, NativeCopyOnly* _Right)
    {
        return false;
    }

    /// <summary>
    /// Narrow reset of each string in the range, the same loop as VectorOfStringsDestroyRange; _Al
    /// is not read.
    /// </summary>
    internal static unsafe void DestroyStringRange(NativeString* _First, NativeString* _Last, NativeAssignable* _Al)
    {
        NativeString* cursor = _First;
        if ((nint)_First != (nint)_Last)
        {
            do
            {
                if (16u <= (uint)*((int*)cursor + 20 / 4))
                {
                    delete((void*)*(int*)cursor);
                }
                *((int*)cursor + 20 / 4) = 15;
                *((int*)cursor + 16 / 4) = 0;
                *(sbyte*)cursor = 0;
                cursor = (NativeString*)((nint)cursor + 28);
            }
            while ((nint)cursor != (nint)_Last);
        }
    }

    /// <summary>
    /// Single bytes need no destruction, so the body is empty.
    /// </summary>
    internal static unsafe void DestroyNarrowRange(sbyte* _First, sbyte* _Last, NativeMarker* _Al)
    {
    }

    /// <summary>
    /// Copies _Last - _First bytes and returns the end of the written range: 5 bytes give _Dest +
    /// 5, and an empty range copies nothing and returns _Dest.
    /// </summary>
    internal static unsafe sbyte* CopyNarrowRange(sbyte* _First, sbyte* _Last, sbyte* _Dest)
    {
        int length = (int)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, (uint)length);
        return (sbyte*)(length + (nint)_Dest);
    }

    internal static unsafe NativeCopyOnly* ForwardCopyOnly(NativeCopyOnly* _Arg)
    {
        return _Arg;
    }

    internal static unsafe NativeString2* ForwardString2Ref(NativeString2* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same result as CopyNarrowRange, computed from memmove's return value, which equals _Ptr.
    /// </summary>
    internal static unsafe sbyte* ByteBufferCopyRange(NativeByteBuffer* self, sbyte* _First, sbyte* _Last, sbyte* _Ptr)
    {
        uint length = (uint)(int)((nint)_Last - (nint)_First);
        return (sbyte*)((nint)memmove(_Ptr, _First, length) + (int)length);
    }

    internal static unsafe void DestroyByteRange(sbyte* _First, sbyte* _Last, NativeRelocatable* _Al)
    {
    }

    /// <summary>
    /// Uses the allocator at offset 12 and passes 0 as the extra argument of
    /// UninitMoveStrings2Core.
    /// </summary>
    internal static unsafe NativeString2* FileListUninitMove(NativeFileList* self, NativeString2* _First, NativeString2* _Last, NativeString2* _Ptr)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        return UninitMoveStrings2Core(_First, _Last, _Ptr, (NativeBitwiseCopy*)((nint)self + 12), 0, tag);
    }

    internal static unsafe void DestroyString2Range(NativeString2* _First, NativeString2* _Last, NativeBitwiseCopy* _Al)
    {
        NativeString2* cursor = _First;
        if ((nint)_First != (nint)_Last)
        {
            do
            {
                if (8u <= (uint)*((int*)cursor + 20 / 4))
                {
                    delete((void*)*(int*)cursor);
                }
                *((int*)cursor + 20 / 4) = 7;
                *((int*)cursor + 16 / 4) = 0;
                *(short*)cursor = 0;
                cursor = (NativeString2*)((nint)cursor + 28);
            }
            while ((nint)cursor != (nint)_Last);
        }
    }

    /// <summary>
    /// Same copy-construct steps as ConstructString2.
    /// </summary>
    internal static unsafe void BitwiseCopyConstruct(NativeBitwiseCopy* self, NativeString2* _Ptr, NativeString2* _Val)
    {
        void* memory = _Ptr;
        NativeString2* place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
            }
            else
            {
                *((int*)_Ptr + 20 / 4) = 7;
                *((int*)_Ptr + 16 / 4) = 0;
                *(short*)_Ptr = 0;
                NativeString2AssignRange(_Ptr, _Val, 0u, uint.MaxValue);
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(place, memory);
            }
        }
    }

    /// <summary>
    /// The default non-scalar tag routes the copy through UninitCopyStringsCore.
    /// </summary>
    internal static unsafe NativeString* UninitCopyStrings(NativeStringIterator _First, NativeStringIterator _Last, NativeString* _Dest, NativeAssignable* _Al)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        return UninitCopyStringsCore(_First, _Last, _Dest, _Al, tag);
    }

    internal static unsafe std._Nonscalar_ptr_iterator_tag StringPtrCategory(NativeString* first, NativeString* last)
    {
        return default(std._Nonscalar_ptr_iterator_tag);
    }

    internal static unsafe sbyte* UninitCopyChars(NativeSByteIterator _First, NativeSByteIterator _Last, sbyte* _Dest, NativeMarker* _Al)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        return UninitCopyCharsCore(_First, _Last, _Dest, _Al, tag);
    }

    /// <summary>
    /// Narrow pointers get the scalar tag and strings the non-scalar one; the tag values carry no
    /// data and only pick an overload.
    /// </summary>
    internal static unsafe std._Scalar_ptr_iterator_tag NarrowPtrCategory(sbyte* first, sbyte* last)
    {
        return default(std._Scalar_ptr_iterator_tag);
    }

    internal static unsafe sbyte* UninitCopyBytes(NativeSByteIterator2 _First, NativeSByteIterator2 _Last, sbyte* _Dest, NativeRelocatable* _Al)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        return UninitCopyBytesCore(_First, _Last, _Dest, _Al, tag);
    }

    internal static unsafe sbyte* NullPointer(sbyte* self)
    {
        return null;
    }

    internal static unsafe std._Scalar_ptr_iterator_tag NarrowPtrCategory2(sbyte* first, sbyte* last)
    {
        return default(std._Scalar_ptr_iterator_tag);
    }

    internal static unsafe NativeString2* ForwardString2Arg(NativeString2* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Copies _Val through NativeString2AssignRange rather than moving it, so _Val keeps its
    /// contents; ConstructBitwiseMove and BitwiseCopyConstructFrom are the ones that move.
    /// </summary>
    internal static unsafe void BitwiseCopyConstructMove(NativeBitwiseCopy* self, NativeString2* _Ptr, NativeString2* _Val)
    {
        NativeString2* place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
            }
            else
            {
                *((int*)_Ptr + 20 / 4) = 7;
                *((int*)_Ptr + 16 / 4) = 0;
                *(short*)_Ptr = 0;
                NativeString2AssignRange(_Ptr, _Val, 0u, uint.MaxValue);
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(place, _Ptr);
            }
        }
    }

    internal static unsafe NativeString2* ForwardString2Val(NativeString2* _Arg)
    {
        return _Arg;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AlwaysEqual(NativeCopyOnly* self, NativeCopyOnly* other)
    {
        return true;
    }

    /// <summary>
    /// This overload advances _First itself instead of a local cursor; the caller's value is
    /// unaffected because the pointer is passed by value.
    /// </summary>
    internal static unsafe void DestroyStringRange(NativeString* _First, NativeString* _Last, NativeAssignable* _Al, std._Nonscalar_ptr_iterator_tag __unnamed003)
    {
        if ((nint)_First != (nint)_Last)
        {
            do
            {
                if (16u <= (uint)*((int*)_First + 20 / 4))
                {
                    delete((void*)*(int*)_First);
                }
                *((int*)_First + 20 / 4) = 15;
                *((int*)_First + 16 / 4) = 0;
                *(sbyte*)_First = 0;
                _First = (NativeString*)((nint)_First + 28);
            }
            while ((nint)_First != (nint)_Last);
        }
    }

    internal static unsafe void DestroyNarrowRange(sbyte* _First, sbyte* _Last, NativeMarker* _Al, std._Scalar_ptr_iterator_tag __unnamed003)
    {
    }

    /// <summary>
    /// Same as the three-argument CopyNarrowRange; the tag is not read.
    /// </summary>
    internal static unsafe sbyte* CopyNarrowRange(sbyte* _First, sbyte* _Last, sbyte* _Dest, std._Scalar_ptr_iterator_tag __unnamed003)
    {
        int length = (int)((nint)_Last - (nint)_First);
        memmove(_Dest, _First, (uint)length);
        return (sbyte*)(length + (nint)_Dest);
    }

    /// <summary>
    /// Copies the bytes straight with memmove and returns _Dest plus the length; the allocator is
    /// not read.
    /// </summary>
    internal static unsafe sbyte* UninitCopyRelocatable(sbyte* _First, sbyte* _Last, sbyte* _Dest, NativeRelocatable* _Al)
    {
        uint length = (uint)(int)((nint)_Last - (nint)_First);
        return (sbyte*)((nint)memmove(_Dest, _First, length) + (int)length);
    }

    internal static unsafe void DestroyByteRange(sbyte* _First, sbyte* _Last, NativeRelocatable* _Al, std._Scalar_ptr_iterator_tag __unnamed003)
    {
    }

    internal static unsafe NativeString2* UninitMoveStrings2(NativeString2* _First, NativeString2* _Last, NativeString2* _Dest, NativeBitwiseCopy* _Al)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        return UninitMoveStrings2Core(_First, _Last, _Dest, _Al, 0, tag);
    }

    internal static unsafe std._Nonscalar_ptr_iterator_tag String2PtrCategory(NativeString2* first, NativeString2* last)
    {
        return default(std._Nonscalar_ptr_iterator_tag);
    }

    internal static unsafe void DestroyString2Range(NativeString2* _First, NativeString2* _Last, NativeBitwiseCopy* _Al, std._Nonscalar_ptr_iterator_tag __unnamed003)
    {
        if ((nint)_First != (nint)_Last)
        {
            do
            {
                if (8u <= (uint)*((int*)_First + 20 / 4))
                {
                    delete((void*)*(int*)_First);
                }
                *((int*)_First + 20 / 4) = 7;
                *((int*)_First + 16 / 4) = 0;
                *(short*)_First = 0;
                _First = (NativeString2*)((nint)_First + 28);
            }
            while ((nint)_First != (nint)_Last);
        }
    }

    /// <summary>
    /// Same copy-construct steps as ConstructString2, without an allocator argument.
    /// </summary>
    internal static unsafe void ConstructString2At(NativeString2* _Ptr, NativeString2* _Val)
    {
        void* memory = _Ptr;
        NativeString2* place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
            }
            else
            {
                *((int*)_Ptr + 20 / 4) = 7;
                *((int*)_Ptr + 16 / 4) = 0;
                *(short*)_Ptr = 0;
                NativeString2AssignRange(_Ptr, _Val, 0u, uint.MaxValue);
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(place, memory);
            }
        }
    }

    internal static unsafe std._Nonscalar_ptr_iterator_tag StringIteratorCategory(NativeStringIterator* self, NativeString** other)
    {
        return default(std._Nonscalar_ptr_iterator_tag);
    }

    internal static unsafe std._Nonscalar_ptr_iterator_tag SByteIteratorCategory(NativeSByteIterator* self, sbyte** other)
    {
        return default(std._Nonscalar_ptr_iterator_tag);
    }

    internal static unsafe std._Nonscalar_ptr_iterator_tag SByteIterator2Category(NativeSByteIterator2* self, sbyte** other)
    {
        return default(std._Nonscalar_ptr_iterator_tag);
    }

    /// <summary>
    /// Writes *_Val into _Count consecutive bytes: a count of 3 fills _Dest[0] to _Dest[2], and a
    /// count of 0 writes nothing because the loop is guarded.
    /// </summary>
    internal static unsafe void FillNarrow(sbyte* _Dest, uint _Count, sbyte* _Val)
    {
        if (0u < _Count)
        {
            do
            {
                *_Dest = *_Val;
                _Count = _Count - 1u;
                _Dest = (sbyte*)((nint)_Dest + 1);
            }
            while (_Count > 0u);
        }
    }

    /// <summary>
    /// Same reset as DestroyString, with an allocator argument that is not read.
    /// </summary>
    internal static unsafe void DestroyAssignable(NativeAssignable* _Alval, NativeString* _Pdest)
    {
        if (16u <= (uint)*((int*)_Pdest + 20 / 4))
        {
            delete((void*)*(int*)_Pdest);
        }
        *((int*)_Pdest + 20 / 4) = 15;
        *((int*)_Pdest + 16 / 4) = 0;
        *(sbyte*)_Pdest = 0;
    }

    /// <summary>
    /// Scalar-tag copy: memmove of the byte range, returning _Dest plus the length; the other
    /// pointer arguments are not read.
    /// </summary>
    internal static unsafe sbyte* UninitCopyScalar(sbyte* _First, sbyte* _Last, sbyte* _Dest, NativeRelocatable* __unnamed003, sbyte* __unnamed004, std._Scalar_ptr_iterator_tag __unnamed005)
    {
        uint length = (uint)(int)((nint)_Last - (nint)_First);
        return (sbyte*)((nint)memmove(_Dest, _First, length) + (int)length);
    }

    internal static unsafe NativeString2* NullCkPointer(NativeString2* self)
    {
        return null;
    }

    internal static unsafe void DestroyBitwiseCopy(NativeBitwiseCopy* _Alval, NativeString2* _Pdest)
    {
        if (8u <= (uint)*((int*)_Pdest + 20 / 4))
        {
            delete((void*)*(int*)_Pdest);
        }
        *((int*)_Pdest + 20 / 4) = 7;
        *((int*)_Pdest + 16 / 4) = 0;
        *(short*)_Pdest = 0;
    }

    internal static unsafe void AssignableDestroy(NativeAssignable* self, NativeString* _Ptr)
    {
        if (16u <= (uint)*((int*)_Ptr + 20 / 4))
        {
            delete((void*)*(int*)_Ptr);
        }
        *((int*)_Ptr + 20 / 4) = 15;
        *((int*)_Ptr + 16 / 4) = 0;
        *(sbyte*)_Ptr = 0;
    }

    internal static unsafe void BitwiseCopyDestroy(NativeBitwiseCopy* self, NativeString2* _Ptr)
    {
        if (8u <= (uint)*((int*)_Ptr + 20 / 4))
        {
            delete((void*)*(int*)_Ptr);
        }
        *((int*)_Ptr + 20 / 4) = 7;
        *((int*)_Ptr + 16 / 4) = 0;
        *(short*)_Ptr = 0;
    }

    /// <summary>
    /// String iterators step 28 bytes per element, while the byte iterators below step 1.
    /// </summary>
    internal static unsafe NativeString* StringIteratorDeref(NativeStringIterator* self)
    {
        return (NativeString*)*(int*)self;
    }

    internal static unsafe NativeStringIterator* StringIteratorIncrement(NativeStringIterator* self)
    {
        *(int*)self = *(int*)self + 28;
        return self;
    }

    internal static unsafe sbyte* SByteIteratorDeref(NativeSByteIterator* self)
    {
        return (sbyte*)*(int*)self;
    }

    internal static unsafe NativeSByteIterator* SByteIteratorIncrement(NativeSByteIterator* self)
    {
        *(int*)self = *(int*)self + 1;
        return self;
    }

    internal static unsafe sbyte* SByteIterator2Deref(NativeSByteIterator2* self)
    {
        return (sbyte*)*(int*)self;
    }

    internal static unsafe NativeSByteIterator2* SByteIterator2Increment(NativeSByteIterator2* self)
    {
        *(int*)self = *(int*)self + 1;
        return self;
    }

    /// <summary>
    /// Narrow version: the destination starts as an empty inline string, capacity 15, before
    /// NativeStringAssignRange copies into it.
    /// </summary>
    internal static unsafe void ConstructAssignable(NativeAssignable* _Alval, NativeString* _Pdest, NativeString* _Src)
    {
        void* memory = _Pdest;
        NativeString* place = _Pdest;
        bool constructed = false;
        try
        {
            if (_Pdest == null)
            {
                constructed = true;
            }
            else
            {
                *((int*)_Pdest + 20 / 4) = 15;
                *((int*)_Pdest + 16 / 4) = 0;
                *(sbyte*)_Pdest = 0;
                NativeStringAssignRange(_Pdest, _Src, 0u, uint.MaxValue);
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(place, memory);
            }
        }
    }

    /// <summary>
    /// Copies one byte into _Pdest when it is non-null; a null destination is skipped and counted
    /// as constructed.
    /// </summary>
    internal static unsafe void ConstructMarker(NativeMarker* _Alval, sbyte* _Pdest, sbyte* _Src)
    {
        void* memory = _Pdest;
        sbyte* place = _Pdest;
        bool constructed = false;
        try
        {
            if (_Pdest == null)
            {
                constructed = true;
            }
            else
            {
                *_Pdest = *_Src;
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(place, memory);
            }
        }
    }

    internal static unsafe void DestroyMarker(NativeMarker* _Alval, sbyte* _Pdest)
    {
    }

    internal static unsafe void ConstructRelocatable(NativeRelocatable* _Alval, sbyte* _Pdest, sbyte* _Src)
    {
        void* memory = _Pdest;
        sbyte* place = _Pdest;
        bool constructed = false;
        try
        {
            if (_Pdest == null)
            {
                constructed = true;
            }
            else
            {
                *_Pdest = *_Src;
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(place, memory);
            }
        }
    }

    internal static unsafe void DestroyRelocatable(NativeRelocatable* _Alval, sbyte* _Pdest)
    {
    }

    /// <summary>
    /// Moves rather than copies: afterwards _Src is an empty inline string and _Pdest owns its
    /// text, as NativeString2MoveAssign does.
    /// </summary>
    internal static unsafe void ConstructBitwiseMove(NativeBitwiseCopy* _Alval, NativeString2* _Pdest, NativeString2* _Src)
    {
        NativeString2* place = _Pdest;
        bool constructed = false;
        try
        {
            if (_Pdest == null)
            {
                constructed = true;
            }
            else
            {
                *((int*)_Pdest + 20 / 4) = 7;
                *((int*)_Pdest + 16 / 4) = 0;
                *(short*)_Pdest = 0;
                NativeString2MoveAssign(_Pdest, _Src);
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(place, _Pdest);
            }
        }
    }

    /// <summary>
    /// Narrow reset for a single string: heap text is freed at capacity 16 or more, and the string
    /// returns to capacity 15 and size 0.
    /// </summary>
    internal static unsafe void DestroyString(NativeString* _Ptr)
    {
        if (16u <= (uint)*((int*)_Ptr + 20 / 4))
        {
            delete((void*)*(int*)_Ptr);
        }
        *((int*)_Ptr + 20 / 4) = 15;
        *((int*)_Ptr + 16 / 4) = 0;
        *(sbyte*)_Ptr = 0;
    }

    internal static unsafe void DestroyString2(NativeString2* _Ptr)
    {
        if (8u <= (uint)*((int*)_Ptr + 20 / 4))
        {
            delete((void*)*(int*)_Ptr);
        }
        *((int*)_Ptr + 20 / 4) = 7;
        *((int*)_Ptr + 16 / 4) = 0;
        *(short*)_Ptr = 0;
    }

    /// <summary>
    /// Deleting destructor for a narrow string: the text is reset as in DestroyString, and bit 0 of
    /// flags also frees the string object itself.
    /// </summary>
    internal static unsafe void* NativeStringDeleting(NativeString* self, uint flags)
    {
        if (16u <= (uint)*((int*)self + 20 / 4))
        {
            delete((void*)*(int*)self);
        }
        *((int*)self + 20 / 4) = 15;
        *((int*)self + 16 / 4) = 0;
        *(sbyte*)self = 0;
        if ((flags & 1u) != 0u)
        {
            delete(self);
        }
        return self;
    }

    /// <summary>
    /// Wide version: heap threshold 8, capacity reset to 7, and bit 0 of flags frees the object.
    /// </summary>
    internal static unsafe void* NativeString2Deleting(NativeString2* self, uint flags)
    {
        if (8u <= (uint)*((int*)self + 20 / 4))
        {
            delete((void*)*(int*)self);
        }
        *((int*)self + 20 / 4) = 7;
        *((int*)self + 16 / 4) = 0;
        *(short*)self = 0;
        if ((flags & 1u) != 0u)
        {
            delete(self);
        }
        return self;
    }

    internal static unsafe void MarkerConstruct(NativeMarker* self, sbyte* _Ptr, sbyte* _Val)
    {
        void* memory = _Ptr;
        sbyte* place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
            }
            else
            {
                *_Ptr = *_Val;
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(place, memory);
            }
        }
    }

    internal static unsafe void MarkerDestroy(NativeMarker* self, sbyte* _Ptr)
    {
    }

    /// <summary>
    /// Same steps as ConstructAssignable.
    /// </summary>
    internal static unsafe void AssignableConstruct(NativeAssignable* self, NativeString* _Ptr, NativeString* _Val)
    {
        void* memory = _Ptr;
        NativeString* place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
            }
            else
            {
                *((int*)_Ptr + 20 / 4) = 15;
                *((int*)_Ptr + 16 / 4) = 0;
                *(sbyte*)_Ptr = 0;
                NativeStringAssignRange(_Ptr, _Val, 0u, uint.MaxValue);
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(place, memory);
            }
        }
    }

    internal static unsafe void RelocatableConstruct(NativeRelocatable* self, sbyte* _Ptr, sbyte* _Val)
    {
        void* memory = _Ptr;
        sbyte* place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
            }
            else
            {
                *_Ptr = *_Val;
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(place, memory);
            }
        }
    }

    internal static unsafe void RelocatableDestroy(NativeRelocatable* self, sbyte* _Ptr)
    {
    }

    /// <summary>
    /// Moves like ConstructBitwiseMove, leaving _Val empty.
    /// </summary>
    internal static unsafe void BitwiseCopyConstructFrom(NativeBitwiseCopy* self, NativeString2* _Ptr, NativeString2* _Val)
    {
        NativeString2* place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
            }
            else
            {
                *((int*)_Ptr + 20 / 4) = 7;
                *((int*)_Ptr + 16 / 4) = 0;
                *(short*)_Ptr = 0;
                NativeString2MoveAssign(_Ptr, _Val);
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(place, _Ptr);
            }
        }
    }

    internal static unsafe NativeString* ForwardString(NativeString* _Arg)
    {
        return _Arg;
    }

    internal static unsafe sbyte* ForwardNarrow(sbyte* _Arg)
    {
        return _Arg;
    }

    internal static unsafe sbyte* ForwardNarrow2(sbyte* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void ConstructNarrow(sbyte* _Ptr, sbyte* _Val)
    {
        void* memory = _Ptr;
        sbyte* place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
            }
            else
            {
                *_Ptr = *_Val;
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(place, memory);
            }
        }
    }

    /// <summary>
    /// Narrow copy-construct without an allocator: the empty inline state with capacity 15, then
    /// NativeStringAssignRange.
    /// </summary>
    internal static unsafe void ConstructStringAt(NativeString* _Ptr, NativeString* _Val)
    {
        void* memory = _Ptr;
        NativeString* place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
            }
            else
            {
                *((int*)_Ptr + 20 / 4) = 15;
                *((int*)_Ptr + 16 / 4) = 0;
                *(sbyte*)_Ptr = 0;
                NativeStringAssignRange(_Ptr, _Val, 0u, uint.MaxValue);
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(place, memory);
            }
        }
    }

    internal static unsafe void ConstructNarrow2(sbyte* _Ptr, sbyte* _Val)
    {
        void* memory = _Ptr;
        sbyte* place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
            }
            else
            {
                *_Ptr = *_Val;
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(place, memory);
            }
        }
    }

    internal static unsafe void DestroyNarrow(sbyte* _Ptr)
    {
    }

    /// <summary>
    /// Each setter keeps the delegate in a GC handle so it is not collected while native code holds
    /// its function pointer. The handle sits at an offset n, and the raw pointer one pointer later
    /// (n and n + 4 on x86; offsets are counted in pointers so that the table also holds 64-bit
    /// pointers).
    /// </summary>
    internal static unsafe void PlayerEventsSetOpenFile(PlayerEvents* self, OpenFileCallbackDelegate callDelegate)
    {
        // The word at slot 1 must already hold a handle from DlAllocHandle, since GcHandleAssign
        // only sets the target of an existing handle.
        GcHandleAssign((GcHandleRefNative*)((nint)self + 1 * sizeof(void*)), callDelegate);
        // The delegate is rooted through the handle before its function pointer is stored, so it
        // is already held when native code can first see the pointer.
        IntPtr value = Marshal.GetFunctionPointerForDelegate(callDelegate);
        *(void**)((nint)self + 2 * sizeof(void*)) = value.ToPointer();
    }

    /// <summary>
    /// Slots 3 and 4 hold the handle and the function pointer.
    /// </summary>
    internal static unsafe void PlayerEventsSetCloseFile(PlayerEvents* self, CloseFileCallbackDelegate callDelegate)
    {
        GcHandleAssign((GcHandleRefClose*)((nint)self + 3 * sizeof(void*)), callDelegate);
        IntPtr value = Marshal.GetFunctionPointerForDelegate(callDelegate);
        *(void**)((nint)self + 4 * sizeof(void*)) = value.ToPointer();
    }

    /// <summary>
    /// State uses slots 7 and 8 while Monitoring, the next method, uses 5 and 6, so slot numbers do
    /// not follow the order of these methods; each setter owns one fixed pair.
    /// </summary>
    internal static unsafe void PlayerEventsSetState(PlayerEvents* self, StateCallbackDelegate callDelegate)
    {
        GcHandleAssign((GcHandleRefState*)((nint)self + 7 * sizeof(void*)), callDelegate);
        IntPtr value = Marshal.GetFunctionPointerForDelegate(callDelegate);
        *(void**)((nint)self + 8 * sizeof(void*)) = value.ToPointer();
    }

    internal static unsafe void PlayerEventsSetMonitoring(PlayerEvents* self, MonitoringCallbackDelegate callDelegate)
    {
        GcHandleAssign((GcHandleRefMonitor*)((nint)self + 5 * sizeof(void*)), callDelegate);
        IntPtr value = Marshal.GetFunctionPointerForDelegate(callDelegate);
        *(void**)((nint)self + 6 * sizeof(void*)) = value.ToPointer();
    }

    /// <summary>
    /// The remaining setters continue the pairs upward, FileSize at 9 and 10 through EndOfFile at
    /// 43 and 44, for 22 pairs in slots 1 to 44; no setter here writes slot 0.
    /// </summary>
    internal static unsafe void PlayerEventsSetFileSize(PlayerEvents* self, FileSizeCallbackDelegate callDelegate)
    {
        GcHandleAssign((GcHandleRefFileSize*)((nint)self + 9 * sizeof(void*)), callDelegate);
        IntPtr value = Marshal.GetFunctionPointerForDelegate(callDelegate);
        *(void**)((nint)self + 10 * sizeof(void*)) = value.ToPointer();
    }

    internal static unsafe void PlayerEventsSetPosition(PlayerEvents* self, PositionCallbackDelegate callDelegate)
    {
        GcHandleAssign((GcHandleRefPosition*)((nint)self + 11 * sizeof(void*)), callDelegate);
        IntPtr value = Marshal.GetFunctionPointerForDelegate(callDelegate);
        *(void**)((nint)self + 12 * sizeof(void*)) = value.ToPointer();
    }

    internal static unsafe void PlayerEventsSetVolume(PlayerEvents* self, VolumeCallbackDelegate callDelegate)
    {
        GcHandleAssign((GcHandleRefVolume*)((nint)self + 13 * sizeof(void*)), callDelegate);
        IntPtr value = Marshal.GetFunctionPointerForDelegate(callDelegate);
        *(void**)((nint)self + 14 * sizeof(void*)) = value.ToPointer();
    }

    internal static unsafe void PlayerEventsSetRing(PlayerEvents* self, RingCallbackDelegate callDelegate)
    {
        GcHandleAssign((GcHandleRefRing*)((nint)self + 15 * sizeof(void*)), callDelegate);
        IntPtr value = Marshal.GetFunctionPointerForDelegate(callDelegate);
        *(void**)((nint)self + 16 * sizeof(void*)) = value.ToPointer();
    }

    internal static unsafe void PlayerEventsSetBeginGroupConfig(PlayerEvents* self, BeginGroupConfigCallbackDelegate callDelegate)
    {
        GcHandleAssign((GcHandleRefBeginGroup*)((nint)self + 17 * sizeof(void*)), callDelegate);
        IntPtr value = Marshal.GetFunctionPointerForDelegate(callDelegate);
        *(void**)((nint)self + 18 * sizeof(void*)) = value.ToPointer();
    }

    internal static unsafe void PlayerEventsSetEndGroupConfig(PlayerEvents* self, EndGroupConfigCallbackDelegate callDelegate)
    {
        GcHandleAssign((GcHandleRefEndGroup*)((nint)self + 19 * sizeof(void*)), callDelegate);
        IntPtr value = Marshal.GetFunctionPointerForDelegate(callDelegate);
        *(void**)((nint)self + 20 * sizeof(void*)) = value.ToPointer();
    }

    internal static unsafe void PlayerEventsSetRingSize(PlayerEvents* self, RingSizeCallbackDelegate callDelegate)
    {
        GcHandleAssign((GcHandleRefRingSize*)((nint)self + 21 * sizeof(void*)), callDelegate);
        IntPtr value = Marshal.GetFunctionPointerForDelegate(callDelegate);
        *(void**)((nint)self + 22 * sizeof(void*)) = value.ToPointer();
    }

    internal static unsafe void PlayerEventsSetGainBalance(PlayerEvents* self, GainBalanceCallbackDelegate callDelegate)
    {
        GcHandleAssign((GcHandleRefGainBalance*)((nint)self + 23 * sizeof(void*)), callDelegate);
        IntPtr value = Marshal.GetFunctionPointerForDelegate(callDelegate);
        *(void**)((nint)self + 24 * sizeof(void*)) = value.ToPointer();
    }

    internal static unsafe void PlayerEventsSetObject(PlayerEvents* self, ObjectCallbackDelegate callDelegate)
    {
        GcHandleAssign((GcHandleRefObject*)((nint)self + 25 * sizeof(void*)), callDelegate);
        IntPtr value = Marshal.GetFunctionPointerForDelegate(callDelegate);
        *(void**)((nint)self + 26 * sizeof(void*)) = value.ToPointer();
    }

    internal static unsafe void PlayerEventsSetChannelsCount(PlayerEvents* self, ChannelsCountCallbackDelegate callDelegate)
    {
        GcHandleAssign((GcHandleRefChannels*)((nint)self + 27 * sizeof(void*)), callDelegate);
        IntPtr value = Marshal.GetFunctionPointerForDelegate(callDelegate);
        *(void**)((nint)self + 28 * sizeof(void*)) = value.ToPointer();
    }

    internal static unsafe void PlayerEventsSetChannelState(PlayerEvents* self, ChannelStateCallbackDelegate callDelegate)
    {
        GcHandleAssign((GcHandleRefChannelState*)((nint)self + 29 * sizeof(void*)), callDelegate);
        IntPtr value = Marshal.GetFunctionPointerForDelegate(callDelegate);
        *(void**)((nint)self + 30 * sizeof(void*)) = value.ToPointer();
    }

    internal static unsafe void PlayerEventsSetLevelIndicator(PlayerEvents* self, LevelIndicatorCallbackDelegate callDelegate)
    {
        GcHandleAssign((GcHandleRefLevel*)((nint)self + 31 * sizeof(void*)), callDelegate);
        IntPtr value = Marshal.GetFunctionPointerForDelegate(callDelegate);
        *(void**)((nint)self + 32 * sizeof(void*)) = value.ToPointer();
    }

    internal static unsafe void PlayerEventsSetAgc(PlayerEvents* self, AgcCallbackDelegate callDelegate)
    {
        GcHandleAssign((GcHandleRefAgc*)((nint)self + 33 * sizeof(void*)), callDelegate);
        IntPtr value = Marshal.GetFunctionPointerForDelegate(callDelegate);
        *(void**)((nint)self + 34 * sizeof(void*)) = value.ToPointer();
    }

    internal static unsafe void PlayerEventsSetSpeechSearch(PlayerEvents* self, SpeechSearchCallbackDelegate callDelegate)
    {
        GcHandleAssign((GcHandleRefSpeechSearch*)((nint)self + 35 * sizeof(void*)), callDelegate);
        IntPtr value = Marshal.GetFunctionPointerForDelegate(callDelegate);
        *(void**)((nint)self + 36 * sizeof(void*)) = value.ToPointer();
    }

    internal static unsafe void PlayerEventsSetStretcher(PlayerEvents* self, StretcherCallbackDelegate callDelegate)
    {
        GcHandleAssign((GcHandleRefStretcher*)((nint)self + 37 * sizeof(void*)), callDelegate);
        IntPtr value = Marshal.GetFunctionPointerForDelegate(callDelegate);
        *(void**)((nint)self + 38 * sizeof(void*)) = value.ToPointer();
    }

    internal static unsafe void PlayerEventsSetDenoiser(PlayerEvents* self, DenoiserCallbackDelegate callDelegate)
    {
        GcHandleAssign((GcHandleRefDenoiser*)((nint)self + 39 * sizeof(void*)), callDelegate);
        IntPtr value = Marshal.GetFunctionPointerForDelegate(callDelegate);
        *(void**)((nint)self + 40 * sizeof(void*)) = value.ToPointer();
    }

    internal static unsafe void PlayerEventsSetHLFilter(PlayerEvents* self, HLFilterCallbackDelegate callDelegate)
    {
        GcHandleAssign((GcHandleRefHLFilter*)((nint)self + 41 * sizeof(void*)), callDelegate);
        IntPtr value = Marshal.GetFunctionPointerForDelegate(callDelegate);
        *(void**)((nint)self + 42 * sizeof(void*)) = value.ToPointer();
    }

    internal static unsafe void PlayerEventsSetEndOfFile(PlayerEvents* self, EndOfFileCallbackDelegate callDelegate)
    {
        GcHandleAssign((GcHandleRefEndOfFile*)((nint)self + 43 * sizeof(void*)), callDelegate);
        IntPtr value = Marshal.GetFunctionPointerForDelegate(callDelegate);
        *(void**)((nint)self + 44 * sizeof(void*)) = value.ToPointer();
    }

    /// <summary>
    /// Rebuilds the GCHandle from the slot's stored value and points it at the new delegate; the
    /// handle itself is kept, and the previous delegate is no longer held by it. Each overload
    /// below differs only in slot and delegate types.
    /// </summary>
    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe GcHandleRefNative* GcHandleAssign(GcHandleRefNative* self, OpenFileCallbackDelegate target)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Target = target;
        return self;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe GcHandleRefClose* GcHandleAssign(GcHandleRefClose* self, CloseFileCallbackDelegate target)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Target = target;
        return self;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe GcHandleRefMonitor* GcHandleAssign(GcHandleRefMonitor* self, MonitoringCallbackDelegate target)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Target = target;
        return self;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe GcHandleRefState* GcHandleAssign(GcHandleRefState* self, StateCallbackDelegate target)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Target = target;
        return self;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe GcHandleRefFileSize* GcHandleAssign(GcHandleRefFileSize* self, FileSizeCallbackDelegate target)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Target = target;
        return self;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe GcHandleRefPosition* GcHandleAssign(GcHandleRefPosition* self, PositionCallbackDelegate target)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Target = target;
        return self;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe GcHandleRefVolume* GcHandleAssign(GcHandleRefVolume* self, VolumeCallbackDelegate target)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Target = target;
        return self;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe GcHandleRefRing* GcHandleAssign(GcHandleRefRing* self, RingCallbackDelegate target)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Target = target;
        return self;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe GcHandleRefBeginGroup* GcHandleAssign(GcHandleRefBeginGroup* self, BeginGroupConfigCallbackDelegate target)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Target = target;
        return self;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe GcHandleRefEndGroup* GcHandleAssign(GcHandleRefEndGroup* self, EndGroupConfigCallbackDelegate target)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Target = target;
        return self;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe GcHandleRefRingSize* GcHandleAssign(GcHandleRefRingSize* self, RingSizeCallbackDelegate target)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Target = target;
        return self;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe GcHandleRefGainBalance* GcHandleAssign(GcHandleRefGainBalance* self, GainBalanceCallbackDelegate target)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Target = target;
        return self;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe GcHandleRefObject* GcHandleAssign(GcHandleRefObject* self, ObjectCallbackDelegate target)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Target = target;
        return self;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe GcHandleRefChannels* GcHandleAssign(GcHandleRefChannels* self, ChannelsCountCallbackDelegate target)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Target = target;
        return self;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe GcHandleRefChannelState* GcHandleAssign(GcHandleRefChannelState* self, ChannelStateCallbackDelegate target)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Target = target;
        return self;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe GcHandleRefLevel* GcHandleAssign(GcHandleRefLevel* self, LevelIndicatorCallbackDelegate target)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Target = target;
        return self;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe GcHandleRefAgc* GcHandleAssign(GcHandleRefAgc* self, AgcCallbackDelegate target)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Target = target;
        return self;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe GcHandleRefSpeechSearch* GcHandleAssign(GcHandleRefSpeechSearch* self, SpeechSearchCallbackDelegate target)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Target = target;
        return self;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe GcHandleRefStretcher* GcHandleAssign(GcHandleRefStretcher* self, StretcherCallbackDelegate target)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Target = target;
        return self;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe GcHandleRefDenoiser* GcHandleAssign(GcHandleRefDenoiser* self, DenoiserCallbackDelegate target)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Target = target;
        return self;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe GcHandleRefHLFilter* GcHandleAssign(GcHandleRefHLFilter* self, HLFilterCallbackDelegate target)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Target = target;
        return self;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe GcHandleRefEndOfFile* GcHandleAssign(GcHandleRefEndOfFile* self, EndOfFileCallbackDelegate target)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Target = target;
        return self;
    }

    /// <summary>
    /// uint.MaxValue in __native_dllmain_reason means no DllMain reason has been recorded; any
    /// other value counts as attached.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NativeDllMainIsAttached()
    {
        int result;
        if (__native_dllmain_reason == uint.MaxValue)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return result != 0;
    }

    /// <summary>
    /// 1 is the Windows DLL_PROCESS_ATTACH reason and 0 is DLL_PROCESS_DETACH.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NativeDllMainIsProcessAttach()
    {
        return __native_dllmain_reason == 1u;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NativeDllMainIsProcessDetach()
    {
        return __native_dllmain_reason == 0u;
    }

    /// <summary>
    /// Same unset test, on __native_vcclrit_reason.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NativeVcclritIsRunning()
    {
        int result;
        if (__native_vcclrit_reason == uint.MaxValue)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return result != 0;
    }

    /// <summary>
    /// Trace: no recorded DllMain reason gives true, and a recorded vcclrit reason gives true.
    /// Otherwise the result is true only when the DllMain reason is neither 1 nor 0, so reason 2
    /// returns true and reason 1 returns false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NativeRuntimeIsShuttingDown()
    {
        int dllMainSet;
        if (__native_dllmain_reason == uint.MaxValue)
        {
            dllMainSet = 0;
        }
        else
        {
            dllMainSet = 1;
        }
        if (dllMainSet == 0)
        {
            return true;
        }
        int vcclritSet;
        if (__native_vcclrit_reason == uint.MaxValue)
        {
            vcclritSet = 0;
        }
        else
        {
            vcclritSet = 1;
        }
        if (vcclritSet != 0)
        {
            return true;
        }
        int result;
        if (__native_dllmain_reason != 1u && __native_dllmain_reason != 0u)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return result != 0;
    }

    /// <summary>
    /// Wraps both the first failure and the one raised while handling it; ExitAppDomainSafely uses
    /// this and passes null when the nested throw was not an Exception.
    /// </summary>
    internal static void ThrowNestedLoadFailure(Exception innerException, Exception nestedException)
    {
        throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void ThrowModuleLoadFailure(string errorMessage)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
    }

    /// <summary>
    /// Always throws; when called from InitializeNativeModule, the message is the one last stored
    /// in the LanguageSupport handle slot.
    /// </summary>
    internal static void ThrowModuleLoadFailure(string errorMessage, Exception innerException)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// The handler is added to ModuleUninitializer; RegisterUnloadEventsOrThrow passes
    /// UnloadEventHandler.
    /// </summary>
    internal static void RegisterUninitializer(EventHandler handler)
    {
        ModuleUnloadSupport.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// Reads the 16-byte _GUID in its native layout: a uint at 0, ushorts at 4 and 6, then eight
    /// single bytes at 8 to 15, in the order the Guid constructor takes them.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe Guid ToGuid(_GUID* guid)
    {
        return new Guid(*(uint*)guid, *(ushort*)((byte*)guid + 4), *(ushort*)((byte*)guid + 6), *((byte*)guid + 8), *((byte*)guid + 9), *((byte*)guid + 10), *((byte*)guid + 11), *((byte*)guid + 12), *((byte*)guid + 13), *((byte*)guid + 14), *((byte*)guid + 15));
    }

    /// <summary>
    /// The cookie is not read; the method always returns 0.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe int KeepAliveCookie(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ShouldRunExitCallback()
    {
        int result;
        // True when HasPerDomainInitializers() holds and PerDomainInitialized is clear, or when
        // HasPerProcessInitializers() holds, PerProcessInitialized is clear and native startup has
        // not begun.
        if (HasPerDomainInitializers() && !PerDomainInitialized || HasPerProcessInitializers() && !PerProcessInitialized && __native_startup_state == __enative_startup_state.__uninitialized)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return result != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsExitCallbackRegistered()
    {
        return ExitCallbackRegistered;
    }

    /// <summary>
    /// ResetExitEventsEnabled and the resets below each return one static to its starting value (0,
    /// false or Uninitialized); none of them takes the lock.
    /// </summary>
    internal static void ResetExitEventsEnabled()
    {
        ExitEventsEnabled = 0;
    }

    internal static void ResetExitHandled()
    {
        ExitHandled = 0;
    }

    internal static void ResetExitPending()
    {
        ExitPending = false;
    }

    internal static void ResetLoadProgress()
    {
        LoadProgress = CrtImplementationDetails.Progress.State.Uninitialized;
    }

    internal static void ResetShutdownProgress()
    {
        ShutdownProgress = CrtImplementationDetails.Progress.State.Uninitialized;
    }

    internal static void ResetUnloadProgress()
    {
        UnloadProgress = CrtImplementationDetails.Progress.State.Uninitialized;
    }

    internal static void ResetStartupProgress()
    {
        StartupProgress = CrtImplementationDetails.Progress.State.Uninitialized;
    }

    /// <summary>
    /// Throws only if InitializeDefaultAppDomain throws; otherwise it returns normally with the
    /// message left in the slot.
    /// </summary>
    [SecurityCritical]
    internal static unsafe void ThrowDefaultAppDomainLoadFailure(CrtImplementationDetails.LanguageSupport* self)
    {
        // The message is stored before InitializeDefaultAppDomain() runs, so it is already present if
        // InitializeDefaultAppDomain throws.
        GcHandleSetString((GcHandleSlot*)self, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        InitializeDefaultAppDomain();
    }

    /// <summary>
    /// The message is stored before registration, so if RegisterUninitializer throws, a caller that
    /// reads the slot with GcHandleGetString reports this step. The registered UnloadEventHandler
    /// does nothing while ExitEventsEnabled is 0.
    /// </summary>
    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe void RegisterUnloadEventsOrThrow(CrtImplementationDetails.LanguageSupport* self)
    {
        GcHandleSetString((GcHandleSlot*)self, "The C++ module failed to load during registration for the unload events.\n");
        RegisterUninitializer(new EventHandler(UnloadEventHandler));
    }

    [SecurityCritical]
    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs _exit_callback and then clears the related flags. The C runtime is shut down and the
    /// startup state reset only when NativeStartedByDomain is set.
    /// </summary>
    [SecurityCritical]
    internal static unsafe int ExitCallbackHandler(void* cookie)
    {
        // The exit callbacks run before _cexit, while the C runtime is still up.
        _exit_callback();
        PerDomainInitialized = false;
        // Only when NativeStartedByDomain is set do _cexit run and __native_startup_state return
        // to __uninitialized; the flag is then cleared, so a second call skips this block.
        if (NativeStartedByDomain)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            NativeStartedByDomain = false;
        }
        PerProcessInitialized = false;
        return 0;
    }

    /// <summary>
    /// Runs the domain's exit work at most once per reset, and only after ExitEventsEnabled has
    /// been set.
    /// </summary>
    [PrePrepareMethod, ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success), SecurityCritical]
    internal static void UnloadEventHandler(object source, EventArgs arguments)
    {
        if (ExitEventsEnabled == 0)
        {
            return;
        }
        // Exchange returns the old value, so only the first caller after a reset sees 0; later
        // calls return at once.
        if (Interlocked.Exchange(ref ExitHandled, 1) != 0)
        {
            return;
        }
        // The decrement happens before the callback, so the last domain is known up front: with
        // two initialized domains the first unload leaves 1 and only runs the app exit callback,
        // and the second leaves 0 and also calls CleanUpProcess.
        bool flag = Interlocked.Decrement(ref InitializedDomainCount) == 0;
        RunAppExitCallback();
        if (flag)
        {
            CleanUpProcess();
        }
    }

    /// <summary>
    /// Undo path for a failed start-up: the same decrement, callback and possible CleanUpProcess as
    /// UnloadEventHandler, with no ExitEventsEnabled or ExitHandled checks. Any throw becomes a
    /// ModuleLoadExceptionHandlerException holding both the start-up failure and the nested one.
    /// </summary>
    [DebuggerStepThrough, SecurityCritical, ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void ExitAppDomainSafely(CrtImplementationDetails.LanguageSupport* self, Exception innerException)
    {
        try
        {
            bool flag = Interlocked.Decrement(ref InitializedDomainCount) == 0;
            RunAppExitCallback();
            if (flag)
            {
                CleanUpProcess();
            }
        }
        catch (Exception nested)
        {
            ThrowNestedLoadFailure(innerException, nested);
        }
        catch
        {
            ThrowNestedLoadFailure(innerException, null);
        }
    }

    /// <summary>
    /// The first word of LanguageSupport is the GC handle slot that carries the current error
    /// message; ImHandleInit allocates it and ImHandleRelease frees it, once each.
    /// </summary>
    [SecurityCritical]
    internal static unsafe CrtImplementationDetails.LanguageSupport* ImHandleInit(CrtImplementationDetails.LanguageSupport* self)
    {
        GcHandleAllocate((GcHandleSlot*)self);
        return self;
    }

    [SecurityCritical]
    internal static unsafe void ImHandleRelease(CrtImplementationDetails.LanguageSupport* self)
    {
        GcHandleFree((GcHandleSlot*)self);
    }

    /// <summary>
    /// Flow: store the generic message, count this domain, then run RunStartupSteps. On any failure
    /// the count is undone through ExitAppDomainSafely only if it was taken, and
    /// ModuleLoadException is thrown with whatever message the slot holds at that moment.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success), DebuggerStepThrough, SecurityCritical]
    internal static unsafe void InitializeNativeModule(CrtImplementationDetails.LanguageSupport* self)
    {
        bool flag = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            GcHandleSetString((GcHandleSlot*)self, "The C++ module failed to load.\n");
            // The increment and flag = true sit in the finally of an empty try inside a
            // constrained region, so a thread abort cannot land between them; flag then tells the
            // catch blocks whether InitializedDomainCount must be decremented.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref InitializedDomainCount);
                flag = true;
            }
            RunStartupSteps(self);
        }
        catch (Exception failure)
        {
            if (flag)
            {
                // If ExitAppDomainSafely throws, its nested exception propagates and the
                // ModuleLoadException below is never reached.
                ExitAppDomainSafely(self, failure);
            }
            ThrowModuleLoadFailure(GcHandleGetString((GcHandleSlot*)self), failure);
        }
        catch
        {
            // Throws that are not Exception objects land here, so null is passed as the inner
            // exception.
            if (flag)
            {
                ExitAppDomainSafely(self, null);
            }
            ThrowModuleLoadFailure(GcHandleGetString((GcHandleSlot*)self), null);
        }
    }

    /// <summary>
    /// Allocates the message slot's handle with no target; GcHandleSetString fills it later.
    /// </summary>
    [DebuggerStepThrough, SecuritySafeCritical]
    internal static unsafe GcHandleSlot* GcHandleAllocate(GcHandleSlot* self)
    {
        IntPtr handlePtr = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)handlePtr.ToPointer();
        return self;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe void GcHandleFree(GcHandleSlot* self)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Free();
        *(int*)self = 0;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe GcHandleSlot* GcHandleSetString(GcHandleSlot* self, string target)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        handle.Target = target;
        return self;
    }

    /// <summary>
    /// A null target returns null; a target that is not a string makes the cast throw
    /// InvalidCastException.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe string GcHandleGetString(GcHandleSlot* self)
    {
        IntPtr handlePtr = new IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)handlePtr;
        return (string)handle.Target;
    }

    /// <summary>
    /// Rebuilds a GCHandle from ValueHandle and returns that handle boxed as ValueType, or null
    /// when ValueHandle is null.
    /// </summary>
    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe ValueType GetValueHandleTarget()
    {
        if (ValueHandle != null)
        {
            IntPtr ptr = new IntPtr(ValueHandle);
            return (ValueType)GCHandle.FromIntPtr(ptr);
        }
        return null;
    }

    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe void SetValueHandleTarget(object value)
    {
        // ValueHandle is cleared before SetLockObject(value) runs, so GetValueHandleTarget returns
        // null until SetLockObject sets it again.
        ValueHandle = null;
        SetLockObject(value);
    }

    /// <summary>
    /// True when GetLockObject returns a non-null object.
    /// </summary>
    [DebuggerStepThrough, SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasLockObject()
    {
        int result;
        if (GetLockObject() == null)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        return result != 0;
    }

    /// <summary>
    /// The first entry creates a fresh object as the lock and restarts the count, so depth goes
    /// from 0 to 1; nested entries only increment, from 1 to 2 and so on.
    /// </summary>
    [DebuggerStepThrough, SecurityCritical]
    internal static void EnterLockDepth()
    {
        if (!HasLockObject())
        {
            SetValueHandleTarget(new object());
            LockDepth = 0;
        }
        LockDepth++;
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static void ExitLockDepth()
    {
        // When the depth drops to 0, FreeLockObject() runs. Calls must therefore pair exactly with
        // EnterLockDepth, or the final step runs early or never.
        LockDepth--;
        if (LockDepth == 0)
        {
            FreeLockObject();
        }
    }

    /// <summary>
    /// Monitor.Enter throws ArgumentNullException for a null object, so callers go through
    /// TryMonitorEnter, which checks HasLockObject first.
    /// </summary>
    [DebuggerStepThrough, SecurityCritical]
    internal static void MonitorEnterLock()
    {
        Monitor.Enter(GetLockObject());
    }

    [SecurityCritical, DebuggerStepThrough]
    internal static void MonitorExitLock()
    {
        Monitor.Exit(GetLockObject());
    }

    /// <summary>
    /// Returns true only after the monitor was entered; false means there is no lock object and no
    /// lock is held.
    /// </summary>
    [DebuggerStepThrough, SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryMonitorEnter()
    {
        bool flag = false;
        if (HasLockObject())
        {
            MonitorEnterLock();
            flag = true;
        }
        return flag;
    }

    /// <summary>
    /// Exits only when a lock object exists; it must follow a successful TryMonitorEnter on the
    /// same thread, because Monitor.Exit throws SynchronizationLockException when the thread does
    /// not hold the lock.
    /// </summary>
    [SecurityCritical, DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryMonitorExit()
    {
        bool flag = false;
        if (HasLockObject())
        {
            MonitorExitLock();
            flag = true;
        }
        return flag;
    }

    /// <summary>
    /// Always raises LockDepth, even when it then returns false, so each call needs a matching
    /// ReleaseLockDepth.
    /// </summary>
    [DebuggerStepThrough, SecurityCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EnsureLockObject()
    {
        EnterLockDepth();
        return HasLockObject();
    }

    [DebuggerStepThrough, SecurityCritical]
    internal static void ReleaseLockDepth()
    {
        ExitLockDepth();
    }

    /// <summary>
    /// Appends func to an exit list whose begin and end are stored encoded and whose capacity in
    /// 4-byte slots is *__pexit_list_size. Returns -1 for a null func, when no lock object exists,
    /// or when memory runs out; returns 0 once func is stored and both pointers are re-encoded.
    /// Every change to the list happens while the monitor is held.
    /// </summary>
    [SecurityCritical]
    internal static unsafe int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e)
    {
        bool flag = true;
        delegate*<void> added = null;
        if (func == null)
        {
            return -1;
        }
        if (TryMonitorEnter() == flag)
        {
            try
            {
                try
                {
                    // Both pointers are decoded before use, and used is the byte length of the
                    // filled part.
                    delegate*<void>* begin = (delegate*<void>*)DecodePointer((void*)*(int*)__ponexitbegin_e);
                    delegate*<void>* end = (delegate*<void>*)DecodePointer((void*)*(int*)__ponexitend_e);
                    int used = (int)((nint)end - (nint)begin);
                    // Grows only when the list is full: with size 32 and 32 used slots, 31 < 32
                    // grows the list; with 31 used slots, 31 < 31 does not.
                    if ((uint)(*(int*)__pexit_list_size - 1) < (uint)used >> 2)
                    {
                        try
                        {
                            // The new byte size is size * 4 plus the smaller of size * 4 and 2048:
                            // 32 slots go from 128 to 256 bytes, and 1024 slots from 4096 to 6144.
                            uint size = (uint)(*(int*)__pexit_list_size * 4);
                            uint increment;
                            if (size < 2048u)
                            {
                                increment = size;
                            }
                            else
                            {
                                increment = 2048u;
                            }
                            IntPtr newSize = new IntPtr((int)(size + increment));
                            IntPtr oldBlock = new IntPtr((void*)begin);
                            IntPtr block = Marshal.ReAllocHGlobal(oldBlock, newSize);
                            end = (delegate*<void>*)((nint)block.ToPointer() + used);
                            begin = (delegate*<void>*)block.ToPointer();
                            // The slot count grows by the smaller of count and 512, which equals
                            // the byte growth divided by 4: 32 becomes 64 and 1024 becomes 1536.
                            uint count = (uint)*(int*)__pexit_list_size;
                            uint grow;
                            if (512u < count)
                            {
                                grow = 512u;
                            }
                            else
                            {
                                grow = count;
                            }
                            *(int*)__pexit_list_size = (int)(count + grow);
                        }
                        catch (OutOfMemoryException)
                        {
                            // Fallback when the larger request fails: it asks ReAllocHGlobal for a
                            // block just 8 bytes, two slots, bigger.
                            IntPtr newSize = new IntPtr(*(int*)__pexit_list_size * 4 + 8);
                            IntPtr oldBlock = new IntPtr((void*)begin);
                            IntPtr block = Marshal.ReAllocHGlobal(oldBlock, newSize);
                            // end is rebased onto the new block: the new begin plus the old filled
                            // length.
                            end = (delegate*<void>*)((nint)block.ToPointer() - (nint)begin + (nint)end);
                            begin = (delegate*<void>*)block.ToPointer();
                            *(int*)__pexit_list_size = *(int*)__pexit_list_size + 2;
                        }
                    }
                    *(int*)end = (int)func;
                    // func has been written into the slot at end; end then moves one 4-byte slot
                    // on, and both pointers are re-encoded before the lock is released.
                    end = (delegate*<void>*)((nint)end + 4);
                    // added marks success; it stays null when an OutOfMemoryException from the
                    // fallback reaches the outer catch, which swallows it so that -1 is returned.
                    added = func;
                    *(int*)__ponexitbegin_e = (int)EncodePointer((void*)begin);
                    *(int*)__ponexitend_e = (int)EncodePointer((void*)end);
                }
                catch (OutOfMemoryException)
                {
                }
            }
            finally
            {
                // Once entered, the monitor is exited on every path, including the swallowed
                // out-of-memory case.
                TryMonitorExit();
            }
            if (added != null)
            {
                return 0;
            }
        }
        return -1;
    }

    /// <summary>
    /// Sets up the process-wide list with a 128-byte block, 32 slots, and begin equal to end,
    /// meaning empty. Returns 1 only when EnsureLockObject succeeds, and that call raises LockDepth
    /// in either case.
    /// </summary>
    [DebuggerStepThrough, SecurityCritical]
    internal static unsafe int _initatexit_m()
    {
        bool flag = true;
        int result = 0;
        if (EnsureLockObject() == flag)
        {
            IntPtr block = Marshal.AllocHGlobal(128);
            __onexitbegin_m = (delegate*<void>*)EncodePointer(block.ToPointer());
            __onexitend_m = __onexitbegin_m;
            __exit_list_size = 32u;
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Same set-up for the per-domain list, but it returns 1 even when no lock object exists and no
    /// list was allocated.
    /// </summary>
    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain()
    {
        bool flag = true;
        if (EnsureLockObject() == flag)
        {
            IntPtr block = Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(block.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }

    /// <summary>
    /// Returns the handle of the module that defines ThisModule, the module this code is part of.
    /// </summary>
    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle()
    {
        return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// The pointer's value is used as a metadata method token and resolved in this module, so the
    /// token must belong to this module; the result is that method's native entry point.
    /// </summary>
    [SecurityCritical, DebuggerStepThrough]
    internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        ModuleHandle moduleHandle = GetThisModuleHandle();
        RuntimeMethodHandle runtimeMethodHandle = moduleHandle.ResolveMethodHandle((int)methodToken);
        IntPtr functionPointer = runtimeMethodHandle.GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }
}
