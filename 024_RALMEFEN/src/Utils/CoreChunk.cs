/*
 * Wraps one byte array with a read position so it can be consumed in pieces. Read copies from the
 * position and advances it, ReadAll moves it to the end, and the properties report the full
 * length, the remaining bytes and whether any are left.
 */
namespace RALMEFEN.Utils
{
    using System;
    
    public class CoreChunk
    {
        private byte[] m_data;
        private int m_offset;
        
        internal byte[] Data
        {
            get
            {
                return m_data;
            }
        }
        
        public int Offset
        {
            get
            {
                return m_offset;
            }
        }
        
        public bool IsExhausted
        {
            get
            {
                return m_data.Length <= m_offset;
            }
        }
        
        public int Size
        {
            get
            {
                return m_data.Length;
            }
        }
        
        public int Balance
        {
            get
            {
                return m_data.Length - m_offset;
            }
        }
        
        public CoreChunk(byte[] _data)
        {
            if (_data == null)
                throw new ArgumentNullException("_data");

            m_data = _data;
        }
        
        public byte[] ReadAll()
        {
            // Returns the whole backing array even if part was already read; CoreBuffer calls it
            // only at Offset 0.
            m_offset = m_data.Length;
            return m_data;
        }
        
        public int Read(byte[] _destination, int _offset, int _size)
        {
            int _result = 0;

            if (_destination != null && _size > 0)
            {
                // This copies at most Balance bytes: for a 10-byte chunk at offset 7, a request
                // for 5 copies 3 and exhausts it.
                _result = Math.Min(_size, m_data.Length - m_offset);
                if (_size > 0)
                {
                    Buffer.BlockCopy(m_data, m_offset, _destination, _offset, _result);
                    m_offset += _result;
                }
            }
            
            return _result;
        }
    }
}
