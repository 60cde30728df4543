/*
 * A forward-only stream that queues written byte arrays and reads them back in order, keeping an
 * offset into the array at the queue head. Seeking, Position and SetLength throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;

namespace RALMEFEN.Utils
{
    /// <summary>
    /// This is a stream whose buffer expands automatically based on the write position.  
    /// </summary>
    public class FifoStream : Stream
    {
        private readonly Queue m_buffQueue;
        /// <summary>
        /// Counts the bytes already read from the array at the queue head; it returns to 0 whenever
        /// that array is dequeued.
        /// </summary>
        private int m_readPos;

        public FifoStream()
        {
            m_buffQueue = new Queue();
            m_readPos = 0;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (offset + count > buffer.Length)
            {
                throw new System.ArgumentException("offset + count > buffer.Length");
            }
            int bytesToCopy = count;
            int position = offset;
            do
            {
                // When the queue runs dry, the bytes copied so far are returned, which may be
                // fewer than count or 0.
                if (m_buffQueue.Count == 0)
                {
                    return position - offset;
                }

                byte[] buff = (byte[])m_buffQueue.Peek();
                // Example: with a 5-byte head array of which 2 bytes are already read and count 4,
                // 3 bytes are copied and that array is dequeued, then 1 byte comes from the next
                // array, leaving m_readPos at 1.
                int copySize = Math.Min(buff.Length - m_readPos, bytesToCopy);

                Array.Copy(buff, m_readPos, buffer, position, copySize);

                bytesToCopy -= copySize;
                position += copySize;

                m_readPos += copySize;
                if (m_readPos == buff.Length)
                {
                    m_buffQueue.Dequeue();
                    m_readPos = 0;
                }
            } while (bytesToCopy > 0);
            return count;
        }

        /// <summary>
        /// Stores the caller's array itself, so later changes to it show up in reads; the offset
        /// overload first copies the range into a new array.
        /// </summary>
        public void Write(byte[] buffer)
        {
            m_buffQueue.Enqueue(buffer);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (offset + count > buffer.Length)
            {
                throw new System.ArgumentException("(offset + count) > buffer.Length");
            }
            byte[] bytes = new byte[count];
            Array.Copy(buffer, offset, bytes, 0, count);
            this.Write(bytes);
        }

        public override long Length
        {
            get
            {
                int length = 0;
                foreach (byte[] buff in m_buffQueue)
                {
                    length += buff.Length;
                }
                // The head array is partly consumed, so its read bytes are subtracted: arrays of 5
                // and 3 bytes with m_readPos 2 give 6.
                length -= m_readPos;
                return length;
            }
        }

        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override long Position
        {
            set { throw new NotSupportedException(); }
            get { throw new NotSupportedException(); }
        }
    }
}
