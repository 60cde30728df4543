using System.Drawing;

namespace OscillogramBuilder.OscilloBox
{
	/// <summary>
	/// Класс, описывающий одну дорожку.
	/// </summary>
	public class PhonogramDescriptorEx
	{
		private IPcmDataProvider m_pcmData;
		private double m_verticalScale;
		private double m_verticalOffset;
		private double m_startOffest;
		private Color[] m_channelColors;
		private Color m_backgroundColor;

		/// <summary>
		/// Read-only snapshot of one track: all values are fixed at construction.
		/// </summary>
		public Color BackgroundColor
		{
			get
			{
				return m_backgroundColor;
			}
		}

		public IPcmDataProvider PcmData
		{
			get
			{
				return m_pcmData;
			}
		}

		public Color[] ChannelColors
		{
			get
			{
				return m_channelColors;
			}
		}

		public double VerticalScale
		{
			get
			{
				return m_verticalScale;
			}
		}

		public double StartOffest
		{
			get
			{
				return m_startOffest;
			}
		}

		public double VerticalOffset
		{
			get
			{
				return m_verticalOffset;
			}
		}

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="_pcmData">Объект, из которого требуется брать PCM-данные для построения осциллограммы.</param>
		/// <param name="_verticalScale">Коэффициент вертикального масштабирования.</param>
		/// <param name="_verticalOffset">вертикаальное смещение</param>
		/// <param name="_startOffest">Смещение относительно начала входного файла.</param>
		/// <param name="_channelColors">Цвета для рисования волн.</param>
		/// <param name="_backgroundColor"></param>
		public PhonogramDescriptorEx(IPcmDataProvider _pcmData, double _verticalScale, double _verticalOffset, double _startOffest, Color[] _channelColors, Color _backgroundColor)
		{
			m_backgroundColor = _backgroundColor;
			m_verticalOffset = _verticalOffset;
			m_verticalScale = _verticalScale;
			m_startOffest = _startOffest;
			m_pcmData = _pcmData;
			m_channelColors = _channelColors;
		}
	}
}
