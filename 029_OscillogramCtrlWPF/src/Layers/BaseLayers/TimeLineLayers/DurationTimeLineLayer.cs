/*
 * Labels each ruler tick with its share of the whole duration, regardless of any scale info.
 */
namespace OscillogramCtrlWPF.Layers.BaseLayers.TimeLineLayers
{
    using System;

    public class DurationTimeLineLayer : BaseTimeLineLayer
    {
        public DurationTimeLineLayer(IDurationProvider prov) : base(prov)
        {
        }

        protected override string GetTime(double position)
        {
            // Position maps linearly over the canvas width, so 190 px of 400 with 120 s total
            // gives 57 s; a width under 0.0001 gives 0.
            double duration = CurrentWidth - 0.0001 > 0 ? ((position * DurationProvider.Duration) / CurrentWidth) : 0;
            TimeSpan posTime = TimeSpan.FromSeconds(duration);
            return GetTimeString(posTime.Seconds, posTime);
        }

        protected override void ResetScaleInfo() {}

        public override void Dispose() {}
    }
}
