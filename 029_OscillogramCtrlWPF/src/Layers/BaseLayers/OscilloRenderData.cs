/*
 * Holds an oscillogram and its visible window behind one lock, and turns mouse drags and wheel
 * notches into scroll and zoom changes of that window. Init must run first, because it creates the
 * ScaleInfo that the other members read. Renderers read state only through RenderDataSnapshot,
 * which copies it under the lock. The Data setter and the scroll and zoom methods raise
 * PropertyChanged after leaving the lock, and the owning Renderable treats that as a reason to
 * redraw.
 */
using System;
using System.ComponentModel;
using System.Windows;
using OscillogramCtrlWPF.Render;
using OscillogramCtrlWPF.Scale;
using PlayerTranscoder.OscillogramModule;

namespace OscillogramCtrlWPF.Layers.BaseLayers
{
    public class OscilloRenderData : IRenderedData
    {
        private OscillogramData oscillogramData;

        private object _mutex = new object();
        protected double _origW, _origH;
        private int _oscillogramLegth;
        private ScaleInfo _scaleInfo;

        /// <summary>
        /// Rendered image width in pixels. With WIDTH_UNIT 1, SampleCount comes to 2000 samples per
        /// render.
        /// </summary>
        public virtual double MAX_WIDTH
        {
            get { return 2000;}
        }

        public virtual int WIDTH_UNIT
        {
            get { return 1; }
        }

        public double OrigW
        {
            get { return _origW; }
        }

        public double OrigH
        {
            get { return _origH; }
        }

        /// <summary>
        /// The wheel count at which zooming first reached the 20-sample floor.
        /// </summary>
        protected int? WheelStepMax;

        public OscilloRenderDataSnapshot RenderDataSnapshot
        {
            // The window is copied into a new ScaleInfo so the render thread sees fixed values.
            // The sample array is shared by reference, and PaintColor keeps its default when there
            // is no data.
            get
            {
                lock (_mutex)
                {
                    var renderSnapshot = new OscilloRenderDataSnapshot
                    {
                        WidthUnit = WIDTH_UNIT,
                        OrigW = OrigW,
                        OrigH = OrigH,
                        VisibleSamplesCount = SampleCount,
                        Data = Data != null ? Data.Data : null,
                        ScaleInfo = new ScaleInfo()
                    };
                    
                    renderSnapshot.ScaleInfo.Apply(_scaleInfo);
                    if (Data != null)
                    {
                        renderSnapshot.PaintColor = Data.PaintColor;
                    }

                    return renderSnapshot;
                }
            }
        }

        /// <summary>
        /// Returns the live object, not a copy.
        /// </summary>
        public IScaleInfo ScaleInfo
        {
            get
            {
                lock (_mutex)
                {
                    return _scaleInfo;
                }
            }
        }

        public OscillogramData Data
        {
            get { return oscillogramData; }
            // Moves the change subscription to the new data and recomputes the length under the
            // lock. The notification is raised after the lock is left. Assigning null detaches the
            // old data without touching the window.
            set
            {
                lock (_mutex)
                {
                    if (oscillogramData != null)
                    {
                        oscillogramData.PropertyChanged -= oscillogramData_PropertyChanged;
                    }
                    oscillogramData = value;
                    if (oscillogramData != null)
                    {
                        oscillogramData.PropertyChanged += oscillogramData_PropertyChanged;
                        HandleOscilloDataChanged();
                    }
                }
                RisePropertyChanged("Data");
            }
        }

        /// <summary>
        /// Clamps the window into the recording. Example: length 10000, width 2000 and offset 9000
        /// give offset 8000, and an offset of -5 becomes 0. Both callers here hold the lock.
        /// </summary>
        public virtual void CheckScaleInfo()
        {
            if (_scaleInfo.OffsetSample < 0)
            {
                _scaleInfo.SetSampleOffset(0);
            }
            if (_scaleInfo.OffsetSample + _scaleInfo.OffsetWidth > _oscillogramLegth)
            {
                _scaleInfo.SetSampleOffset(_oscillogramLegth - _scaleInfo.OffsetWidth);
            }
        }
        /// <summary>
        /// Scrolls by mouse drag. With lInverted the waveform follows the pointer, so dragging right
        /// shows earlier samples; without it the shift is negated and dragging right shows later
        /// ones.
        /// </summary>
        public void RecalculateScaleInfoMM(Point startPos, Point clickPos, bool lInverted)
        {
            lock (_mutex)
            {
                var mmShift = (int)(clickPos.X - startPos.X);
                if (!lInverted)
                {
                    mmShift = -1 * mmShift;
                }
                // Drag speed, in samples per pixel, is the window width over MAX_WIDTH, floored at
                // 0.05. Example: width 40000 gives 20, so a 10-pixel drag to the right with
                // lInverted moves the offset back 200 samples. Width 50 gives 0.05, so 10 pixels
                // move the offset by 1 sample after 0.5 is rounded away from zero.
                var speed = _scaleInfo.OffsetWidth / (double)MAX_WIDTH;
                if (speed <= 0.05)
                {
                    speed = 0.05;
                }
                _scaleInfo.SetSampleOffset(_scaleInfo.OffsetSample - (int) Math.Round(speed * mmShift, MidpointRounding.AwayFromZero));
                CheckScaleInfo();
            }
            RisePropertyChanged("Data");
        }

        public void RecalculateScaleInfoMw(int delta, Point clickPos, double currentWidth)
        {
            lock (_mutex)
            {
                // Each call moves the count by one whatever the size of delta, and the count never
                // drops below 0.
                if (delta > 0)
                {
                    _scaleInfo.MouseWeelCount += 1;
                }
                else
                {
                    _scaleInfo.MouseWeelCount -= 1;
                }
                if (_scaleInfo.MouseWeelCount < 0)
                {
                    _scaleInfo.MouseWeelCount = 0;
                }

                // The visible sample count shrinks by WheelScaleStep for each counted notch,
                // truncated each time. Example: length 10000 and step 0.1 with count 2 give 9000,
                // then 8100.
                int samples = _oscillogramLegth;
                for (int i = 0; i < _scaleInfo.MouseWeelCount; i++)
                {
                    samples = (int)(samples * (1.0 - _scaleInfo.WheelScaleStep));
                }
                if (samples > _oscillogramLegth)
                {
                    samples = _oscillogramLegth;
                }
                // The first time the 20-sample floor is hit, that count is remembered. Later hits
                // reset the count to it, so further notches in the same direction have no effect.
                if (samples < 20)
                {
                    samples = 20;
                    if (!WheelStepMax.HasValue)
                    {
                        WheelStepMax = _scaleInfo.MouseWeelCount;
                    }
                    else
                    {
                        _scaleInfo.MouseWeelCount = WheelStepMax.Value;
                    }
                }
                
                var mousePositionOnSong = clickPos;
                var mouseCoeff = mousePositionOnSong.X;
                var currentWaveSamplePerPix =
                    OscillogramRescaler.CalcSamplesPerPixels(_scaleInfo.OffsetWidth,
                        currentWidth);
                var newWaveSamplePerPix =
                    OscillogramRescaler.CalcSamplesPerPixels(samples, currentWidth);

                // Keeps the sample under the pointer in place. Example: offset 1000, pointer X
                // 100, and 10 samples per pixel before versus 8 after give pointer sample 2000 and
                // a new offset of 2000 - 800 = 1200.
                var currentMouseSample = mouseCoeff*currentWaveSamplePerPix;
                var currentOffsetSample = (_scaleInfo.OffsetSample + currentMouseSample);

                var wantedMouseSample = mouseCoeff*newWaveSamplePerPix;

                _scaleInfo.SetOffsetWidth(samples);
                _scaleInfo.SetSampleOffset((int)Math.Round(currentOffsetSample - wantedMouseSample));

                CheckScaleInfo();
            }
            RisePropertyChanged("Data");
        }

        /// <summary>
        /// Takes the length from ReduceSamplesCount and passes it to the window. Callers hold the
        /// lock.
        /// </summary>
        private void HandleOscilloDataChanged()
        {
            if (oscillogramData == null)
            {
                return;
            }
            _oscillogramLegth = oscillogramData.ReduceSamplesCount;
            _scaleInfo.Update(_oscillogramLegth);
        }

        /// <summary>
        /// Any property change of the data recomputes the length, whatever the property name.
        /// </summary>
        void oscillogramData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            lock (_mutex)
            {
                HandleOscilloDataChanged();
            }
            RisePropertyChanged("Data");
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RisePropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        private int SampleCount
        {
            get { return (int)MAX_WIDTH / WIDTH_UNIT; }
        }

        /// <summary>
        /// The window is created before Data is assigned, because the Data setter updates it.
        /// data.Data must not be null, since its ReduceSamplesCount is read last.
        /// </summary>
        public void Init(OscilloRenderDataInitSet data)
        {
            _origW = MAX_WIDTH;
            _origH = data.Height;
            _scaleInfo = new ScaleInfo();
            _scaleInfo.PropertyChanged += _scaleInfo_PropertyChanged;
            Data = data.Data;
            _scaleInfo.Init(data.Data.ReduceSamplesCount);
        }

        void _scaleInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RisePropertyChanged("ScaleInfo");
        }

        /// <summary>
        /// Reads _scaleInfo, so Init must have run first.
        /// </summary>
        public void Dispose()
        {
            if (oscillogramData != null)
            {
                oscillogramData.PropertyChanged -= oscillogramData_PropertyChanged;
            }
            _scaleInfo.PropertyChanged -= _scaleInfo_PropertyChanged;
        }
    }
}
