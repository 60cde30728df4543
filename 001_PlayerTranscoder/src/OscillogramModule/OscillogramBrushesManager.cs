/*
 * Maps a channel index to a fixed colour, either as a WPF Color or as a predefined Brush, so that
 * channels are drawn in distinct strokes.
 */
using System.Windows.Media;

namespace PlayerTranscoder.OscillogramModule
{
    public class OscillogramBrushesManager
    {
        /// <summary>
        /// Indexes 0 to 6 map to red, blue, green, gold, dark red, light sky blue and yellow-green;
        /// any other index, negative ones included, gets cornflower blue.
        /// </summary>
        private static Brush GetOscilloBrush(int index)
        {
            if (index == 0)
            {
                return Brushes.Red;
            }

            if (index == 1)
            {
                return Brushes.Blue;
            }

            if (index == 2)
            {
                return Brushes.Green;
            }

            if (index == 3)
            {
                return Brushes.Gold;
            }

            if (index == 4)
            {
                return Brushes.DarkRed;
            }

            if (index == 5)
            {
                return Brushes.LightSkyBlue;
            }
            if (index == 6)
            {
                return Brushes.YellowGreen;
            }
            return Brushes.CornflowerBlue;
        }

        /// <summary>
        /// Same table as GetOscilloBrush but returning Color; BaseOscillogramModule passes the
        /// channel index, so channels from the eighth on all share cornflower blue.
        /// </summary>
        public static Color GetOscilloColor(int index)
        {
            if (index == 0)
            {
                return Colors.Red;
            }

            if (index == 1)
            {
                return Colors.Blue;
            }

            if (index == 2)
            {
                return Colors.Green;
            }

            if (index == 3)
            {
                return Colors.Gold;
            }

            if (index == 4)
            {
                return Colors.DarkRed;
            }

            if (index == 5)
            {
                return Colors.LightSkyBlue;
            }

            if (index == 6)
            {
                return Colors.YellowGreen;
            }
            return Colors.CornflowerBlue;
        }
    }
}
