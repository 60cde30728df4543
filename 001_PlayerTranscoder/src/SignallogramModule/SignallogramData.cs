/*
 * Immutable record implementing ISignallogramData: a frame number, a rectangle given by two corner
 * points and a border brush, plus a name and a probability.
 */
using SignallogramCtrWPF.Layers;
using System.Windows;
using System.Windows.Media;

namespace PlayerTranscoder.SignallogramModule
{
    public class SignallogramData : ISignallogramData
    {
        #region ISignallogramData members

        public long FrameNumber { get; private set; }
        public Point LeftTopPoint { get; private set; }
        public Point RightBottomPoint { get; private set; }
        public Brush BorderBrush { get; private set; }

        #endregion

        /// <summary>
        /// These two values are not part of the interface and are reachable only through this
        /// concrete type.
        /// </summary>
        public string EtalonName { get; private set; }
        public double Probability { get; private set; }


        public SignallogramData(long frameNumber, Point leftTop, Point writeBottom, Brush borderBrush,
          string etalonName, double probability)
        {
            FrameNumber = frameNumber;
            LeftTopPoint = leftTop;
            RightBottomPoint = writeBottom;
            BorderBrush = borderBrush;
            EtalonName = etalonName;
            Probability = probability;
        }
    }
}
