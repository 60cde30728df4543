namespace PropertyGridUtils
{
	//
	// класс, предназначеный для преобразования булеан значений
	//
	public class ConvertBool
	{
		//
		// Перевод значения перечислимого типа BoolValues в сокращенное булевое значение bool
		//
		public static bool ToBool( BoolValues _bv)
		{
			if (_bv == BoolValues.BoolEnable)
			{
				return true;
			}
			// Every value other than BoolEnable, including undefined ones, maps to false.
			return false;
		}
		//
		// Перевод булевого значения bool в значение перечислимого типа BoolValues
		//
		public static BoolValues ToBoolValues (bool _b)
		{
			if (_b)
			{
				return BoolValues.BoolEnable;
			}
			return BoolValues.BoolDisable;
		}
	}
}
