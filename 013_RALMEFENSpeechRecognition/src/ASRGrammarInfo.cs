using SDK = ralmefen.asr.SDK;

namespace RALMEFEN.SpeechRecognition
{
	/// <summary>
	/// Wrapper class for ASRGrammarInfo
	/// </summary>
	public class ASRGrammarInfo
	{
		/// <summary>
		/// Grammar types
		/// </summary>	
		public enum ASRGrammarType
		{
			/// <summary>
			/// Grammar for voice input
			/// </summary>
			GRT_VOICE,
			/// <summary>
			/// DTMF input grammar (valid symbols "0123456789#*")
			/// </summary>
			GRT_DTMF,
			/// <summary>
			/// Grammar for WFST conversion
			/// </summary>
			GRT_VOICE_WFST
		};

		unsafe private SDK.ASR_GrammarInfo* m_pGrammarInfo;

		/// <summary>
		/// Stores the native pointer without copying the structure, so it must outlive this
		/// wrapper.
		/// </summary>
		unsafe public ASRGrammarInfo(SDK.ASR_GrammarInfo* _pGrammarInfo)
		{
			m_pGrammarInfo = _pGrammarInfo;
		}

		/// <summary>
		/// WFST grammar params for conversion available in gInfo structure
		/// </summary>
		public class WFSTGrammarParams
		{
			/// <summary>
			/// length of best hypothesis list returned by conversion function
			/// </summary>
			public int max_hyp_num { get; set; }
			/// <summary>
			/// threshold for best hypothesis returned by conversion function
			/// </summary>
			public float thr_common { get; set; }
			/// <summary>
			/// language component weight
			/// </summary>
			public float lm_scale { get; set; }
			/// <summary>
			/// cost of inserting a new word in the hypothesis 
			/// </summary>
			public float wfst_wd_add { get; set; }
			/// <summary>
			/// acoustic component weight used for confidence calculation (valid range [0.0 2.0]) 
			/// </summary>
			public float conf_ac_scale { get; set; }
			/// <summary>
			/// language component weight used for confidence calculation (valid range [0.0 2.0])
			/// </summary>
			public float conf_lm_scale { get; set; }
		};
	}
}
