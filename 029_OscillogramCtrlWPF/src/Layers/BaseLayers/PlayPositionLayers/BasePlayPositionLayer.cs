/*
 * Draws the play cursor of an oscillogram as three half-transparent vertical bars on a canvas.
 * When built as clickable, it also turns left-button presses and drags into requested play
 * positions. Subclasses supply the time window that the canvas width covers and the mapping from a
 * pixel to a time. Setting the canvas, size, view window or play position each clears the canvas
 * and redraws from scratch. Nothing is drawn until SetCanvas has been called.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Button = System.Windows.Forms.Button;
using MouseButtons = System.Windows.Forms.MouseButtons;
using Keys = System.Windows.Forms.Keys;
using Control = System.Windows.Forms.Control;
using OscillogramCtrlWPF.Scale;

namespace OscillogramCtrlWPF.Layers.BaseLayers.PlayPositionLayers
{
    public abstract class BasePlayPositionLayer : IPositionLayer
    {
        /// <summary>
        /// Set once in the constructor; when false, MouseDown and MouseMove ignore all input.
        /// </summary>
        private readonly bool _mouseClickable;
        public IScaleInfo ScaleInfo { get; private set; }
        protected Canvas PaintCanvas { get; private set; }
        protected double PlayPosition { get; private set; }

        protected BasePlayPositionLayer(bool mouseClickable = false)
        {
            ScaleInfo = new ScaleInfo();
            _mouseClickable = mouseClickable;

            Render();
        }

        public LayerType LayerType
        {
            get { return LayerType.Position; }
        }

        public event Action<ILayer> VisibleDataChanged;

        public void SetCanvas(Canvas canvas)
        {
            // Only the first canvas is taken; later calls leave the layer bound to the one it
            // already has.
            if (PaintCanvas != null)
            {
                return;
            }
            PaintCanvas = canvas;
            CurrentHeight = canvas.ActualHeight;
            CurrentWidth = canvas.ActualWidth;
            Render();
        }

        public double CurrentWidth { get; private set; }
        public double CurrentHeight { get; private set; }

        public void SizeChanged(SizeChangedEventArgs e)
        {
            CurrentWidth = e.NewSize.Width;
            CurrentHeight = e.NewSize.Height;
            Render();
        }

        public void SetVisiblePosition(IScaleInfo info)
        {
            ScaleInfo.Apply(info);
            Render();
        }

        public void MouseWheel(MouseWheelEventArgs mouseWheelEventArgs)
        {
        }


        public void MouseDown(MouseButtonEventArgs e)
        {
            if (_mouseClickable && e.LeftButton == MouseButtonState.Pressed)
            {
                // ModifierKeys is compared for equality, so Ctrl alone or Shift alone stops the
                // click, while Ctrl+Shift together still moves the position.
                if (Control.ModifierKeys == Keys.Control || Control.ModifierKeys == Keys.Shift)
                {
                    return;
                }
                var mousePoint = e.GetPosition(PaintCanvas);                
                var position = GetPosition(mousePoint);
                RaiseUserPlayPositionChanged(position);
            }
        }

        public void MouseUp(MouseButtonEventArgs mouseButtonEventArgs)
        {
        }

        public void MouseMove(MouseEventArgs e)
        {
            if (_mouseClickable && e.LeftButton == MouseButtonState.Pressed)
            {
                if (Control.ModifierKeys == Keys.Control || Control.ModifierKeys == Keys.Shift)
                {
                    return;
                }
                var mousePoint = e.GetPosition(PaintCanvas);
                var position = GetPosition(mousePoint);
                RaiseUserPlayPositionChanged(position);
            }
        }

        public void MouseLeave(MouseEventArgs mouseEventArgs)
        {
        }

        public void Clear()
        {
        }

        public void SetPlayPosition(double position)
        {
            // Stores the position without raising UserPlayPositionChanged, so the host can feed
            // playback progress in without it being echoed back as a user action.
            PlayPosition = position;
            Render();
        }

        public event Action<double> UserPlayPositionChanged;

        protected void RaiseUserPlayPositionChanged(double position)
        {
            var handler = UserPlayPositionChanged;
            if (handler != null)
            {
                handler(position);
            }
        }
        /// <summary>
        /// Maps an X coordinate on PaintCanvas to a time within the window bounded by the two
        /// offset methods below.
        /// </summary>
        protected abstract double GetPosition(Point cursorPoint);

        protected abstract double GetOffsetStartDuration();

        protected abstract double GetOffsetEndDuration();

        protected void Render()
        {
            // Also keeps the abstract offset methods from running during the base constructor,
            // before a subclass has set its fields.
            if (PaintCanvas == null)
            {
                return;
            }
            PaintCanvas.Children.Clear();

            var offsetStartDuration = GetOffsetStartDuration();
            var offsetEndDuration = GetOffsetEndDuration();

            if (PlayPosition < offsetStartDuration || PlayPosition > offsetEndDuration)
            {
                return;
            }
            // With a window of 0 to 10 and a width of 500, each pixel is 0.02; a play position of
            // 4 lands at x = 200.
            var pixelDuration = (offsetEndDuration - offsetStartDuration)/CurrentWidth;
            var xPosition = (PlayPosition - offsetStartDuration)/pixelDuration;

            // Widths of the left and right bands, capped at 5 and 6 pixels and shrunk near the
            // edges: at 9.99 in that window, the right width is 0.5.
            var l1Width = Math.Min((PlayPosition - offsetStartDuration)/pixelDuration, 5.0);
            var l2Width = Math.Min((offsetEndDuration - PlayPosition)/pixelDuration, 6.0);
            
            var rectangle = new Rectangle {Opacity = 0.5, Fill = Brushes.LightGray};
            PaintCanvas.Children.Add(rectangle);
            Canvas.SetTop(rectangle, 0.0);
            Canvas.SetLeft(rectangle, xPosition - l1Width);
            rectangle.Width = l1Width;
            rectangle.Height = CurrentHeight;

            rectangle = new Rectangle { Opacity = 0.5, Fill = Brushes.MediumVioletRed};
            PaintCanvas.Children.Add(rectangle);
            Canvas.SetTop(rectangle, 0.0);
            Canvas.SetLeft(rectangle, xPosition);
            // The 1-pixel cursor line is dropped when less than a pixel remains to the right edge.
            rectangle.Width = l2Width >= 1.0 ? 1.0 : 0.0;
            rectangle.Height = CurrentHeight;

            rectangle = new Rectangle { Opacity = 0.5, Fill = Brushes.LightGray };
            PaintCanvas.Children.Add(rectangle);
            Canvas.SetTop(rectangle, 0.0);
            Canvas.SetLeft(rectangle, xPosition + 1);
            // Remaining right band after the line, so in the mid-window case it spans 201 to 206.
            rectangle.Width = Math.Max(l2Width -1.0, 0.0);
            rectangle.Height = CurrentHeight;
        }

        public virtual void Dispose()
        {
        }
    }
}
