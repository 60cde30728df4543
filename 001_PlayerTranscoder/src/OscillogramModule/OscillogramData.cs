/*
 * Wraps one channel's BuildOscilloData for display. It caches the reduced sample array and keeps
 * the channel's colour, index and sample rate. Each PropertyChanged from the builder data leads to
 * a recomputed duration, an OnDurationChanged callback and this object's own PropertyChanged for
 * "Datum". Dispose detaches from the builder data.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Media;
using OscilloBuilder;

namespace PlayerTranscoder.OscillogramModule
{
    public class OscillogramData : INotifyPropertyChanged, IDisposable
    {
        private short[] _data;
        private volatile int _dirty;

        public BuildOscilloData OscilloDatum { get; private set; }

        /// <summary>
        /// Fetches a new array from OscilloDatum only while it reports itself dirty, then clears
        /// that flag, so reads between updates reuse the cached array.
        /// </summary>
        public short[] Data
        {
            get
            {
                if (OscilloDatum.Dirty)
                {
                    _data = OscilloDatum.GetData();
                    OscilloDatum.ClearDirty();
                }

                return _data;
            }
        }

        private void SetDirty()
        {
            Interlocked.Exchange(ref _dirty, 1);
        }

        public void ClearDirty()
        {
            Interlocked.Exchange(ref _dirty, 0);
        }

        public double Duration { get; private set; }
        public int ReduceSamplesCount
        {
            get
            {
                return Data.Length;
            }
        }

        public double SecondsInReducedSample
        {
            get
            {
                if (OscilloDatum.ReducedLen == 0)
                {
                    return 0;
                }

                // Seconds covered by one reduced point; 80000 original samples reduced to 800 at
                // 8000 Hz give 1/8000 × 100 = 0.0125 s.
                return (1.0 / SampleRate) * (OscilloDatum.OriginalSamplesCount / OscilloDatum.ReducedLen);
            }
        }
        public Color PaintColor { get; private set; }
        public int ChannelIndex { get; private set; }
        public double SampleRate { get; private set; }

        public OscillogramData(BuildOscilloData data, Color strokeColor, int chennalIndex, int sampleRate)
        {
            OscilloDatum = data;
            OscilloDatum.PropertyChanged += OscilloDatum_PropertyChanged;
            ChannelIndex = chennalIndex;
            PaintColor = strokeColor;
            SampleRate = sampleRate;
            SetDirty();
        }

        private void CalcDuration()
        {
            // Duration in seconds; 16000 samples at 8000 Hz give 2.0.
            Duration = OscilloDatum.OriginalSamplesCount / SampleRate;
            var callback = OnDurationChanged;
            if (callback != null)
            {
                callback(Duration);
            }
        }

        public event Action<double> OnDurationChanged;

        /// <summary>
        /// Runs on whatever thread raised the builder's event, so OnDurationChanged and
        /// PropertyChanged handlers run there too.
        /// </summary>
        void OscilloDatum_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CalcDuration();
            SetDirty();
            RisePropertyChanged("Datum");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RisePropertyChanged(string info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        /// <summary>
        /// Must be called to drop the subscription made in the constructor.
        /// </summary>
        public void Dispose()
        {
            OscilloDatum.PropertyChanged -= OscilloDatum_PropertyChanged;
        }
    }
}
