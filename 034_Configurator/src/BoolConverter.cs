/*
 * Converts a Boolean to the localized text stored under the BoolConverter_False or
 * BoolConverter_True resource keys, so the property grid shows a caption instead of True or False.
 * Any other value, or any target type other than string, goes to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Configurator
{
	/// <summary>
	/// Конвертор логического типа
	/// </summary>
	public class BoolConverter : TypeConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context,
		                                 CultureInfo           culture,
		                                 Object                value,
		                                 Type                  destType)
		{
			if (destType == typeof(string) && value is Boolean)
			{
				if (! ((Boolean)value)) {
					return ResLoader.LoadString("BoolConverter_False");
				}
				return ResLoader.LoadString("BoolConverter_True");
			}
			return base.ConvertTo(context, culture, value, destType);
		}
	}
}
