using System;
using System.Runtime.InteropServices;
using SoundFileLib;

namespace WaveFileLibWrap
{
	public partial class InSoundFile
	{
		private unsafe InputSoundFile Stream
		{
			get { return InputSoundFile.FromHandle((IntPtr)m_nativeStream); }
		}
		public virtual int ChannelCount
		{
			get { return Stream.Channels; }
		}
		/// <summary>
		/// Samples per channel.
		/// </summary>
		public virtual int SampleCount
		{
			get { return (int)Stream.SampleCount; }
		}
		public virtual int SampleRate
		{
			get { return Stream.SampleRate; }
		}
		public virtual bool UsesDX
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return Stream.UsesDX; }
		}
		/// <summary>
		/// Moves the read position to a time in seconds and returns the time reached.
		/// </summary>
		public virtual double SetPosition(double _timePosition)
		{
			return Stream.Seek(_timePosition);
		}
		/// <summary>
		/// Reads up to _samplesToRead samples per channel, interleaved, from the start of _buf;
		/// returns the samples per channel read.
		/// </summary>
		public virtual int ReadData(short[] _buf, int _samplesToRead)
		{
			return ReadData(_buf, _samplesToRead, 0);
		}
		/// <summary>
		/// As ReadData(_buf, _samplesToRead), into _buf from the per-channel index _startIdx.
		/// </summary>
		public virtual int ReadData(short[] _buf, int _samplesToRead, int _startIdx)
		{
			return Stream.Read(_buf, _startIdx * ChannelCount, _samplesToRead);
		}
		~InSoundFile()
		{
			Dispose(false);
		}
		protected virtual unsafe void Dispose(bool _disposing)
		{
			if (m_nativeStream != null)
			{
				InputSoundFile.Close((IntPtr)m_nativeStream);
				m_nativeStream = null;
			}
		}
	}
}
