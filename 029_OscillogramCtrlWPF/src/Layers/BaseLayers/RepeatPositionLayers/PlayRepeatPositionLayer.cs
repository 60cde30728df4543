/*
 * Repeat-range layer for the zoomed view, mapping the canvas to the part of the base Duration that
 * ScaleInfo's OffsetSample and OffsetWidth select out of TotalWidth.
 */
using System.Windows;
using OscillogramCtrlWPF.Layers.BaseLayers.RectangleData;
using Button = System.Windows.Forms.Button;
using MouseButtons = System.Windows.Forms.MouseButtons;
using Keys = System.Windows.Forms.Keys;
using Control = System.Windows.Forms.Control;

namespace OscillogramCtrlWPF.Layers.BaseLayers.RepeatPositionLayers
{
    class PlayRepeatPositionLayer : BaseRepeatPositionLayer
    {
        public PlayRepeatPositionLayer(IDurationProvider duration) : base(duration)
        {
        }

        protected override double GetPosition(Point cursorPoint)
        {
            // With Duration 120, TotalWidth 12000, OffsetSample 3000 and OffsetWidth 1200, the
            // window is 30 to 42, so X = 100 on a 400-wide canvas gives 33.
            var startDuration = Duration.Duration * ScaleInfo.OffsetSample / ScaleInfo.TotalWidth;
            var endDuration = Duration.Duration * (ScaleInfo.OffsetSample + ScaleInfo.OffsetWidth) / ScaleInfo.TotalWidth;
            return (cursorPoint.X / CurrentWidth) * (endDuration - startDuration) + startDuration;
        }

        protected override double GetOffsetStartDuration()
        {
            return Duration.Duration * ScaleInfo.OffsetSample / ScaleInfo.TotalWidth;
        }

        protected override double GetOffsetEndDuration()
        {
            return Duration.Duration * (ScaleInfo.OffsetSample + ScaleInfo.OffsetWidth) / ScaleInfo.TotalWidth;
        }
    }
}
