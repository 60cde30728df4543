/*
 * Holds a pointer to a native output audio stream; Dispose forwards to Dispose(true) and
 * suppresses finalization.
 */
using System;
using SRCS = System.Runtime.CompilerServices;
using OpenMP = Microsoft.VisualC;
namespace WaveFileLibWrap
{
	public partial class OutSoundFile : IDisposable
	{
		private unsafe OutBaseAudioFileStream* m_nativeStream;

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
