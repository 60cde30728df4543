using System;

using NetUIResources;



namespace PropertyGridUtils

{

    /// <summary>

    /// Основная идея атрибутов — добавить информации об элементах, к которым они применяются. 

    /// Эта информация может быть как полезной самим эти элементам 

    /// (например, строка зашифрована при сохранении в файл, если к ней применён соответствующий атрибут),

    /// Задает и отображает имя объекта

    /// </summary>

    [AttributeUsage( AttributeTargets.Property )]

	public class DisplayNameAttribute : Attribute

	{

		/// <summary>
		/// Shown when the parameterless constructor is used.
		/// </summary>
		private	string	_sText = "noname";



        /// <summary>
        /// int.MaxValue is the largest possible position, so an unset one ranks after every
        /// explicit position.
        /// </summary>
        private int _Position = int.MaxValue;



		public	DisplayNameAttribute()

		{

		}



		public	DisplayNameAttribute(string	tag)

		{

			// Text is looked up once, when the attribute instance is created.
			_sText	=	ResStringLoader.LoadString(tag);

		}



        public DisplayNameAttribute(string tag, int position)
        {
            _Position = position;

			_sText	=	ResStringLoader.LoadString(tag);
        }





		public	override string	ToString()

		{

			return	_sText;

		}

        public int Position
        {
            get { return _Position; }
        }
	}

}
