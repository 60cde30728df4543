using System;

using NetUIResources;



namespace PropertyGridUtils

{

    /// <summary>

    /// Основная идея атрибутов — добавить информации об элементах, к которым они применяются. 

    /// Эта информация может быть как полезной самим эти элементам 

	/// (например, строка зашифрована при сохранении в файл, если к ней применён соответствующий атрибут), 
    /// Задает и отображает минимальное и максимальное значение объекта

    /// </summary>

    [AttributeUsage( AttributeTargets.Property )]

	public class DisplayValueBoundsAttribute : Attribute

	{

		private	int _Minimum;

		private	int _Maximum;

		/// <summary>
		/// Kept when no error tag is given or its lookup returns null.
		/// </summary>
		private	string	_ErrorText = "Value error";



		/// <summary>
		/// Bounds are stored as given with no ordering check, so the minimum must not exceed the
		/// maximum.
		/// </summary>
		public DisplayValueBoundsAttribute(int minimum, int maximum )
        {
			_Minimum = minimum;

			_Maximum = maximum;
        }

		public DisplayValueBoundsAttribute(string errorTag, int minimum, int maximum )
        {
			string tmp = ResStringLoader.LoadString(errorTag);

			if (tmp != null)

			{

				_ErrorText = tmp;

			}



            _Minimum = minimum;

			_Maximum = maximum;
        }

		public string ErrorText

		{

			get{return _ErrorText;}

		}



		public int Minimum

		{

			get{return _Minimum;}

		}

		public int Maximum

		{

			get{return _Maximum;}

		}

	}

}
