using System;

using NetUIResources;



namespace PropertyGridUtils

{

    /// <summary>

    /// Основная идея атрибутов — добавить информации об элементах, к которым они применяются. 

    /// Эта информация может быть как полезной самим эти элементам 

    /// (например, строка зашифрована при сохранении в файл, если к ней применён соответствующий атрибут),

    /// задание и отображение Булевых знчений

    /// </summary>

    [AttributeUsage( AttributeTargets.Property )]

	public class DisplayBoolValuesAttribute : Attribute

	{

		private	string	_True = "";

		private string _False = "";



		/// <summary>
		/// Both texts are looked up when the attribute is created. The initial empty strings are
		/// always replaced by whatever LoadString returns.
		/// </summary>
		public DisplayBoolValuesAttribute(string trueKey, string falseKey)

		{

			_True = ResStringLoader.LoadString(trueKey);

			_False = ResStringLoader.LoadString(falseKey);

		}



		public string True

		{

			get{return _True;}

		}



		public string False

		{

			get{return _False;}

		}

	}

}
