/*
 * Supplies an aresample filter for the target SampleRate; Key and Abbreviation both return the
 * ResampleFilterKey field.
 */
using PlayerViewModel.Moduls.FFMpegFilterBuilder;
using System;

namespace PlayerTranscoder.TranscoderAudio.AudioFilters
{
    public class ResampleFilterCreator : IBoolFilterCreator
    {
        public int SampleRate { get; set; }

        public string Key
        {
            get { return ResampleFilterKey; }
        }

        public string Abbreviation
        {
            get { return ResampleFilterKey; }
        }

        public string FilterString
        {
            // SampleRate 16000 yields aresample=16000.
            get { return String.Format("aresample={0}", SampleRate.ToString()); }
        }

        /// <summary>
        /// Public mutable instance field, so assigning it changes both Key and Abbreviation of this
        /// instance.
        /// </summary>
        public String ResampleFilterKey = "aresample";
    }
}
