/*
 * Supplies PCM sample sources behind IPcmDataProvider. MemoryDataProvider is a fixed-size
 * single-channel buffer: producers append through AddSamples or AddSample, and GetData blocks on a
 * shared lock and AutoResetEvent until the requested samples arrive. PcmInMemoryDataProvider reads
 * a whole sound file into an interleaved array once and serves copies from it.
 * WaveFileLibDataProvider reads through an open InSoundFile handle. When opening throws
 * NotSupportedException, it substitutes NullSoundFile, which reports a fixed length at 8000 Hz and
 * yields zeros; other open failures surface as FileAccessException.
 */
using System;
using System.Linq;
using System.IO;
using System.Threading;
using OscillogramBuilder;
using WaveFileLibWrap;
using RALMEFEN.Utils;

namespace PcmDataProviders
{
    /// <summary>
    /// Keeps the failing file name as a field next to the formatted message, and preserves the
    /// original exception as InnerException.
    /// </summary>
    public class FileAccessException : Exception
    {
        public readonly string FileName;
        public FileAccessException(string _fileName, Exception _innerException)
            : base(string.Format("Can't open file '{0}'.", _fileName), _innerException)
        {
            FileName = _fileName;
        }
    }
}

namespace PcmDataProviders
{
    #region MemoryDataProvider
    /// <summary>
    /// Writers fill m_samples from index 0 upward. A reader that finds too little data records the
    /// shortfall and waits on autoEvent for up to one second per attempt.
    /// </summary>
    public class MemoryDataProvider : IPcmDataProvider, IDisposable
    {
        private int m_SampleRate;
        private object m_lock = new object();
        private short[] m_samples;
        private int m_bufferSize;
        /// <summary>
        /// Count of valid samples, always stored from index 0. Both append paths restart it from 0
        /// when the buffer overflows.
        /// </summary>
        private int m_dataInBuffer;
        private int m_position;
        private bool m_EndStream;
        private AutoResetEvent autoEvent = new AutoResetEvent(false);
        public event ResetBufferDelegate OnResetBuffer;
        /// <summary>
        /// Shortfall a waiting reader still needs. AddSamples uses it to decide when to wake the
        /// reader.
        /// </summary>
        private int m_needSamples;
        public delegate void ResetBufferDelegate();
        public MemoryDataProvider(int bufferSize)
        {
            m_bufferSize = bufferSize;
            m_samples = new short[bufferSize];
            m_dataInBuffer = 0;
            m_needSamples = 0;
            m_position = 0;
            m_SampleRate = 8000;

        }

        #region IPcmDataProvider members

        public bool InitSuccessfully
        {
            get { return true; }
        }

        public string ErrorDescription
        {
            get { return ""; }
        }

        public void SetPosition(int _sampleIndex)
        {
            m_position = _sampleIndex;
        }
        /// <summary>
        /// Reads from m_position + _startIndex but always writes to the target from index 0. With
        /// enough data, it copies and advances m_position. Otherwise it records the shortfall,
        /// leaves the lock and waits, then retries. For example, with position 10, request 30 and
        /// 25 samples stored, only 15 are available, so m_needSamples becomes 15 and the call
        /// waits.
        /// </summary>
        public int GetData(short[] _targetBuff, int _startIndex, int _toReadSamples)
        {
            int readCount;
            while (true)
            {
                lock (m_lock)
                {
                    // After the stream is ended the reader stops waiting and copies whatever part
                    // of the request is already in the buffer.
                    if (EndStream)
                    {
                        int endOffset = m_position + _startIndex;
                        // Example: 50 samples stored, endOffset 45, request 10 gives a count of 5.
                        // An endOffset at or past the stored data gives 0 and copies nothing.
                        readCount = Math.Max(0, Math.Min(_toReadSamples, m_dataInBuffer - endOffset));
                        if (readCount > 0)
                        {
                            Array.Copy(m_samples, endOffset, _targetBuff, 0, readCount);
                            m_position += readCount;
                        }
                        break;
                    }
                    else
                    {
                        readCount = 0;
                    }

                    int offset = m_position + _startIndex;
                    // The request is cut at the buffer end. With a size of 100, an offset of 90
                    // and a request of 30, only 10 are read.
                    if (offset + _toReadSamples > m_bufferSize)
                    {
                        readCount = m_bufferSize - offset;
                    }
                    else
                    {
                        readCount = _toReadSamples;
                    }

                    if (readCount <= m_dataInBuffer - offset)
                    {
                        Array.Copy(m_samples, offset, _targetBuff, 0, readCount);
                        m_position += readCount;
                        break;
                    }
                    else
                    {
                        m_needSamples = readCount - (m_dataInBuffer - offset);
                    }


                }
                // The wait happens outside the lock so writers can get in. A timeout returns 0,
                // the same value as an ended stream with nothing left.
                if (!autoEvent.WaitOne(1000))
                {
                    return 0;
                }

            }
            return readCount;
        }

        public bool EndStream
        {
            get { return m_EndStream; }
            // Setting true signals the event, so a waiting reader wakes, re-checks and takes the
            // end-of-stream path.
            set
            {
                lock (m_lock)
                {
                    m_EndStream = value;
                    if (value)
                    {
                        autoEvent.Set();
                    }
                }
            }
        }
        public byte Channels
        {
            get { return 1; }
        }

        /// <summary>
        /// Reports capacity, not the filled amount; Duration is derived from the same capacity.
        /// </summary>
        public int SamplesPerChannel
        {
            get { return m_bufferSize; }
        }
        public int SampleRate
        {
            get { return m_SampleRate; }
            set { m_SampleRate = value; }
        }
        public double Duration
        {
            get { return (double)m_bufferSize / m_SampleRate; }
        }
        public string SourceName
        {
            get { return "Memory"; }
        }
        #endregion

        /// <summary>
        /// Clears data and position and restores 8000 Hz, but leaves EndStream as it is. Setting
        /// the event wakes a waiting reader so it re-evaluates against the empty buffer.
        /// </summary>
        public void Reset()
        {
            m_samples = new short[m_bufferSize];
            m_dataInBuffer = 0;
            m_needSamples = 0;
            m_position = 0;
            m_SampleRate = 8000;

            autoEvent.Set();
        }


        public void AddSamples(short[] samples)
        {
            Monitor.Enter(m_lock);
            // A block that exactly fills the free space is stored in place; only a larger block
            // takes the wrap-around path.
            if ((m_bufferSize - m_dataInBuffer) >= samples.Length)
            {
                Array.Copy(samples, 0, m_samples, m_dataInBuffer, samples.Length);
                m_dataInBuffer += samples.Length;
                // With no recorded shortfall, every stored block signals. Otherwise the signal
                // waits until the shortfall is covered: a need of 15 and a block of 10 leave 5
                // with no signal, and the next block of 10 signals and clears it.
                if (m_needSamples != 0)
                {
                    m_needSamples -= samples.Length;
                    if (m_needSamples <= 0)
                    {
                        m_needSamples = 0;
                        autoEvent.Set();
                    }
                }
                else
                {
                    autoEvent.Set();
                }
                Monitor.Exit(m_lock);
            }
            else
            {
                // When the new block does not fit, only its last (length minus free space, at most
                // the buffer size) samples are kept, written from the buffer start. With a buffer
                // of 100, 90 samples already stored and 30 incoming, the last 20 are stored at
                // index 0 and the first 10 are dropped.
                int samplesToEnd = Math.Min(samples.Length - (m_bufferSize - m_dataInBuffer), m_bufferSize);
                m_dataInBuffer = 0;
                Array.Copy(samples, samples.Length - samplesToEnd, m_samples, m_dataInBuffer, samplesToEnd);
                m_dataInBuffer = samplesToEnd;
                if (m_needSamples != 0)
                {
                    autoEvent.Set();
                }
                // Earlier data is gone, so reading restarts at 0. The event handler is raised only
                // after the lock is released.
                m_position = 0;
                Monitor.Exit(m_lock);
                if (OnResetBuffer != null)
                {
                    OnResetBuffer();
                }
            }

        }
        /// <summary>
        /// When the buffer is already full, everything stored is discarded and writing restarts at
        /// index 0, with OnResetBuffer raised while the lock is still held. The event is set
        /// whenever the shortfall is zero after the write, including when no reader was waiting.
        /// </summary>
        public void AddSample(short sample)
        {
            try
            {
                Monitor.Enter(m_lock);
                if ((m_bufferSize - m_dataInBuffer) < 1)
                {
                    m_dataInBuffer = 0;
                    m_position = 0;

                    if (OnResetBuffer != null)
                    {
                        OnResetBuffer();
                    }
                }


                m_samples[m_dataInBuffer] = sample;
                m_dataInBuffer++;
                if (m_needSamples != 0)
                {
                    m_needSamples--;
                }
                if (m_needSamples == 0)
                {
                    autoEvent.Set();
                }
            }
            finally
            {
                Monitor.Exit(m_lock);
            }


        }



        /// <summary>
        /// Resets and closes the wait handle that GetData, AddSamples and EndStream all signal or
        /// wait on.
        /// </summary>
        public void Dispose()
        {
            autoEvent.Reset();
            autoEvent.Close();
        }
    }
    #endregion
    #region NullSoundFile
    class NullSoundFile : InSoundFile
    {
        // Класс "нулевой" для того, чтобы щелкать рисовалку. Когда файл открыть не удалось,
        // длину записи в файле обозначаем минимальной секундой  :)

        private long m_samplesCount;
        private long m_currentPosition;
        public NullSoundFile(long samplesCount)
        {
            m_samplesCount = samplesCount;
            m_currentPosition = 0;
        }

        public override int ChannelCount
        {
            get { return 1; }
        }

        public override int SampleCount
        {
            get { return (int)m_samplesCount; }
        }

        public override int SampleRate
        {
            get { return 8000; }
        }

        public override bool SeekSupported
        {
            get { return true; }
        }

        public override bool UsesDX
        {
            get { return true; }
        }

        /// <summary>
        /// Converts seconds to a sample index at 8000 Hz and clamps it to the length, returning the
        /// time actually reached. For example, 2.5 s gives 20000; with 10000 samples this clamps to
        /// 10000 and returns 1.25.
        /// </summary>
        public override double SetPosition(double _timePosition)
        {
            long sampleIndex = (long)(8000.0 * _timePosition);
            if (sampleIndex > m_samplesCount)
            {
                m_currentPosition = m_samplesCount;
                return m_samplesCount / 8000.0;
            }
            else
            {
                m_currentPosition = sampleIndex;
                return sampleIndex / 8000.0;
            }
        }

        /// <summary>
        /// Zero-fills the smaller of the request and the samples left after the current position.
        /// The position is not advanced, so each call measures from the last SetPosition.
        /// </summary>
        public override int ReadData(short[] _buf, int _samplesToRead)
        {
            long samplesToRead = m_samplesCount - m_currentPosition;
            long samplesRead = 0;
            if (samplesToRead >= _samplesToRead)
            {
                samplesRead = _samplesToRead;
            }
            else
            {
                samplesRead = samplesToRead;
            }

            for (int i = 0; i < samplesRead; i++)
            {
                _buf[i] = 0;
            }

            return (int)samplesRead;
        }

        /// <summary>
        /// Always returns 0 without writing. WaveFileLibDataProvider.GetData calls this overload,
        /// so a provider in the fallback state reads nothing.
        /// </summary>
        public override int ReadData(short[] _buf, int _samplesToRead, int _startIdx)
        {
            return 0;
        }

        public virtual void Dispose()
        {
        }

        protected virtual void Dispose(bool _disposing)
        {
        }
    }
    #endregion
}

namespace PcmDataProviders
{
    /// <summary>
    /// The constructor loads all samples and then disposes the file; all later reads come from
    /// m_wholeFile.
    /// </summary>
    public class PcmInMemoryDataProvider : IPcmDataProvider
    {
        public PcmInMemoryDataProvider(string _sndFileName)
        {
            m_fileName = _sndFileName;
            InSoundFile sndFile;
            try
            {
                sndFile = new InSoundFile(_sndFileName);
            }
            catch (Exception e)
            {
                m_ErrorDescription = e.Message;
                throw new FileAccessException(_sndFileName, e);
            }

            m_channelCount = sndFile.ChannelCount;
            m_sampleCount = sndFile.SampleCount;
            m_sampleRate = sndFile.SampleRate;

            // теперь грузим кусок в память
            m_wholeFile = new short[sndFile.ChannelCount * sndFile.SampleCount];
            // Reads SamplesPerChannel frames from index 0 into an interleaved array sized channels
            // × samples.
            sndFile.ReadData(m_wholeFile, SamplesPerChannel, 0);
            m_posPerChannel = 0;
            sndFile.Dispose();
        }

        public void SetPosition(int _sampleIndex)
        {
            m_posPerChannel = _sampleIndex;
        }

        /// <summary>
        /// Positions are per channel and the array is interleaved, so indexes are multiplied by the
        /// channel count. For example, with stereo, position 100, an array of 1000 and a request of
        /// 500: the start is 200, 400 frames remain, 800 values are copied and the position becomes
        /// 500.
        /// </summary>
        public int GetData(short[] _targetBuff, int _startIndex/*sample index per channel*/, int _toReadSamples /* per channel */)
        {
            int sampleIndex = m_posPerChannel * m_channelCount;
            int samplesToCopy = (m_wholeFile.Length - sampleIndex) / m_channelCount;
            _toReadSamples = Math.Min(_toReadSamples, samplesToCopy);
            int toCopy = _toReadSamples * m_channelCount;
            Array.Copy(m_wholeFile, sampleIndex, _targetBuff, _startIndex * m_channelCount, toCopy);
            m_posPerChannel += _toReadSamples;

            return _toReadSamples;
        }


        public byte Channels
        {
            get { return (byte)m_channelCount; ; }
        }

        public int SamplesPerChannel
        {
            get
            {
                // Only when a positive file size is known and the header count exceeds 200000000
                // is the count derived as bytes / channels / 2, assuming 16-bit samples. For
                // example, 1,000,000 bytes in stereo gives 250,000.
                if (m_fileSize > 0 && m_sampleCount > 200000000)
                {
                    return (int)(m_fileSize / m_channelCount / 2);
                }
                else
                {
                    return m_sampleCount;
                }
            }
        }

        public int SampleRate
        {
            get { return m_sampleRate; }
        }

        public double Duration
        {
            get { return (double)SamplesPerChannel / SampleRate; }
        }

        public string SourceName
        {
            get { return m_fileName; }
        }

        public bool InitSuccessfully
        {
            get { return true; }
        }

        public string ErrorDescription
        {
            get { return ""; }
        }

        #region Data Members
        short[] m_wholeFile;
        int m_posPerChannel;
        string m_fileName;
        int m_channelCount;
        int m_sampleRate;
        int m_sampleCount;
        string m_ErrorDescription = "";
        long m_fileSize = -1;
        #endregion
    }
}

namespace PcmDataProviders
{
	public class WaveFileLibDataProvider : IPcmDataProvider, IDisposable
	{
		/// <summary>
		/// Конструктор класса
		/// </summary>
		/// <param name="_sndFileName"></param>
		public WaveFileLibDataProvider(string _sndFileName)
		{
			m_ErrorDescription = "";

			// Blank names are rejected. The existence check applies only to names without a remote
			// prefix.
			if (string.IsNullOrWhiteSpace(_sndFileName))
			{
				throw new ArgumentNullException("_sndFileName");
			}

			if (IsLocalFile(_sndFileName))
			{
				if (!File.Exists(_sndFileName))
				{
					throw new FileNotFoundException("[WaveFileLibDataProvider] File not found", _sndFileName);
				}
			}

			m_fileName = _sndFileName;
			try
			{
				m_sndFile = new InSoundFile(_sndFileName);
				m_initSuccessfully = true;

				# region и попутно определимся насчет того, что делать с файлом и нужна ли ручная обработка
				// Only recordings of at most 16 seconds are counted by reading them through; at
				// 8000 Hz that is up to 128000 samples. Longer files keep
				// m_samplesPerChannelManual at -1 and use the header count.
				if (m_sndFile.SampleCount <= m_sndFile.SampleRate * SAMPLES_LIMIT_FOR_MANUAL_CALCULATE)
				{
					m_samplesPerChannelManual = CalculateSamplesCount(_sndFileName);
				}
				# endregion
			}
			catch (NotSupportedException e)
			{
				m_initSuccessfully = false;
				m_ErrorDescription = e.Message;
				// The fallback reports 10000 samples at 8000 Hz, which is 1.25 seconds, and
				// InitSuccessfully is false.
				m_sndFile = new NullSoundFile(10000);
				Log.Instance.Exception(e)
					.Error("[WaveFileLibDataProvider] Exception in ctor., sndFileName = {0}",
						_sndFileName);
			}
			catch (Exception e)
			{
				throw new FileAccessException(_sndFileName, e);
			}
		}


		#region GetData, SetPosition
		/// <summary>
		/// Passes the per-channel start index and count to the three-argument ReadData. Unlike the
		/// other members, it takes no lock.
		/// </summary>
		public int GetData(short[] _targetBuff, int _startIndex/*sample index per channel*/, int _toReadSamples /* per channel */)
		{
			if (m_sndFile == null)
			{
				throw new ObjectDisposedException("WaveFileLibDataProvider");
			}
			return m_sndFile.ReadData(_targetBuff, _toReadSamples, _startIndex);
		}

		/// <summary>
		/// Перемещает текущую позицию чтения в файле. Адресация сэмплов одноканальная.
		/// </summary>
		/// <param name="_sampleIndex">Индекс семпла для двух каналов, каждый вдвое короче!</param>
		public void SetPosition(int _sampleIndex)
		{
            bool isLocked = false;
			try
			{
                // The ref flag lets the finally block release the monitor only if it was acquired.
                Monitor.Enter(m_syncRoot, ref isLocked);

				if (m_sndFile == null)
				{
					throw new ObjectDisposedException("WaveFileLibDataProvider");
				}


				// InSoundFile positions by time, so the index is converted to seconds: 16000 at
				// 8000 Hz becomes 2.0 s.
				double timePos = (double)_sampleIndex / (double)m_sndFile.SampleRate;
				m_sndFile.SetPosition(timePos);
			}
			finally
			{
                if (isLocked)
                    Monitor.Exit(m_syncRoot);
			}
		}
		#endregion

		#region IPcmDataProvider memebers

		public byte Channels
		{
			get
			{
				lock (m_syncRoot)
				{
					if (m_sndFile == null)
					{
						throw new ObjectDisposedException("WaveFileLibDataProvider");
					}
					return (byte)m_sndFile.ChannelCount;
				}
			}
		}

		public int SamplesPerChannel
		{
			get
			{
				lock (m_syncRoot)
				{
					if (m_sndFile == null)
					{
						throw new ObjectDisposedException("WaveFileLibDataProvider");
					}

					// -1 marks that no manual count was made.
					return (m_samplesPerChannelManual == -1 ? m_sndFile.SampleCount : m_samplesPerChannelManual);
				}
			}
		}

		public int SampleRate
		{
			get
			{
				lock (m_syncRoot)
				{
					if (m_sndFile == null)
					{
						throw new ObjectDisposedException("WaveFileLibDataProvider");
					}

					return m_sndFile.SampleRate;
				}
			}
		}
		public double Duration
		{
			get
			{
				// Reads two locked properties one after another, so the lock is not held across
				// the division.
				return (double)SamplesPerChannel / (double)SampleRate;
			}
		}

		public string SourceName
		{
			get { return m_fileName; }
		}
		public bool InitSuccessfully
		{
			get { return m_initSuccessfully; }
		}
		public string ErrorDescription
		{
			get { return m_ErrorDescription; }
		}

		#endregion

		/// <summary>
		/// Disposes the file while holding m_syncRoot, so disposal does not overlap SetPosition or
		/// the locked property reads.
		/// </summary>
		public void Dispose()
		{
            bool isLocked = false;
			try
			{
                Monitor.Enter(m_syncRoot, ref isLocked);

				m_sndFile.Dispose();
			}
			finally
			{
                if (isLocked)
                    Monitor.Exit(m_syncRoot);
			}
		}

		/// <summary>
		/// Validates _fileName but opens m_fileName, which the constructor sets beforehand. It
		/// reads in 1024-value chunks, requesting 1024 / channels per call (512 for stereo), and
		/// sums the returned counts until a read returns 0.
		/// </summary>
		int CalculateSamplesCount(string _fileName)
		{
			int result = 0;

			if (string.IsNullOrWhiteSpace(_fileName))
			{
				throw new ArgumentNullException("_fileName");
			}

			if (IsLocalFile(_fileName))
			{
				if (!File.Exists(_fileName))
				{
					throw new FileNotFoundException("[WaveFileLibDataProvider] File not found", _fileName);
				}
			}


			using (var sf = new InSoundFile(m_fileName))
			{
				int readed;
				short[] buff = new short[1024];
				while ((readed = sf.ReadData(buff, (buff.Length) / sf.ChannelCount)) > 0)
				{
					result += readed;
				}
			}

			return result;
		}


		private const int SAMPLES_LIMIT_FOR_MANUAL_CALCULATE = 16;

		#region Data Members

        private object m_syncRoot = new object();
		private string m_fileName;
		private bool m_initSuccessfully;
		private string m_ErrorDescription;
		private InSoundFile m_sndFile;
		int m_samplesPerChannelManual = -1;

		/// <summary>
		/// Names starting with any of these, ignoring case, are treated as remote, and their
		/// existence is not checked on disk.
		/// </summary>
		readonly string[] m_remoteFilePrefixes = { "http", "sl2", "dbg" };
		#endregion

		private bool IsLocalFile(string _fileName)
		{
			if (string.IsNullOrWhiteSpace(_fileName))
			{
				throw new ArgumentNullException("_fileName");
			}

			return
				!m_remoteFilePrefixes.Any(
					x => _fileName.StartsWith(x, StringComparison.InvariantCultureIgnoreCase));
		}
	}
}
