/*
 * Keeps a fixed-size ring of bytes. Write copies data in at the write position and Read copies it
 * out at the read position, each splitting the copy in two at the array end and wrapping to 0. The
 * two positions and m_WasWritten are the shared state, guarded by a lock on the array, and
 * UsedSize and FreeSize are derived from them.
 */
using System;

namespace RALMEFEN.Utils
{
	public class CycleBuffer
	{
		private int m_WritePos, m_ReadPos;
		/// <summary>
		/// Set by any non-empty write and cleared by any non-empty read, so that equal positions
		/// can mean either a full ring or an empty one.
		/// </summary>
		private bool m_WasWritten = false;
		byte[] m_Buffer;

		public CycleBuffer(int size)
		{
			m_Buffer = new byte[size];
		}

        public void Clear()
        {
            lock (m_Buffer)
            {
                m_WritePos = m_ReadPos = 0;
                m_WasWritten = false;
            }
        }

		public void Write(byte[] data, int start, int length)
		{
			if (((start+length) > data.Length) || (start < 0) || (length < 0)) 
			{
				throw new System.ArgumentException("(start + length) > data.Length or arguments are less than zero.");
			}

			int len1, len2;

			lock (m_Buffer)
			{
				// Example: size 8, write position 6 and length 5 give len1 = 2 up to the end and
				// len2 = 3 from index 0, leaving the write position at 3.
				if (m_WritePos + length > m_Buffer.Length) 
				{
					len1 = m_Buffer.Length - m_WritePos;
					len2 = length - len1;
				} else {
					len1 = length;
					len2 = 0;
				}

				if (len1 > 0) 
				{
					Buffer.BlockCopy(data, start, m_Buffer, m_WritePos, len1);
					m_WritePos += len1;
					if (m_WritePos >= m_Buffer.Length) 
					{
						m_WritePos = 0;
					}
				}

				if (len2 > 0) 
				{
					Buffer.BlockCopy(data, start + len1, m_Buffer, m_WritePos, len2);
					m_WritePos += len2;
					if (m_WritePos >= m_Buffer.Length) 
					{
						m_WritePos = 0;
					}
				}
				if (length > 0)
				{
					m_WasWritten = true;
				}
			}
		}

		public int Read(byte[] data, int count) 
		{
			return Read(data, 0, count);
		}

		public int Read(byte[] data, int position, int count)
		{
			if (data.Length < count)
			{
				throw new System.ArgumentException("data.Length < count");
			}

			int len1, len2;

			lock (m_Buffer)
			{
				// Count is clipped to the bytes held, so Read returns fewer than asked, or 0, when
				// data runs short.
				count = Math.Min(count, this.UsedSize);
				if (m_ReadPos + count > m_Buffer.Length) 
				{
					len1 = m_Buffer.Length - m_ReadPos;
					len2 = count - len1;
				} else {
					len1 = count;
					len2 = 0;
				}

				if (len1 > 0) 
				{
					Buffer.BlockCopy(m_Buffer, m_ReadPos, data, position, len1);
					m_ReadPos += len1;
					if (m_ReadPos >= m_Buffer.Length) 
					{
						m_ReadPos = 0;
					}
				}

				if (len2 > 0) 
				{
					Buffer.BlockCopy(m_Buffer, m_ReadPos, data, position + len1, len2);
					m_ReadPos += len2;
					if (m_ReadPos >= m_Buffer.Length) 
					{
						m_ReadPos = 0;
					}
				}
				if (len1 + len2 > 0)
				{
					m_WasWritten = false;
				}
				return len1 + len2;
			}
		}

		public int UsedSize 
		{
			get 
			{
				lock (m_Buffer) 
				{
					if (m_ReadPos == m_WritePos) 
					{
						// Example: writing 8 bytes into an empty 8-byte ring wraps the write
						// position back to 0, equal to the read position, and the flag makes this
						// report 8 instead of 0.
						return m_WasWritten ? m_Buffer.Length : 0;
					} else if (m_ReadPos < m_WritePos) 
					{
						return m_WritePos - m_ReadPos;
					} else 
					{
						return (m_Buffer.Length - m_ReadPos) + m_WritePos;
					}
				}
			}
		}

		public int FreeSize 
		{
			get 
			{
				return m_Buffer.Length - this.UsedSize;
			}
		}
	}
}
