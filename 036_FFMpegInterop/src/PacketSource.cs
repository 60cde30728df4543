/*
 * Base for packet readers that wrap a native packet source pointer, which derived classes create
 * in MakeNativeSource. NativeSource throws FFMpegException until that pointer is set. Explicit
 * disposal calls ReleaseUnmanagedData once and only warns on later calls. The false path warns if
 * explicit disposal never ran, and SetNotDisposed clears the flag so a later Dispose releases
 * again.
 */
using System;
using System.Runtime.ExceptionServices;
using FFMpegWrapper;

namespace FFMpegInterop
{
	public abstract partial class PacketSource : IDisposable
	{
		protected unsafe Pkt_Source* _reader;
		private bool _isDisposed;

		private void DisposeManaged()
		{
			GC.SuppressFinalize(this);

			if (_isDisposed)
			{
				if (Logging.GetLogger() != null)
					Logging.GetLogger().PrintWarning("PacketSource is disposed twice!");
			}
			else
			{
				_isDisposed = true;
				ReleaseUnmanagedData();
			}
		}

		private void ReleaseOnFinalize()
		{
			// The warning appears only when this path runs without a prior explicit Dispose;
			// ReleaseUnmanagedData is called in either case.
			if (!_isDisposed)
			{
				if (Logging.GetLogger() != null)
					Logging.GetLogger().PrintWarning("PacketSource is not disposed explicitly!");
			}

			ReleaseUnmanagedData();
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
				DisposeManaged();
			else
				ReleaseOnFinalize();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}


		public unsafe PacketSource()
        {
            _reader = null;
            _isDisposed = false;
            {
                var message = ("PacketSource::PacketSource()");
                if (Logging.GetLogger() != null)
                    Logging.GetLogger().PrintDebug(message);
            }
        }

		protected abstract unsafe void MakeNativeSource();

		internal unsafe Pkt_Source* NativeSource
		{
			get
			{
				var src = _reader;
				if (src == null)
				{
					throw new FFMpegException("Can't get not initialized pkt_source.", 0);
				}
				return src;
			}
		}


        /// <summary>
        /// Resets the flag, so the next explicit Dispose calls ReleaseUnmanagedData again instead
        /// of only warning.
        /// </summary>
        internal void SetNotDisposed()
        {
            _isDisposed = false;
        }

    }


}
