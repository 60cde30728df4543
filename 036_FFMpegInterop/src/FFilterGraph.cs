using System;
using System.Runtime.ExceptionServices;
using FFMpegWrapper;

namespace FFMpegInterop
{
    public partial class FFilterGraph : IDisposable
    {
        protected unsafe FilterGraph* _graph;

        /// <summary>
        /// The disposing path releases managed data and returns, so the finalizer path alone calls
        /// ReleaseUnmanagedData.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseManagedData();
                return;
            }
            ReleaseUnmanagedData();
        }

        public void Dispose()
        {
            Dispose(true);
            // means "don't call the destructor (if any) because I've cleaned up everything already : the behavior would be identical but faster.
            GC.SuppressFinalize(this);
        }

        public unsafe FFilterGraph()
        {
            _graph = null;
        }

        /// <summary>
        /// Null until a derived class creates the native graph; the static helpers check this
        /// before using it.
        /// </summary>
        internal unsafe FilterGraph* NativeGraph => _graph;
    };
}
