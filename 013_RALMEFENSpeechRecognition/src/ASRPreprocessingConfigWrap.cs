/*
 * Stores a native preprocessing config pointer and the factory pointer passed with it; the
 * constructor copies both pointers and does nothing else.
 */
using ralmefen.asr.SDK;

namespace RALMEFEN.SpeechRecognition
{
	/// <summary>
	/// Wrapper class for ASR_SDK::ASRPreprocessingConfig
	/// </summary>
	unsafe public class ASRPreprocessingConfigWrap
	{
		private ASRPreprocessingConfig* m_pPreprocessingConfig;
		private ASRSDKFactory* m_pASRFactory;

		public ASRPreprocessingConfigWrap(ASRPreprocessingConfig* _pPreprocessingConfig, 
			ASRSDKFactory* _pASRFactory)
		{
			m_pPreprocessingConfig = _pPreprocessingConfig;
			m_pASRFactory = _pASRFactory;
		}
	}
}
