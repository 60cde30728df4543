using System;
using System.Runtime.InteropServices;
using FFMpegWrapper;

namespace FFMpegInterop
{
    /// <summary>
    /// Unmanaged buffer abstraction class (like in ffmpeg - AVBufferRef)
    /// <para>Contains either an unmanaged pointer to data or a managed copy of data.</para>
    /// </summary>
    public unsafe class UnmanagedBuffer: IDisposable
    {
        /// <summary>
        /// Null when the buffer holds a managed copy; non-null means native data, and
        /// ReleaseManagedData frees it.
        /// </summary>
        private BufferRef* _pWrapperBuffer;
        /// <summary>
        /// Only the first plane of a source frame carries an index of zero or more; every other
        /// buffer uses -1.
        /// </summary>
        private int _planeIndex;
        /// <summary>
        /// Managed copy of the data; null when the buffer wraps native memory.
        /// </summary>
        private byte[] _bytes;

        /// <summary>
        /// Constructor.
        /// <para>Usefull if you want to wrap a native internal ffmpegwrapper's memory</para>
        /// </summary>
        /// <param name="pData">Pointer to external unmanaged data buffer to be stored here (unsafe)</param>
        /// <param name="size">Full size of external buffer</param>
        /// <param name="planeIndex">Set to valid value (>=0) only for 1st frame plane pixels array ("source" frame)
        /// <para>or just set to -1 for all other buffers as an internal uses as a part of filtering an FFMpeg processing pipeline</para></param>
        public UnmanagedBuffer(IntPtr pData, int size, int planeIndex)
        {
            _planeIndex = planeIndex;
            // The reference holder is allocated first, and if its initialisation throws, the
            // holder is deleted before rethrowing so it does not leak.
            BufferRef* pRef = (BufferRef*)NativeMethods.AllocateMemory((uint)sizeof(BufferRef));
            try {
                if (pRef != null)
             {
                    _pWrapperBuffer = NativeMethods.InitBufferRef(pRef, (byte*)pData.ToPointer(),  size);
                }
                else
                    _pWrapperBuffer = null;
            }
            catch
            {
                NativeMethods.delete(pRef);
                throw;
            }
        }

        /// <summary>
        /// Makes a private element-by-element copy, so later changes to the caller's array do not
        /// reach this buffer; a null array throws on the Length read.
        /// </summary>
        public UnmanagedBuffer(byte[] data)
        {

            _pWrapperBuffer = null;
            _planeIndex = -1;


            int len = data.Length;
            this._bytes = new byte[len];
            for (int i = 0; i < data.Length; i++)
            {
                this._bytes[i] = data[i];
            }
        }
        /// <summary>
        /// Unmanaged ctor for the encapculation of native pointers respective to UnmanagedBuffer instance
        /// </summary>
        /// <param name="pWrapperBuffer">AVBufferRef native pointer (unsafe)</param>
        /// <param name="planeIndex">Set to valid value (>=0) only for 1st frame plane pixels array ("source" frame)
        ///<para>or just set to -1 for all other buffers as an internal uses as a part of filtering an FFMpeg processing pipeline</para> </param>
        internal UnmanagedBuffer(BufferRef* pWrapperBuffer, int planeIndex)
        {
            _pWrapperBuffer = pWrapperBuffer;
            _planeIndex = planeIndex;
            _bytes = null;
        }

        /// <summary>
        /// Drops the native pointer without releasing it, so Dispose no longer frees memory whose
        /// ownership has passed to a native frame.
        /// </summary>
        internal void Forget()
        {
            _pWrapperBuffer = null;
            _planeIndex = -1;
        }
        /// <summary>
        /// For a managed buffer, every call allocates new native memory and a new reference and
        /// copies the bytes into them; nothing here keeps or frees that result.
        /// </summary>
        internal BufferRef* GetBufferPtr()
        {
            if (_pWrapperBuffer != null) return _pWrapperBuffer;
            if (_bytes == null)
            {
                {
                    if (Logging.GetLogger() != null)
                        Logging.GetLogger().PrintWarning("UnmanagedBuffer is not set");
                }

                return null;
            }
            // The byte copy goes to raw memory before the reference is built, and that reference
            // then points at this copy.
            byte* pstr = (byte*)NativeMethods.AllocateRawMemory((uint)_bytes.Length);
            IntPtr ipstr = (IntPtr)pstr;
            Marshal.Copy(_bytes, 0, ipstr, _bytes.Length);

            BufferRef* pRef = (BufferRef*)NativeMethods.AllocateMemory((uint)sizeof(BufferRef));
            try
            {
                if (pRef != null)
                {
                    return NativeMethods.InitBufferRef(pRef, pstr, _bytes.Length);
                }
                else
                    return null;
            }
            catch
            {
                NativeMethods.delete(pRef);
                throw;
            }
        }

        internal int GetPlaneIndex()
        {
            return _planeIndex;
        }

        internal bool IsFromNative()
        {
            return (_pWrapperBuffer != null);
        }

        /// <summary>
        /// Clears the managed copy and, if a native reference is still held, releases and deletes
        /// it; a warning is logged first because Forget has not been called.
        /// </summary>
        void ReleaseManagedData()
        {
            if (_bytes != null)
            {
                _bytes = null;
            }
            if (_pWrapperBuffer != null)
            {
                {
                    if (Logging.GetLogger() != null)
                        Logging.GetLogger().PrintWarning("UnmanagedBuffer has non-null native buffer pointer");
                }
                BufferRef* tp = _pWrapperBuffer;
                if (tp != null)
                {
                    NativeMethods.ReleaseBufferRef(tp);
                    NativeMethods.delete(tp);
                    _pWrapperBuffer = null;
                }

            }
        }


        /// <summary>
        /// Buffer size in bytes
        /// </summary>
        public int GetBytesCount()
        {
            {
                // Native size wins when both a pointer and a managed array exist.
                if (_pWrapperBuffer != null)
                    return NativeMethods.GetBufferRefCount(_pWrapperBuffer);
            }
            {
                if (_bytes == null) return 0;
                return _bytes.Length;
            }
        }

        /// <summary>
        /// Returns the bytes of the buffer: the managed array itself, or a copy of the native data.
        /// </summary>
        public byte[] GetBytes()
        {
            {
                if (_bytes == null && _pWrapperBuffer == null)
                {
                    {
                        if (Logging.GetLogger() != null)
                            Logging.GetLogger().PrintWarning("UnmanagedBuffer is not set");
                    }

                    return null;
                }

            }
            {
                // Returns the internal array itself, not a copy, so a caller that writes to it
                // changes this buffer.
                if (_bytes != null)
                    return _bytes;
            }

            // Native data is copied into a new array on every call.
            byte[] ret = new byte[NativeMethods.GetBufferRefCount(_pWrapperBuffer)];
            Marshal.Copy((IntPtr)NativeMethods.GetBufferData(_pWrapperBuffer), ret, 0, ret.Length);
            return ret;
        }

        /// <summary>
        /// Copies up to count bytes of the buffer into data at offset and returns how many it
        /// copied.
        /// </summary>
        public int GetBytes(byte[] data, int offset, int count)
        {
            int size = Math.Min(count, GetBytesCount());
            if (_bytes != null)
                Buffer.BlockCopy(_bytes, 0, data, offset, size);
            else if (_pWrapperBuffer != null)
                Marshal.Copy((IntPtr)NativeMethods.GetBufferData(_pWrapperBuffer), data, offset, size);
            return size;
        }

        /// <summary>
        /// Reads the data as 16-bit values in the machine's byte order; an odd trailing byte is
        /// dropped, e.g. 5 bytes give 2 shorts.
        /// </summary>
        public short[] GetShorts()
        {
            byte[] arr = this._bytes;
            if (arr == null && _pWrapperBuffer == null)
            {
                {
                    if (Logging.GetLogger() != null)
                        Logging.GetLogger().PrintWarning("UnmanagedBuffer is not set");
                }

                return null;
            }
            if (arr != null)
            {
                int size = arr.Length / 2;
                short[] shorts = new short[size];
                for (int i = 0; i < arr.Length / 2; i++)
                {
                    byte[] twobytes = new byte[2];
                    int t = i * 2;
                    twobytes[0] = arr[t];
                    twobytes[1] = _bytes[t + 1];
                    shorts[i] = BitConverter.ToInt16(twobytes, 0);
                }
                return shorts;
            }
            // Integer division: a 7-byte native buffer gives 3 shorts.
            short[] ret = new short[NativeMethods.GetBufferRefCount(_pWrapperBuffer) / 2];
            Marshal.Copy((IntPtr)NativeMethods.GetBufferData(_pWrapperBuffer), ret, 0, ret.Length);
            return ret;
        }

        /// <summary>
        /// Explicit call of destructor
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // No finalizer path: if Dispose is never called, a native reference that is still held
            // is not released here.
            if (disposing)
            {
                ReleaseManagedData();
            }
        }
        /// <summary>
        /// Destructor
        /// </summary>
		public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
