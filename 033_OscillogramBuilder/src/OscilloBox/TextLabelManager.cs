/*
 * Renders one text label as a cached bitmap laid over the oscillogram and answers hit tests
 * against it. ViewLabel builds or reuses the bitmap from the visible time window, the control size
 * and the label level, and DrawItem then draws it and records where it landed. getDistance, which
 * the context collection's point and position lookups call, reads that recorded location and the
 * bitmap size. So hit tests reflect the last ViewLabel/DrawItem pair and return -1 until an image
 * exists. SetNewDataFlag, SetNewColor and SetNewDuration only change state that a later ViewLabel
 * call uses.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using OscillogramBuilder.Annotations;

namespace OscillogramBuilder.OscilloBox
{
    /// <summary>
    /// Represents a text label visualization manager
    /// </summary>
    internal class TextLabelManager
    {
        #region Constants

        /// <summary>
        /// Pixel inset used for text placement, the text fit check and the desktop-event font
        /// reduction.
        /// </summary>
        private static int MARGIN_IN_PX = 2;

        #endregion

        #region Fields

        /// <summary>
        /// Height of one label level; ViewLabel subtracts MaxLevel times this value plus the top
        /// margin from the image height.
        /// </summary>
        private int m_levelLabelHeight;

        private int m_labelFontHeight;
        private int m_textLabelTopMargin = 2;
        /// <summary>
        /// Window computed by the last ViewLabel call, kept so the next call can tell whether the
        /// bitmap must be rebuilt; DrawItem takes the horizontal start from it.
        /// </summary>
        private ImageDescriptor m_imageWindow;

        [CanBeNull]
        private Image m_image;

        /// <summary>
        /// Top-left corner where DrawItem last drew the image, or Point.Empty when nothing was
        /// drawn; both getDistance overloads measure against it.
        /// </summary>
        private Point m_location;
        private double m_verticalScale;
        private double m_duration;
        private double m_startOffset;
        private Color m_backColor;
        private Color m_textLabelColor;
        private ChannelsEnum m_channel;
        /// <summary>
        /// Starts true so the first ViewLabel call always builds the bitmap.
        /// </summary>
        private bool m_newDataLoadedFlag = true;
        private Color? m_secondColor;
        private bool m_isGradientLabels;
        private int minWidth = 3;

        #endregion

        #region Methods

        /// <summary>
        /// Gets the specified pixel from the top border of this instance.
        /// </summary>
        public int getDistance(Point _locationMouse)
        {
            // Without a built image the label cannot be hit, and -1 tells callers to skip it.
            if (m_image == null)
                return -1;

            // Both vertical edges are exclusive, so a cursor exactly on the top or bottom row
            // counts as a miss.
            if (_locationMouse.Y >= (m_location.Y + m_image.Height) || _locationMouse.Y <= m_location.Y)
                return -1;

            // Horizontal edges are inclusive, and any point inside counts as distance 0.
            if (_locationMouse.X <= (m_location.X + m_image.Width) && _locationMouse.X >= m_location.X)
                return 0;

            // Outside the image, this is the gap to the nearer side: with X=100, width 20 and
            // cursor X=125, it gives min(25, 5) = 5.
            return Math.Min(
                Math.Abs(m_location.X - _locationMouse.X),
                Math.Abs((m_location.X + m_image.Width) - _locationMouse.X));
        }

        /// <summary>
        /// Gets the specified pixel on the top border of this instance.
        /// </summary>
        public int getDistance(int xLocation)
        {
            // Same as the point overload but ignores Y, so only the horizontal span matters.
            if (m_image == null)
                return -1;

            if (xLocation <= m_location.X + m_image.Width && xLocation >= m_location.X)
                return 0;

            return Math.Min(Math.Abs(m_location.X - xLocation),
                Math.Abs((m_location.X + m_image.Width) - xLocation));
        }

        /// <summary>
        /// Initializes a new instance of the type.
        /// </summary>
        public TextLabelManager(double _verticalScale, double _duration, double _startOffset,
            ChannelsEnum _channel,
            Color _backColor,
            int _minWidth,
            Color _textLabelColor,
            int _labelLevelHeigth = 0,
            int _labelFontHeight = 0,
            int _textLabelTopMargin = 0,
            Color? _secondColor = null,
            bool _isGradientLabels = false)
        {
            m_verticalScale = _verticalScale;
            m_duration = _duration;
            m_startOffset = _startOffset;
            m_backColor = _backColor;
            m_channel = _channel;
            minWidth = _minWidth;
            m_textLabelColor = _textLabelColor;
            m_levelLabelHeight = _labelLevelHeigth;
            m_labelFontHeight = _labelFontHeight;
            m_textLabelTopMargin = _textLabelTopMargin;
            m_secondColor = _secondColor;
            m_isGradientLabels = _isGradientLabels;
        }

        /// <summary>
        /// Draws a text label in parent instance.
        /// </summary>
        public void DrawItem(Graphics _gr, int _vertOffset, int _windowWidth, int _xOffset, int _yOffset)
        {
            if (m_image == null)
                return;

            // A right-channel image is shifted down by its own height, which puts it in the lower
            // half of the area.
            if (m_channel.Equals(ChannelsEnum.Right))
                _yOffset += m_image.Height;

            var newLocation = new Point(m_imageWindow.WindowStartOffset + _xOffset, _vertOffset + _yOffset);

            // Drawing and recording the location happen together, so a label that is not drawn
            // also cannot be hit, because m_location is reset.
            if (_windowWidth > 0 && m_imageWindow.DurationInSec > 0)
            {
                _gr.DrawImage(m_image, newLocation);
                m_location = newLocation;
            }
            else
                m_location = Point.Empty;
        }

        /// <summary>
        /// Sets a flag for this instance that here is a new data available in the system.
        /// </summary>
        public void SetNewDataFlag()
        {
            m_newDataLoadedFlag = true;
        }

        public void ViewLabel(Size _controlSize, double _startSecond, double _secondsShown, TextLabel textLabel, int MaxLevel = 0)
        {
            double fOffsetInSec = m_startOffset;
            double fDurationInSec = m_duration;

            // A negative duration means the label ends at the start offset: start 5 s with
            // duration -2 s becomes offset 3 s with duration 2 s.
            if (m_duration < 0)
            {
                // texts aren't drawn from the start position, but end on it;
                fOffsetInSec = m_startOffset + m_duration;
                fDurationInSec = m_duration * (-1);
            }

            ImageDescriptor wnd = new ImageDescriptor(_startSecond, _secondsShown, _controlSize, fOffsetInSec,
                fDurationInSec);

            var imageSize = new Size();
            // Every level above the label reserves a row plus a margin: with a control height of
            // 200, scale 1, MaxLevel 2, level height 14 and margin 2, this gives 200 - 2*16 - 2 =
            // 166.
            imageSize.Height = (int)(_controlSize.Height * m_verticalScale - MaxLevel * (m_levelLabelHeight + m_textLabelTopMargin) -
                m_textLabelTopMargin);

            // A single-channel label takes half the height (166 becomes 83), and a both-channel
            // height is made even so the two halves line up.
            if (!m_channel.Equals(ChannelsEnum.Both))
                imageSize.Height = imageSize.Height / 2;
            else if (imageSize.Height % 2 != 0) //В этом случае картинка будет выше, чем должна на 1 пиксел
                imageSize.Height = imageSize.Height - 1;

            imageSize.Width = wnd.WindowSize.Width;

            // Keeps very short labels visible and clickable by forcing at least minWidth pixels.
            if (imageSize.Width < minWidth)
                imageSize.Width = minWidth;

            // The bitmap is rebuilt only when it is missing, the window no longer equals the
            // cached one, or new data was flagged; otherwise the existing image is reused.
            if (m_image == null || m_imageWindow != wnd || m_newDataLoadedFlag)
            {
                m_newDataLoadedFlag = false;

                if (m_image != null)
                    m_image.Dispose();

                // An empty size or a zero-length window leaves no image, so DrawItem and
                // getDistance both skip this label.
                if (imageSize.Width > 0 && imageSize.Height > 0 && wnd.DurationInSec > 0d)
                {
                    m_image = new Bitmap(imageSize.Width, imageSize.Height);

                    Graphics grs = Graphics.FromImage(m_image);

                    // The gradient is used only when a second color is set and gradients are
                    // enabled, since GetBrush reads m_secondColor.Value.
                    if (m_secondColor == null || m_secondColor == Color.Empty || !m_isGradientLabels)
                    {
                        grs.FillRectangle(new SolidBrush(m_backColor), 0, 0, m_image.Width, m_image.Height);
                    }
                    else
                    {
                        var rectBackGround = new Rectangle(0, 0, m_image.Width, m_image.Height);
                        grs.FillRectangle(GetBrush(rectBackGround), rectBackGround);
                    }

                    var deskLabel = textLabel as TextLabelDesktopEvent;

                    // Popup text is drawn only for labels above level 0 with a fully opaque
                    // background; desktop-event marks are considered only when this branch is not
                    // taken.
                    if (!string.IsNullOrEmpty(textLabel.PopupText) && textLabel.Level > 0 && m_backColor.A == 255)
                    {
                        // The font pixel height is the smaller of the configured font height and
                        // the level row height, so the text fits the row.
                        var sysFont = m_labelFontHeight < m_levelLabelHeight
                            ? new Font("Tahoma", m_labelFontHeight, FontStyle.Regular, GraphicsUnit.Pixel)
                            : new Font("Tahoma", m_levelLabelHeight, FontStyle.Regular, GraphicsUnit.Pixel);

                        var textSize = grs.MeasureString(textLabel.PopupText, sysFont).ToSize();
                        var textWidth = textSize.Width;

                        // Text that would not fit inside the image width minus the margin is
                        // skipped rather than clipped.
                        if (textWidth < m_image.Width - MARGIN_IN_PX)
                        {
                            grs.SmoothingMode = SmoothingMode.HighQuality;
                            // Roughly centres the text vertically: for height 83 and font 12, Y =
                            // 41 - 6 - 2 = 33.
                            grs.DrawString(textLabel.PopupText, sysFont, new Pen(m_textLabelColor).Brush, MARGIN_IN_PX,
                                m_image.Height / 2 - sysFont.Size / 2 - MARGIN_IN_PX);
                        }

                        grs.SmoothingMode = SmoothingMode.Default;
                    }
                    else if (deskLabel != null)
                    {
                        // The start mark is a strip of ApplicationMarkWidth pixels at the left
                        // edge, at alpha 150.
                        if (deskLabel.DrawApplicationStartedMark)
                        {
                            DrawThickLine(grs,
                                new Rectangle(0, 0, m_image.Width, m_image.Height),
                                deskLabel.ApplicationMarkWidth,
                                new SolidBrush(Color.FromArgb(150, deskLabel.ApplicationStartedMarkColor)));
                        }

                        if (deskLabel.DrawApplicationTerminatedMark)
                        {
                            // The end mark starts ApplicationMarkWidth pixels before the right
                            // edge, so it fills the last strip with a zigzag hatch.
                            DrawThickLine(grs,
                                new Rectangle(m_image.Width - deskLabel.ApplicationMarkWidth, 0, m_image.Width, m_image.Height),
                                deskLabel.ApplicationMarkWidth,
                                new HatchBrush(HatchStyle.ZigZag, Color.Black, m_backColor));
                        }

                        if (deskLabel.DrawApplicationStartedMark)
                        {
                            // The application name uses a font two pixels smaller than the label
                            // font and is placed at the top-left margin.
                            var sysFont = new Font("Tahoma", m_labelFontHeight - MARGIN_IN_PX, FontStyle.Regular, GraphicsUnit.Pixel);
                            var textSize = grs.MeasureString(deskLabel.ApplicationName, sysFont).ToSize();
                            var textWidth = textSize.Width;

                            if (textWidth < m_image.Width - MARGIN_IN_PX)
                            {
                                grs.SmoothingMode = SmoothingMode.HighQuality;
                                var textStartPoint = new Point(MARGIN_IN_PX, MARGIN_IN_PX);

                                if (deskLabel.DrawTextRectangle)
                                {
                                    var textRectangle = new Rectangle(textStartPoint, textSize);

                                    var textRectBrush = m_secondColor == null || m_secondColor == Color.Empty || !m_isGradientLabels
                                        ? new SolidBrush(Color.FromArgb(125, Color.White))
                                        : GetBrush(textRectangle);

                                    // The mark width also serves as the corner size of the rounded
                                    // box behind the name.
                                    DrawRoundedRectangle(grs,
                                        textRectangle,
                                        deskLabel.ApplicationMarkWidth,
                                        new Pen(Color.FromArgb(150, Color.White)),
                                        textRectBrush);
                                }

                                grs.DrawString(deskLabel.ApplicationName, sysFont, new Pen(m_textLabelColor).Brush, MARGIN_IN_PX,
                                    textStartPoint.Y);
                            }
                        }

                        grs.SmoothingMode = SmoothingMode.Default;
                    }
                }
                else
                    m_image = null;
            }

            // Stored even when no image was built, so a later call with the same window and no
            // new-data flag will not retry unless the image is null.
            m_imageWindow = wnd;
        }

        public static void DrawThickLine(Graphics _graphics, Rectangle _rectangle, int _width, Brush _brush)
        {
            // Only the rectangle's location and height are used; the fill is exactly _width pixels
            // wide.
            _graphics.FillRectangle(_brush, new Rectangle(_rectangle.Location, new Size(_width, _rectangle.Height)));
        }

        public static void DrawRoundedRectangle(Graphics _graphics, Rectangle _rectangle, int _radius, Pen _pen, Brush _brush)
        {
            var path = new GraphicsPath();
            // Each arc has a bounding square of _radius, and the four arcs run clockwise from the
            // top-left corner; GraphicsPath joins consecutive arcs with straight edges.
            path.AddArc(_rectangle.X, _rectangle.Y, _radius, _radius, 180, 90);
            path.AddArc(_rectangle.X + _rectangle.Width - _radius, _rectangle.Y, _radius, _radius, 270, 90);
            path.AddArc(_rectangle.X + _rectangle.Width - _radius, _rectangle.Y + _rectangle.Height - _radius, _radius, _radius, 0, 90);
            path.AddArc(_rectangle.X, _rectangle.Y + _rectangle.Height - _radius, _radius, _radius, 90, 90);
            path.AddLine(_rectangle.X, _rectangle.Y + _rectangle.Height - _radius, _rectangle.X, _rectangle.Y + _radius / 2);

            // The outline is drawn first and the fill is painted over it.
            _graphics.DrawPath(_pen, path);
            _graphics.FillPath(_brush, path);
        }

        public void SetNewColor(Color _color)
        {
            // Used the next time ViewLabel rebuilds the bitmap; this call does not force a
            // rebuild.
            m_backColor = _color;
        }

        public void SetNewDuration(double _duration)
        {
            // TextLabelContext.SetNewDuration calls this together with the label's own Duration,
            // and the value shapes the window in the next ViewLabel call.
            m_duration = _duration;
        }

        private Brush GetBrush(Rectangle _rect)
        {
            // Runs from the background color on the left to the second color on the right across
            // the given rectangle.
            var grb = new LinearGradientBrush(_rect, m_backColor, m_secondColor.Value, LinearGradientMode.Horizontal);
            return grb;
        }

        #endregion
    }
}
