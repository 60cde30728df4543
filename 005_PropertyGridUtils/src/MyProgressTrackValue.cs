using System;



namespace PropertyGridUtils

{

	//

	// Текущее значение

	//

	public class MyProgressTrackValue

	{

		private int _Value;

		private int _Progress;



		public delegate	void	delegateOnMyProgressTrackValueChanged(int value);



		//

		// значение изменилось событие

		//

		public	event	delegateOnMyProgressTrackValueChanged	OnValueChanged;



        //

        // прогресс изменен событие

        //

        public event delegateOnMyProgressTrackValueChanged OnProgressChanged;



        //

        // создание класса

        //

        public MyProgressTrackValue()

		{

		}



		//

		// получение и установка значения

		//

		public int Value

		{

			get{return _Value;}

			set

			{

				// Setting the current value again raises nothing; only a real change fires
				// OnValueChanged.
				if (_Value != value)

				{

					_Value = value;

					if (OnValueChanged != null)
                    {
						OnValueChanged( _Value );
                    }

				}

			}

		}



		//

		// получение и установка значения прогресса

		//

		public int Progress

		{

			get{return _Progress;}

			set

			{

				// Same rule as Value: OnProgressChanged fires only when the number actually
				// changes.
				if (_Progress != value)

				{

					_Progress = value;

					if (OnProgressChanged != null)
                    {
						OnProgressChanged( _Progress );
                    }
				}

			}

		}



		//

		// установка значения без события

		//

		public int ValueWithoutEvent
		{
			// Updates the value without OnValueChanged, so a later set to the same number also
			// stays silent.
			set{_Value = value;}
		}



		//

		// отображение значения в графическом элементе

		//

		public override string ToString()
        {
			// Progress is not part of the text.
			return Value.ToString();
        }
	}
}
