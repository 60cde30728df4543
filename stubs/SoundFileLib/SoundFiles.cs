// Stand-in for the native sound-file library that WaveFileLibWrap wraps (its input and output
// sound-file streams). Reading and writing WAV files is handed on to NAudio's WaveFileReader and
// WaveFileWriter. A stream reaches the wrapper as a GCHandle, which the wrapper keeps in its
// native-pointer field; Close frees it.
using System;
using System.Runtime.InteropServices;
using NAudio.Wave;

namespace SoundFileLib
{
    public class InputSoundFile
    {
        private readonly WaveFileReader m_reader;
        private readonly ISampleProvider m_samples;
        private float[] m_buffer = new float[0];

        private InputSoundFile(WaveFileReader _reader)
        {
            m_reader = _reader;
            var format = _reader.WaveFormat;
            // A WAVE_FORMAT_EXTENSIBLE file is read by its sub-format: the format tag that opens the
            // sub-format GUID, after the valid bits and the channel mask.
            if (format.Encoding == WaveFormatEncoding.Extensible)
                format = WaveFormat.CreateCustomFormat((WaveFormatEncoding)BitConverter.ToUInt16(((WaveFormatExtraData)format).ExtraData, 6),
                    format.SampleRate, format.Channels, format.AverageBytesPerSecond, format.BlockAlign, format.BitsPerSample);
            m_samples = new RawSourceWaveStream(_reader, format).ToSampleProvider();
        }

        /// <summary>Opens a WAV file; zero when it can't be read or its format can't be decoded.</summary>
        public static IntPtr Open(string _name)
        {
            WaveFileReader reader = null;
            try
            {
                reader = new WaveFileReader(_name);
                return GCHandle.ToIntPtr(GCHandle.Alloc(new InputSoundFile(reader)));
            }
            catch (Exception)
            {
                reader?.Dispose();
                return IntPtr.Zero;
            }
        }

        public static InputSoundFile FromHandle(IntPtr _handle)
        {
            return (InputSoundFile)GCHandle.FromIntPtr(_handle).Target;
        }

        public static void Close(IntPtr _handle)
        {
            FromHandle(_handle).m_reader.Dispose();
            GCHandle.FromIntPtr(_handle).Free();
        }

        public int Channels => m_reader.WaveFormat.Channels;
        public int SampleRate => m_reader.WaveFormat.SampleRate;
        /// <summary>Samples per channel.</summary>
        public long SampleCount => m_reader.Length / m_reader.BlockAlign;
        /// <summary>No format is decoded through DirectShow here.</summary>
        public bool UsesDX => false;

        /// <summary>Moves to a time in seconds, clamped to the file; returns the time reached.</summary>
        public double Seek(double _seconds)
        {
            long frame = Math.Max(0, Math.Min(SampleCount, (long)(_seconds * SampleRate)));
            m_reader.Position = frame * m_reader.BlockAlign;
            return (double)frame / SampleRate;
        }

        /// <summary>Reads up to _frames interleaved frames into _buf from element _offset; returns the frames read.</summary>
        public int Read(short[] _buf, int _offset, int _frames)
        {
            int count = _frames * Channels;
            if (m_buffer.Length < count)
                m_buffer = new float[count];
            int read = m_samples.Read(m_buffer, 0, count);
            for (int i = 0; i < read; i++)
                _buf[_offset + i] = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(m_buffer[i] * 32768f)));
            return read / Channels;
        }
    }

    public class OutputSoundFile
    {
        private readonly WaveFileWriter m_writer;

        private OutputSoundFile(WaveFileWriter _writer)
        {
            m_writer = _writer;
        }

        /// <summary>Creates a 16-bit PCM WAV file.</summary>
        public static IntPtr Create(string _name, int _sampleRate, int _channels)
        {
            var writer = new WaveFileWriter(_name, new WaveFormat(_sampleRate, 16, _channels));
            return GCHandle.ToIntPtr(GCHandle.Alloc(new OutputSoundFile(writer)));
        }

        public static OutputSoundFile FromHandle(IntPtr _handle)
        {
            return (OutputSoundFile)GCHandle.FromIntPtr(_handle).Target;
        }

        /// <summary>Finishes the header and closes the file.</summary>
        public static void Close(IntPtr _handle)
        {
            FromHandle(_handle).m_writer.Dispose();
            GCHandle.FromIntPtr(_handle).Free();
        }

        public void Write(short[] _data)
        {
            m_writer.WriteSamples(_data, 0, _data.Length);
        }
    }
}
