/*
 * Releases the native SDK objects behind each wrapper class, and starts an engine's recognition
 * stream, turning a failed protection check into an ASRProtectionException. Every Release checks a
 * field before freeing what it points to and then clears that field, so a second call finds nulls
 * and does nothing. The three classes that keep a GCHandle in m_thisPtr free it last. A
 * preprocessing wrapper deletes its native object only when it owns it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SDK = ralmefen.asr.SDK;

namespace RALMEFEN.SpeechRecognition
{
	// The wrapper's native halves: what its classes free, and the native listeners that pass the
	// SDK's callbacks on to the Raise* methods (opaque, held by pointer only).

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 16)] public struct ASREngineMsgListener { private long storage0, storage1; }
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 16)] public struct ASRPreprocessingMsgListener { private long storage0, storage1; }
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 16)] public struct SRGSResolver { private long storage0, storage1; }

	unsafe public partial class ASREngine
	{
		/// <summary>
		/// Starts a recognition stream; the SDK refuses it unless its protection finds a licence.
		/// </summary>
		public void BeginStream([MarshalAs(UnmanagedType.U1)] Boolean _useSpeechDetector, [MarshalAs(UnmanagedType.U1)] Boolean _newAudioChannel)
		{
			// The SDK's result is read as a protection error code. Anything but ALL_SUCCESS
			// throws, and the code goes into both the message and the exception.
			var code = (ASRProtectionException.ErrorCode)SDK.Engine.BeginStream(m_pASREnginePro, _useSpeechDetector, _newAudioChannel);
			if (code != ASRProtectionException.ErrorCode.ALL_SUCCESS)
				throw new ASRProtectionException("ASR protection: " + code, code);
		}

		private void Release()
		{
			// The engine disposes its preprocessing wrapper before it deletes its own native
			// engine and listener.
			if (m_Preprocessing != null)
			{
				m_Preprocessing.Dispose();
				m_Preprocessing = null;
			}
			if (m_pASREnginePro != null)
			{
				SDK.Engine.Delete(m_pASREnginePro);
				m_pASREnginePro = null;
			}
			if (m_ASRMsgListener != null)
			{
				SDK.Engine.Delete(m_ASRMsgListener);
				m_ASRMsgListener = null;
			}
			// m_thisPtr holds a GCHandle to this wrapper as a pointer; freeing it lets the garbage
			// collector reclaim the wrapper.
			if (m_thisPtr != null)
			{
				((GCHandle)m_thisPtr).Free();
				m_thisPtr = null;
			}
		}
	}

	unsafe public partial class ASRGrammarConverter
	{
		/// <summary>
		/// The grammar, enumerator, profile, factory, keyword and report wrappers each own exactly
		/// one native object and delete it the same way.
		/// </summary>
		private void Release()
		{
			if (m_pASRConverter != null)
			{
				SDK.Engine.Delete(m_pASRConverter);
				m_pASRConverter = null;
			}
		}
	}

	unsafe public partial class ASRGrammarEnumerator
	{
		private void Release()
		{
			if (m_pEnumerator != null)
			{
				SDK.Engine.Delete(m_pEnumerator);
				m_pEnumerator = null;
			}
		}
	}

	unsafe public partial class ASRGrammarWrap
	{
		private void Release()
		{
			if (m_pGrammar != null)
			{
				SDK.Engine.Delete(m_pGrammar);
				m_pGrammar = null;
			}
			if (m_SRGSResolver != null)
			{
				SDK.Engine.Delete(m_SRGSResolver);
				m_SRGSResolver = null;
			}
			if (m_thisPtr != null)
			{
				((GCHandle)m_thisPtr).Free();
				m_thisPtr = null;
			}
		}
	}

	unsafe public partial class ASRPreprocessingWrap
	{
		private void Release()
		{
			// A preprocessing taken from an engine belongs to the engine.
			if (m_pPreprocessing != null && m_ShouldBeDeleted)
				SDK.Engine.Delete(m_pPreprocessing);
			// The pointer is cleared even when the engine keeps the object, so the wrapper drops
			// its reference in both cases.
			m_pPreprocessing = null;
			if (m_MsgListener != null)
			{
				SDK.Engine.Delete(m_MsgListener);
				m_MsgListener = null;
			}
			if (m_thisPtr != null)
			{
				((GCHandle)m_thisPtr).Free();
				m_thisPtr = null;
			}
		}
	}

	unsafe public partial class ASRProfile
	{
		private void Release()
		{
			if (m_pProfile != null)
			{
				SDK.Engine.Delete(m_pProfile);
				m_pProfile = null;
			}
		}
	}

	unsafe public partial class ASRSDKFactoryWrap
	{
		private void Release()
		{
			if (m_pASRFactory != null)
			{
				SDK.Engine.Delete(m_pASRFactory);
				m_pASRFactory = null;
			}
		}
	}

	unsafe public partial class IKeyWordsFinder
	{
		private void Release()
		{
			if (m_IKeyWordsFinder != null)
			{
				SDK.Engine.Delete(m_IKeyWordsFinder);
				m_IKeyWordsFinder = null;
			}
		}
	}

	unsafe public partial class Report
	{
		/// <summary>
		/// Clearing the pointer after the delete keeps a later Release from deleting the report
		/// twice.
		/// </summary>
		private void Release()
		{
			if (m_pASRReport != null)
			{
				SDK.Engine.Delete(m_pASRReport);
				m_pASRReport = null;
			}
		}
	}
}
