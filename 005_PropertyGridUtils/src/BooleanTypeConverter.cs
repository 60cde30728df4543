/*
 * Turns a bool into one of two texts fixed when the converter is built, and turns exactly those
 * texts back into a bool; any other value or target type goes to BooleanConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace PropertyGridUtils
{
    /// <summary>
    /// Shows a bool as the texts given by DisplayBoolValuesAttribute and reads them back.
    /// </summary>
    public class BooleanTypeConverter : BooleanConverter
    {
        private string _True;
        private string _False;

        public BooleanTypeConverter(string trueText, string falseText)
        {
            _True = trueText;
            _False = falseText;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is bool)
            {
                return (bool)value ? _True : _False;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // The match is exact and case-sensitive. With the texts Yes and No, the input yes is
            // not matched here and is left to BooleanConverter, which still accepts True and
            // False.
            if ((value as string) == _True)
            {
                return true;
            }
            if ((value as string) == _False)
            {
                return false;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
