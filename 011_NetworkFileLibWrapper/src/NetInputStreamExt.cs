/*
 * Wraps a native file stream with an optional managed read buffer and tracks offsets as unsigned
 * 32-bit values. When buffered reading is on and the buffer is non-empty, Position is the buffer's
 * stream offset plus the read position inside it. Otherwise Position is the raw stream position.
 * Eof compares only the raw position with the file size. Disposal and finalization both end in
 * Release.
 */
using System;

namespace NetworkFileLibWrapper
{
    public partial class NetInputStream : IDisposable
    {
        private unsafe nfl.BaseFileStreamExt* mNativeStream;
        private uint mStreamPos;
        private uint mFileSize;
        private string mFileName;
        private bool __BUFFREAD__;
        private uint __BUFFMAXSIZE__;
        private unsafe std.NativeByteBuffer* mBuffer;
        /// <summary>
        /// Stream offset of the buffer's first byte; __getPosition adds mInBufferPosition to it.
        /// </summary>
        private uint mBufferInStreamOffset;
        private uint mInBufferPosition;

        public long Length
        {
            get
            {
                // The value is widened from uint through ulong, so Length is never negative.
                return (long)((ulong)this.mFileSize);
            }
        }

        public string FileName
        {
            get
            {
                return this.mFileName;
            }
        }

        public long Position
        {
            get
            {
                return (long)((ulong)this.__getPosition());
            }
        }

        /// <summary>
        /// Default buffer cap of 2097152 bytes, which is 2 × 1024 × 1024.
        /// </summary>
        private static uint __DEFAULT_BUFFMAXSIZE__ = 2097152u;

        private unsafe uint __getPosition()
        {
            if (this.__BUFFREAD__)
            {
                // An empty buffer falls back to mStreamPos, so Position stays meaningful before
                // the first fill.
                if (this.mBuffer->__Length != 0u)
                {
                    // E.g. a buffer loaded at stream offset 4096 with 100 bytes consumed reports
                    // 4196.
                    return this.mInBufferPosition + this.mBufferInStreamOffset;
                }
            }

            return this.mStreamPos;
        }

        private unsafe uint __Left()
        {
            // Unread bytes left in the buffer, e.g. length 500 at in-buffer position 120 leaves
            // 380; an empty buffer gives 0.
            return this.mBuffer->__Length != 0u ? this.mBuffer->__Length - this.mInBufferPosition : 0u;
        }

        private uint __fix(uint pos)
        {
            uint fileSize = this.mFileSize;
            // Clamps to the file size, e.g. 900 in a 500-byte file becomes 500; smaller values
            // pass unchanged.
            return pos < fileSize ? pos : fileSize;
        }

        public bool Eof
        {
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                // Compares the raw stream position, not the buffered Position.
                return this.mStreamPos >= this.mFileSize;
            }
        }

        private void Destroy()
        {
            this.Release();
            GC.SuppressFinalize((object) this);
        }

        /// 
        /// 釋構函式.
        /// 
        ~NetInputStream()
        {
            this.Dispose(false);
        }

        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptionsAttribute]
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.Release();
                GC.SuppressFinalize((object) this);
            }
            else
            {
                this.Release();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize((object) this);
        }
    }
}
