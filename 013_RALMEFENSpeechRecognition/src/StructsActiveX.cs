using System;

namespace RALMEFEN.SpeechRecognition
{
	/// <summary>
	/// Слово
	/// </summary>
	[Serializable]
	public class Word
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="_text">текст</param>
		/// <param name="_id">идентификатор</param>
		/// <param name="_startTime">время старта в милисекундах</param>
		/// <param name="_length">длина в милисекундах</param>
		/// <param name="_confidence">уровень достоверности</param>
		public Word(string _text, Int32 _id, UInt64 _startTime, UInt64 _length, float _confidence)
		{
			Text = _text;
			Id = _id;
			StartTime = _startTime;
			Length = _length;
			Confidence = _confidence;
		}
		/// <summary>
		/// индекс в грамматике
		/// </summary>
		public Int32 Id  {get; set;}
		/// <summary>
		/// время старта в милисекундах
		/// </summary>
		public UInt64 StartTime {get; set;}
		/// <summary>
		/// длина в милисекундах
		/// </summary>
		public UInt64 Length {get; set;}
		/// <summary>
		/// уровень доверия
		/// </summary>
		public float Confidence  {get; set;}
		/// <summary>
		/// слово
		/// </summary>
		public string Text  {get; set;}
	};
	/// <summary>
	/// массив слов
	/// </summary>
	[Serializable]
	public class WordArray 
	{
		private Word[] m_words;

		/// <summary>
		/// конструктор
		/// </summary>
		/// <param name="_confidence">уровень доверия</param>
		/// <param name="_words">массив слов</param>
		public WordArray(float _confidence, Word[] _words)
		{
			Confidence = _confidence;
			m_words = _words;
		}
		
		public float Confidence  {get; set;}
		/// <summary>
		/// Throws NullReferenceException if the array was passed or set as null.
		/// </summary>
		public Int32 Size 
		{
			get 
			{
				return m_words.Length;
			}
		}
		public Word[] Words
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
	};


}
