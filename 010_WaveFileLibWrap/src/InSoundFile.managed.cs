/*
 * Holds a pointer to a native input sound stream opened from a file name; Dispose forwards to
 * Dispose(true) and suppresses finalization.
 */
using System;
using System.Runtime.InteropServices;
using SRCS = System.Runtime.CompilerServices;
using OpenMP = Microsoft.VisualC;
namespace WaveFileLibWrap
{
	public partial class InSoundFile : IDisposable
	{
		private unsafe InputSoundFileStream* m_nativeStream;

		public unsafe InSoundFile(string _name)
		{
			// Copies the name into unmanaged UTF-16 memory for the native opener; the finally
			// block frees it even when opening fails.
			IntPtr ptr = Marshal.StringToHGlobalUni(_name);
			try
			{
				InputSoundFileStream* stream = Module1.OpenInputSoundFileStream((char*)ptr.ToPointer());
				m_nativeStream = stream;
				// A null pointer means the native open failed.
				if (stream == null)
				{
					throw new NotSupportedException("Cannot open file");
				}
			}
			finally
			{
				Marshal.FreeHGlobal(ptr);
			}
		}
		public InSoundFile()
		{
		}
		public virtual bool SeekSupported
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return true;
			}
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
