/*
 * Caches one text size shared by every caller and measures again only when a string longer than
 * any seen before arrives.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace OscillogramCtrlWPF
{
    public class TextHelper
    {
        private static int _stringMaxSize;
        private static Size _size;

        public static Size MeasureStringMaxCached(string candidate, TextBlock textBlock)
        {
            // Shorter or equal-length strings get the cached size even if their text or the
            // TextBlock's font differs; before any measurement, a zero-length string gets an empty
            // Size.
            if (candidate.Length > _stringMaxSize)
            {
                var formattedText = new FormattedText(
                    candidate,
                    CultureInfo.CurrentUICulture,
                    FlowDirection.LeftToRight,
                    new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch),
                    textBlock.FontSize,
                    Brushes.Black
                    );
                _size = new Size(formattedText.Width, formattedText.Height);
                _stringMaxSize = candidate.Length;
            }

            return _size;
        }
        
    }
}
