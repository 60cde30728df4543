namespace RALMEFEN.SpeechRecognition
{
	/// <summary>
	/// Kind of a segmentation mark; the same values as the SDK's ASRMsg.Segment_t.
	/// </summary>
	public enum AntijammingSegment
	{
	}

	/// <summary>
	/// Kind of a voice activity mark, as the native preprocessing reports it.
	/// </summary>
	public enum VadMarkType
	{
	}

	/// <summary>
	/// SDK log level
	/// </summary>
	public enum ASR_LogLevel
	{
		Off,
		Fatal,
		Error,
		Warning,
		Info,
		Debug,
		Trace
	}

	/// <summary>
	/// Punctuation after a recognized word; NONE when the sentence goes on.
	/// </summary>
	public enum TypeOfStops
	{
		NONE,
		COLON,
		COMMA,
		DASH,
		POINT,
		POINT_EX,
		POINT_Q,
		SEMI_COLON
	}
}
