/*
 * Labels ruler ticks with absolute times inside the visible window described by ScaleInfo, and
 * redraws whenever the duration provider reports a new Duration. Dispose removes that
 * subscription.
 */
using System;
using System.ComponentModel;

namespace OscillogramCtrlWPF.Layers.BaseLayers.TimeLineLayers
{
    public class TimeLineLayer : BaseTimeLineLayer
    {
        public TimeLineLayer(IDurationProvider prov) : base(prov)
        {
            DurationProvider.PropertyChanged += _durationProvider_PropertyChanged;
        }

        private void _durationProvider_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Duration")
            {
                Render();
            }
        }
        
        protected override string GetTime(double position)
        {
            // Seconds per sample come from duration over total samples, and each pixel is
            // interpolated across the window. With 100 s over 1000 samples, offset 200 and width
            // 100 give 20..30 s, so pixel 190 of 400 reads 24.75 s, shown as 00:24.750. With no
            // samples, the label is --:--.
            if (ScaleInfo.TotalWidth > 0)
            {
                double lenPerSample = DurationProvider.Duration / ScaleInfo.TotalWidth;
                double offsetTime = ScaleInfo.OffsetSample * lenPerSample;
                double offsetTime2 = (ScaleInfo.OffsetSample + ScaleInfo.OffsetWidth) * lenPerSample;
                double posTime = CurrentWidth - 0.0001 < 0 ? 0.0 : (position * (offsetTime2 - offsetTime))/CurrentWidth;
                posTime += offsetTime;
                return GetTimeString((offsetTime2 - offsetTime), TimeSpan.FromSeconds(posTime));
            }
            return "--:--";
        }

		protected override void ResetScaleInfo()
		{
			
		}

        public override void Dispose()
        {
            if (DurationProvider != null)
            {
                DurationProvider.PropertyChanged -= _durationProvider_PropertyChanged;
            }
        }
    }
}
