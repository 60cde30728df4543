/*
 * Feeds an OscillogramBuilder two channels of synthetic audio in 800-sample blocks, then prints
 * each channel's sample count, reduced length, maximum and first points.
 */
using System;
using System.Linq;

namespace Examples
{
    /// <summary>OscilloBuilder: reduce two channels of PCM to peak points.</summary>
    public static class OscilloBuilderExample
    {
        public static void Run(string[] args)
        {
            int seconds = args.Length > 0 ? int.Parse(args[0]) : 3;
            var builder = new OscilloBuilder.OscillogramBuilder();
            builder.Init(2);
            // Ten blocks of 800 per second match the 8000 Hz the time formula assumes, so 3
            // seconds give 30 blocks, or 24000 samples per channel.
            for (int block = 0; block < seconds * 10; block++)
            {
                var left = new short[800];
                var right = new short[800];
                for (int i = 0; i < 800; i++)
                {
                    double t = (block * 800 + i) / 8000.0;
                    left[i] = (short)(10000 * Math.Sin(2 * Math.PI * 440 * t));
                    // The right channel's amplitude ramps linearly from 0 toward 20000 over the
                    // run, while the left stays at 10000.
                    right[i] = (short)(20000 * t / seconds * Math.Sin(2 * Math.PI * 220 * t));
                }
                builder.AppendData(new[] { left, right });
            }
            for (int c = 0; c < builder.OscilloDatum.Count; c++)
            {
                var d = builder.OscilloDatum[c];
                var data = d.GetData();
                Console.WriteLine("channel {0}: {1} samples -> {2} points{3}, first {4}",
                    c, d.OriginalSamplesCount, d.ReducedLen, data.Length > 0 ? ", max " + data.Max() : "", string.Join(" ", data.Take(8)));
            }
        }
    }
}
