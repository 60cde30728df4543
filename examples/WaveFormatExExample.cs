using System;
using System.IO;
using WaveFormatEx;

namespace Examples
{
    /// <summary>WaveFormatEx: write a wave format and read it back; parse a format line.</summary>
    public static class WaveFormatExExample
    {
        public static void Run(string[] args)
        {
            var info = args.Length > 0 && MWaveInfo.TryParse(args[0], out var parsed) ? parsed : new MWaveInfo("PCM 8 kHz", 1, 8000, 2);
            var format = new MWaveFormatEx
            {
                wFormatTag = (ushort)info.FormatTag, nChannels = (ushort)info.ChannelsNumber,
                nSamplesPerSec = (uint)info.Samplerate, wBitsPerSample = 16,
                nBlockAlign = (ushort)(2 * info.ChannelsNumber), nAvgBytesPerSec = (uint)(2 * info.ChannelsNumber * info.Samplerate)
            };
            var stream = new MemoryStream();
            format.Serialize(new BinaryWriter(stream));
            stream.Position = 0;
            var back = new MWaveFormatEx();
            back.Deserialize(new BinaryReader(stream));
            Console.WriteLine("info: " + info);
            Console.WriteLine("{0} bytes written, read back: {1}, equal: {2}", stream.Length, back, back == format);
        }
    }
}
