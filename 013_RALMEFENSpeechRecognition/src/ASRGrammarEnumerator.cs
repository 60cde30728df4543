/*
 * Wraps a native grammar enumerator pointer handed in by the caller and ties its cleanup to
 * IDisposable. Dispose and the finalizer both end in Release.
 */
using System;
using System.Runtime.InteropServices;
using ralmefen.asr;

namespace RALMEFEN.SpeechRecognition
{
    /// <summary>
    /// Wrapper for ASR_SDK::ASR_GrammarIterator
    /// </summary>
    unsafe public partial class ASRGrammarEnumerator : IDisposable
    {
        private ralmefen.asr.SDK.ASR_GrammarEnumerator* m_pEnumerator;

        public ASRGrammarEnumerator(ralmefen.asr.SDK.ASR_GrammarEnumerator* _pEnumerator)
        {
            m_pEnumerator = _pEnumerator;
        }

        public unsafe void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~ASRGrammarEnumerator()
        {
            Release();
        }

        /// <summary>
        /// The flag only decides whether finalization is suppressed; Release runs in either branch.
        /// </summary>
        protected unsafe virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool BOOL)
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
