/*
 * Holds a native CMN calculator pointer given to the constructor; the class has no cleanup of its
 * own.
 */
using ralmefen.asr;
using ralmefen.asr.SDK;

namespace RALMEFEN.SpeechRecognition
{
    /// <summary>
    /// Wrapper for ASR_SDK::FullPassCMNCalculator
    /// </summary>
    unsafe public class FullPassCMNCalculator
    {
        private ralmefen.asr.SDK.FullPassCMNCalculator* m_pCMN;

        public FullPassCMNCalculator(ralmefen.asr.SDK.FullPassCMNCalculator* _pCMN)
        {
            m_pCMN = _pCMN;
        }
    }
}
