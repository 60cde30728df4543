/*
 * Wraps a native report pointer, exposes it raw through GetASRReport, and nests File, which only
 * stores a native file pointer. Dispose and the finalizer both call Release.
 */
using System;
using System.Runtime.InteropServices;
using ralmefen.asr.Report;

namespace RALMEFEN.SpeechRecognition
{
    /// <summary>
    /// Wrapper for IASRReport
    /// </summary>
    unsafe public partial class Report : IDisposable
    {
        unsafe private IASRReport* m_pASRReport;

        // Destructor
        ~Report()
        {
            Release();
        }

        /// <summary>
        /// return IASRReport.
        /// </summary>
        /// <returns></returns>
        public unsafe IASRReport* GetASRReport()
        {
            // Returns the stored pointer itself, so the report is shared with the caller rather
            // than copied.
            return m_pASRReport;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected unsafe virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool BOOL)
        {
            if (BOOL == false)
            {
                Release();
            }
            else
            {
                Release();
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Wrapper for IASRFile
        /// </summary>
        public unsafe class File
        {
            /// <summary>
            /// File keeps this pointer but defines no cleanup, unlike the outer class.
            /// </summary>
            IASRFile* m_file;
            public unsafe File(IASRFile* _file)
            {
                m_file = _file;
            }
        }
    }
}
