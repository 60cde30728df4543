using System;
using System.Globalization;

namespace RALMEFEN.Utils
{
	/// <summary>
	/// Provide enum to int converting methods.
	/// </summary>
	public static class ConverterTool
	{
		/// <summary>
		/// Converts the value to the int representation.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="_value"></param>
		/// <returns></returns>
		public static int IntValue< T >( this T _value ) where T: IConvertible
		{
			var result = 0;

			// Null can only occur for reference types that implement IConvertible; it maps to 0.
			if ( _value != null )
			{
				// Enum values larger than Int32 throw OverflowException here.
				result = _value.ToInt32( CultureInfo.InvariantCulture );
			}

			return result;
		}
	}
}
