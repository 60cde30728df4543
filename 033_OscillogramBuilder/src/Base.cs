/*
 * Holds small value types and a circular sample buffer used by the oscillogram code. VerticalLine
 * keeps an ordered pair of sample values, and SamplesBounds tracks a running minimum and maximum
 * as values are fed in. RoundBuffer is a fixed-capacity FIFO of shorts whose stored region may
 * wrap past the array end. SamplesRegion describes a window of shown samples. The types share no
 * state; each works only on its own fields.
 */
namespace OscillogramBuilder {
	using System;
	using System.Runtime.CompilerServices;

	public struct VerticalLine {
		private short m_begin;
		private short m_end;

		/// <summary>
		/// Swaps the arguments when needed so Begin is never greater than End; for example (5, -3)
		/// stores Begin -3 and End 5.
		/// </summary>
		public VerticalLine(short _begin, short _end) {
			if (_begin <= _end) {
				m_begin = _begin;
				m_end = _end;
			} else {
				m_begin = _end;
				m_end = _begin;
			}
		}

		public short Begin {
			get {
				return m_begin;
			}
		}

		public short End {
			get {
				return m_end;
			}
		}

		/// <summary>
		/// The difference is computed as int before the cast; with Begin &lt;= End it ranges from 0
		/// to 65535, which fits ushort.
		/// </summary>
		public ushort Length {
			get {
				return (ushort)(m_end - m_begin);
			}
		}
	} // VerticalLine

	struct SamplesBounds {
		private short m_minValue;
		private short m_maxValue;

		public SamplesBounds(short _value) {
			m_minValue = _value;
			m_maxValue = _value;
		}

		/// <summary>
		/// The else-if is enough because the struct is seeded with one value, so min &lt;= max and
		/// no value can be below min and above max at once. A default instance starts at 0 and 0,
		/// so 0 counts as already seen.
		/// </summary>
		public void CheckNewValue(short _newValue) {
			if (m_minValue > _newValue) {
				m_minValue = _newValue;
			} else if (m_maxValue < _newValue) {
				m_maxValue = _newValue;
			}
		}

		public short MinValue {
			get {
				return m_minValue;
			}
		}

		public short MaxValue {
			get {
				return m_maxValue;
			}
		}
	} //SamplesBounds

	/// <summary>
	/// Capacity is fixed at construction. m_startPos is the read index and m_avlbDataSize the count
	/// of stored values; the write index is their sum, wrapped by the capacity.
	/// </summary>
	public class RoundBuffer {
		private short[] m_buffer;
		private ElementFinalizer m_finalizer;
		private bool m_nullRemovedValues;
		private int m_startPos;
		private int m_avlbDataSize;


		public RoundBuffer(int _size, bool _nullRemovedValues, ElementFinalizer _finalizer) {
			m_nullRemovedValues = _nullRemovedValues;
			m_finalizer = _finalizer;
			m_buffer = new short[_size];
		}

		public void AddRange(short[] _buff, int _startOffset, int _length) {
			int freeSpace = m_buffer.Length - AvlbDataSize;

			if (_length > freeSpace) {
				throw new ArgumentException("Not enough free space. _length >= freeSpace");
			}

			// This is the room between the write index and the array end. If the stored data
			// already wraps, it is negative and clamped to zero, so everything goes to the front.
			// Example: capacity 8, start 6 and size 1; adding 3 puts 1 value at index 7 and 2 at
			// indices 0 and 1.
			int fitIn = Math.Min(_length, m_buffer.Length - m_startPos - m_avlbDataSize);
			fitIn = Math.Max(fitIn, 0);

			if (fitIn > 0) {
				Array.Copy(_buff, _startOffset, m_buffer, m_startPos + m_avlbDataSize, fitIn);
				m_avlbDataSize += fitIn;
			}

			int additional = _length - fitIn;

			if (additional > 0) {
				// m_avlbDataSize already includes fitIn here, so this index is the wrapped write
				// position.
				Array.Copy(_buff, _startOffset + fitIn, m_buffer, m_startPos + m_avlbDataSize - m_buffer.Length, additional);
				m_avlbDataSize += additional;
			}
		}

		/// <summary>
		/// Copies up to _reqLen values from the front into _trgBuff in two parts across the wrap
		/// point. It leaves the buffer unchanged and returns the count copied.
		/// </summary>
		public int Peek(short[] _trgBuff, int _startOffset, int _reqLen) {
			int size = Math.Min(_reqLen, AvlbDataSize);
			int fitIn = Math.Min(size, m_buffer.Length - m_startPos);

			Array.Copy(m_buffer, m_startPos, _trgBuff, _startOffset, fitIn);

			int additional = size - fitIn;

			if (additional > 0) {
				Array.Copy(m_buffer, 0, _trgBuff, _startOffset + fitIn, additional);
			}

			return size;
		}

		/// <summary>
		/// Discards up to _size values from the front without copying them. When configured, it
		/// passes each value to the finalizer and zeroes it. Returns the count discarded.
		/// </summary>
		public int Clear(int _size) {
			int size = Math.Min(_size, AvlbDataSize);
			int fitIn = Math.Min(size, m_buffer.Length - m_startPos);

			if (m_nullRemovedValues || m_finalizer != null) {
				for (int i = m_startPos + fitIn, n = m_startPos; n < i; n++) {
					if (m_finalizer != null) {
						m_finalizer(m_buffer[n]);
					}

					if (m_nullRemovedValues) {
						m_buffer[n] = 0;
					}
				}
			}

			int additional = size - fitIn;

			if (additional > 0) {
				if (m_nullRemovedValues || m_finalizer != null) {
					for (int i = 0; i < additional; i++) {
						if (m_finalizer != null) {
							m_finalizer(m_buffer[i]);
						}

						if (m_nullRemovedValues) {
							m_buffer[i] = 0;
						}
					}
				}

				// When the removal wrapped, the new read index is the count taken from the front.
				// Otherwise m_startPos can reach the capacity; the next call then gets fitIn 0 and
				// continues from index 0.
				m_startPos = additional;
				m_avlbDataSize -= fitIn;
				m_avlbDataSize -= additional;
			} else {
				m_startPos += fitIn;
				m_avlbDataSize -= fitIn;
			}

			return size;
		}

		/// <summary>
		/// Like Peek, but it also removes the copied values. It zeroes them when
		/// m_nullRemovedValues is set and does not call the finalizer.
		/// </summary>
		public int Get(short[] _trgBuff, int _startOffset, int _reqLen) {
			int size = Math.Min(_reqLen, AvlbDataSize);
			int fitIn = Math.Min(size, m_buffer.Length - m_startPos);

			Array.Copy(m_buffer, m_startPos, _trgBuff, _startOffset, fitIn);

			if (m_nullRemovedValues) {
				for (int i = m_startPos + fitIn, n = m_startPos; n < i; n++) {
					m_buffer[n] = 0;
				}
			}

			int additional = size - fitIn;

			if (additional > 0) {
				Array.Copy(m_buffer, 0, _trgBuff, _startOffset + fitIn, additional);
				if (m_nullRemovedValues) {
					for (int i = 0; i < additional; i++) {
						m_buffer[i] = 0;
					}
				}

				m_startPos = additional;
				m_avlbDataSize -= fitIn;
				m_avlbDataSize -= additional;
			} else {
				m_startPos += fitIn;
				m_avlbDataSize -= fitIn;
			}

			return size;
		}

		public int AvlbDataSize {
			get {
				return m_avlbDataSize;
			}
		}

		public int AvlbFreeSpace {
			get {
				return m_buffer.Length - m_avlbDataSize;
			}
		}
	} // RoundBuffer

	public struct SamplesRegion {
		public int StartSample;
		public int ShownSamples;
		public bool DataProviderUsed;

		/// <summary>
		/// A default instance: start 0, zero samples, provider not used.
		/// </summary>
		public static SamplesRegion Empty {
			get {
				return new SamplesRegion();
			}
		}
	} // SamplesRegion
}
