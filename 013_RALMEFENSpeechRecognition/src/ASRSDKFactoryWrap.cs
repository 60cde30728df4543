/*
 * Wraps the native SDK factory pointer and converts the public log-level enum to the SDK's.
 * Dispose, Dispose(bool) and the finalizer all reach Release.
 */
using System;
using System.Runtime.InteropServices;

using ralmefen.asr;

namespace RALMEFEN.SpeechRecognition
{
	/// <summary>
	/// Wrapper for ASR_SDK::ASRSDKFactory 
	/// </summary>
	unsafe public partial class ASRSDKFactoryWrap : IDisposable
	{
		protected unsafe ralmefen.asr.SDK.ASRSDKFactory* m_pASRFactory;
		public unsafe void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Maps each public level to the SDK level of the same name; any value outside the seven
		/// listed, such as an undefined integer cast to the enum, falls back to LL_Off.
		/// </summary>
		protected ralmefen.asr.SDK.ASR_LogLevel ConvertLogLevel(ASR_LogLevel logLevel)
		{
			switch (logLevel)
			{
				case ASR_LogLevel.Off:
					return ralmefen.asr.SDK.ASR_LogLevel.LL_Off;
				case ASR_LogLevel.Fatal:
					return ralmefen.asr.SDK.ASR_LogLevel.LL_Fatal;
				case ASR_LogLevel.Error:
					return ralmefen.asr.SDK.ASR_LogLevel.LL_Error;
				case ASR_LogLevel.Warning:
					return ralmefen.asr.SDK.ASR_LogLevel.LL_Warning;
				case ASR_LogLevel.Info:
					return ralmefen.asr.SDK.ASR_LogLevel.LL_Info;
				case ASR_LogLevel.Debug:
					return ralmefen.asr.SDK.ASR_LogLevel.LL_Debug;
				case ASR_LogLevel.Trace:
					return ralmefen.asr.SDK.ASR_LogLevel.LL_Trace;
				default:
					return ralmefen.asr.SDK.ASR_LogLevel.LL_Off;
			}
		}

		/// <summary>
		/// Release runs whatever the flag; suppressing finalization is left to the public Dispose.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.Release();
			}
			else
			{
				this.Release();
			}
		}

		~ASRSDKFactoryWrap()
		{
			this.Release();
		}

	}

}
