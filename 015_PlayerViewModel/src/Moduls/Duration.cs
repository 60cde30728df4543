/*
 * Two base classes that let derived modules announce a new duration to subscribers, one standalone
 * and one also inheriting ErrorModule.
 */
using System;
using FFMpegInterop;
using NAudio.Wave.SampleProviders;

namespace PlayerViewModel.Moduls
{
    public class DurationModule
    {
        public event Action<double> OnDurationChange;

        protected void RaiseOnDurationChange(double duration)
        {
            // The handler is copied to a local first, so an unsubscribe on another thread between
            // the null check and the call cannot cause a null invocation.
            var h = OnDurationChange;
            if (h != null) h(duration);
        }
    }

    public class DurationAndErrorModule : ErrorModule
    {
        public event Action<double> OnDurationChange;

        protected void RaiseOnDurationChange(double duration)
        {
            var h = OnDurationChange;
            if (h != null) h(duration);
        }
    }
}
