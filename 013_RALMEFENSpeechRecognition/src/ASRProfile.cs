/*
 * Wraps a native profile pointer supplied by the caller; Dispose and the finalizer both route to
 * Release, and only explicit disposal also suppresses finalization.
 */
using System;
using System.Runtime.InteropServices;

namespace RALMEFEN.SpeechRecognition
{
	/// <summary>
	/// Wrapper for ASR_SDK::ASR_Profile
	/// </summary>
	unsafe public partial class ASRProfile : IDisposable
	{
		protected ralmefen.asr.SDK.ASR_Profile* m_pProfile;

		/// <summary>
		/// The pointer is stored as given, with no null check.
		/// </summary>
		public ASRProfile(ralmefen.asr.SDK.ASR_Profile* _pProfile)
		{
			m_pProfile = _pProfile;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~ASRProfile()
		{
			Release();
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool BOOL)
		{
			if (BOOL)
			{
				Release();
				GC.SuppressFinalize(this);
			}
			else
			{
				Release();
			}
		}
	}
}
