/*
 * Decodes a binary segmentation blob into a list of (start, length) pairs. The blob holds one
 * Int64 that is skipped, then an Int64 count, then that many start/end Int64 pairs.
 * GetRangesCommon does the reading, and the two wrappers choose how raw values are converted:
 * GetRangesLong keeps them as they are, and GetRanges divides them by 11025.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PlayerTranscoder
{
    public class AudioFileHelper
    {
        public static List<KeyValuePair<T, T>> GetRangesCommon<T>(byte[] segmentation, Func<long, T> convert, Func<T, T, T> distance)
        {
            byte[] ranges = segmentation;
            
            List<KeyValuePair<T, T>> listRanges = new List<KeyValuePair<T, T>>();
            // A null or empty blob yields an empty list rather than an error.
            if (ranges != null)
            {
                if (ranges.Length > 0)
                {
                    using (MemoryStream stream = new MemoryStream(ranges))
                    {
                        using (BinaryReader r = new BinaryReader(stream))
                        {
                            r.ReadInt64();
                            long lCount = r.ReadInt64();
                            for (int i = 0; i < lCount; i++)
                            {
                                T dTimeStart = convert.Invoke(r.ReadInt64());
                                T dTimeEnd = convert.Invoke(r.ReadInt64());
                                // The second element is distance(end, start), which is a length
                                // rather than the end; for raw values 11025 and 33075, GetRanges
                                // gives (1.0, 2.0).
                                listRanges.Add(new KeyValuePair<T, T>(dTimeStart, distance.Invoke(dTimeEnd, dTimeStart)));
                            }
                        }
                    }
                }
            }
            return listRanges;
        } 

        public static List<KeyValuePair<long, long>> GetRangesLong(byte[] segmentation)
        {
            return GetRangesCommon<long>(segmentation, a=>a, (a,b)=>a-b);
        }

        public static List<KeyValuePair<Double, Double>> GetRanges(byte[] segmentation)
        {
            return GetRangesCommon<Double>(segmentation, a=>a/(Double)11025, (a,b)=>a-b);
        } 
    }
}
