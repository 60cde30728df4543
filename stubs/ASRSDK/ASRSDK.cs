// Stand-in for the native ASR SDK (ralmefen.asr: SDK, KeyWordsFinder, Report) that
// 013_RALMEFENSpeechRecognition wraps, compiled into that assembly as the SDK was linked into it.
// Its objects are opaque and held by pointer only. The SDK runs under a HASP key or a trial
// licence; here neither is present, so it makes no object and refuses every engine call.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ralmefen.asr.SDK
{
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)] public struct ASRSDKFactory { private long storage; }
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)] public struct ASREnginePro { private long storage; }
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)] public struct ASRGrammar { private long storage; }
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)] public struct ASRGrammarConfig { private long storage; }
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)] public struct ASRGrammarConverter { private long storage; }
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)] public struct ASR_GrammarEnumerator { private long storage; }
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)] public struct ASR_GrammarInfo { private long storage; }
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)] public struct ASRPreprocessing { private long storage; }
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)] public struct ASRPreprocessingConfig { private long storage; }
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)] public struct ASR_Profile { private long storage; }
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)] public struct ASR_Result { private long storage; }
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)] public struct ASRSpeechTuner { private long storage; }
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)] public struct FullPassCMNCalculator { private long storage; }
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)] public struct OfflineRecognizerConfig { private long storage; }

    public enum ASR_LogLevel
    {
        LL_Off,
        LL_Fatal,
        LL_Error,
        LL_Warning,
        LL_Info,
        LL_Debug,
        LL_Trace
    }

    public static class ASRMsg
    {
        /// <summary>The kinds of segment the engine marks; their names are not known here.</summary>
        public enum Segment_t
        {
        }

        /// <summary>The words the engine writes into results for silences.</summary>
        public static unsafe class SilWord
        {
            private static readonly IntPtr start = Marshal.StringToHGlobalUni("[START]");
            private static readonly IntPtr none = Marshal.StringToHGlobalUni("[NULL]");
            private static readonly IntPtr pause = Marshal.StringToHGlobalUni("[PAUSE]");
            private static readonly IntPtr midsp = Marshal.StringToHGlobalUni("[MIDSP]");

            public static char* Start() { return (char*)start; }
            public static char* Null() { return (char*)none; }
            public static char* Pause() { return (char*)pause; }
            public static char* Midsp() { return (char*)midsp; }
        }
    }

    public static unsafe class Engine
    {
        /// <summary>The protection state with no key and no trial licence, numbered as the
        /// wrapper's ASRProtectionException.ErrorCode.HASP_NOT_FOUND.</summary>
        private const int HaspNotFound = 2;

        /// <summary>Starts a stream on an engine: refused, as the SDK's protection finds no licence.</summary>
        public static int BeginStream(ASREnginePro* _engine, bool _useSpeechDetector, bool _newAudioChannel)
        {
            return HaspNotFound;
        }

        /// <summary>Frees an object the SDK made; it makes none here.</summary>
        public static void Delete(void* _object)
        {
        }
    }
}

namespace ralmefen.asr.KeyWordsFinder
{
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)] public struct IKeyWordsFinder { private long storage; }
}

namespace ralmefen.asr.Report
{
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)] public struct IASRReport { private long storage; }
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)] public struct IASRFile { private long storage; }
}
