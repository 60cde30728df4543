using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;

namespace OscillogramBuilder.OscilloBox
{
	/// <summary>
	/// Класс предназначен для работы с файлами.
	/// На данный момент предназначен для работы с файлами с детекцией эмоций.
	/// 
	/// [GetLabelsFromFile] обрабатывает один файл.
	/// [GetLabelsFromFiles] обрабатывает массив путей к файлам, объединяя данные всех файлов по каналам.
	/// </summary>
	public class FileWork
	{
		#region Условия построения графиков по типу данных
		#region Эмоции
		/// <summary>
		/// Тэг, содержащий метки, детекции эмоций.
		/// </summary>
		private static readonly string EMO_TAG = "Эмо-метка";

		#endregion
		#endregion
		/// <summary>
		/// Метод предназначен для получения возможности интегрирования зон между событиями с детекцией эмоций.
		/// Если существует разрыв - изменяется геометрия, выставляется определенного типа фон.
		/// **Важно! До метода необходимо установить параметр [ColorManager] для его корректной работы.
		/// </summary>
		public static bool IsEmoJoint { get { return m_isEmoJoint; } set { m_isEmoJoint = value; } }
		/// <summary>
		/// Defaults to filling gaps between labels with "нет" labels.
		/// </summary>
		private static bool m_isEmoJoint = true;

		#region Получение графиков
		/// <summary>
		/// Получение графических объектов для рисования различных объектов из файлов. Один файл.
		/// </summary>
		/// <param name="_path">Путь от корневой папки.</param>
		/// <param name="_type">Тип файла (влияет на анализ внутренней структуры файла).</param>
		/// <returns>Cписок данных для 2х каналов и списков времени от какого по какое число произошло с таймкодами, 
		/// означающее данное событие (начало эмоции) и (конец эмоции), время в секундах.</returns>
		public static List<TextLabel> GetLabelsFromFile<T>(string _path, LabelTypeEnum _type, 
			TextLabelDisplayEnum _display = TextLabelDisplayEnum.Behind, bool _showToolTip = false, 
			bool _isGradientLabels = true, Color? _colorMax = null, Color? _colorMin = null, Color? _colorMid = null)
		{
			List<TextLabel> listWirh_Labels = new List<TextLabel>();

			try
            {
				// Missing or empty files give an empty list; all read errors are swallowed, so an
				// empty result does not tell which happened.
				if (File.Exists(_path) && new FileInfo(_path).Length != 0)
				{
					try
					{
						List<MultiValuePicket<T, ChannelsEnum>> _LChannels = new List<MultiValuePicket<T, ChannelsEnum>>();
						List<MultiValuePicket<T, ChannelsEnum>> _RChannels = new List<MultiValuePicket<T, ChannelsEnum>>();

						if (GetDataByChannels<T>(_path, ref _LChannels, ref _RChannels))
						{
							// Colours are applied to the shared ColorManager and persist for later
							// calls, not only this file.
							if (_colorMax != null)
                            {
								ColorManager.MaxColor = (Color)_colorMax;
                            }
							if (_colorMin != null)
                            {
								ColorManager.MinColor = (Color)_colorMin;
                            }
							if (_colorMid != null)
                            {
								ColorManager.MidColor = (Color)_colorMid;
                            }
							// Left channel labels come first, then right; gap filling runs per
							// channel.
							listWirh_Labels.AddRange(ProcessData<T>(_LChannels, _type, _display, _showToolTip, _isGradientLabels));
							listWirh_Labels.AddRange(ProcessData<T>(_RChannels, _type, _display, _showToolTip, _isGradientLabels));
						}
					}
					catch (Exception)
					{
					}
				}
			}
			catch (Exception)
			{
			}

			return listWirh_Labels;
		}

		/// <summary>
		/// Получение графических объектов для рисования различных объектов из файлов. Несколько файлов.
		/// </summary>
		/// <param name="_pathes">Пути от корневой папки.</param>
		/// <param name="_type">Тип файла (влияет на анализ внутренней структуры файла).</param>
		/// <returns>Cписок данных для 2х каналов и списков времени от какого по какое число произошло с таймкодами, 
		/// означающее данное событие (начало эмоции) и (конец эмоции), время в секундах.</returns>
		public static List<TextLabel> GetLabelsFromFiles<T>(string[] _pathes, LabelTypeEnum _type, 
			TextLabelDisplayEnum _display = TextLabelDisplayEnum.Behind, bool _showToolTip = false, 
			bool _isGradientLabels = true, Color? _colorMax = null, Color? _colorMin = null, Color? _colorMid = null)
		{
			List<TextLabel> labels = new List<TextLabel>();

			try
			{
				List<MultiValuePicket<T, ChannelsEnum>> _LChannels = new List<MultiValuePicket<T, ChannelsEnum>>();
				List<MultiValuePicket<T, ChannelsEnum>> _RChannels = new List<MultiValuePicket<T, ChannelsEnum>>();
				foreach (string path in _pathes)
				{
					// Unreadable files are skipped and the rest are still merged by channel.
					GetDataByChannels<T>(path, ref _LChannels, ref _RChannels);
				}
				if (_colorMax != null)
				{
					ColorManager.MaxColor = (Color)_colorMax;
				}
				if (_colorMin != null)
				{
					ColorManager.MinColor = (Color)_colorMin;
				}
				if (_colorMid != null)
				{
					ColorManager.MidColor = (Color)_colorMid;
				}
				if (_LChannels.Count > 0)
				{
					labels.AddRange(ProcessData<T>(_LChannels, _type, _display, _showToolTip, _isGradientLabels));
				}
				if (_RChannels.Count > 0)
				{
					labels.AddRange(ProcessData<T>(_RChannels, _type, _display, _showToolTip, _isGradientLabels));
				}

			}
			catch (Exception)
			{
			}

			return labels;
		}

		#endregion

		#region Чтение файлов
		/// <summary>
		/// Чтение файла с получение последовательноси для 2х каналов с каждым новым списком с не истекающим временем
		/// </summary>
		/// <param name="_path">Путь, где лежат метки из файла для считывания.</param>
		/// <param name="_LChannels">Список данных по левому каналу.</param>
		/// <param name="_RChannels">Список данных по правому каналу.</param>
		/// <returns>True удачное считавание, False - проблемы при считывании.</returns>
		private static bool GetDataByChannels<T>(string _path, ref List<MultiValuePicket<T, ChannelsEnum>> _LChannels, 
			ref List<MultiValuePicket<T, ChannelsEnum>> _RChannels)
		{
			// Environment variables in the path such as %TEMP% are expanded before use.
			_path = Environment.ExpandEnvironmentVariables(_path);
			try
			{
                //Проверка на существование файла и на его длину.
                if (File.Exists(_path) && new FileInfo(_path).Length != 0)
				{
					try
					{
						List<MultiValuePicket<T, ChannelsEnum>> emo = new List<MultiValuePicket<T, ChannelsEnum>>();

						using (FileStream fs = new FileStream(_path, FileMode.Open, FileAccess.Read))
						{

							// Создаем сериализатор:
							XmlSerializer ser = new XmlSerializer(typeof(List<MultiValuePicket<T, ChannelsEnum>>));
							XmlTextReader reader = new XmlTextReader(fs);
							// DTD processing and external resolution are turned off so the file
							// cannot pull in outside content.
							reader.DtdProcessing = DtdProcessing.Prohibit;
							reader.XmlResolver = null;
							// Считываем поток в метод десереализации
							emo = (List<MultiValuePicket<T, ChannelsEnum>>)ser.Deserialize(reader);

							// Appends to the caller's lists, so repeated calls accumulate; entries
							// with other channel values are dropped.
							_LChannels.AddRange(emo.Where(x => x.Value2 == ChannelsEnum.Left));
							_RChannels.AddRange(emo.Where(x => x.Value2 == ChannelsEnum.Right));

							return true;
						}
					}
					catch (Exception)
					{
					}
				}
			}
			catch (Exception)
			{
			}
			return false;
		}
		#endregion

		#region Обработка данных
		/// <summary>
		/// Разделение обработки данных по типу.
		/// </summary>
		/// <param name="_data">Список данных по одному каналу.</param>
		/// <param name="_type">Тип файла.</param>
		private static List<TextLabel> ProcessData<T>(List<MultiValuePicket<T, ChannelsEnum>> _data, LabelTypeEnum _type, 
			TextLabelDisplayEnum _display, bool _showToolTip, bool _isGradientLabels)
		{
			List<TextLabel> labels = new List<TextLabel>();
			switch (_type)
			{
				// Only positive values are kept; the cast succeeds only when T is int, otherwise
				// the exception is swallowed and no labels are returned.
				case LabelTypeEnum.Emo: ProcessEmoData(ref labels, _data.Where(x => Convert.ToInt32(x.Value) > 0).Cast<MultiValuePicket<int, ChannelsEnum>>().ToList(), 
					_display, _showToolTip, _isGradientLabels); break;
			}
			return labels;
		}

		private static void ProcessEmoData(ref List<TextLabel> _labels, List<MultiValuePicket<int, ChannelsEnum>> _data, 
			TextLabelDisplayEnum _display, bool _showToolTip, bool _isGradientLabels)
		{
			try
			{
				// With no data the loop below does nothing, so these defaults are never used for
				// colouring.
				int minValue = int.MaxValue;
				int maxValue = 0;
				if (_data.Count > 0)
				{
					minValue = _data.Select(x => x.Value).Min();
					maxValue = _data.Select(x => x.Value).Max();
				}

				foreach (var item in _data)
				{
					// Milliseconds become seconds; item.Time is used as the duration. new Guid()
					// gives the same empty id to every label.
					TextLabel label = new TextLabel(new Guid(), item.Value.ToString(), Convert.ToDouble(item.BeginMs / 1000.0),
						Convert.ToDouble(item.Time / 1000.0), item.Value2, Color.White, new TextTags(EMO_TAG), _display, _showToolTip, _isGradientLabels);
					label.BackgroundColor = ColorManager.GetColorFrom3ColorScale(item.Value, minValue, maxValue);
					_labels.Add(label);
				}

				// Runs over the whole output list, so labels already added by the caller are
				// included in the gap check.
				for (int i = 1; i < _labels.Count; i++)
				{
					if (m_isEmoJoint)
					{
						double timeEnd = _labels[i - 1].StartOffest + _labels[i - 1].Duration;
						// A gap of any positive length gets a "нет" filler; overlapping or
						// touching labels only get the next label's colour as a gradient end.
						if (_labels[i].StartOffest - timeEnd > 0)
						{
							TextLabel label = new TextLabel(Guid.NewGuid(), "нет", Convert.ToDouble(timeEnd),
								Convert.ToDouble(_labels[i].StartOffest - timeEnd), _labels[i].Channel, _labels[i - 1].BackgroundColor, new TextTags(EMO_TAG), 
								_display, _showToolTip, _isGradientLabels);

							// Label before the gap keeps a solid colour; the filler fades from it
							// to the next label's colour.
							_labels[i - 1].SecondBackgroundColor = _labels[i - 1].BackgroundColor;

							label.SecondBackgroundColor = _labels[i].BackgroundColor;

							_labels.Insert(i, label);
							//пропускаем сравнение с вставленным значением - не имеет смысла.
							i++;
						}
						else
						{
							_labels[i - 1].SecondBackgroundColor = _labels[i].BackgroundColor;
						}
					}
					else
					{
						_labels[i - 1].SecondBackgroundColor = _labels[i].BackgroundColor;
					}
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion
	}
}
