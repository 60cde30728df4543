/*
 * Carries one committed selection from SelectSegmentationLayer: whether it adds or removes a
 * segment, and the time-range rectangle it covers.
 */
using OscillogramCtrlWPF.Layers.BaseLayers.RectangleData;

namespace OscillogramCtrlWPF.Layers
{
    public class SelectionSegmenatationChangedArgs
    {
        public SelectionSegmenatationChangedArgs(SelectionMode mode, RectangleEdges rectangle)
        {
            SelectionMode = mode;
            Rectangle = rectangle;
        }

        public SelectionMode SelectionMode { get; private set; }

        public RectangleEdges Rectangle { get; private set; }
    }
}
