/*
 * Holds the list of marked time spans for a layer and clips them to a visible time window. Only
 * assigning a new list raises PropertyChanged for Rectangles; changes inside the list raise
 * nothing.
 */
namespace OscillogramCtrlWPF.Layers.BaseLayers.RectangleData
{
    using System.Collections.Generic;
    using System.ComponentModel;

    public class RectangleLayerData : INotifyPropertyChanged
    {
        private IList<RectangleEdges> _rectangles;

        public RectangleLayerData(IList<RectangleEdges> rectangles)
        {
            Rectangles = rectangles;
        }

        public IList<RectangleEdges> Rectangles
        {
            get { return _rectangles; }
            set
            {
                _rectangles = value;
                RisePropertyChanged("Rectangles");
            }
        }

        /// <summary>
        /// Returns new clipped copies in list order and never returns null; a null list gives an
        /// empty result, and the stored spans are left unchanged.
        /// </summary>
        public IList<RectangleEdges> GetVisibleRectangles(double leftOffset, double width)
        {
            var result = new List<RectangleEdges>();
            if (Rectangles != null)
            {
                foreach (var rectangle in Rectangles)
                {
                    var visibleRect = GetVisibleRectangle(rectangle, leftOffset, width);
                    if (visibleRect != null)
                    {
                        result.Add(visibleRect);
                    }
                }
            }

            return result;
        }

        private RectangleEdges GetVisibleRectangle(RectangleEdges rectangle, double leftOffset, double width)
        {
            if (Rectangles == null)
                return null;

            // rect is left from visibled
            if (rectangle.StartTime > leftOffset + width
                // rect is right from visibled
                || rectangle.EndTime  < leftOffset)
            {
                // Spans that start after the window's right edge or end before its left edge are
                // dropped; a span that only touches an edge is kept, possibly with zero length.
                return null;
            }

            // Clips both ends to the window. With a window of 10..20 s, a span 5..12 becomes
            // 10..12, and a span 18..25 becomes 18..20.
            double startTime = (rectangle.StartTime > leftOffset)
                                      ? rectangle.StartTime
                                      : leftOffset;
            double endTime = (rectangle.EndTime < leftOffset + width)
                                    ? rectangle.EndTime
                                    : leftOffset + width;
            // Colour, text and id carry over, so a clipped piece still identifies its source span.
            return new RectangleEdges(startTime, endTime, rectangle.RectangleColor, rectangle.RectangleText, rectangle.Id);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RisePropertyChanged(string info)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
