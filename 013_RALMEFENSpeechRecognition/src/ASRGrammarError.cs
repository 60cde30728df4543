using System;

namespace RALMEFEN.SpeechRecognition
{
	/// <summary>
	/// Domain Grammar Validation Error
	/// </summary>
	[Serializable]
	public class ASRGrammarError
	{
		private string m_message;
		private string m_grammarName;
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="_GrammarName">Domain Name</param>
		/// <param name="_ErrorMsg">Error message</param>
		public ASRGrammarError(string _GrammarName, string _ErrorMsg)
		{
			m_message = _ErrorMsg;
			m_grammarName = _GrammarName;
		}

		public string m_GrammarName
		{
			get { return m_grammarName; }
			set { m_grammarName = value; }
		}

		public string m_ErrorMsg
		{
			get { return m_message; }
			set { m_message = value; }
		}
	};

}
