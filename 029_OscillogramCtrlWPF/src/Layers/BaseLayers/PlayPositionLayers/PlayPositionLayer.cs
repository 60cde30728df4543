/*
 * Play-position layer that follows the zoomed view: the canvas covers the slice of the recording
 * given by ScaleInfo, with OffsetSample and OffsetWidth taken as fractions of TotalWidth and
 * scaled to the provider's Duration. It redraws when the provider reports a Duration change, and
 * Dispose must be called to drop that subscription.
 */
using System.Windows.Controls;
using System.Windows;
using Button = System.Windows.Forms.Button;
using MouseButtons = System.Windows.Forms.MouseButtons;
using Keys = System.Windows.Forms.Keys;
using Control = System.Windows.Forms.Control;
using OscillogramCtrlWPF.Scale;
namespace OscillogramCtrlWPF.Layers.BaseLayers.PlayPositionLayers
{
    public class PlayPositionLayer : BasePlayPositionLayer
    {
        private IDurationProvider _durationProvider;

        public PlayPositionLayer(IDurationProvider duration, bool mouseClickable = false) : base(mouseClickable)
        {
            _durationProvider = duration;
            _durationProvider.PropertyChanged += _durationProvider_PropertyChanged;

            Render();
        }

        void _durationProvider_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other property names are ignored, since only Duration moves the window.
            if (e.PropertyName == "Duration")
            {
                Render();
            }
        }

        protected override double GetPosition(Point cursorPoint)
        {
            // With Duration 60, TotalWidth 6000, OffsetSample 1000 and OffsetWidth 600, the window
            // is 10 to 16, so X = 250 on a 500-wide canvas gives 13.
            var startDuration = _durationProvider.Duration * ScaleInfo.OffsetSample / ScaleInfo.TotalWidth;
            var endDuration = _durationProvider.Duration * (ScaleInfo.OffsetSample + ScaleInfo.OffsetWidth) / ScaleInfo.TotalWidth;
            return (cursorPoint.X / CurrentWidth) * (endDuration - startDuration) + startDuration;
        }

        protected override double GetOffsetStartDuration()
        {
            return _durationProvider.Duration * ScaleInfo.OffsetSample / ScaleInfo.TotalWidth;
        }

        protected override double GetOffsetEndDuration()
        {
            return _durationProvider.Duration * (ScaleInfo.OffsetSample + ScaleInfo.OffsetWidth) / ScaleInfo.TotalWidth;
        }

        public override void Dispose()
        {
            base.Dispose();
            _durationProvider.PropertyChanged -= _durationProvider_PropertyChanged;
        }
    }
}
