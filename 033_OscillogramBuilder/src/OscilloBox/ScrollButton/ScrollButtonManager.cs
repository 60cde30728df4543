/*
 * Draws a scroll arrow button centred vertically in a strip. DrawItem records the offsets and area
 * height it is given, paints a triangle inset inside the image bounds, then draws the image.
 * DrawingArea rebuilds that rectangle from the recorded values, so it follows the latest DrawItem
 * call.
 */
using System.Drawing;

namespace OscillogramBuilder.OscilloBox.ScrollButton
{
	public class ScrollButtonManager
	{
		/// <summary>
		/// Inset in pixels that keeps the triangle's corners inside the image edges.
		/// </summary>
		private const int INDENTION = 5;
		private Image m_buttonImage;
		private bool m_isShowing;
		private ScrollButtonEnum m_direction;
		private int xOffset;
		private int yOffset;
		private int areaHeigth;

		public bool IsShowing
		{
			get
			{
				return m_isShowing;
			}
			set
			{
				m_isShowing = value;
			}
		}

		public Image ButtonImage
		{
			get
			{
				return m_buttonImage;
			}
		}

		/// <summary>
		/// Until DrawItem runs, the recorded offsets and height are zero, so the rectangle starts
		/// at x 0 and y minus half the image height.
		/// </summary>
		public Rectangle DrawingArea
		{
			get
			{
				return new Rectangle(xOffset, yOffset + areaHeigth / 2 - m_buttonImage.Height / 2, m_buttonImage.Width, m_buttonImage.Height);
			}
		}
		
		public ScrollButtonManager(Image button, ScrollButtonEnum direction)
		{
			m_buttonImage = button;
			m_direction = direction;
		}

		/// <summary>
		/// Рисует кнопку.
		/// </summary>
		/// <param name="_gr"></param>
		/// <param name="_brush"></param>
		/// <param name="_xOffset"></param>
		/// <param name="_yOffset"></param>
		/// <param name="_areaHeigth"></param>
		public void DrawItem(Graphics _gr, Brush _brush, int _xOffset, int _yOffset, int _areaHeigth)
		{
			xOffset = _xOffset;
			yOffset = _yOffset;
			areaHeigth = _areaHeigth;
			if (m_buttonImage == null)
			{
				return;
			}
			Point[] arrow = new Point[3];
			switch (m_direction)
			{
				case ScrollButtonEnum.Left:
					// Example: a 30x30 image, both offsets 0, area height 100 gives points
					// (25,40), (5,50) and (25,60), a tip pointing left.
					arrow = new[] { new Point(_xOffset + m_buttonImage.Width - INDENTION, _yOffset + _areaHeigth / 2 - m_buttonImage.Height / 2 + INDENTION),
									new Point(_xOffset + INDENTION, _yOffset + _areaHeigth / 2),
									new Point(_xOffset + m_buttonImage.Width - INDENTION, _yOffset + _areaHeigth / 2 + m_buttonImage.Height / 2 - INDENTION)};
					break;
				case ScrollButtonEnum.Right:
					arrow = new[] { new Point(_xOffset + INDENTION, _yOffset + _areaHeigth / 2 - m_buttonImage.Height / 2 + INDENTION),
									new Point(_xOffset + m_buttonImage.Width - INDENTION, _yOffset + _areaHeigth / 2),
									new Point(_xOffset + INDENTION, _yOffset + _areaHeigth / 2 + m_buttonImage.Height / 2 - INDENTION)};
					break;
			}
			// The triangle is painted first, so the image drawn next covers it except where the
			// image is transparent.
			_gr.FillPolygon(_brush, arrow);
			_gr.DrawImage(m_buttonImage, _xOffset, _yOffset + _areaHeigth / 2 - m_buttonImage.Height / 2, m_buttonImage.Width, m_buttonImage.Height);
		}

		/// <summary>
		/// Когда мы попадаем на окно корректируем отображение кнопок.
		/// </summary>
		/// <param name="_controlSize"></param>
		/// <param name="_startPosition"></param>
		/// <param name="_EndPosition"></param>
		public void ViewItem(Size _controlSize, int _startPosition, int _EndPosition)
		{
			// Paints onto the shared button image itself, so the change carries into every later
			// DrawItem call.
			Graphics im = Graphics.FromImage(m_buttonImage);
			im.FillRectangle(Brushes.Transparent,
								 _startPosition, _EndPosition, _controlSize.Width, _controlSize.Height);
		}
	}
}
