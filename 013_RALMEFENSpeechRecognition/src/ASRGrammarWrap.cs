/*
 * Wraps a native grammar and lets native code ask .NET for the text of a referenced grammar URI.
 * Native callers pass a GCHandle pointer to RaiseGrammarContent, which recovers this object and
 * forwards the URI to onGrammarContentRequested, returning the handler's string. Dispose and the
 * finalizer both end in Release.
 */
using System;
using System.Runtime.InteropServices;

using ralmefen.asr;
using SDK = ralmefen.asr.SDK;

namespace RALMEFEN.SpeechRecognition
{
	/// <summary>
	/// Summary description for GrammarWrap.
	/// </summary>
	unsafe public partial class ASRGrammarWrap : IDisposable
	{
		public delegate string GrammarContent(string URI);
		public event GrammarContent onGrammarContentRequested;

		/// <summary>
		/// Returns null when no handler is subscribed, so callers must accept a null grammar body.
		/// </summary>
		protected string raise_onGrammarContentRequested(string _uri)
		{
			GrammarContent h = onGrammarContentRequested;
			if(h != null)
				return h(_uri);
			return null;
		}

		public enum CompilationMode
		{
			CM_Sync = 0,
			CM_Async = 0
		};

		protected unsafe SDK.ASRGrammar* m_pGrammar;
		protected unsafe SDK.ASRSDKFactory* m_pASRFactory;
		protected string m_SyllablesSentence;		
		protected ValueType m_thisPtr;

		protected unsafe SRGSResolver* m_SRGSResolver;

		public unsafe void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public void SetSyllablesSentence(string SyllablesSentence)
		{
			m_SyllablesSentence = SyllablesSentence;
		}

		/// <summary>
		/// thisHandle must be a GCHandle pointer whose target is an ASRGrammarWrap, otherwise the
		/// cast throws.
		/// </summary>
		public static string RaiseGrammarContent(IntPtr thisHandle, String _uri)
		{
			GCHandle thisPtr = GCHandle.FromIntPtr(thisHandle);
			ASRGrammarWrap myobj = (ASRGrammarWrap)(thisPtr.Target);
			return myobj.raise_onGrammarContentRequested(_uri);
		}


		unsafe public SDK.ASRGrammar* GetGrammarPtr()
		{
			return m_pGrammar;
		}

		unsafe ~ASRGrammarWrap()
		{
			Release();
		}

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
