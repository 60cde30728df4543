using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace SoundPlayer.Converters
{
    internal class VolumeLevelToIconConverter : IMultiValueConverter
    {
        /// <summary>
        /// Threshold on the ratio computed in Convert that picks the high icon over the middle one.
        /// </summary>
        private const double MiddleRate = 0.6;
        #region Constants

        private const string ApplicationResourcesPath = "pack://application:,,,/SoundPlayer;component/Resources/";

        #endregion

        #region Private Methods

        private static string GetFullSourceString(string iconName)
        {
            return ApplicationResourcesPath + iconName;
        }

        private static BitmapImage GetBitmapImage(string iconName)
        {
            return new BitmapImage(new Uri(GetFullSourceString(iconName)));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Loaded once per process and shared by every converter instance.
        /// </summary>
        private static readonly BitmapSource _volumeMuted16= GetBitmapImage("Volume_mute_dark_16px.png");
        private static readonly BitmapSource _volumeMiddle16 = GetBitmapImage("Volume_min_dark_16px.png");
        private static readonly BitmapSource _volumeHigh16 = GetBitmapImage("Volume_max_dark_16px.png");
        public static BitmapSource VolumeMuted16
        {
            get { return _volumeMuted16; }
        }
        public static BitmapSource VolumeMiddle16
        {
            get { return _volumeMiddle16; }
        }
        public static BitmapSource VolumeHigh16
        {
            get { return _volumeHigh16; }
        }
        #endregion

        #region IMultiValueConverter Members

        /// <summary>
        /// The view passes the slider's minimum, maximum and value, in that order: the minimum
        /// shows muted, above 60% of the range high, else middle. Fewer than three values, or any
        /// of them not a double, returns null and leaves the image unset.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length<3)
            {
                return null;
            }
            var minimum = values[0] as double?;
            var maximum = values[1] as double?;
            var value = values[2] as double?;
            if (minimum == null || maximum == null || value == null)
            {
                return null;
            }

            // Within 0.001 of the minimum counts as equal, which avoids exact floating-point
            // comparison.
            if (Math.Abs(value.Value - minimum.Value)<0.001)
            {
                return VolumeMuted16;
            }
            else if ((value.Value - minimum.Value)/(maximum.Value-minimum.Value) > MiddleRate)
            {
                return VolumeHigh16;
            }
            else
            {
                return VolumeMiddle16;
            }

        }

        /// <summary>
        /// One-way only; the icon never drives the slider back.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
