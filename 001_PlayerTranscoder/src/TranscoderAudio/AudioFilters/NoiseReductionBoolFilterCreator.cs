/*
 * Supplies the NR entry for the filter builder: a fixed auserdef argument string with GainMax
 * inserted as an integer.
 */
using PlayerViewModel.Moduls.FFMpegFilterBuilder;
using System;

namespace PlayerTranscoder.TranscoderAudio.AudioFilters
{
    class NoiseReductionBoolFilterCreator : IBoolFilterCreator
    {
        public const String NoiseReductionBoolFilterKey = "NoiseReductionBoolFilter";

        public int GainMax { get; set; }

        public string Key
        {
            get { return NoiseReductionBoolFilterKey; }
        }

        public string Abbreviation
        {
            get { return "NR"; }
        }

        public string FilterString
        {
            // As in the AGC string, commas and semicolons inside the argument are
            // backslash-escaped so they stay inside one argument.
            get { return String.Format("auserdef=args=ralmefen_noise\\,nf-combi(equ_type=0\\;gain_max={0})", GainMax); }
        }
    }
}
