/*
 * Exception types for the ASR wrapper: a base that keeps its message in ASRError, and subclasses
 * that add a protection error code, a grammar error list with a success count, or the component
 * where a user break happened.
 */
using System;

namespace RALMEFEN.SpeechRecognition
{
	/// <summary>
	/// ASR exception
	/// </summary>
	[Serializable]
	public class ASRException : System.Exception
	{
		string m_ASRError;

		/// <summary>
		/// The message goes both to Exception.Message and to m_ASRError, so ASRError equals Message
		/// unless a subclass overrides it.
		/// </summary>
		public ASRException(string _message) : base(_message) 
		{
			m_ASRError = _message;
		}

		public virtual string ASRError 
		{
			get 
			{
				return m_ASRError;
			}
		}
	}

	/// <summary>
	/// ASR protection exception
	/// </summary>
	[Serializable]
	public class ASRProtectionException : ASRException
	{  
		public enum ErrorCode
		{
			/// <summary>
			/// ALL_SUCCESS is zero, the default of an unset code.
			/// </summary>
			ALL_SUCCESS,
			HASP_READER_NOT_CREATED,
			HASP_NOT_FOUND,
			HASP_BACKGROUND_NOT_CONNECTED,
			DEMO_NOT_PROTECTED,
			DEMO_LIC_NOT_FOUND,
			DEMO_LIC_NOT_VALID,
			DEMO_LIC_TIME_ELAPSED,
			END_OF_LIC_COUNT
		};

		ErrorCode m_ErrorCode;
		
		public ASRProtectionException(string _message, ErrorCode _Code) : base(_message) 
		{
			m_ErrorCode = _Code;
		}
		
		public ErrorCode ASRErrorCode
		{
			get
			{
				return m_ErrorCode;
			}
		}
	}

	/// <summary>
	/// ASR recognition exception
	/// </summary>
	[Serializable]
	public class ASRRecognException : ASRException
	{ 
		private int m_nSuccessCount;
		/// <summary>
		/// The constructor leaves this null, and GetErrors hands back the reference itself, not a
		/// copy.
		/// </summary>
		ASRGrammarError[] m_Errors;

		public ASRRecognException(string _message) : base(_message)
		{
		}

		public void GetErrors(out ASRGrammarError[] _Errors)
		{
			_Errors = m_Errors;
		}

		public int SuccessCount
		{
			get
			{
				return m_nSuccessCount;
			}
			set
			{
				m_nSuccessCount = value;
			}
		}
	}

	/// <summary>
	/// ASR user break exception
	/// </summary>
	[Serializable]
	public class ASRUserBreakException : ASRException
	{
		public enum Component
		{
			SLF_BUILDER,
		};

		private Component m_Component;
		
		public ASRUserBreakException(string _message, Component _Component) : base(_message) 
		{
			m_Component = _Component;
		}
		
		public Component ComponentType
		{
			get
			{
				return m_Component;
			}
		}
	}


}
