/*
 * Wraps native preprocessing and relays its voice activity marks to .NET: native code calls
 * RaiseVadMark with a GCHandle pointer, which resolves to this object and fires OnVADEvent with
 * the mark and position. The public values NONE 0, VAD 1 and SOUND_LEVEL 2 combine as bits, so
 * DEFAULT 3 is VAD plus sound level. Dispose and the finalizer both call Release.
 */
using System;
using System.Runtime.InteropServices;

using ralmefen.asr;
using ralmefen.asr.SDK;

namespace RALMEFEN.SpeechRecognition
{
	/// <summary>
	/// Wrapper for ASR_SDK::IASRPreprocessing
	/// </summary>
	unsafe public partial class ASRPreprocessingWrap : IDisposable
	{

		protected ASRPreprocessing* m_pPreprocessing;
		protected bool m_ShouldBeDeleted;

    
		protected ASRSDKFactory* m_pASRFactory;

		protected ASRPreprocessingMsgListener* m_MsgListener;
		protected ValueType m_thisPtr;

		public unsafe void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public delegate void VadMark(VadMarkType Mark, long _pos);

		public event VadMark OnVADEvent;

		// RaiseVadMark can be called from native world
		public static void RaiseVadMark(IntPtr thisHandle, VadMarkType Mark, long _pos) 
		{
			GCHandle thisPtr = GCHandle.FromIntPtr(thisHandle);
			ASRPreprocessingWrap myObj = (ASRPreprocessingWrap)(thisPtr.Target);
			// Reading the event into a local before the null check keeps a concurrent unsubscribe
			// from nulling it mid-call.
			VadMark h = myObj.OnVADEvent;
			if(h != null )
				h(Mark, _pos);
		}
	
		// NONE
		public static UInt32 NONE	= 0;
		// VAD 
		public static UInt32 VAD = 1;
		// sound level estimation and noise robustification
		public static UInt32 SOUND_LEVEL	= 2;
		// VAD + sound level estimation and noise robustification
		public static UInt32 DEFAULT = 3; 


		~ASRPreprocessingWrap() 
		{
			Release();
		} 

		/// <summary>
		/// Release runs in both branches.
		/// </summary>
		protected unsafe virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool BOOL)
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
