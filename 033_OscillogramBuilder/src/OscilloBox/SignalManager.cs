using System;

using System.Drawing;
using RALMEFEN.Utils;
using System.IO;
using System.Reflection;
using System.Threading;
namespace OscillogramBuilder.OscilloBox
{
	/// <summary>
	/// Размеры и положение изображения для окна с учетом смещения сигнала.
	/// </summary>
	public struct ImageDescriptor
	{
		/// <summary>
		/// Intersects the visible window with the signal's time span and converts it to pixels.
		/// E.g. window 10–20 s on 1000 px (100 px/s), signal 15–40 s: start 15 s, duration 5 s,
		/// width 500 px, offset 500 px.
		/// </summary>
		public ImageDescriptor(double _windowsOffsetInSec, double _windowsWidthInSec, Size _windowSize,
			double _signalOffsetInSec, double _signalDuration)
		{
			StartOffsetInSec = Math.Max(_windowsOffsetInSec, _signalOffsetInSec);
			double endOffsetInSec = Math.Min(_windowsOffsetInSec + _windowsWidthInSec, _signalOffsetInSec + _signalDuration);
			DurationInSec = endOffsetInSec - StartOffsetInSec;
			double samplesPerSecond = _windowSize.Width / _windowsWidthInSec;
			// An exact zero-length overlap is widened to one pixel's worth of time so the image
			// width is not zero.
			if (DurationInSec == 0)
			{
				DurationInSec = 1 / samplesPerSecond;
			}
			WindowSize = new Size((int)Math.Ceiling(DurationInSec * samplesPerSecond), _windowSize.Height);
			WindowStartOffset = (int)((StartOffsetInSec - _windowsOffsetInSec) * samplesPerSecond);
		}

		/// <summary>
		/// Время начала отрисовки с учетом сдвига сигнала.
		/// </summary>
		public readonly double StartOffsetInSec;
		/// <summary>
		/// Длина изображения в секундах.
		/// </summary>
		public readonly double DurationInSec;
		/// <summary>
		/// Смещение изображения в окне.
		/// </summary>
		public readonly int WindowStartOffset;
		/// <summary>
		/// Размер изображения.
		/// </summary>
		public readonly Size WindowSize;

		/// <summary>
		/// A negative duration means the window and the signal do not overlap.
		/// </summary>
		public bool IsInWindow
		{
			get
			{
				if (DurationInSec > 0)
				{
					return WindowSize.Width > 0;
				}
				return false;
			}
		}

		public static bool operator ==(ImageDescriptor sid1, ImageDescriptor sid2)
		{
			if (sid1.StartOffsetInSec == sid2.StartOffsetInSec &&
				sid1.DurationInSec == sid2.DurationInSec &&
				sid1.WindowStartOffset == sid2.WindowStartOffset &&
				sid1.WindowSize == sid2.WindowSize)
			{
				return true;
			}
			return false;
		}

		public static bool operator !=(ImageDescriptor sid1, ImageDescriptor sid2)
		{
			return !(sid1 == sid2);
		}
		/// <summary>
		/// Casts without a type check, so comparing with a non-ImageDescriptor throws.
		/// </summary>
		public override bool Equals(object obj)
		{
			return (ImageDescriptor)obj == this;
		}

		/// <summary>
		/// Equal values may hash differently, so this type should not be used as a dictionary key.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	/// <summary>
	/// Инкапсулирует построение осциллограммы.
	/// </summary>
	/// <remarks>
	/// Также хранит последние результаты построения, чтобы выводить тем же быстрый доступ.
	/// </remarks>
	internal class SignalManager : IDisposable
	{
		private OscilloBuilder m_signalBuilder;
		// Используется для рисования
		private Image m_image;
		private IPcmDataProvider m_sndData;
		/// <summary>
		/// Отступ в секундах начала сигнала относительно начала всех сигналов в общем файле.
		/// </summary>
		private double m_startOffset;
		private double m_verticalScale;

		/// <summary>
		/// Последняя отработанная область окна для построения изображения.
		/// </summary>
		private ImageDescriptor m_imageWindow;

		private static ILogTool m_logger = GetLogger();
		private static ILogTool Log
		{
			get
			{
				return m_logger;
			}
		}
		/// <summary>
		/// Logger tag is the entry executable's name in lower case; falls back to the shared log
		/// when there is no entry assembly, as under some hosts.
		/// </summary>
		private static ILogTool GetLogger()
		{
			if (Assembly.GetEntryAssembly() != null)
			{
				string logTag = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location);
				if (logTag != null)
				{
					return LogTool.GetLogger(logTag.ToLower());
				}
			}
			return RALMEFEN.Utils.Log.Instance;
		}

		private ChannelBitmap[] m_bitmaps;
		private System.Drawing.Color[] m_chanColors;

		/// <summary>
		/// Границы последнего выделеннного для работы области.
		/// </summary>
		private SamplesRegion m_lastShownRegion;

		/// <summary>
		/// Закрытый объект для синхронизации доступа к занимающему продолжительное время методу GetImage.
		/// </summary>
		private object m_lock = new object();
		private IAsyncResult m_resizeResult;
		private ThreadStart m_resizeDlg;
		private ManualResetEvent m_resizeSignal;
		/// <summary>
		/// Цвет фона сигнала.
		/// </summary>
		public readonly Color BackGroundColor;
		private double m_verticalScaleByLevels = 1;
		public SignalManager(IPcmDataProvider _sndData, double _startOffset, double _verticalScale, Color[] _chanColors, Color _backGroundColor)
		{
			BackGroundColor = _backGroundColor;
			// Starts signalled so the first AsyncCalc does not block.
			m_resizeSignal = new ManualResetEvent(true);
			m_chanColors = _chanColors;
			m_sndData = _sndData;
			m_startOffset = _startOffset;
			m_verticalScale = _verticalScale;
			m_verticalScaleByLevels = 1;
			// One bitmap slot per channel; CalcImage uses them, so the channel count must not
			// change later.
			m_bitmaps = new ChannelBitmap[m_sndData.Channels];
		}
		public double VerticalScaleByLevels
		{
			get
			{
				return m_verticalScaleByLevels;
			}
			set
			{
				m_verticalScaleByLevels = value;
			}
		}
		/// <summary>
		/// Массив цветов для каждого канала сигнала.
		/// </summary>
		public System.Drawing.Color[] ChanColors
		{
			get
			{
				return m_chanColors;
			}
			set
			{
				m_chanColors = value;
			}
		}
		/// <summary>
		/// "Холодный" старт. Настройка параметров для потока заполнения PCM-данных.
		/// </summary>
		/// <param name="_EnableReaderoptimizer"></param>
		/// <param name="_HeightSqueezeCoef"></param>
		public void AsyncLoad(bool _EnableReaderoptimizer, double _HeightSqueezeCoef)
		{
			Log.Debug("Starting AsyncLoad. Source name: '{0}'", m_sndData.SourceName);
			// Also obtains the load wait handles; SetNewDataFlag is called as data arrives so the
			// next AsyncCalc rebuilds the image.
			m_signalBuilder = OscilloBuilder.AsyncLoad(m_sndData, out m_newDataLoaded, out m_loadCompleted,
										   new ThreadStart(SetNewDataFlag), _EnableReaderoptimizer, _HeightSqueezeCoef);
		}

		public void SetNewDataFlag()
		{
			m_newDataLoadedFlag = true;
		}

		/// <param name="_gr">Окно для рисования.</param>
		/// <param name="_vertOffset">Сдвиг изображения по вертикали.</param>
		/// <param name="_height">Высота окна.</param>
		/// <param name="_windowWidth">Требуемый размер по горизонтали.</param>
		/// <param name="_verticalScaleByLevels">The _vertical scale by levels.</param>
		public void DrawItem(Graphics _gr, int _vertOffset, int _height, int _windowWidth, int _xOffset, double _verticalScaleByLevels)
		{
			// The level scale is stored here and is only used when the next AsyncCalc sizes the
			// image.
			m_verticalScaleByLevels = _verticalScaleByLevels;
			// Image is placed at the window offset computed by the last AsyncCalc, so a draw
			// before any calc uses the default offset.
			Point dstPoint = new Point(m_imageWindow.WindowStartOffset + _xOffset, _vertOffset);
			if (_height > 0 && _windowWidth > 0 && m_imageWindow.IsInWindow)
			{
				//Отрисовка сигнала происходит чаще, чем формируется изображение,
				//поэтому необходимо этот процесс синхронизировать.
				lock (m_lock)
				{
					if (m_image != null)
					{
						_gr.DrawImage(m_image, dstPoint);
					}
				}
			}
		}

		/// <param name="_controlSize">Размеры окна для отображения изображения.</param>
		/// <param name="_startSecond">Смещение в секундах на начало сигнала.</param>
		/// <param name="_secondsShown">Видимый временной диапазон в секундах.</param>
		public void AsyncCalc(Size _controlSize, double _startSecond, double _secondsShown)
		{
			// Waits for the previous build to finish, so only one CalcImage runs at a time; the
			// event stays reset until that build sets it again.
			m_resizeSignal.WaitOne();
			try
			{
				m_resizeSignal.Reset();
				ImageDescriptor imageWindow = new ImageDescriptor(_startSecond, _secondsShown, _controlSize,
					m_startOffset, m_sndData.Duration);
				Size imageSize = new Size((int)imageWindow.WindowSize.Width, (int)(_controlSize.Height * m_verticalScale * m_verticalScaleByLevels));
				lock (m_lock)
				{
					// Rebuilds only if there is no image, the window changed, or new PCM data
					// arrived; otherwise the signal is set straight away.
					if (m_image == null || m_imageWindow != imageWindow || m_newDataLoadedFlag)
					{
						if (m_imageWindow != imageWindow)
						{
							m_imageWindow = imageWindow;
						}
						m_newDataLoadedFlag = false;
						if (m_image != null)
							m_image.Dispose();
						if (imageSize.Width > 0 && imageSize.Height > 0 && imageWindow.IsInWindow)
						{
							// The new empty bitmap is visible to DrawItem until CalcImage fills
							// it, since both share m_lock.
							m_image = new Bitmap(imageSize.Width, imageSize.Height);
							m_resizeDlg = new ThreadStart(CalcImage);
							// Builds on a thread-pool thread; CalcImage sets the event when done.
							m_resizeResult = m_resizeDlg.BeginInvoke(null, null);
						}
						else
						{
							m_image = null;
							m_resizeSignal.Set();
						}
					}
					else
					{
						m_resizeSignal.Set();
					}
				}
				m_imageWindow = imageWindow;
			}
			catch (Exception)
			{
				// Any failure sets the event again so later AsyncCalc calls are not blocked
				// forever.
				m_resizeSignal.Set();
			}
		}
		/// <summary>
		/// Определяет границы отображаемой части сигнала.
		/// </summary>
		public Rectangle Bounds
		{
			get
			{
				Rectangle rect = Rectangle.Empty;
				rect = new Rectangle(new Point(m_imageWindow.WindowStartOffset, 0), m_imageWindow.WindowSize);
				return rect;
			}
		}
		/// <summary>
		/// При запуске построения изображения сигнал сбрасывается,
		/// при завершении построения сигнал устанавливается.
		/// </summary>
		public WaitHandle CalculatedSignal
		{
			get
			{
				return m_resizeSignal;
			}
		}
		/// <summary>
		/// Сигналит, когда начинает загружать новые сообщения.
		/// </summary>
		public WaitHandle NewDataLoaded
		{
			get
			{
				return m_newDataLoaded;
			}
		}
		private WaitHandle m_newDataLoaded;
		/// <summary>
		/// Событие, когда загрузка всего сообщения в память полностью завершилась.
		/// </summary>
		public WaitHandle LoadCompleted
		{
			get
			{
				return m_loadCompleted;
			}
		}
		private WaitHandle m_loadCompleted;
		private volatile bool m_newDataLoadedFlag = true;
		/// <summary>
		/// Если загрузка данных не завершена, то это метод может остановить фоновые задачи.
		/// </summary>
		public void StopExecutionAsync()
		{
			if (m_signalBuilder != null)
			{
				m_signalBuilder.StopExecutionAsync();
			}
		}
		/// <summary>
		/// Производит построение осциллограммы.
		/// </summary>
		/// <remarks>
		/// Работает асинхронно в фоновом потоке.
		/// </remarks>
		private void CalcImage()
		{
			try
			{
				lock (m_lock)
				{
					Image img = this.m_image;

					Graphics gr;
					try
					{
						gr = Graphics.FromImage(img);
					}
					catch (Exception ex)
					{
						throw ex;
					}

					var size = new Size(img.Width, img.Height);
					// Each bitmap gets the whole height; DataToBmpMultichan divides it by the channel
					// count, which centres channel i at (2i+1)/(2n) of the image.
					ushort heightHalf = (ushort)size.Height;
					for (int i = 0; i < m_bitmaps.Length; i++)
					{
						m_bitmaps[i].ImageForChan = gr;
						m_bitmaps[i].Width = (ushort)size.Width;
						m_bitmaps[i].PenColor = m_chanColors[i];
						m_bitmaps[i].Height = heightHalf;
						m_bitmaps[i].LeftUpperCorner = new Point(0, heightHalf * i);
					}

					int numberOfChannels = m_bitmaps.Length;
					if (m_signalBuilder != null && numberOfChannels != 0)
					{
						// The builder gets an equal share of height per channel; skipped with no
						// channels or before AsyncLoad.
						m_signalBuilder.ScreenHeight = size.Height / numberOfChannels;
						m_signalBuilder.ScreenWidth = size.Width;

						m_signalBuilder.CalcHeightSqueezeCoef();


						// Converts window seconds to samples relative to this signal's own start.
						// E.g. window at 15 s, signal offset 10 s, 8000 Hz: start sample 40000.
						int startSample = (int)((m_imageWindow.StartOffsetInSec - m_startOffset) * m_sndData.SampleRate);
						int samplesShown = (int)(m_imageWindow.DurationInSec * m_sndData.SampleRate);

						m_signalBuilder.DataToBmpMultichan(startSample, samplesShown, m_bitmaps, out m_lastShownRegion);
					}
				}
			}
			finally
			{
				m_resizeSignal.Set();
			}
		}
		public void Dispose()
		{
			// Stops background loading before the data source is disposed, so the builder does not
			// read a closed source.
			StopExecutionAsync();
			IDisposable sndData = m_sndData as IDisposable;
			if (sndData != null)
			{
				try
				{
					sndData.Dispose();
				}
				catch (Exception ex)
				{
					Log.Debug("SignalManager.Dispose '{0}, {1}'", ex, ex.StackTrace);
				}
			}
		}
	}
}
