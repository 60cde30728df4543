/*
 * Connects an oscillogram data set to a WPF canvas through an asynchronous renderer, and turns
 * mouse input into changes of the renderer's scale info. SetCanvas must run first. It records the
 * canvas size and calls ApplyOscillogramData, which builds the renderer, binds its RenderResult to
 * the canvas background and starts the first render. ScaleInfo, wheel and drag handling and
 * SetVisiblePosition all go through Renderer, which is null until then. Dirty notifications from
 * the renderer trigger a new render, and RenderResult notifications raise VisibleDataChanged.
 * MiniOscilloLayer adds a rectangle that marks and moves the visible window, and OscilloLayer
 * keeps the base behaviour.
 */
using System.Windows;
using System.Windows.Media;
using System;
using System.Windows.Shapes;
using OscillogramCtrlWPF.Layers.BaseLayers.RectangleData;
using OscillogramCtrlWPF.Render;
using PlayerTranscoder;
using PlayerTranscoder.OscillogramModule;

namespace OscillogramCtrlWPF.Layers.BaseLayers
{
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using Scale;

    public class OscilloLayerBase<RendererT> : ILayer where RendererT : AsyncRenderableWPF<OscilloRenderData, ImageSource>
    {
        readonly OscillogramData _oscilloData;
        protected Canvas PaintCanvas { get; private set; }
        internal RendererT Renderer { get; set; }
        /// <summary>
        /// Last positive canvas height seen by SizeChanged, or null until then;
        /// ApplyOscillogramData falls back to 1 while it is null, and MiniOscilloLayer uses it as
        /// the window rectangle height.
        /// </summary>
        protected double? OrigH; // for wind representing

        private bool _lEnableScroll = true;
        private bool _lEnableZoom = true;
        /// <summary>
        /// Horizontal line at half the canvas height; SizeChanged repositions it, and
        /// ApplyOscillogramData adds it to the canvas once.
        /// </summary>
        private readonly Line _midLine = new Line();

        protected OscilloLayerBase(OscillogramData oscillogramData)
        {
             _oscilloData = oscillogramData;
        }

        public IScaleInfo ScaleInfo => Renderer.RenderedData.ScaleInfo;

        public LayerType LayerType => LayerType.Oscillogram;

        public event Action<ILayer> VisibleDataChanged;

        protected void RaiseVisibleDataChanged()
        {
            Action<ILayer> handler = VisibleDataChanged;
            if (handler != null) handler(this);
        }

        public void SetCanvas(Canvas canvas)
        {
            // Only the first call takes effect; later calls keep the first canvas and its
            // renderer.
            if (PaintCanvas != null)
            {
                return;
            }

            PaintCanvas = canvas;
            PaintCanvas.Opacity = 10;
            // Initial size comes from the canvas's ActualHeight and ActualWidth; SizeChanged keeps
            // it current afterwards.
            CurrentHeight = canvas.ActualHeight;
            CurrentWidth = canvas.ActualWidth;
            ApplyOscillogramData();
        }

        public double CurrentWidth { get; private set; }

        public double CurrentHeight { get; private set; } // use this to draw on canvas

        public virtual void SizeChanged(SizeChangedEventArgs e)
        {
            CurrentWidth = e.NewSize.Width;

            // A zero height is ignored, so the layer keeps its last real height.
            if (e.NewSize.Height > 0)
            {
                CurrentHeight = e.NewSize.Height;
            }

            // OrigH follows CurrentHeight only once it is positive, so it stays null until the
            // canvas has had a real height.
            if (CurrentHeight > 0)
            {
                OrigH = CurrentHeight;
            }

            //y-middle
            _midLine.Y1 = _midLine.Y2 = CurrentHeight / 2;
            // The mid line spans the full current width.
            _midLine.X1 = 0;
            _midLine.X2 = CurrentWidth;
        }

        /// <summary>
        /// Last mouse point of an active drag in canvas coordinates, or null when no drag is in
        /// progress; each move handler replaces it with the current point, so the next move sees
        /// only the step since then.
        /// </summary>
        protected Point? MouseStartPos { get; set; }

        public void MouseWheel(MouseWheelEventArgs e)
        {
            // Wheel, button down and button up are ignored while EnableScroll is false; MouseMove
            // is forwarded without this check.
            if(!_lEnableScroll)
                return;
            OnMouseWheelImpl(e);
        }

        protected virtual void OnMouseWheelImpl(MouseWheelEventArgs e)
        {
            // Hands the wheel delta, the cursor position on the canvas and the current width to
            // the render data, which recomputes the scale info from them.
            Renderer.RenderedData.RecalculateScaleInfoMw(
              e.Delta,
              e.GetPosition(PaintCanvas),
              CurrentWidth
            );
        }

        public void MouseDown(MouseButtonEventArgs e)
        {
            if(!_lEnableScroll)
                return;
            OnMouseDownImpl(e);
        }

        protected virtual void OnMouseDownImpl(MouseButtonEventArgs e)
        {
            // The right button starts a pan by remembering where it was pressed.
            if (e.RightButton == MouseButtonState.Pressed)
            {
                MouseStartPos = e.GetPosition(PaintCanvas);
            }
        }

        public void MouseUp(MouseButtonEventArgs e)
        {
            if (!_lEnableScroll)
                return;
            OnMouseUpImpl(e);
        }

        protected virtual void OnMouseUpImpl(MouseButtonEventArgs e)
        {
            // Releasing the right button ends the pan.
            if (e.RightButton == MouseButtonState.Released)
            {
                MouseStartPos = null;
            }
        }

        public void MouseMove(MouseEventArgs e)
        {
            OnMouseMoveImpl(e);
        }

        protected virtual void OnMouseMoveImpl(MouseEventArgs e)
        {
            // On a right-button drag, the step from the previous point to the current one goes to
            // the render data, and the current point becomes the new start, so the view moves by
            // each increment rather than by the total distance from the press.
            if (e.RightButton == MouseButtonState.Pressed)
            {
                if (MouseStartPos != null)
                {
                    var curPoint = e.GetPosition(PaintCanvas);
                    Renderer.RenderedData.RecalculateScaleInfoMM(
                      MouseStartPos.Value,
                      curPoint,
                      true
                    );
                    MouseStartPos = curPoint;
                }
                else
                {
                    // With no start point set, this move only seeds it, and panning begins with
                    // the next move.
                    MouseStartPos = e.GetPosition(PaintCanvas);
                }
            }
        }

        public void MouseLeave(MouseEventArgs mouseEventArgs)
        {
            // Leaving the canvas drops the drag, so a later re-entry starts from a fresh point
            // instead of a stale one.
            MouseStartPos = null;
        }

        public void Clear()
        {
        }

        public bool EnableScroll
        {
            get { return _lEnableScroll; }
            set { _lEnableScroll = value; }
        }

        public bool EnableZoom
        {
            get { return _lEnableZoom; }
            set { _lEnableZoom = value; }
        }
        
        /// <summary>
        /// Runs from SetCanvas after PaintCanvas is set, because the renderer is created with the
        /// canvas's dispatcher and the mid line and binding target that canvas.
        /// </summary>
        protected virtual void ApplyOscillogramData()
        {
            var settings = new OscilloRenderDataInitSet();
            // OrigH is null unless SizeChanged ran before SetCanvas, and in that case the render
            // data starts with a height of 1.
            settings.Height = OrigH ?? 1;
            settings.Data = _oscilloData;

            // The factory receives two dispatchers: the shared UiThreadPool one and the canvas's
            // own.
            Renderer = AsyncRendererFactory<RendererT>.Make(
              UiThreadPool.Dispatcher,
              PaintCanvas.Dispatcher
            );

            // Subscribing before Init means any Dirty or RenderResult change raised from here on
            // reaches the layer.
            Renderer.PropertyChanged += RendererPropertyChanged;
            Renderer.RenderedData.Init(settings);
            _midLine.Stroke = new SolidColorBrush(_oscilloData.PaintColor);
            _midLine.StrokeThickness = 1;
            PaintCanvas.Children.Add(_midLine);
            // The rendered image becomes the canvas background through RenderConverter, so the mid
            // line and any children added later draw on top of it.
            var myBinding = new Binding("RenderResult");
            myBinding.Converter = new RenderConverter();
            myBinding.Source = Renderer;
            BindingOperations.SetBinding(PaintCanvas, Panel.BackgroundProperty, myBinding);
            // Starts the first render; later renders come from Dirty notifications.
            Render();
        }

        void RendererPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Dirty asks for a new image from the changed render data, and RenderResult reports
            // that a new image arrived, which listeners learn through VisibleDataChanged.
            if (e.PropertyName == "Dirty")
            {
                Render();
            }
            if (e.PropertyName == "RenderResult")
            {
                RaiseVisibleDataChanged();
            }
        }

        public virtual void SetVisiblePosition(IScaleInfo info)
        {
            // Copies the given scale info into this renderer's render data.
            Renderer.RenderedData.ScaleInfo.Apply(info);
        }

        protected virtual void Render()
        {
            Renderer.BeginRender();
        }

        public void Dispose()
        {
            // Renderer is null if SetCanvas never ran. Unsubscribing first keeps
            // RendererPropertyChanged from running during teardown, and the render data is
            // disposed before the renderer.
            if (Renderer != null)
            {
                Renderer.PropertyChanged -= RendererPropertyChanged;
                
                Renderer.RenderedData.Dispose();

                Renderer.Dispose();
            }
        }

        /// <summary>
        /// Immutable pair of an event sender and a scale info.
        /// </summary>
        public class OscillogrammEventArgs : EventArgs
        {
            private readonly IScaleInfo _scaleInfo;
            private readonly object _sender;

            public OscillogrammEventArgs(object sender, IScaleInfo info)
            {
                _sender = sender;
                _scaleInfo = info;
            }

            public object Sender
            {
                get { return _sender; }
            }

            public IScaleInfo ScaleInfo
            {
                get { return _scaleInfo; }
            }
        }
    }

    /// <summary>
    /// Overview strip: a translucent rectangle over the whole-data rendering marks the visible
    /// window, with its position and width in pixels taken as sample offset and sample width
    /// divided by samples per pixel. Left-button presses and drags move the window by setting the
    /// sample offset, and each change is reported through VisibleDataChanged.
    /// </summary>
    public class MiniOscilloLayer : OscilloLayerBase<MiniOscilloAsyncRenderer>
    {
        Color _borderColor = Colors.DarkBlue;
        Color _fillColor = Colors.CornflowerBlue;
        private Rectangle _winRect;
        /// <summary>
        /// Total samples divided by canvas width. Only ResizeWinRect updates it, and the mouse
        /// handlers use the last value, which stays 0 until ResizeWinRect has passed its guards.
        /// </summary>
        private double _samplesPerPixel;

        public MiniOscilloLayer(OscillogramData data)
            : base(data)
        {
        }

        protected override void OnMouseUpImpl(MouseButtonEventArgs e)
        {
            // Releasing the left button ends the drag and redraws the window rectangle.
            if (e.LeftButton == MouseButtonState.Released)
            {
                MouseStartPos = null;
                ResizeWinRect();
            }
        }

        protected override void OnMouseDownImpl(MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                MouseStartPos = e.GetPosition(PaintCanvas);
                // Centres the window on the click. For example, 200 samples per pixel, a click at
                // x 250 and a 10000-sample window give an offset of 250*200-5000 = 45000.
                ScaleInfo.SetSampleOffset((int)(MouseStartPos.Value.X * _samplesPerPixel - ScaleInfo.OffsetWidth / 2));
                // Each direct offset change here is followed by CheckScaleInfo, and then the
                // rectangle is redrawn from the result.
                Renderer.RenderedData.CheckScaleInfo();
                ResizeWinRect();
                RaiseVisibleDataChanged();
            }
        }

        protected override void OnMouseMoveImpl(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var curPoint = e.GetPosition(PaintCanvas);
                if (MouseStartPos != null)
                {
                    var left = Canvas.GetLeft(_winRect);
                    // Inside the rectangle, the window moves by the truncated pixel shift times
                    // samples per pixel; a 3-pixel move at 200 samples per pixel adds 600 samples.
                    // Outside the rectangle, the window is re-centred on the stored start point,
                    // which is not advanced.
                    if (curPoint.X > left && curPoint.X < (left + _winRect.Width))
                    {
                        var shift = (int)(curPoint.X - MouseStartPos.Value.X);
                        ScaleInfo.SetSampleOffset(ScaleInfo.OffsetSample + (int)(_samplesPerPixel * shift));
                        MouseStartPos = curPoint;
                    }
                    else
                    {
                        ScaleInfo.SetSampleOffset((int)(MouseStartPos.Value.X * _samplesPerPixel - ScaleInfo.OffsetWidth / 2));
                    }
                    Renderer.RenderedData.CheckScaleInfo();
                }
                else
                {
                    // A first move without a recorded press only seeds the start point.
                    MouseStartPos = curPoint;
                }
                ResizeWinRect();
                RaiseVisibleDataChanged();
            }
        }

        protected override void OnMouseWheelImpl(MouseWheelEventArgs e)
        {
            // The base zooms through the render data, and the rectangle is then redrawn to match.
            base.OnMouseWheelImpl(e);
            ResizeWinRect();
            RaiseVisibleDataChanged();
        }

        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; }
        }

        public Color FillColor
        {
            get { return _fillColor; }
            set { _fillColor = value; }
        }

        protected override void ApplyOscillogramData()
        {
            // The base must run first, because it creates the Renderer that ScaleInfo reads inside
            // ResizeWinRect.
            base.ApplyOscillogramData();

            _winRect = new Rectangle();
            _winRect.Fill = new SolidColorBrush(Colors.SandyBrown);
            _winRect.Fill.Opacity = 0.3;
            _winRect.StrokeThickness = 1;
            _winRect.Stroke = Brushes.Gray;
            // The rectangle is sized before being added, and it is added after the mid line, so it
            // draws above it.
            ResizeWinRect();
            PaintCanvas.Children.Add(_winRect);
        }

        public override void SizeChanged(SizeChangedEventArgs e)
        {
            base.SizeChanged(e);
            ResizeWinRect();
        }

        private void ResizeWinRect()
        {
            // Returns early until the rectangle exists, the data has samples and a height has been
            // seen; the zero-sample check keeps samples per pixel from being 0 and then used as a
            // divisor. For example, 100000 samples on 500 pixels give 200 samples per pixel, so
            // offset 40000 and width 10000 place the rectangle at x 200 with width 50.
            if (_winRect == null)
                return;

            if (ScaleInfo.TotalWidth == 0)
                return;

            if (OrigH == null)
                return;

            _samplesPerPixel = (ScaleInfo.TotalWidth / CurrentWidth);
            var curLeft = ScaleInfo.OffsetSample / _samplesPerPixel;
            var width = ScaleInfo.OffsetWidth / _samplesPerPixel;

            Canvas.SetTop(_winRect, 0);
            Canvas.SetLeft(_winRect, curLeft);
            _winRect.Height = OrigH.Value;
            _winRect.Width = width;
        }

        public override void SetVisiblePosition(IScaleInfo info)
        {
            // The rectangle also follows positions set from outside.
            base.SetVisiblePosition(info);
            ResizeWinRect();
        }
    }

    /// <summary>
    /// Main oscillogram view, using the base interaction unchanged.
    /// </summary>
    public class OscilloLayer : OscilloLayerBase<OscilloAsyncRenderer>
    {
        public OscilloLayer(OscillogramData oscillogramData)
            : base(oscillogramData)
        {
        }
    }
}
