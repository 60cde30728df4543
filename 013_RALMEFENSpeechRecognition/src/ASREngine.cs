/*
 * Holds the native engine pointer with its factory, message listener and preprocessing wrapper,
 * and carries native segment events back into .NET. Native code calls the static RaiseSegmentMark
 * with a GCHandle pointer that resolves to this object, which then fires OnSegmentMarked. Dispose
 * and the finalizer both end in Release.
 */
using System;
using System.Runtime.InteropServices;

using ralmefen.asr;
using ralmefen.asr.SDK;

namespace RALMEFEN.SpeechRecognition
{
    /// <summary>
    /// Wrapper for ASR_SDK::ASREngine
    /// </summary>
    unsafe public partial class ASREngine : IDisposable
    {
        private ASRPreprocessingWrap m_Preprocessing;

        // Событие “Имеется новая метка сегментации”
        public delegate void SegmentMark(long _msTimecode, AntijammingSegment _Type, [MarshalAs(UnmanagedType.U1)] Boolean _IsBegin);

        public event SegmentMark OnSegmentMarked;

        unsafe private ASREnginePro* m_pASREnginePro;
        unsafe private ASRSDKFactory* m_pASRFactory;

        // Listener
        unsafe private ASREngineMsgListener* m_ASRMsgListener;
        // Handle for .NET OBJECT
        private ValueType m_thisPtr;

        public unsafe void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // RaiseSegmentMark can be called from native world
        public static void RaiseSegmentMark(IntPtr thisHandle,
            long _msTimecode, ralmefen.asr.SDK.ASRMsg.Segment_t _Type, [MarshalAs(UnmanagedType.U1)] Boolean _IsBegin)
        {
            // The IntPtr must come from GCHandle.ToIntPtr on a handle still allocated to an
            // ASREngine; otherwise FromIntPtr or the cast below throws.
            GCHandle thisPtr = GCHandle.FromIntPtr(thisHandle);
            ASREngine myobj = (ASREngine)(thisPtr.Target);

            // Copying the event to a local first means a handler removed on another thread between
            // the null check and the call cannot leave a null delegate to invoke.
            SegmentMark h = myobj.OnSegmentMarked;

            if (h != null)
                h(_msTimecode, (AntijammingSegment)_Type, _IsBegin);
        }

        public void BeginStream([MarshalAs(UnmanagedType.U1)] Boolean _useSpeechDetector)
        {
            BeginStream(_useSpeechDetector, false);
        }

        // Unmanaged
        unsafe public ASREnginePro* GetASREnginePtr()
        {
            return m_pASREnginePro;
        }
    
    
        ~ASREngine()
        {
            Release();
        }


        /// <summary>
        /// Both branches call Release; only the disposing branch also suppresses finalization.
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
                // dispose unmanaged resources
                Release();
            }
        }

    }
}
