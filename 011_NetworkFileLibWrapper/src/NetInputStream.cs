/*
 * Reads a file on the server through a native stream, in chunks held in one unmanaged buffer. The
 * constructor records the file's size and name and allocates the buffer empty. Read copies out of
 * the buffer and refills it from the native stream when it runs dry. Seek moves inside the buffer
 * when it can, and Release frees the native stream and both of the buffer's memory blocks.
 */
using System;
using System.Runtime.InteropServices;

namespace NetworkFileLibWrapper
{
    public partial class NetInputStream
    {
        internal unsafe NetInputStream(nfl.BaseFileStreamExt* _stream)
        {
            mNativeStream = _stream;
            mFileSize = _stream->Size();
            mFileName = _stream->Name();
            __BUFFREAD__ = true;
            __BUFFMAXSIZE__ = __DEFAULT_BUFFMAXSIZE__;
            // The buffer header and its data both live on the unmanaged heap, so Release has to
            // free them; a length of 0 makes the first Read fill the buffer.
            mBuffer = (std.NativeByteBuffer*)Marshal.AllocHGlobal(sizeof(std.NativeByteBuffer));
            mBuffer->__Data = (byte*)Marshal.AllocHGlobal((int)__BUFFMAXSIZE__);
            mBuffer->__Length = 0;
        }

        /// <summary>
        /// Reads up to _count bytes into _buffer from _offset; returns the bytes read, 0 at the end.
        /// </summary>
        public unsafe int Read(byte[] _buffer, int _offset, int _count)
        {
            int done = 0;
            // The loop ends when the request is met, the end of the file is reached or a refill
            // brings nothing, so fewer than _count bytes can come back.
            while (done < _count && this.__getPosition() < this.mFileSize)
            {
                if (this.__Left() == 0)
                {
                    // The buffer is refilled from where it ended, up to its size.
                    uint pos = this.__getPosition();
                    this.mBufferInStreamOffset = pos;
                    this.mInBufferPosition = 0;
                    // The request never goes past the end of the file: for a 10000-byte file at
                    // position 9000, at most 1000 bytes are asked for, whatever the buffer size.
                    this.mBuffer->__Length = mNativeStream->Read(pos, this.mBuffer->__Data, Math.Min(this.__BUFFMAXSIZE__, this.mFileSize - pos));
                    this.mStreamPos = pos + this.mBuffer->__Length;
                    if (this.mBuffer->__Length == 0)
                        break;
                }
                int n = (int)Math.Min((uint)(_count - done), this.__Left());
                Marshal.Copy((IntPtr)(this.mBuffer->__Data + this.mInBufferPosition), _buffer, _offset + done, n);
                this.mInBufferPosition += (uint)n;
                done += n;
            }
            return done;
        }

        /// <summary>
        /// Moves the position, clamped to the file; the buffer is kept when the new position is in it.
        /// </summary>
        public unsafe void Seek(long _offset, StreamSeekDir _dir)
        {
            long origin = _dir == StreamSeekDir.Beg ? 0 : _dir == StreamSeekDir.Cur ? this.__getPosition() : this.mFileSize;
            // A negative target becomes 0 before the cast to uint.
            uint pos = this.__fix((uint)Math.Max(0, origin + _offset));
            // Example: with 4096 bytes buffered from offset 8192, a seek to 9000 only sets the
            // in-buffer position to 808. A seek to 12288 or beyond empties the buffer instead.
            if (pos >= this.mBufferInStreamOffset && pos < this.mBufferInStreamOffset + this.mBuffer->__Length)
            {
                this.mInBufferPosition = pos - this.mBufferInStreamOffset;
            }
            else
            {
                this.mBuffer->__Length = 0;
                this.mStreamPos = pos;
            }
        }

        private unsafe void Release()
        {
            if (this.mNativeStream != null)
            {
                nfl.BaseFileStreamExt.Delete(this.mNativeStream);
                // The data block is freed before the header that holds its pointer. Clearing the
                // stream pointer afterwards makes a second Release do nothing.
                Marshal.FreeHGlobal((IntPtr)this.mBuffer->__Data);
                Marshal.FreeHGlobal((IntPtr)this.mBuffer);
                this.mNativeStream = null;
                this.mBuffer = null;
            }
        }
    }
}
