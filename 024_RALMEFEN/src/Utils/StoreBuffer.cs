/*
 * Collects written bytes in a fixed-size array and hands them to the callback in chunks: full
 * buffers during Write and the partial rest on Flush. For full chunks the callback receives the
 * internal array itself, which later writes overwrite, so it must use or copy the bytes before
 * returning.
 */
using System;
using log4net;

namespace RALMEFEN.Utils
{
    public class StoreBuffer
    {
        private static readonly ILog Log = Log4netWrapper.GetLogger();
        public delegate void OnBufferFullDelegate(byte[] buffer);
        private readonly byte[] m_Buffer;
        private int m_Position;

        private event OnBufferFullDelegate OnBufferFull;
        public StoreBuffer(OnBufferFullDelegate bufferFullDelegate, int size)
        {
            OnBufferFull = bufferFullDelegate;
            m_Buffer = new byte[size];
        }
        public void Write(byte[] data)
        {
            // Example with size 8 and position 5: a 10-byte write copies 3 bytes to fill the
            // buffer and sends it, then the remaining 7 fit and position becomes 7. A 20-byte
            // write sends the 17 leftover bytes as one separate array and resets position to 0. A
            // write that exactly fills the free space takes the else branch and leaves the buffer
            // full, and the next non-empty write sends it with size 0.
            if (data.Length > m_Buffer.Length - m_Position)
            {
                int size = m_Buffer.Length - m_Position;
                Buffer.BlockCopy(data, 0, m_Buffer, m_Position, size);
                OnBufferFull(m_Buffer);
                int remainingDataSize = data.Length - size;
                if (remainingDataSize > m_Buffer.Length)
                {
                    byte[] bigData = new byte[remainingDataSize];
                    Buffer.BlockCopy(data, size, bigData, 0, remainingDataSize);
                    OnBufferFull(bigData);
                    m_Position = 0;
                }
                else
                {
                    Buffer.BlockCopy(data, size, m_Buffer, 0, remainingDataSize);
                    m_Position = remainingDataSize;
                }
            }
            else
            {
                Buffer.BlockCopy(data, 0, m_Buffer, m_Position, data.Length);
                m_Position += data.Length;
            }
        }
        public void Flush()
        {
            // A full buffer is passed as is, and a partial one is copied into an array of exactly
            // m_Position bytes; nothing is sent when the buffer is empty, and position always
            // returns to 0.
            if (m_Position == m_Buffer.Length)
            {
                OnBufferFull(m_Buffer);
            }
            else
                if (m_Position > 0)
                {
                    byte[] rest = new byte[m_Position];
                    Buffer.BlockCopy(m_Buffer, 0, rest, 0, m_Position);
                    OnBufferFull(rest);
                }
            m_Position = 0;
        }
    }
}
