/*
 * Draws a time ruler on its canvas: tick marks with time labels at fixed pixel spacing, with each
 * label's text supplied by a subclass through GetTime. The ruler ignores mouse input and keeps its
 * own ScaleInfo, which SetVisiblePosition overwrites from another layer before redrawing.
 * SetCanvas must run before anything is drawn, and until then Render returns at once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using OscillogramCtrlWPF.Scale;

namespace OscillogramCtrlWPF.Layers.BaseLayers.TimeLineLayers
{
    public abstract class BaseTimeLineLayer : ILayer
    {
        public LayerType LayerType => LayerType.Common;

        /// <summary>
        /// Source of the total duration, read as seconds by the subclasses.
        /// </summary>
        protected IDurationProvider DurationProvider;

        protected Canvas PaintCanvas { get; private set; }

        public IScaleInfo ScaleInfo { get; }


        protected BaseTimeLineLayer(IDurationProvider prov)
        {
            DurationProvider = prov;
            ScaleInfo = new ScaleInfo();
        }


        public event Action<ILayer> VisibleDataChanged;

        public void SetCanvas(Canvas canvas)
        {
            // Only the first call takes effect.
            if (PaintCanvas != null)
            {
                return;
            }

            // ResetScaleInfo runs before the canvas is stored; both subclasses leave it empty.
            ResetScaleInfo();
            PaintCanvas = canvas;
            CurrentHeight = canvas.ActualHeight;
            CurrentWidth = canvas.ActualWidth;
            PaintCanvas.Background = new SolidColorBrush { Color = Colors.WhiteSmoke, Opacity = 10 };
            ApplyOscillogramData();
        }


        protected abstract string GetTime(double position);


        protected abstract void ResetScaleInfo();

        public void SizeChanged(SizeChangedEventArgs e)
        {
            // Size changes redraw at once, because the tick count and font size depend on them.
            CurrentHeight = e.NewSize.Height;
            CurrentWidth = e.NewSize.Width;
            Render();
        }

        public void SetVisiblePosition(IScaleInfo info)
        {
            ScaleInfo.Apply(info);
            Render();
        }

        /// <summary>
        /// All mouse handlers do nothing; the ruler only follows scale info set from outside.
        /// </summary>
        public void MouseWheel(MouseWheelEventArgs mouseWheelEventArgs)
        {
        }

        public void MouseDown(MouseButtonEventArgs mouseButtonEventArgs)
        {
        }

        public void MouseUp(MouseButtonEventArgs mouseButtonEventArgs)
        {
        }

        public void MouseMove(MouseEventArgs mouseEventArgs)
        {
        }

        public void MouseLeave(MouseEventArgs mouseEventArgs)
        {
        }

        public void Clear()
        {
        }

        public double CurrentWidth { get; private set; }

        public double CurrentHeight { get; private set; } // use this to draw on canvas


        protected void ApplyOscillogramData()
        {
            Render();
        }


        // internals
        protected void Render()
        {
            if (PaintCanvas == null)
            {
                return;
            }

            // Each render clears all children and rebuilds them, so nothing else added to this
            // canvas survives a redraw.
            PaintCanvas.Children.Clear();
            // ReSharper disable once PossibleLossOfFraction
            for (var i = 30; i < CurrentWidth - 30; i += 80)
            {
                // Ticks start 30 px in and repeat every 80 px while more than 30 px remain to the
                // right, so a 300 px canvas gets ticks at 30, 110 and 190.
                int x = i;
                if (x > 0)
                {
                    var tb = new TextBlock();
                    tb.Text = GetTime(i);
                    tb.FontFamily = new FontFamily("Arial");
                    // The font is a fifth of the height but never below 9; a 30 px ruler still
                    // uses size 9.
                    tb.FontSize = CurrentHeight / 5.0;

                    if (tb.FontSize < 9)
                    {
                        tb.FontSize = 9;
                    }

                    tb.FontWeight = FontWeights.Bold;
                    tb.Foreground = Brushes.Black;
                    TextOptions.SetTextFormattingMode(tb, TextFormattingMode.Display);

                    var line = new Line();
                    line.Stroke = Brushes.Black;
                    line.StrokeThickness = 1;
                    line.X1 = x;
                    line.X2 = x;
                    // Each tick covers the bottom fifth of the ruler.
                    line.Y1 = CurrentHeight * 0.8;
                    line.Y2 = CurrentHeight;

                    Canvas.SetTop(tb, 5);
                    var width = (int)TextHelper.MeasureStringMaxCached(tb.Text, tb).Width;
                    // The label is centred on its tick using the measured text width.
                    Canvas.SetLeft(tb, x - width / 2);
                    PaintCanvas.Children.Add(line);
                    PaintCanvas.Children.Add(tb);
                }
            }
        }

        /// <summary>
        /// Picks the format from the length of time shown. Under 60 s it shows minutes, seconds and
        /// milliseconds, such as 01:05.250; otherwise it shows hours, minutes and seconds, such as
        /// 00:01:05.
        /// </summary>
        protected string GetTimeString(double rangeDuration, TimeSpan timeSpan)
        {
            // basically I just want to see how many letters do I have to include into the string
            if (rangeDuration < 60)
            {
                return timeSpan.ToString(@"mm\:ss\.fff");
            }

            return timeSpan.ToString(@"hh\:mm\:ss");
        }

        public abstract void Dispose();
    }
}
