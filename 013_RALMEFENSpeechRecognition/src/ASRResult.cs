/*
 * Wraps a native result pointer and keeps two settings, PrintSpecWord and Measure, which start as
 * false and Samples.
 */
using System;
using ralmefen.asr;
using ralmefen.asr.SDK;


namespace RALMEFEN.SpeechRecognition
{
	/// <summary>
	/// Wrapper for ASR_Result
	/// </summary>
	unsafe public class ASRResult
	{
		public enum TimecodeMeasure
		{
			/// <summary>
			/// Timecode in samples
			/// </summary>
			Samples = 0,
			/// <summary>
			/// Timecode in millisec
			/// </summary>
			Millisec = 1,
		}

		bool m_printSpecWord; 
		/// <summary>
		/// Not set in the constructor, so it starts at the enum's zero value, Samples.
		/// </summary>
		TimecodeMeasure m_measure; 

		private unsafe ASR_Result* m_pResult;
		public unsafe ASRResult(ASR_Result* pResult)
		{
			m_pResult = pResult;
			m_printSpecWord = false;
		}
		
		public Boolean PrintSpecWord
		{
			get
			{
				return m_printSpecWord;
			}
			set
			{
				m_printSpecWord = value;
			}
		}
	
		public TimecodeMeasure Measure
		{
			get
			{
				return m_measure;
			}
			set
			{
				m_measure = value;
			}
		}
	}
}
