/*
 * Converter that reports any standard values list as exclusive, so only values from that list can
 * be entered.
 */
using System.ComponentModel;

namespace PropertyGridUtils
{
    public class StandardValuesExclusiveTypeConverter : TypeConverter
    {
        public StandardValuesExclusiveTypeConverter()
            : base()
        {
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
