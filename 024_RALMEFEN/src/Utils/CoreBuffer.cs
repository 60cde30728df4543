/*
 * Queues written byte arrays as chunks in a linked list and returns their bytes in FIFO order
 * through Read, which can span chunk boundaries. Write appends at the tail, Read consumes from the
 * head and drops each chunk once it is drained, and Clear discards all chunks. All three take the
 * same lock while they change the list and counters.
 */
namespace RALMEFEN.Utils
{
    using RALMEFEN.Utils;
    using System;
    using System.Collections.Generic;
    
    public class CoreBuffer
    {
        private object m_syncRoot = new object();
        private DateTime m_lastRead = DateTime.Now;
        private DateTime m_lastWrite = DateTime.Now;
        /// <summary>
        /// Unread bytes across all chunks, equal to the sum of each chunk's Balance; Read clamps
        /// requests to it.
        /// </summary>
        private int m_size;
        private int m_totalWritten;
        private int m_totalRead;
        private LinkedList<CoreChunk> m_data = new LinkedList<CoreChunk>();

        public DateTime LastRead
        {
            get
            {
                return m_lastRead;
            }
        }

        public DateTime LastWrite
        {
            get
            {
                return m_lastWrite;
            }
        }
        
        public int Size
        {
            get
            {
                return m_size;
            }
        }
        
        public int TotalWritten
        {
            get
            {
                return m_totalWritten;
            }
        }
        
        public int TotalRead
        {
            get
            {
                return m_totalRead;
            }
        }
        
        internal LinkedList<CoreChunk> Data
        {
            get
            {
                return m_data;
            }
        }
        
        public void Write(byte[] _data)
        {
            bool _lock;
            _lock = false; try { System.Threading.Monitor.Enter(m_syncRoot, ref _lock);
                // Null or empty input is ignored and leaves LastWrite unchanged. The array is kept
                // by reference, not copied.
                if (_data != null && _data.Length > 0)
                {
                    m_data.AddLast(new CoreChunk(_data));
                    m_size += _data.Length;
                    m_totalWritten += _data.Length;
                    m_lastWrite = DateTime.Now;
                }
            } finally { if (_lock) System.Threading.Monitor.Exit(m_syncRoot); }
        }
        
        public byte[] Read(int _size)
        {
            byte[] _result = null;
            LinkedListNode<CoreChunk> _node;
            int _offset;
            int _read;
            bool _lock;
            if (_size > 0)
            {
                _lock = false; try { System.Threading.Monitor.Enter(m_syncRoot, ref _lock);
                    // Clamping to the unread total means the loop below runs out of request before
                    // it runs out of chunks.
                    _size = Math.Min(_size, m_size);
                    if (_size > 0)
                    {
                        _node = m_data.First;
                        _offset = 0;
                        _read = 0;
                        while (_node != null)
                        {
                            // When the head chunk is untouched and exactly the requested length,
                            // its own array is returned without a copy, so the caller gets the
                            // same array instance that was passed to Write.
                            if (_node.Value.Size == _size && _node.Value.Offset == 0 && _result == null)
                            {
                                _result = _node.Value.ReadAll();
                                _read = _size;
                                _size = 0;
                            }
                            else
                            {
                                // Otherwise one array of the clamped size is filled chunk by
                                // chunk: chunks of 4 and 6 bytes with Read(7) copy 4 bytes, drop
                                // the first chunk, then copy 3 from the second, leaving Size at 3.
                                if (_result == null)
                                    _result = new byte[_size];
                                _read = _node.Value.Read(_result, _offset, _size);
                                _size -= _read;
                                _offset += _read;
                            }
                            m_size -= _read;
                            m_totalRead += _read;
                            // A chunk with bytes left stays at the head, so the next Read resumes
                            // at its offset.
                            if (_node.Value.IsExhausted)
                            {
                                m_data.RemoveFirst();
                                _node = m_data.First;
                            }
                            if (_size <= 0) break;
                        }
                    }
                    // This is set even when the buffer was empty; a zero or negative request
                    // returns null before the lock and skips it.
                    m_lastRead = DateTime.Now;
                } finally { if (_lock) System.Threading.Monitor.Exit(m_syncRoot); }
            }
            return _result;
        }
        
        public void Clear()
        {
            bool _lock = false; try { System.Threading.Monitor.Enter(m_syncRoot, ref _lock);
                // TotalWritten and TotalRead keep their values.
                m_data.Clear();
                m_size = 0;
            } finally { if (_lock) System.Threading.Monitor.Exit(m_syncRoot); }
        }
    }
}
