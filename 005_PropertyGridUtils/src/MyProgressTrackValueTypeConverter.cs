/*
 * Lets a property grid show and edit a MyProgressTrackValue as plain text. Display is left to the
 * base converter, while text input is parsed into the existing object's Value instead of creating
 * a new object. Because the same instance is modified and returned, its OnValueChanged subscribers
 * are notified.
 */
using System;

using System.ComponentModel;

using System.Globalization;



namespace PropertyGridUtils

{

	/// <summary>

	/// Summary description for MyProgressTrackValueTypeConverter.

	/// </summary>

	public class MyProgressTrackValueTypeConverter : TypeConverter

	{

		public MyProgressTrackValueTypeConverter()

		{

		}



		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)

		{

			if (destinationType == typeof(String))

			{

				return true;

			}



			return base.CanConvertTo(context, destinationType);

		}



		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)

		{

			if ((destinationType == typeof(String)) && context != null && context.Instance != null)

			{

				if (value == null)

				{

					return "";

				}



				// For string output, the base converter uses the value's ToString, which for
				// MyProgressTrackValue is the text of Value.
				return base.ConvertTo(context, culture, value, destinationType);

			}



			return base.ConvertTo(context, culture, value, destinationType);

		}



		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)

		{

			if (sourceType == typeof(string))

			{

				return true;

			}



			return base.CanConvertFrom(context, sourceType);

		}



		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)

		{

			// Text is read as the new Value of the edited object, which the drop-down editor also
			// writes into, and that object is handed back.
			if ( (value.GetType() == typeof(string)) && context != null && context.Instance != null)

			{

				MyProgressTrackValue trackValue = (MyProgressTrackValue)context.PropertyDescriptor.GetValue(context.Instance);

				// Non-numeric text throws FormatException, and an out-of-range number throws
				// OverflowException. Entering "5" when Value is already 5 raises no event.
				trackValue.Value = int.Parse((string)value, culture);

				return trackValue;

			}



			return base.ConvertFrom(context, culture, value);

		}

	}

}
