/*
 * One-way WPF binding converter that wraps an ImageSource in an ImageBrush so an image can be
 * bound to a Brush property.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace OscillogramCtrlWPF.Layers.BaseLayers
{
    public class RenderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null passes through as null; any other value that is not an ImageSource makes the
            // cast throw.
            if (value != null)
            {
                return new ImageBrush((ImageSource)value);
            }
            else
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
