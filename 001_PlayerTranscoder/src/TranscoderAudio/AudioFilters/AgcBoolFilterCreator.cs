/*
 * Supplies the AGC entry for the filter builder: a fixed auserdef argument string with BaseLevel
 * inserted.
 */
using PlayerViewModel.Moduls.FFMpegFilterBuilder;
using System;
using System.Globalization;

namespace PlayerTranscoder.TranscoderAudio.AudioFilters
{
    class AgcBoolFilterCreator : IBoolFilterCreator
    {
        public const String AgcBoolFilterKey = "AgcBoolFilter";

        public double BaseLevel { get; set; }


        public string Key
        {
            get { return AgcBoolFilterKey; }
        }

        public string Abbreviation
        {
            get { return "AGC"; }
        }

        public string FilterString
        {
            // BaseLevel is written with one decimal under en-US culture, so 3 becomes 3.0 with a
            // period whatever the machine's locale; commas and semicolons in the argument are
            // backslash-escaped.
            get { return String.Format("auserdef=args=ralmefen_noise\\,nf-dynamic(strong=1\\;weak=2\\;base_level={0})", BaseLevel.ToString("F1", new CultureInfo("en-US"))); }
        }
    }
}
