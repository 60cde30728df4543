/*
 * Wraps a native keyword finder pointer with the same disposal pattern as the other wrappers:
 * Dispose and the finalizer both call Release, and only Dispose suppresses finalization.
 */
using System;
using System.Runtime.InteropServices;

namespace RALMEFEN.SpeechRecognition
{
    /// <summary>
    /// Wrapper for ralmefen::asr::KeyWordsFinder::IKeyWordsFinder
    /// </summary>
    unsafe public partial class IKeyWordsFinder : IDisposable
    {
        unsafe private ralmefen.asr.KeyWordsFinder.IKeyWordsFinder* m_IKeyWordsFinder;

        public unsafe IKeyWordsFinder(ralmefen.asr.KeyWordsFinder.IKeyWordsFinder* _IKeyWordsFinder)
        {
            m_IKeyWordsFinder = _IKeyWordsFinder;
        }

        public unsafe void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~IKeyWordsFinder()
        {
            Release();
        }

        /// <summary>
        /// Both branches run Release; the true branch repeats the finalization suppression that
        /// Dispose() also does, which has no extra effect.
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
