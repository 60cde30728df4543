/*
 * Declares the native functions the module calls through platform invoke: C runtime memory and
 * exit routines, the winmm multimedia I/O functions for reading and writing RIFF chunks, kernel32
 * resource and pointer-encoding functions, and Sleep. The C runtime malloc and free are exposed
 * under the names @new and delete, and the wave file wrapper and WaveFileDestroyAndFree use them
 * as a pair to allocate and release native objects. Two entries, _getFiberPtrId and
 * __security_init_cookie, name no DLL, so they bind to native code within the module itself.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	/// <summary>
	/// malloc takes a byte count and returns null when it cannot allocate; the WaveFile constructor
	/// skips construction in that case.
	/// </summary>
	[DllImport("msvcrt.dll", EntryPoint = "malloc", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* @new(ulong p0);

	/// <summary>
	/// mmioGetInfo copies the file's I/O buffer state into the given structure; mmioAdvance moves
	/// that buffer, and mmioSetInfo hands the changed state back to the file.
	/// </summary>
	[DllImport("winmm.dll", EntryPoint = "mmioGetInfo", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint mmioGetInfo(HMMIO__* p0, _MMIOINFO* p1, uint p2);

	/// <summary>
	/// mmioSeek returns the new offset from the start of the file, or -1 on failure.
	/// </summary>
	[DllImport("winmm.dll", EntryPoint = "mmioSeek", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int mmioSeek(HMMIO__* p0, int p1, int p2);

	/// <summary>
	/// FindResourceA, LoadResource, LockResource and SizeofResource together locate a module
	/// resource, load it, give a pointer to its bytes and report its length.
	/// </summary>
	[DllImport("kernel32.dll", EntryPoint = "LockResource", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* LockResource(void* p0);

	/// <summary>
	/// mmioDescend enters a chunk matching the search info, optionally inside a parent chunk;
	/// mmioAscend leaves it, and after mmioCreateChunk it also writes the chunk's final size.
	/// </summary>
	[DllImport("winmm.dll", EntryPoint = "mmioDescend", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint mmioDescend(HMMIO__* p0, _MMCKINFO* p1, _MMCKINFO* p2, uint p3);

	[DllImport("winmm.dll", EntryPoint = "mmioSetInfo", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint mmioSetInfo(HMMIO__* p0, _MMIOINFO* p1, uint p2);

	[DllImport("msvcrt.dll", EntryPoint = "free", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void delete(void* p0);

	[DllImport("winmm.dll", EntryPoint = "mmioAscend", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint mmioAscend(HMMIO__* p0, _MMCKINFO* p1, uint p2);

	[DllImport("kernel32.dll", EntryPoint = "SizeofResource", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint SizeofResource(HINSTANCE__* p0, HRSRC__* p1);

	[DllImport("winmm.dll", EntryPoint = "mmioAdvance", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint mmioAdvance(HMMIO__* p0, _MMIOINFO* p1, uint p2);

	[DllImport("winmm.dll", EntryPoint = "mmioClose", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint mmioClose(HMMIO__* p0, uint p1);

	[DllImport("winmm.dll", EntryPoint = "mmioCreateChunk", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint mmioCreateChunk(HMMIO__* p0, _MMCKINFO* p1, uint p2);

	[DllImport("kernel32.dll", EntryPoint = "LoadResource", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* LoadResource(HINSTANCE__* p0, HRSRC__* p1);

	[DllImport("kernel32.dll", EntryPoint = "FindResourceA", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HRSRC__* FindResourceA(HINSTANCE__* p0, sbyte* p1, sbyte* p2);

	/// <summary>
	/// mmioRead and mmioWrite return the number of bytes moved, 0 at end of file when reading, or
	/// -1 on error.
	/// </summary>
	[DllImport("winmm.dll", EntryPoint = "mmioWrite", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int mmioWrite(HMMIO__* p0, sbyte* p1, int p2);

	/// <summary>
	/// mmioOpenA returns a null handle on failure.
	/// </summary>
	[DllImport("winmm.dll", EntryPoint = "mmioOpenA", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HMMIO__* mmioOpenA(sbyte* p0, _MMIOINFO* p1, uint p2);

	[DllImport("winmm.dll", EntryPoint = "mmioRead", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int mmioRead(HMMIO__* p0, sbyte* p1, int p2);

	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public static extern unsafe void* DecodePointer(void* Ptr);

	/// <summary>
	/// EncodePointer hides a pointer value, and DecodePointer reverses it; the two exit list
	/// initializers store their list starts in encoded form.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public static extern unsafe void* EncodePointer(void* Ptr);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* _getFiberPtrId();

	/// <summary>
	/// _amsg_exit ends the process with the runtime error message for the given code.
	/// </summary>
	[DllImport("msvcr100.dll", EntryPoint = "_amsg_exit", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _amsg_exit(int p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void __security_init_cookie();

	[DllImport("kernel32.dll", EntryPoint = "Sleep", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void Sleep(uint p0);

	/// <summary>
	/// _cexit runs the C runtime's termination steps without ending the process;
	/// ExitCallbackHandler calls it only for a runtime this domain started.
	/// </summary>
	[DllImport("msvcr100.dll", EntryPoint = "_cexit", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _cexit();

	[DllImport("msvcr100.dll", EntryPoint = "__FrameUnwindFilter", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);
}
