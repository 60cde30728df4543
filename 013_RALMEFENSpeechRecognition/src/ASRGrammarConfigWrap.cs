using SDK = ralmefen.asr.SDK;


namespace RALMEFEN.SpeechRecognition
{
	/// <summary>
	/// Wrapper for ASR_SDK::ASRGrammarConfig
	/// </summary>
	unsafe public class ASRGrammarConfigWrap
	{
		private SDK.ASRGrammarConfig* m_pGrammarConfig;
		private SDK.ASRSDKFactory* m_pASRFactory;

		/// <summary>
		/// SRGS smears mode
		/// </summary>
		public enum SRGSGarbageType
		{
			/// <summary>
			/// phone smear
			/// </summary>
			midsp,
			/// <summary>
			/// syllables smear
			/// </summary>
			syllables,
			/// <summary>
			/// phone and syllables smear
			/// </summary>
			syll_and_midsp
		};

		/// <summary>
		/// Transcriptor speed mode
		/// </summary>
		public enum TranscriptorSpeedModeType
		{
			/// <summary>
			/// half speed (higher accuracy)
			/// </summary>
			slow = 0,
			/// <summary>
			/// full speed (lower accuracy)
			/// </summary>
			half = 1,
			/// <summary>
			/// not used
			/// </summary>
			full = 2
		};

		/// <summary>
		/// Keeps the native config and factory pointers as given; neither pointer is checked for
		/// null.
		/// </summary>
		public ASRGrammarConfigWrap(SDK.ASRGrammarConfig* pGrammarConfig, 
			SDK.ASRSDKFactory* _pASRFactory)
		{    
			m_pGrammarConfig = pGrammarConfig;
			m_pASRFactory = _pASRFactory;
		}
	}
}
