using System;
using System.Runtime.InteropServices;

using ralmefen.asr;

namespace RALMEFEN.SpeechRecognition
{
	/// <summary>
	/// Wrapper for ASR_SDK::ASRGrammarConverter 
	/// </summary>
	unsafe public partial class ASRGrammarConverter : IDisposable
	{
		unsafe private ralmefen.asr.SDK.ASRGrammarConverter* m_pASRConverter;

		/// <summary>
		/// dtor
		/// </summary>
		~ASRGrammarConverter()
		{
			Release();
		}

		/// <summary>
		/// Call this method when object call launch unmanaged function
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Both paths call Release, so Release must handle a second call.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool BOOL)
		{
			if (BOOL == false)
			{
				// dispose unmanaged resources
				Release();
			}
			else
			{
				// dispose unmanaged resources
				Release();
				GC.SuppressFinalize(this);
			}
		}
	}

}
