/*
 * Converts a WavDevsList to display text by joining the names of its selected devices. It reports
 * string as a supported target and hands every other value or target type to the base
 * TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace UserProfile
{
    /// <summary>
    /// Shows the selected output devices of a WavDevsList as their names, comma-separated.
    /// </summary>
    public class WavDevsListTypeConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            WavDevsList list = value as WavDevsList;
            // Only a WavDevsList going to string is handled here; a null value or another type
            // falls through to the base conversion.
            if (destinationType == typeof(string) && list != null)
            {
                string text = "";
                foreach (WavDev dev in list.SelWavDevs)
                {
                    // The separator is added before every name except the first, so devices A and
                    // B give "A, B" and an empty selection gives "".
                    text += (text.Length > 0 ? ", " : "") + dev.Name;
                }
                return text;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
