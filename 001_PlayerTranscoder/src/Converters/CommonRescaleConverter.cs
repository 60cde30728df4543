/*
 * Base for value converters that map a value linearly from the range Min to Max onto 0–100, and
 * back again.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PlayerTranscoder.Converters
{
    public abstract class CommonRescaleConverter : IValueConverter
    {
        public double Min { get; set; }
        public double Max { get; set; }

        public CommonRescaleConverter(double min, double max)
        {
            Min = min;
            Max = max;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Double val = (Double)value;
            // Expects a boxed double; with Min 0 and Max 40, a value of 20 becomes 50, and
            // ConvertBack turns 50 back into 20.
            return 100*(val - Min)/(Max - Min);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Double val = (Double)value;
            return val/100*(Max-Min)+Min;
        }
    }
}
