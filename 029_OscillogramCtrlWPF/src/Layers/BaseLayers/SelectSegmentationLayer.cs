/*
 * Lets the user drag out one selection range over the oscillogram and reports it as an added or
 * removed segment. A left-button drag records the start sample in MouseMove. A global input hook
 * then follows the pointer even outside the canvas. It rebuilds a single rectangle in time units
 * and scrolls the view by Step when the pointer passes either edge. Any mouse button event, or
 * letting go of Control and Shift, ends the drag through RaiseSelectionChanged, which emits the
 * rectangle and clears it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using OscillogramCtrlWPF.Layers.BaseLayers.RectangleData;

namespace OscillogramCtrlWPF.Layers.BaseLayers
{
    public class SelectSegmentationLayer : RectanglesLayer, ISelectionLayer
    {
        private       bool            _isActive;
        /// <summary>
        /// Sample index where the current drag began; null means no drag is armed, so MouseMove
        /// starts a drag only once per press.
        /// </summary>
        private       int?            _startSample;
        /// <summary>
        /// Samples scrolled per mouse event while the pointer is beyond a canvas edge during a
        /// drag.
        /// </summary>
        protected const int Step = 10;
        public event Action<SelectionSegmenatationChangedArgs> SelectionChanged;
        /// <summary>
        /// Colour of the rectangle being drawn; whether it equals _addedSelectionColor later
        /// decides Added versus Removed.
        /// </summary>
        private Color _color = Colors.ForestGreen;
        private readonly Color _addedSelectionColor = Colors.ForestGreen;
        private readonly Color _removedSelectionColor = Colors.DarkRed;


        public SelectSegmentationLayer(LayerType type, IDurationProvider duration) : base(type, duration) 
        { }

        public bool IsActive
        {
            get { return _isActive; }
            set { 
                _isActive = value;
                // Turning the layer off drops any half-drawn selection from both the rectangle
                // list and the canvas.
                if (!_isActive)
                {
                    Rectangles.Rectangles.Clear();
                    PaintCanvas?.Children.Clear();
                }
            }
        }

        public override void MouseMove(MouseEventArgs mouseEventArgs)
        {
            if (!IsActive)
                return;

            if (mouseEventArgs.LeftButton == MouseButtonState.Pressed)
            {
                if (!_startSample.HasValue)
                {
                    // Exact comparison: Control alone or Shift alone picks the colour, while with
                    // neither or both the colour from the previous drag is kept.
                    if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control)
                    {
                        _color = _addedSelectionColor;
                    }
                    else if(System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Shift)
                    {
                        _color = _removedSelectionColor;
                    }
                    Point startPos = mouseEventArgs.GetPosition(PaintCanvas);
                    // Maps the pixel to a sample in the visible window, e.g. offset 100 and X 50
                    // on a 200-px canvas showing 400 samples gives 100 + 0.25 × 400 = 200.
                    _startSample = ScaleInfo.OffsetSample + (int)(startPos.X / CurrentWidth * ScaleInfo.OffsetWidth);
                    // Hooking InputManager rather than the canvas keeps moves arriving after the
                    // pointer leaves the canvas, which the edge-scrolling branches rely on.
                    System.Windows.Input.InputManager.Current.PreProcessInput += CurrentOnPreProcessInput;
                }
            }else
            {
                // Releasing the button re-arms the start so the next press begins a new selection.
                _startSample = null;
            }
        }

        private void CurrentOnPreProcessInput(object sender, PreProcessInputEventArgs preProcessInputEventArgs)
        {
            // Any button press or release ends tracking; the hook is removed before MouseUp so the
            // commit runs once.
            if (preProcessInputEventArgs.StagingItem.Input is MouseButtonEventArgs)
            {
                System.Windows.Input.InputManager.Current.PreProcessInput -= CurrentOnPreProcessInput;
                MouseUp(preProcessInputEventArgs.StagingItem.Input as MouseButtonEventArgs);
            }
            else if (preProcessInputEventArgs.StagingItem.Input is MouseEventArgs && _startSample.HasValue)
            {

                var mouseEventArgs = preProcessInputEventArgs.StagingItem.Input as MouseEventArgs;
                // Guards the divisions by TotalWidth below.
                if (ScaleInfo.TotalWidth == 0) 
                    return;
                if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control ||
                    System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Shift)
                {
                    Point cursorPos = mouseEventArgs.GetPosition(PaintCanvas);
                    // Start sample converted to time, e.g. Duration 60, start sample 200,
                    // TotalWidth 1200 gives 10.
                    double start = Duration.Duration * _startSample.Value / ScaleInfo.TotalWidth;
                    if (cursorPos.X < 0)
                    {
                        // Scrolls left by Step samples, clamped at 0; the new left edge of the
                        // view becomes the other end of the selection.
                        int newOffset = Math.Max(0, ScaleInfo.OffsetSample - Step);
                        ScaleInfo.SetSampleOffset(newOffset);
                        double end = Duration.Duration * newOffset / ScaleInfo.TotalWidth;
                        Rectangles.Rectangles.Clear();
                        Rectangles.Rectangles.Add(new RectangleData.RectangleEdges(Math.Min(start, end), Math.Max(start, end), _color));
                        RaiseVisibleDataChanged();
                    }
                    else if (cursorPos.X > CurrentWidth)
                    {
                        // Cursor right of the canvas: scroll right by Step (RaiseVisibleDataChanged
                        // holds the window at the end), then extend the selection to the right edge
                        // of the visible window.
                        int newOffset = ScaleInfo.OffsetWidth + Step > ScaleInfo.TotalWidth ? ScaleInfo.OffsetSample : ScaleInfo.OffsetSample + Step;
                        ScaleInfo.SetSampleOffset(newOffset);
                        double rightWidth = Duration.Duration * ScaleInfo.OffsetWidth / ScaleInfo.TotalWidth;
                        double end = Duration.Duration * newOffset / ScaleInfo.TotalWidth;
                        Rectangles.Rectangles.Clear();
                        // Unlike the other branches the start is taken as the left edge, and the
                        // right edge is the visible window's end, capped at the total duration.
                        Rectangles.Rectangles.Add(new RectangleData.RectangleEdges(start, Math.Min(end + rightWidth, Duration.Duration), _color));
                        RaiseVisibleDataChanged();
                    }
                    else
                    {
                        Rectangles.Rectangles.Clear();
                        Point pos = mouseEventArgs.GetPosition(PaintCanvas);
                        // Same pixel-to-sample mapping as the start, so Min/Max orders the edges
                        // whichever way the user dragged.
                        int currentSample = ScaleInfo.OffsetSample + (int)(pos.X / CurrentWidth * ScaleInfo.OffsetWidth);
                        double end = Duration.Duration * currentSample / ScaleInfo.TotalWidth;
                        Rectangles.Rectangles.Add(new RectangleData.RectangleEdges(Math.Min(start, end), Math.Max(start, end), _color));
                    }
                    this.Render();
                }else
                {
                    // Letting go of the modifier mid-drag commits the selection; later moves find
                    // no rectangle and raise nothing.
                    RaiseSelectionChanged();
                }
            }
        }

        public override void MouseUp(MouseButtonEventArgs mouseButtonEventArgs)
        {
            RaiseSelectionChanged();
        }

        public override void Dispose()
        {
            base.Dispose();
            // Detaches the global hook in case the layer is disposed mid-drag.
            InputManager.Current.PreProcessInput -= CurrentOnPreProcessInput;
        }

        private void RaiseSelectionChanged()
        {
            var handler = SelectionChanged;
            // An event is raised only for exactly one rectangle; in every case the list is cleared
            // and redrawn afterwards.
            if (handler != null && Rectangles.Rectangles.Count == 1)
            {
                // Any colour other than the added colour counts as Removed.
                SelectionMode mode = Rectangles.Rectangles[0].RectangleColor.Equals(_addedSelectionColor) ? SelectionMode.Added : SelectionMode.Removed;
                handler(new SelectionSegmenatationChangedArgs(mode, Rectangles.Rectangles[0]));
            }
            Rectangles.Rectangles.Clear();
            this.Render();
        }
    }
}
