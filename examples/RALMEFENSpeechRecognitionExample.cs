/*
 * Prints four silence words from ASR_SpecWord, then opens an ASREngine and tries to begin a
 * stream. An ASRProtectionException is reported with its message and error code instead of ending
 * the run. The using block disposes the engine either way.
 */
using System;
using RALMEFEN.SpeechRecognition;

namespace Examples
{
    /// <summary>RALMEFEN.SpeechRecognition: start a stream on the native ASR engine (no licence is ever present here).</summary>
    public static class RALMEFENSpeechRecognitionExample
    {
        public static void Run(string[] args)
        {
            Console.WriteLine("silence words: {0} {1} {2} {3}", ASR_SpecWord.Start(), ASR_SpecWord.Null(), ASR_SpecWord.Pause(), ASR_SpecWord.Midsp());
            using (var engine = new ASREngine())
            {
                try
                {
                    engine.BeginStream(true);
                    Console.WriteLine("stream started");
                }
                catch (ASRProtectionException e)
                {
                    // ASRErrorCode is the engine's own code, carried on the exception.
                    Console.WriteLine("refused: {0} ({1})", e.Message, e.ASRErrorCode);
                }
            }
        }
    }
}
