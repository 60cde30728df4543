/*
 * Stores an offline recognizer config pointer and the factory pointer passed alongside it; the
 * constructor only copies them and nothing here frees either.
 */
using ralmefen.asr.SDK;

namespace RALMEFEN.SpeechRecognition
{
    /// <summary>
    /// Wrapper for ASR_SDK::OfflineRecognizerConfig
    /// </summary>
    unsafe public class OfflineRecognizerConfigWrap
    {
        private OfflineRecognizerConfig* m_offlineRecognizerConfig;
        unsafe private ASRSDKFactory* m_factory;

        unsafe public OfflineRecognizerConfigWrap(
            OfflineRecognizerConfig* _offlineRecognizerConfig,
            ASRSDKFactory* _factory)
        {
            m_offlineRecognizerConfig = _offlineRecognizerConfig;
            m_factory = _factory;
        }
    }
}
