/*
 * Wraps a native packet data provider built over a PacketSource's native source. The constructor
 * allocates and creates the provider, InitOnStream selects a stream index, and NativeProvider
 * exposes the pointer inside the assembly. Both throw FFMpegException with code 0 when the
 * provider was not created.
 */
using std;
using System;
using System.Collections.Concurrent;
using System.Dynamic;

namespace FFMpegInterop
{
    public unsafe partial class FFMpegPacketProvider: IFFMpegPacketProvider, IDisposable
    {
        private FFMpegWrapper.PktDataProvider* _provider;
        /// <summary>
        /// Holds the source for this object's lifetime.
        /// </summary>
        private PacketSource _source;

        public FFMpegPacketProvider(PacketSource source)
        {
            _source = source;
            FFMpegWrapper.PktDataProvider* prov = (FFMpegWrapper.PktDataProvider*)Module1.AllocateMemory(36u);
            // source.NativeSource is read here, so source must be non-null and its native source
            // must be available.
            _provider = prov != null ? Module1.CreatePacketDataProvider(prov, source.NativeSource) : null;
        }

        public void InitOnStream(int idx)
        {
            if (_provider == null)
            {
                throw new FFMpegException("PktSource not initialized", 0);
            }
            int code = Module1.SetPacketDataIndex(_provider, idx);
            // A negative result is an error code and becomes the exception's Cause; zero and
            // positive results count as success.
            if (code < 0)
            {
                throw new FFMpegException("Failed to init: code - ", code);
            }
        }

        internal FFMpegWrapper.PktDataProvider* NativeProvider {
            get
            {
                if (_provider == null) {
                    throw new FFMpegException("PktSource not initialized", 0);
                }
                return _provider;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}  // namespace FFMpegInterop
