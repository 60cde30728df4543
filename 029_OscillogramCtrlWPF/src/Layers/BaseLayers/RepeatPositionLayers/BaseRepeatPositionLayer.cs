/*
 * Lets the user mark a repeat range on the oscillogram by Ctrl-dragging with the left button, and
 * draws the stored range as one blue rectangle through the RectanglesLayer base. A Ctrl-press
 * records the start and hooks application-wide input preprocessing, so moves keep updating the
 * range until the next mouse-button event ends the drag. A plain left click instead reports a play
 * position. Ranges set by the host through SetRepeatPositions and ranges made by dragging share
 * the same start and end fields.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using OscillogramCtrlWPF.Layers.BaseLayers.RectangleData;
using Button = System.Windows.Forms.Button;
using MouseButtons = System.Windows.Forms.MouseButtons;
using Keys = System.Windows.Forms.Keys;
using Control = System.Windows.Forms.Control;
namespace OscillogramCtrlWPF.Layers.BaseLayers.RepeatPositionLayers
{
    public abstract class BaseRepeatPositionLayer : RectanglesLayer
    {
        /// <summary>
        /// True only between a Ctrl-press and the mouse-button event that ends the drag.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Anchor of the drag; the moving end is compared with it so the range stays ordered.
        /// </summary>
        private double? _beginRepeatPositon;
        private double? _startRepeatPosition;
        private double? _endRepeatPosition;

        public bool IsActive { get; set; }

        protected override void Redraw()
        {
            // Rebuilds the rectangle list from the stored start and end whenever the base class
            // asks for a redraw.
            AddRepeatRectangle();
        }

        protected BaseRepeatPositionLayer(IDurationProvider duration) : base(LayerType.Selection, duration)
        {
            IsActive = true;
        }

        public override void MouseDown(MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var mousePoint = e.GetPosition(PaintCanvas);
                var position = GetPosition(mousePoint);
                // Pressing sends listeners the start with a null end; the drawn range is not
                // updated until the first move.
                if (Control.ModifierKeys == Keys.Control && IsActive)
                {
                    _isInitialized = true;
                    _beginRepeatPositon = position;
                    RaiseUserRepeatPositionsChanged(new Tuple<double?, double?>(position, null));
                    InputManager.Current.PreProcessInput +=
                        CurrentOnPreProcessInput;
                    return;
                }
                // Reaching here with Ctrl held means the layer is inactive, so the click is
                // dropped; Shift is dropped only when inactive and otherwise falls through to a
                // play-position change.
                if (Control.ModifierKeys == Keys.Control || Control.ModifierKeys == Keys.Shift)
                {
                    if (!IsActive)
                    {
                        return;
                    }
                }
                RaiseUserPlayPositionChanged(position);
            }
        }

        private void CurrentOnPreProcessInput(object sender, PreProcessInputEventArgs preProcessInputEventArgs)
        {
            // Tested before MouseEventArgs because a button event is also a MouseEventArgs and
            // would otherwise be taken as a move. Any button event, a press or release of any
            // button, ends the drag.
            if (preProcessInputEventArgs.StagingItem.Input is MouseButtonEventArgs)
            {
                InputManager.Current.PreProcessInput -= CurrentOnPreProcessInput;
                MouseUp(preProcessInputEventArgs.StagingItem.Input as MouseButtonEventArgs);
                _isInitialized = false;
                _beginRepeatPositon = null;
            }
            else
            {
                if (preProcessInputEventArgs.StagingItem.Input is MouseEventArgs && _isInitialized)
                {
                    var args = preProcessInputEventArgs.StagingItem.Input as MouseEventArgs;
                    // Releasing Ctrl mid-drag pauses updates without ending the drag.
                    if (Control.ModifierKeys == Keys.Control && _beginRepeatPositon.HasValue)
                    {
                        var mousePoint = args.GetPosition(PaintCanvas);
                        var position = GetPosition(mousePoint);
                        
                        // Dragging left from 12 to 8 gives (8, 12).
                        var repeatPositions = new Tuple<double?, double?>(Math.Min(_beginRepeatPositon.Value, position),
                                                                        Math.Max(_beginRepeatPositon.Value, position));
                        SetRepeatPositions(repeatPositions);
                        RaiseUserRepeatPositionsChanged(repeatPositions);
                    }
                }
            }
        }

        protected abstract double GetPosition(Point cursorPoint);

        protected abstract double GetOffsetStartDuration();

        protected abstract double GetOffsetEndDuration();

        protected void AddRepeatRectangle()
        {
            if (PaintCanvas == null)
            {
                return;
            }
            // At most one rectangle is kept; a range with either end null is erased, not drawn.
            Rectangles.Rectangles.Clear();
            if (_startRepeatPosition.HasValue && _endRepeatPosition.HasValue)
            {
                Rectangles.Rectangles.Add(new RectangleEdges(_startRepeatPosition.Value, _endRepeatPosition.Value, Colors.DeepSkyBlue));
            }
            Render();
        }

        public override void Dispose()
        {
            base.Dispose();
            // Unhooks the global handler in case the layer is disposed during a drag.
            InputManager.Current.PreProcessInput -= CurrentOnPreProcessInput;
        }

        public event Action<double> UserPlayPositionChanged;

        public void SetRepeatPositions(Tuple<double?, double?> repeatPositions)
        {
            _startRepeatPosition = repeatPositions.Item1;
            _endRepeatPosition = repeatPositions.Item2;
            AddRepeatRectangle();
        }
        
        public event Action<Tuple<double?, double?>> UserRepeatPositionsChanged;

        private void RaiseUserPlayPositionChanged(double position)
        {
            var handler = UserPlayPositionChanged;
            if (handler != null)
            {
                handler(position);
            }
        }

        private void RaiseUserRepeatPositionsChanged(Tuple<double?, double?> repeatPositions)
        {
            var handler = UserRepeatPositionsChanged;
            if (handler != null)
            {
                handler(repeatPositions);
            }
        }
    }
}
