/*
 * Managed result types: ASR_SpecWord turns the SDK's SilWord values into strings, ASR_ResultWord
 * and ASR_ResultPhone each carry one recognized unit, and ASR_Hypothesis and ASR_PhoneHypothesis
 * group such units under a grammar ID with a probability. The word hypothesis also carries a
 * predicted WER and score. All but ASR_SpecWord are marked Serializable.
 */
using System;
using SDK = ralmefen.asr.SDK;

namespace RALMEFEN.SpeechRecognition 
{
	unsafe public class ASR_SpecWord
	{
		public static string Start()
		{
			// The string constructor copies the native characters up to the terminating null, so
			// the returned string does not depend on the native buffer afterward.
			return new string(SDK.ASRMsg.SilWord.Start());
		}
		public static string Null()
		{
			return new string(SDK.ASRMsg.SilWord.Null());
		}
		public static string Pause()
		{
			return new string(SDK.ASRMsg.SilWord.Pause());
		}
		public static string Midsp()
		{
			return new string(SDK.ASRMsg.SilWord.Midsp());
		}
	}
 
	[Serializable]
	unsafe public class ASR_ResultWord   
	{
		public int Index;
		public string Text;
		/// <summary>
		/// Begin and Length are unsigned, so no negative start or duration can be stored.
		/// </summary>
		public uint Begin;
		public uint Length;
		public double ProbabilityNorm;
		public TypeOfStops EndSentence;
		/// <summary>
		/// DictorNum is a signed byte, so its range is -128 to 127.
		/// </summary>
		public SByte DictorNum;
		public ASR_ResultWord(string _text, int _index, uint _begin, uint _length,
			double _probabilityNorm, TypeOfStops _EndSentence, SByte _dictorNum)
		{
			Text = _text;
			Index = _index;
			Begin = _begin;
			Length = _length;
			ProbabilityNorm = _probabilityNorm;
			EndSentence = _EndSentence;
			DictorNum = _dictorNum;
		}
	}

	[Serializable]
	public class ASR_Hypothesis 
	{
		private double m_probability;
		private string m_GrammarID;
		private ASR_ResultWord[] m_words;

	    private double m_PredictedWER;
	    private double m_PredictedScore;

		public ASR_Hypothesis(string _GrammarID, double _probability, ASR_ResultWord[] _words,
			double _predictedWER, double _predictedScore)
		{
			m_GrammarID = _GrammarID;
			// Stores the caller's array reference, not a copy, so later changes to that array show
			// through Words.
			m_words = _words;
			m_probability = _probability;
			m_PredictedWER = _predictedWER;
			m_PredictedScore = _predictedScore;
		}
		public ASR_ResultWord[] Words 
		{
			get 
			{
				return m_words;
			}
			set 
			{
				m_words = value;
			}
		}
		public double Probability 
		{
			get 
			{
				return m_probability;
			}
			set 
			{
				m_probability = value;
			}
		}
		public string GrammarID 
		{
			get
			{
				return m_GrammarID;
			}
			set
			{
				m_GrammarID = value;
			}
		}

		public double PredictedWER
		{
			get
			{
				return m_PredictedWER;
			}
			set
			{
				m_PredictedWER = value;
			}
		}
		public double PredictedScore
		{
			get
			{
				return m_PredictedScore;
			}
			set
			{
				m_PredictedScore = value;
			}
		}

	};

	[Serializable]
	unsafe public class ASR_ResultPhone   
	{		
		public int Index;
		public int IndexPhone;
		public string Text;
		/// <summary>
		/// A phone keeps only its length, with no begin time.
		/// </summary>
		public uint Length;
		public double ProbabilityNorm;
		public ASR_ResultPhone(string _text, int _index, Int32 _indexPhone, uint _length, double _ProbabilityNorm)
		{
			Text = _text;
			Index = _index;
			IndexPhone = _indexPhone;
			Length = _length;
			ProbabilityNorm = _ProbabilityNorm;
		}
	}

	[Serializable]
	public class ASR_PhoneHypothesis
	{
		private double m_probability;
		private string m_GrammarID;
		private ASR_ResultPhone[] m_phones;
		public ASR_PhoneHypothesis(string _GrammarID, double _probability, ASR_ResultPhone[] _phones)
		{
			m_GrammarID = _GrammarID;
			// Like the word hypothesis, keeps the given phone array by reference.
			m_phones = _phones;
			m_probability = _probability;
		}
		public ASR_ResultPhone[] Phones
		{
			get 
			{
				return m_phones;
			}
			set 
			{
				m_phones = value;
			}
		}
		public double Probability 
		{
			get 
			{
				return m_probability;
			}
			set 
			{
				m_probability = value;
			}
		}
		public string GrammarID 
		{
			get
			{
				return m_GrammarID;
			}
			set
			{
				m_GrammarID = value;
			}
		}
	};

}
