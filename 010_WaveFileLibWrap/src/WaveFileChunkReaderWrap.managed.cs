/*
 * Holds a pointer to a native wave file chunk reader; Dispose forwards to Dispose(true) and then
 * suppresses finalization.
 */
using System;

using SRCS = System.Runtime.CompilerServices;
using OpenMP = Microsoft.VisualC;
    
namespace WaveFileLibWrap
{
    public partial class WaveFileChunkReaderWrap : IDisposable
    {
        private unsafe WaveFileChunkReader* m_nativeStream;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
