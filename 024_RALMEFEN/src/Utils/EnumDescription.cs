using System;
using System.Reflection;
using System.ComponentModel;
using System.Globalization;


namespace RALMEFEN.Utils
{
    /// <summary>
    /// Class has a text attribute that has been added to Enum item
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumDescriptionAttribute : System.Attribute
    {
        #region Public Members

        /// <summary>
        /// gets the text of Enum item
        /// </summary>
        public string Text
        {
            get { return m_text; }
        }

        #endregion

        #region Constuctors

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="_text">Text for displaying</param>
        public EnumDescriptionAttribute(string _text)
        { 
            m_text = _text; 
        }

        #endregion

        #region Private members

        /// <summary>
        /// private attribute member
        /// </summary>
        private string m_text;

        #endregion
    }


    /// <summary>
    /// Class implemented an extention methods for Enum
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Converts enum value to the correspondent text representation
        /// by its EnumDescriptionAttribute
        /// </summary>
        /// <param name="_value">Enum value</param>
        /// <returns>Text representation</returns>
        public static string ToDesc(Enum _value)
        {
            Type enumType = _value.GetType();
            // An undefined value or a flags combination has no matching member, so its ToString
            // result is returned unchanged.
            MemberInfo[] memberInfo = enumType.GetMember(_value.ToString());
            if (memberInfo != null && memberInfo.Length > 0)
            {
                // Only the first attribute counts, and inherited attributes are not considered.
                object[] attrs = memberInfo[0].GetCustomAttributes(typeof(EnumDescriptionAttribute), false);
                if (attrs != null && attrs.Length > 0)
                {
                    return ((EnumDescriptionAttribute)attrs[0]).Text;
                }
            }

            return _value.ToString();
        }
   }

    /// <summary>
    /// Class implemented a converter for enums
    /// </summary>
    public class EnumDescriptionConverter : EnumConverter
    {
        #region Public members

        public EnumDescriptionConverter(Type _type) : base(_type)
        { 

        }

        /// <summary>
        /// Checks whether conversion from the source type is supported
        /// </summary>
        /// <param name="context">see <see cref="System.ComponentModel.ITypeDescriptorContext"/></param>
        /// <param name="sourceType">source type</param>
        /// <returns>result of converting</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Checks whether conversion to the destination type is supported
        /// </summary>
        /// <param name="context">see <see cref="System.ComponentModel.ITypeDescriptorContext"/></param>
        /// <param name="destinationType">destination type</param>
        /// <returns>result of converting</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts from string to enum item
        /// </summary>
        /// <param name="context">see <see cref="System.ComponentModel.ITypeDescriptorContext"/></param>
        /// <param name="culture">see <see cref="System.Globalization.CultureInfo"/></param>
        /// <param name="value">string value</param>
        /// <returns>result of converting</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A null value throws here.
            if (value.GetType() == typeof(string))
            {
                // Matching is exact and case-sensitive, and the first member with that text wins.
                // Unmatched strings fall through to EnumConverter, which parses member names.
                foreach (Enum o in Enum.GetValues(EnumType))
                {
                    if (EnumExtensions.ToDesc(o) == (string)value)
                    {
                        return o;
                    }
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Converts from enum item to string
        /// </summary>
        /// <param name="context">see <see cref="System.ComponentModel.ITypeDescriptorContext"/></param>
        /// <param name="culture">see <see cref="System.Globalization.CultureInfo"/></param>
        /// <param name="value">enum value</param>
        /// <param name="destinationType">destination type</param>
        /// <returns>string value</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // The culture is ignored, and value must be an Enum.
                return EnumExtensions.ToDesc((Enum)value);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        #endregion
    } 
}
