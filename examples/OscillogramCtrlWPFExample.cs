using System;
using System.Linq;
using OscillogramCtrlWPF;
using OscillogramCtrlWPF.Scale;

namespace Examples
{
    /// <summary>
    /// OscillogramCtrlWPF: the waveform control's arithmetic without its WPF drawing. A generated
    /// channel is reduced to peak points (003, as the waveform module does), then the view's
    /// scale zooms into the middle and each of 10 columns gets the peak of its samples, as the
    /// renderer draws them. The control itself needs WPF, which Mono lacks.
    /// </summary>
    public static class OscillogramCtrlWPFExample
    {
        public static void Run(string[] args)
        {
            int seconds = args.Length > 0 ? int.Parse(args[0]) : 4;
            var builder = new OscilloBuilder.OscillogramBuilder();
            builder.Init(1);
            // a tone that swells and fades once a second
            builder.AppendData(new[] { Enumerable.Range(0, seconds * 8000)
                .Select(i => (short)(30000 * Math.Abs(Math.Sin(Math.PI * i / 8000)) * Math.Sin(2 * Math.PI * 440 * i / 8000))).ToArray() });
            short[] points = builder.OscilloDatum[0].GetData();

            var scale = new ScaleInfo();
            scale.Init(points.Length);
            Print("whole", points, scale);
            scale.SetOffsetWidth(points.Length / seconds);
            scale.SetSampleOffset(points.Length / 2 - scale.OffsetWidth / 2);
            Print("zoomed", points, scale);
        }

        private static void Print(string name, short[] points, IScaleInfo scale)
        {
            var columns = new short[10];
            new OscillogramRescaler().RescaleOscillogram(points, scale.OffsetSample, scale.OffsetWidth, columns);
            Console.WriteLine("{0}: points {1}..{2} of {3}: {4}", name, scale.OffsetSample, scale.OffsetSample + scale.OffsetWidth, scale.TotalWidth, string.Join(" ", columns));
        }
    }
}
