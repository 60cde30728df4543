using System;
using System.Collections.Generic;
using System.Drawing;

namespace OscillogramBuilder.OscilloBox
{
	/// <summary>
	/// Данные для инициализации сигнала.
	/// </summary>
	public class PhonogramDescriptor
	{
		/// <summary>
		/// Объект их которого берется сигнал.
		/// </summary>
		public IPcmDataProvider PcmData { get; private set; }
		/// <summary>
		/// Время начала сигнала. Заполняется по возможности из исходных данных
		/// или процесса его обработки (является необязательным параметром).
		/// </summary>
		public DateTime StartTime { get; set; }

		/// <summary>
		/// Цвета каналов.
		/// </summary>
		public Color[] ChannelColors { get; private set; }

		/// <summary>
		/// Смещение начала сигнала относительно начала файла. Заполняется
		/// автоматически и дополнительную обработку не требует.
		/// </summary>
		public double StartOffest { get; private set; }

		/// <summary>
		/// May be null; the list is kept by reference, so later changes to it by the caller are
		/// seen here.
		/// </summary>
		public List<TextLabel> TextLabels { get; set; }

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="_pcmData"></param>
		/// <param name="_startOffest"></param>
		/// <param name="_channelColors"></param>
		/// <param name="_textLabels"></param>
		public PhonogramDescriptor(IPcmDataProvider _pcmData, double _startOffest, Color[] _channelColors, List<TextLabel> _textLabels)
		{
			// Values are stored as given; none of them is checked for null here.
			StartOffest = _startOffest;
			PcmData = _pcmData;
			ChannelColors = _channelColors;
            TextLabels = _textLabels;
		}
	}
}
