/*
 * Maps a number in a range to a color by blending across three colors: values in the lower half of
 * the range blend the minimum color toward the middle color, and values in the upper half blend
 * the middle color toward the maximum color. The default colors are shared static state that can
 * be reassigned, and the three-argument overload reads them, so a change affects every later call
 * of it. byteColor limits and rounds each blended channel.
 */
using System;
using System.Drawing;

namespace OscillogramBuilder.OscilloBox
{
    /// <summary>
    /// Класс, определяющий цветовые параметры.
    /// </summary>
    public class ColorManager
    {
        /// <summary>
        /// Starting defaults, copied into the m_ fields below; the public properties change only
        /// those fields.
        /// </summary>
        private static Color MIN_COLOR = Color.FromArgb(51 + 26, 150+36, 45 + 14);
        private static Color MID_COLOR = Color.FromArgb(255, 238, 92);
        private static Color MAX_COLOR = Color.FromArgb(239, 123, 123);

        private static Color m_minColor = MIN_COLOR;
        private static Color m_midColor = MID_COLOR;
        private static Color m_maxColor = MAX_COLOR;

        public static Color MinColor
        {
            get { return m_minColor; }
            set { m_minColor = value; }
        }


        public static Color MidColor
        {
            get { return m_midColor; }
            set { m_midColor = value; }
        }


        public static Color MaxColor
        {
            get { return m_maxColor; }
            set { m_maxColor = value; }
        }

        /// <summary>
        /// Получение цвета по трехцветной шкале.
        /// </summary>
        /// <param name="value">Значение.</param>
        /// <param name="minValue">Минимум.</param>
        /// <param name="maxValue">Максимум.</param>
        /// <param name="minColor">Минимальный цвет.</param>
        /// <param name="midColor">Средний цвет.</param>
        /// <param name="maxColor">Максимальный цвет.</param>
        /// <returns>Цвет.</returns>
        public static Color GetColorFrom3ColorScale(
            double value, 
            double minValue, 
            double maxValue, 
            Color minColor, 
            Color midColor, 
            Color maxColor)
        {
            // Shifts the whole range so it starts at zero, e.g. value -2 in [-5; 5] becomes 3 in
            // [0; 10].
            if (minValue < 0)
            {
                maxValue -= minValue;
                value -= minValue;
                minValue = 0;
            }

            // An empty range returns opaque black, which also avoids dividing by zero below.
            if (maxValue == minValue)
                return Color.FromArgb(255, 0, 0, 0);

            // Clamps the value into the range; a reversed range (maxValue below minValue) is
            // clamped the other way round.
            if (maxValue > minValue)
            {
                if (value > maxValue)
                    value = maxValue;
                if (value < minValue)
                    value = minValue;
            }
            else
            {
                if (value < maxValue)
                    value = maxValue;
                if (value > minValue)
                    value = minValue;
            }

            double middle = (maxValue - minValue) * 0.5 + minValue;

            // Определяем, с какой величиной работаем.
            // Выше средней или ниже.
            bool isHigher = false;
            // True only when the value lies past the midpoint toward maxValue; a value exactly at
            // the middle takes the lower branch, where _x is 1 and the result is midColor.
            if (maxValue > minValue && value > middle ||
                maxValue < minValue && value < middle)
                isHigher = true;

            // Вычисления итоговых цветов.
            double rValue = 0;
            double gValue = 0;
            double bValue = 0;

            if (isHigher) // Вычисление части цвета до максимума.
            {
                // _x runs from 0 at the middle to 1 at maxValue, e.g. value 6 in [0; 10] gives
                // 0.2, so R = 255 + (239 - 255) * 0.2 = 251.8.
                double _x = (value - middle) / (maxValue - middle);
                rValue = midColor.R + (maxColor.R - midColor.R) * _x;
                gValue = midColor.G + (maxColor.G - midColor.G) * _x;
                bValue = midColor.B + (maxColor.B - midColor.B) * _x;
            }
            else // Вычисление части цвета до минимума.
            {
                double _x = (value - minValue) / (middle - minValue);
                rValue = minColor.R + (midColor.R - minColor.R) * _x;
                gValue = minColor.G + (midColor.G - minColor.G) * _x;
                bValue = minColor.B + (midColor.B - minColor.B) * _x;
            }

            // Определяем итоговый цвет.
            return Color.FromArgb(
                255,
                byteColor(rValue),
                byteColor(gValue),
                byteColor(bValue));
        }

        /// <summary>
        /// Получение цвета по трехцветной шкале по стандартным значениям.
        /// </summary>
        /// <param name="value">Значение.</param>
        /// <param name="minValue">Минимум.</param>
        /// <param name="maxValue">Максимум.</param>
        /// <returns>Цвет.</returns>
        public static Color GetColorFrom3ColorScale(double value, double minValue, double maxValue)
        {
            // Uses the current static colors, so changes made through the properties apply here.
            return GetColorFrom3ColorScale(value, minValue, maxValue, m_minColor, m_midColor, m_maxColor);
        }

        /// <summary>
        /// Limits the channel to 0..255, then Convert.ToByte rounds to the nearest integer, e.g.
        /// 251.8 becomes 252.
        /// </summary>
        private static byte byteColor(double value)
        {
            if (value > 255)
                value = 255;
            if (value < 0)
                value = 0;
            return Convert.ToByte(value);
        }
    }
}
