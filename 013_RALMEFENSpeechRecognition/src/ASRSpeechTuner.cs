/*
 * Holds a native speech tuner pointer passed to the constructor; this class has no cleanup of its
 * own.
 */
using ralmefen.asr.SDK;

namespace RALMEFEN.SpeechRecognition
{
	/// <summary>
	/// Wrapper for ASR_SpeechTuner interface
	/// </summary>
	unsafe public class ASRSpeechTuner
	{
		private ralmefen.asr.SDK.ASRSpeechTuner* m_pASRTuner;

		public ASRSpeechTuner(ralmefen.asr.SDK.ASRSpeechTuner* pTuner)
		{
			m_pASRTuner = pTuner;
		}
	}
}
