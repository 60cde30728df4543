using System;



namespace PropertyGridUtils

{

	//

	// Основная идея атрибутов — добавить информации об элементах, к которым они применяются. 

	// Эта информация может быть как полезной самим эти элементам 

	// (например, строка зашифрована при сохранении в файл, если к ней применён соответствующий атрибут),



    /// <summary>

    /// DisplayTrackBarAttribute.

    /// </summary>

    [AttributeUsage( AttributeTargets.Property )]

	public class DisplayTrackBarAttribute : Attribute

	{

		private	int _Minimum;

		private	int _Maximum;



        /// <summary>
        /// Stored as given with no ordering check, so callers must pass a minimum no greater than
        /// the maximum.
        /// </summary>
        public DisplayTrackBarAttribute( int minimum, int maximum )
        {
			_Minimum = minimum;

			_Maximum = maximum;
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
