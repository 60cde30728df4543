/*
 * Play-position layer that always maps the canvas width to the whole recording, from 0 to the
 * provider's Duration, ignoring the zoom window in ScaleInfo; it redraws only when the base class
 * asks, not when Duration changes.
 */
using System.Windows;
using System.Windows.Controls;
using Button = System.Windows.Forms.Button;
using MouseButtons = System.Windows.Forms.MouseButtons;
using Keys = System.Windows.Forms.Keys;
using Control = System.Windows.Forms.Control;
using OscillogramCtrlWPF.Scale;

namespace OscillogramCtrlWPF.Layers.BaseLayers.PlayPositionLayers
{
    public class DurationPlayPositionLayer : BasePlayPositionLayer
    {
        private IDurationProvider _durationProvider;

        public DurationPlayPositionLayer(IDurationProvider prov, bool mouseClickable = false)
            : base(mouseClickable)
        {
            _durationProvider = prov;

            Render();
        }

        protected override double GetPosition(Point cursorPoint)
        {
            // With a width of 400 and Duration 80, a click at X = 100 maps to 20.
            return (cursorPoint.X/CurrentWidth)*_durationProvider.Duration;
        }

        protected override double GetOffsetStartDuration()
        {
            return 0.0;
        }

        protected override double GetOffsetEndDuration()
        {
            return _durationProvider.Duration;
        }
    }
}
