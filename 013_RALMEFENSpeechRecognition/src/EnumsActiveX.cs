namespace RALMEFEN.SpeechRecognition
{
	/// <summary>
	/// Summary description for SpeechState.
	/// </summary>
	public enum SpeechState
	{
		/// <summary>
		/// Unknown state
		/// </summary>
		SP_StateUnknown,
		/// <summary>
		/// Speech recognition is active 
		/// </summary>
		SP_RecognitionIsActive,
		/// <summary>
		/// Recognizer now don't warned about begin of word
		/// </summary>
		SP_RecognitionWaitPause		
	};

	/// <summary>
	/// Summary description for DTMFState.
	/// </summary>
	public enum DTMFState
	{
		/// <summary>
		/// No started or it finished
		/// </summary>
		DTMF_Unknown,
		/// <summary>
		/// Recognizer warned about word "Begin"
		/// </summary>
		DTMF_WaitUnitBegin,
		/// <summary>
		/// Recognizer wait dtmf units
		/// </summary>
		DTMF_WaitUnit,
		/// <summary>
		/// Recognizer get dtmf unit
		/// </summary>
		DTMF_GetUnit
	};

	/// <summary>
	/// Holds the current speech and DTMF states; both start as Unknown and change only through the
	/// setters.
	/// </summary>
	public class ASR_CommonState
	{
		#region Private Field

		// Состояния
		private DTMFState m_dtmfState = DTMFState.DTMF_Unknown;
		private SpeechState m_spState = SpeechState.SP_StateUnknown;
		#endregion
	
		#region Constructor
		public ASR_CommonState()
		{
			
		}
		#endregion

		#region Properties
		/// <summary>
		/// Current state of speech recognition process
		/// </summary>
		public SpeechState spState
		{
			get { return m_spState; }
			set { m_spState = value; }
		}
		/// <summary>
		/// Current state of DTMF recognition
		/// </summary>
		public DTMFState dtmfState 
		{
			get { return m_dtmfState; }
			set { m_dtmfState = value; }
		}

		#endregion
	}
}
