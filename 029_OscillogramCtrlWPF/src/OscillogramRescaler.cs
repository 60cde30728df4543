/*
 * Fits a slice of 16-bit samples into a fixed-size output buffer: it copies the slice when it fits
 * and otherwise keeps the peak of each bucket.
 */
using System;

namespace OscillogramCtrlWPF
{
    public class OscillogramRescaler
    {
        public static double CalcSamplesPerPixels(int smples, int window)
        {
            return ((double) smples)/window;
        }

        public static double CalcSamplesPerPixels(int smples, double window)
        {
            return (smples)/window;
        }

        public void RescaleOscillogram(short[] src, int from, int count, short[] dst)
        {
            // When the slice fits, dst is zeroed and the samples are copied to its start, so any
            // tail past count stays 0; from+count must lie inside src.
            if (dst.Length >= count)
            {
                Array.Clear(dst, 0, dst.Length);
                Array.Copy(src, from, dst, 0, count);
                return;
            }
            // E.g. 1000 samples into 100 slots gives a factor of 10, so slot i takes the peak of
            // src[from+10i] through src[from+10i+10].
            var scaleFator = CalcSamplesPerPixels(count, (dst.Length));
            for (int i = 0; i < dst.Length; i++)
            {
                dst[i] = GetAverage(
                    src,
                    (int)Math.Round(from + (i * scaleFator), MidpointRounding.AwayFromZero), 
                    (int)Math.Round(scaleFator, MidpointRounding.ToEven)
                );
            }
        }

        

        /// <summary>
        /// Returns the largest value in data[offset..offset+count], both ends included and clipped
        /// at the array end; null data or an offset past the end yields 0.
        /// </summary>
        private short GetAverage(short[] data, int offset, int count)
        {
            short max = -32768;
            if (data == null || offset >= data.Length)
            {
                return 0;
            }
            for (int i = offset; i <= (offset + count); i++)
            {
                if (i >= data.Length)
                {
                    break;
                }

                if (data[i] > max)
                {
                    max = data[i];
                }
            }
            return max;
        }
    }
    
}
