/*
 * Describes a labelled time span in seconds with an optional colour, text and id; SegmentationData
 * holds a list of these.
 */
using System;
using System.Windows.Media;

namespace PlayerTranscoder.OscillogramModule
{
    public class LabelData
    {
        /// <summary>
        /// Mutable static default used when no colour is passed; changing it affects only labels
        /// created afterwards.
        /// </summary>
        public static Color SelectedColor = Colors.DarkGreen;

        public LabelData(double startTime, double endTime, Color? color = null, String text = null, Int64? id = null)
        {
            StartTime = startTime;
            EndTime = endTime;
            LabelText = text;
            Id = id;
            // A passed colour wins; null falls back to SelectedColor as it is at construction
            // time.
            LabelColor = color == null ? SelectedColor : color.Value;
        }

        public double StartTime { get; private set; }
        public double EndTime { get; private set; }
        public Color LabelColor { get; private set; }
        public String LabelText { get; private set; }
        public Int64? Id { get; private set; }

        /// <summary>
        /// Two labels are equal when their start and end times match exactly; colour, text and id
        /// play no part.
        /// </summary>
        public override bool Equals(object obj)
        {
            var second = obj as LabelData;
            if (second == null)
            {
                return false;
            }

            return StartTime == second.StartTime && EndTime == second.EndTime;
        }

        public override string ToString()
        {
            return String.Format("StartTime - {0} sec, EndTime - {1} sec", StartTime, EndTime);
        }
    }
}
