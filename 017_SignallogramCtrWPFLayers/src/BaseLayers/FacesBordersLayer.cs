/*
 * Draws a frame and an optional caption for each detected region over the picture, scaled from
 * original capture coordinates to the displayed size. The constructor hooks Render to
 * PictureChanged and ResultsThresholdChanged, and the base class calls Render again on SetCanvas,
 * on size changes and on position changes. Dispose removes both hooks. Every X becomes x /
 * OriginalWidth * derived width and every Y becomes y / OriginalHeight * CurrentHeight, both read
 * from the shared SignalloScaleInfo.
 */
namespace SignallogramCtrWPF.Layers.BaseLayers
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;

    using SignallogramCtrWPF.Layers;

    internal class FacesBordersLayer : BaseSignallogramLayer
    {
        internal FacesBordersLayer(ISignallogramDataModule signallogramDataModule)
            : base(signallogramDataModule)
        {
            if (signallogramDataModule == null)
                return;
            signallogramDataModule.PictureChanged += Render;
            signallogramDataModule.ResultsThresholdChanged += Render;
        }

        protected override void Render()
        {
            // A module event can fire before SetCanvas has supplied a canvas, so Render stops
            // here.
            if (PaintCanvas == null) return;
            // The canvas is cleared before the data checks, so old frames disappear when the
            // picture or its source becomes null.
            PaintCanvas.Children.Clear();
            if (SignallogramDataModule == null) return;
            if (SignallogramDataModule.Picture == null) return;
            if (SignallogramDataModule.Picture.PictureSource == null) return;

            foreach (var faceData in SignallogramDataModule.Picture.SignallogramDatum)
            {
                // Named matches below the integer ResultsThreshold are hidden; records with no
                // name are framed whatever their probability.
                if (!string.IsNullOrEmpty(faceData.EtalonName) && faceData.Probability < SignallogramDataModule.ResultsThreshold)
                    continue;
                // Border & name
                // Border
                var faceRectangle = new Rectangle
                                        {
                                            StrokeThickness = 2,
                                            Stroke =  faceData.BorderBrush,
                                            Fill = Brushes.Transparent,
                                            Width =
                                                (faceData.RightBottomPoint.X - faceData.LeftTopPoint.X)
                                                /
                                                SignallogramDataModule.OriginalWidth
                                                *
                                                ScaleInfo.GetCurrentWidth(SignallogramDataModule),
                                            Height =
                                                (faceData.LeftTopPoint.Y - faceData.RightBottomPoint.Y)
                                                /
                                                SignallogramDataModule.OriginalHeight
                                                *
                                                ScaleInfo.CurrentHeight
                                        };
                // Height is LeftTopPoint.Y minus RightBottomPoint.Y, so it is positive only when
                // RightBottomPoint.Y is the smaller value, which is also the top edge. Example: a
                // 640x480 original shown 240 high is 320 wide, so X from 100 to 200 gives width
                // 100 / 640 * 320 = 50 and left 50.
                PaintCanvas.Children.Add(faceRectangle);
                Canvas.SetTop(faceRectangle, faceData.RightBottomPoint.Y / SignallogramDataModule.OriginalHeight * ScaleInfo.CurrentHeight);
                Canvas.SetLeft(
                    faceRectangle,
                    faceData.LeftTopPoint.X / SignallogramDataModule.OriginalWidth * ScaleInfo.GetCurrentWidth(SignallogramDataModule));

                // Name  & Probability
                if (!string.IsNullOrEmpty(faceData.EtalonName))
                {
                    // The caption shows the name and the probability truncated to an integer, e.g.
                    // 87.9 becomes "87%".
                    var etalonNameText = new TextBlock
                                             {
                                                 Text = string.Format("{0} {1}%", faceData.EtalonName, (int)faceData.Probability),
                                                 Foreground = faceData.BorderBrush,
                                                 FontWeight = FontWeights.DemiBold,
                                                 FontSize = 16
                                             };
                    PaintCanvas.Children.Add(etalonNameText);

                    var txtLeftPosition = GetTextBlockLeftPosition(
                        GetTextBlockWidth(string.Format("{0} {1}%", faceData.EtalonName, (int)faceData.Probability)),
                        faceData.LeftTopPoint.X,
                        faceData.RightBottomPoint.X);
                    var txtTopPosition = GetTextBlockTopPosition(faceData.RightBottomPoint.Y, faceData.LeftTopPoint.Y);
                    Canvas.SetTop(etalonNameText, txtTopPosition);
                    Canvas.SetLeft(etalonNameText, txtLeftPosition);
                    
                }
            }
        }

        /// <summary>
        /// Measures an unattached TextBlock holding the text with unbounded space, so
        /// DesiredSize.Width is its unwrapped width with a new TextBlock's default font settings.
        /// </summary>
        private double GetTextBlockWidth(string text)
        {
            var temp = new TextBlock { Text = text };
            temp.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return temp.DesiredSize.Width;
        }

        /// <summary>
        /// If the scaled frame is no wider than the text plus a 10 pixel margin, the caption starts
        /// at the frame's left edge; otherwise it is centred with that margin. Example: frame 200,
        /// text 60 gives left + (200 - 60 - 10) / 2 = left + 65.
        /// </summary>
        double GetTextBlockLeftPosition(double textWidth, double leftWidthX, double rightWidthX)
        {
            if ((rightWidthX - leftWidthX) / SignallogramDataModule.OriginalWidth * ScaleInfo.GetCurrentWidth(SignallogramDataModule) <= textWidth +10)
                return leftWidthX / SignallogramDataModule.OriginalWidth * ScaleInfo.GetCurrentWidth(SignallogramDataModule);
            else
            {
                return leftWidthX / SignallogramDataModule.OriginalWidth * ScaleInfo.GetCurrentWidth(SignallogramDataModule) +
                    ((rightWidthX - leftWidthX) / SignallogramDataModule.OriginalWidth * ScaleInfo.GetCurrentWidth(SignallogramDataModule) - textWidth - 10) / 2;

            }       
        }

        /// <summary>
        /// Receives RightBottomPoint.Y as the top. Frames up to 40 pixels high get the caption on
        /// the top edge; taller frames add 20 original units before scaling, e.g. top 100, original
        /// 480, shown 240 gives 60 instead of 50.
        /// </summary>
        double GetTextBlockTopPosition(double topHeightY, double bottomHeightY)
        {
            if ((bottomHeightY - topHeightY) / SignallogramDataModule.OriginalHeight * ScaleInfo.CurrentHeight <= 40)
                return topHeightY / SignallogramDataModule.OriginalHeight * ScaleInfo.CurrentHeight;
            else
                return ((topHeightY + 20) / SignallogramDataModule.OriginalHeight * ScaleInfo.CurrentHeight);
           
        }

        /// <summary>
        /// Removing the Render method group matches the added delegates because delegate equality
        /// compares target and method.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (SignallogramDataModule == null)
                return;
            SignallogramDataModule.PictureChanged -= Render;
            SignallogramDataModule.ResultsThresholdChanged -= Render;
        }
    }
}
