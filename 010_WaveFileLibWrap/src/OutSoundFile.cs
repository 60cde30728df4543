using System;
using SoundFileLib;

namespace WaveFileLibWrap
{
	public partial class OutSoundFile
	{
		/// <summary>
		/// Creates (or overwrites) a 16-bit PCM wave file.
		/// </summary>
		public unsafe OutSoundFile(string _name, int _sampleRate, int _channels)
		{
			m_nativeStream = (OutBaseAudioFileStream*)OutputSoundFile.Create(_name, _sampleRate, _channels).ToPointer();
		}
		/// <summary>
		/// Appends interleaved samples.
		/// </summary>
		public unsafe void Write(short[] _data)
		{
			OutputSoundFile.FromHandle((IntPtr)m_nativeStream).Write(_data);
		}
		~OutSoundFile()
		{
			Dispose(false);
		}
		protected virtual unsafe void Dispose(bool _disposing)
		{
			if (m_nativeStream != null)
			{
				OutputSoundFile.Close((IntPtr)m_nativeStream);
				m_nativeStream = null;
			}
		}
	}
}
