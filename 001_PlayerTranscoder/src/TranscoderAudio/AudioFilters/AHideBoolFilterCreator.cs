/*
 * Produces an ahide filter string for the filter builder. CreateRanges turns a binary segmentation
 * into a region string that can be assigned to Ranges, and FilterString embeds it with Rate.
 */
using PlayerViewModel.Moduls.FFMpegFilterBuilder;
using System;
using System.Text;

namespace PlayerTranscoder.TranscoderAudio.AudioFilters
{
    public class AHideBoolFilterCreator : IBoolFilterCreator
    {
        public const String AHideBoolFilterKey = "AHideBoolFilter";

        public string Ranges { get; set; }
        public long Rate { get; set; }

        /// <summary>
        /// GetRangesLong yields start and length pairs, and the gaps between them are written as
        /// start-end| entries. Pairs (100,50) and (300,20) give "0-100|150-300|". A range that
        /// starts where the previous one ended adds no entry, and nothing after the last range is
        /// written.
        /// </summary>
        public static String CreateRanges(byte[] binarySegmentation)
        {
            var ranges = AudioFileHelper.GetRangesLong(binarySegmentation);
            var rangeBuilder = new StringBuilder(4046);

            long currentStart = 0;
            foreach (var keyValuePair in ranges)
            {
                if (currentStart != keyValuePair.Key)
                {
                    rangeBuilder.Append(currentStart);
                    rangeBuilder.Append("-");
                    rangeBuilder.Append(keyValuePair.Key);
                    rangeBuilder.Append("|");
                }

                currentStart = keyValuePair.Key + keyValuePair.Value;
            }

            return rangeBuilder.ToString();
        }

        public string Key
        {
            get { return AHideBoolFilterKey; }
        }

        public string Abbreviation
        {
            get { return "AHide"; }
        }

        public string FilterString
        {
            // Ranges 0-100|150-300| and Rate 8000 give ahide=rate=8000:regions=0-100|150-300|.
            get { return String.Format("ahide=rate={0}:regions={1}", Rate, Ranges); }
        }
    }
}
