/*
 * Holds one marked time span in seconds with its colour, optional text and optional id, and
 * converts it to samples for a given seconds-per-sample value.
 */
namespace OscillogramCtrlWPF.Layers.BaseLayers.RectangleData
{
    using System;
    using System.Windows.Media;

    public class RectangleEdges
    {
        public RectangleEdges(double startTime, double endTime, Color color, string text = null, long? id = null)
        {
            StartTime = startTime;
            EndTime = endTime;
            RectangleColor = color;
            RectangleText = text;
            Id = id;
        }
        
        /// <summary>
        /// Start truncates toward zero, while end and width round half away from zero. With 0.5 s
        /// per sample, the span 1.3..2.25 s gives start 2, end 5 and width 2, so width need not
        /// equal end minus start.
        /// </summary>
        public int StartSample(double secondsInSample)
        {
            return (int)(StartTime / secondsInSample);
        }

        public int EndSample(double secondsInSample)
        {
            return (int)Math.Round((EndTime / secondsInSample), MidpointRounding.AwayFromZero);
        }

        public int Width(double secondsInSample)
        {
            return (int)Math.Round((Duration / secondsInSample), MidpointRounding.AwayFromZero);
        }

        public double StartTime { get; private set; }

        public double EndTime { get; private set; }
        
        public Color RectangleColor { get; private set; }

        public string RectangleText { get; private set; }

        public double Duration => (EndTime-StartTime);

        public long? Id { get; private set; }
    }
}
