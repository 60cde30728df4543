/*
 * Wraps a managed IFFMpegLogger in a GCHandle so the object stays reachable while this wrapper
 * exists. Each severity method takes a null-terminated ANSI C string, converts it to a managed
 * string and forwards it to the same-named method of that logger.
 */
namespace FFMpegInterop
{
	using global::System;
	using global::System.Runtime.InteropServices;
	internal unsafe class Logger
	{
		private GCHandle _logger;

		public Logger(IFFMpegLogger logger)
		{
			this._logger = GCHandle.Alloc(logger);
		}

		public IFFMpegLogger GetLogger()
		{
			return (IFFMpegLogger)this._logger.Target;
		}

		public virtual void PrintDebug(sbyte* message)
		{
			// A null pointer converts to a null string, which is passed on to the logger
			// unchanged.
			this.GetLogger().PrintDebug(Marshal.PtrToStringAnsi(new global::System.IntPtr(message)));
		}

		public virtual void PrintInfo(sbyte* message)
		{
			this.GetLogger().PrintInfo(Marshal.PtrToStringAnsi(new global::System.IntPtr(message)));
		}

		public virtual void PrintWarning(sbyte* message)
		{
			this.GetLogger().PrintWarning(Marshal.PtrToStringAnsi(new global::System.IntPtr(message)));
		}

		public virtual void PrintError(sbyte* message)
		{
			this.GetLogger().PrintError(Marshal.PtrToStringAnsi(new global::System.IntPtr(message)));
		}

		public virtual void PrintFatal(sbyte* message)
		{
			this.GetLogger().PrintFatal(Marshal.PtrToStringAnsi(new global::System.IntPtr(message)));
		}
	}

}
