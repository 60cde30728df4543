/*
 * Int32 converter that reports any standard values list as exclusive, so only the listed values
 * count as valid entries.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace PropertyGridUtils
{
    public class MyInt32TypeConverter : Int32Converter
    {
        public MyInt32TypeConverter()
            : base()
        {
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
