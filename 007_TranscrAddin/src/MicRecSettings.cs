/*
 * Holds microphone recording options, with defaults set in the constructor: device 0, one channel,
 * WAV output, 11025 Hz sample rate, 16 bits per sample and a bit rate of 80.
 */
using System;
using System.Runtime.InteropServices;

namespace TranscrAddin
{
    [ComVisible(false)]
    public class MicRecSettings
    {
        public enum WaveFileFormat
        {
            /// <summary>
            /// Values start at 1, so a zero WaveFileFormat matches neither member.
            /// </summary>
            Wav = 1,
            Mp3 = 2
        };

        public MicRecSettings()
        {
            DeviceID = 0;
            ChannelsCount = 1;
            SndFormat = WaveFileFormat.Wav;
            SampleRate = 11025;
            BitsPerSample = 16;
            BitRate = 80;
        }

        public Int16 DeviceID { get; set; } 

        public Int16 ChannelsCount{ get; set; }
        public WaveFileFormat SndFormat { get; set; }
        public int SampleRate { get; set; }
        public Int16 BitsPerSample{ get; set; }
        public Int16 BitRate { get; set; }
    }
}
