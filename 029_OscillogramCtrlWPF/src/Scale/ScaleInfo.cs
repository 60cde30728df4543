/*
 * Holds the horizontal zoom and scroll state of an oscillogram view in pixel units: total width,
 * visible width, start offset and wheel zoom count. Init resets it to show everything, Update
 * rescales it when the window width changes, and Apply copies another instance's state. Only Init,
 * Update and Apply raise PropertyChanged; the setters do not.
 */
using System;
using System.Windows;

namespace OscillogramCtrlWPF.Scale
{
    [Serializable]
    public class ScaleInfo : IScaleInfo
    {
        const double _wheelScaleStep = 0.2;
        public void Init(int winLen)
        {
            TotalWidth = winLen;
            OffsetSample = 0;
            OffsetWidth = winLen;
            MouseWeelCount = 0;

            RisePropertyChanged("TotalWidth"); 
        }

        public void Update(int winLen)
        {
            // A non-positive visible width counts as no data, so the state is reset instead of
            // rescaled.
            if (OffsetWidth <= 0)//empty file
            {
                Init(winLen);
                return;
            }
            if (TotalWidth != 0)
            {
                // Offsets stay proportional and are truncated: changing the width from 1000 to 800
                // turns a visible width of 500 into 400 and an offset of 200 into 160.
                OffsetWidth = (int)(((double)OffsetWidth / TotalWidth) * winLen);
                OffsetSample = (int)(((double)OffsetSample / TotalWidth) * winLen);
            }
            TotalWidth = winLen;
            RisePropertyChanged("TotalWidth");
        }

        public virtual void Apply(IScaleInfo param)
        {
            if (param == null)
            {
                return;
            }

            if (Object.ReferenceEquals(this, param))
            {
                return;
            }
            // All four values are copied together, and one OffsetSample notification stands for
            // the whole change; identical state raises nothing.
            if (TotalWidth != param.TotalWidth ||
                MouseWeelCount != param.MouseWeelCount ||
                OffsetSample != param.OffsetSample ||
                OffsetWidth != param.OffsetWidth)
            {
                TotalWidth = param.TotalWidth;
                MouseWeelCount = param.MouseWeelCount;
                OffsetSample = param.OffsetSample;
                OffsetWidth = param.OffsetWidth;
                RisePropertyChanged("OffsetSample"); 
            }
        }

        /// <summary>
        /// Changes the offset without raising PropertyChanged.
        /// </summary>
        public virtual void SetSampleOffset(int offset)
        {
            OffsetSample = offset;
        }

        public virtual void SetOffsetWidth(int width)
        {
            OffsetWidth = width;
        }

        public int TotalWidth { get; protected set; }

        public double WheelScaleStep
        {
            get
            {
                return _wheelScaleStep;
            }
        }

        public int OffsetSample { get; protected set; }

        public int OffsetWidth { get; protected set; }

        public int MouseWeelCount { get; set; }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RisePropertyChanged(string info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(info));
        }
    }
}
