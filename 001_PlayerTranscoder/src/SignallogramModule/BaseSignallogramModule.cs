/*
 * Holds signallogram data grouped by frame number and pairs it with the picture of whichever frame
 * is shown. Init loads the data, replacing any earlier load, and must run before SetFrame can find
 * anything. SetFrame then builds a PictureSignallogramData from the bitmap and that frame's
 * entries and publishes it through Picture. Changes are reported both through PropertyChanged and
 * through the Initialised, PictureChanged and ResultsThresholdChanged events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using PlayerViewModel.Moduls;
using SignallogramCtrWPF.Layers;

namespace PlayerTranscoder.SignallogramModule
{
    public class BaseSignallogramModule : ISignallogramModule, ISignallogramDataModule, INotifyPropertyChanged
    {
        /// <summary>
        /// Maps each frame number to all data items for that frame, in the order Init received
        /// them.
        /// </summary>
        private readonly IDictionary<long, IList<ISignallogramData>> _fullFramesData = new Dictionary<long, IList<ISignallogramData>>();
        
        public void SetFrame(long frameNumber, BitmapSource picture)
        {
            // A frame with no loaded data still gets a picture, paired with a new empty list.
            var frameData = _fullFramesData.ContainsKey(frameNumber) ? _fullFramesData[frameNumber] : new List<ISignallogramData>();
            Picture = new PictureSignallogramData(picture, frameData);
        }

        public void Init(IList<SignallogramData> signallogramDatum, double originalHeight, double originalWidth)
        {
            // Clearing first means a second Init replaces the previous data rather than merging
            // with it.
            _fullFramesData.Clear();
            OriginalHeight = originalHeight;
            OriginalWidth = originalWidth;
            foreach (var signallogram in signallogramDatum)
            {
                if (!_fullFramesData.ContainsKey(signallogram.FrameNumber))
                {
                    _fullFramesData.Add(signallogram.FrameNumber, new List<ISignallogramData>());
                }
                _fullFramesData[signallogram.FrameNumber].Add(signallogram);
            }
            // Initialized is set, raising PropertyChanged, before the Initialised event fires, so
            // handlers of either see the loaded data; no member here resets it to false.
            Initialized = true;
            RaisInit();
        }

        private bool _initialised;
        public bool Initialized
        {
            get { return _initialised; }
            private set
            {
                _initialised = value;
                OnPropertyChanged("Initialized");
            }
        }

        //видимый объект
        private PictureSignallogramData _picture;
        public PictureSignallogramData Picture
        {
            get { return _picture; }
            private set
            {
                _picture = value;
                OnPropertyChanged("Picture");
                // Unlike ResultsThreshold, this setter notifies on every assignment, even when the
                // value is the same or null.
                RaisePictureChanged();
            }
        }
        
        //минимальная вероятность для вхождения в результат

        private int _resultsThreshold;
        public int ResultsThreshold
        {
            get { return _resultsThreshold; }
            set
            {
                // Assigning the current value raises nothing; only a real change notifies.
                if (_resultsThreshold != value)
                {
                    _resultsThreshold = value;
                    OnPropertyChanged("ResultsThreshold");
                    RaiseResultsThresholdChanged();
                }
            }
        }

        public event Action ResultsThresholdChanged;
        private void RaiseResultsThresholdChanged()
        {
            var evPropChanged = ResultsThresholdChanged;
            if (evPropChanged != null)
                evPropChanged();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local keeps a concurrent unsubscribe from nulling it
            // between the check and the call.
            var evPropChanged = PropertyChanged;
            if (evPropChanged != null)
                evPropChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event Action Initialised;

        private void RaisInit()
        {
            var evInit = Initialised;
            if (evInit != null)
                evInit();
        }

        public double OriginalHeight { get; set; }

        public double OriginalWidth { get; set; }

        public event Action PictureChanged;
        private void RaisePictureChanged()
        {
            var evm = PictureChanged;
            if (evm != null)
                evm();
        }

        public virtual void Cancel()
        {
            // Clearing Picture raises PropertyChanged and PictureChanged like any other
            // assignment.
            Picture = null;
        }

    }

}
