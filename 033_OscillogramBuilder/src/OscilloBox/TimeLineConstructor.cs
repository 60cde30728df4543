/*
 * Renders a cached timeline strip image of tick marks and time labels for a visible time window.
 * CalcTimeLine rebuilds the image only when the size or window bounds differ from the previous
 * call, as tracked in the Settings struct, and disposes the replaced bitmap. DrawItem blits the
 * cached image, and ClearSettings forces the next CalcTimeLine to redraw. Marker spacing comes
 * from a fixed ascending step table so that labels 45 px wide fit. StartTime, when set, shifts
 * only the label text by its time of day.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace OscillogramBuilder.OscilloBox
{
  /// <summary>
  /// Класс отрисовки времени
  /// </summary>
  public class TimeLineConstructor
  {
    /// <summary>
    /// DateTime.MinValue means no start time; labels then show plain offsets within the window's
    /// time base.
    /// </summary>
    public DateTime StartTime { get; set; }

    /// <summary>
    /// Конструктор класса TimeLineConstructor
    /// </summary>
    public TimeLineConstructor() : this(DateTime.MinValue)
    {
    }
    
    /// <summary>
    /// Конструктор класса 
    /// </summary>
    /// <param name="_startTime">Точное виртуальное время начала записи</param> 
    public TimeLineConstructor(DateTime _startTime)
    {
      StartTime = _startTime;
    }

    /// <summary>
    /// Рисование таймлайна на переданном GDI контексте
    /// </summary>
    /// <param name="_gr">GDI контекст для рисования</param>
    public void DrawItem( Graphics _gr, Point _drawPosition)
    {
      if (m_timeLine != null)
      {
        _gr.DrawImage(m_timeLine, _drawPosition);
      }
    }

    /// <summary>
    /// Кэширует сгенерированный таймлайн
    /// </summary>
    public void CalcTimeLine(Size _resolution, TimeSpan _windowStartTime, TimeSpan _windowEndTime)
    {
      var old = m_timeLine;
      m_timeLine = CreateTimeLine(_resolution, _windowStartTime, _windowEndTime);
      // When the settings are unchanged, CreateTimeLine returns the same image, which must not be
      // disposed; a zero-size request yields null and disposes the previous image.
      if (old != null && old != m_timeLine)
        old.Dispose();
    }

    // очищает настройки, после этого следующий вызов CalcTimeLine приведет к перерисовке таймлайна
    public void ClearSettings()
    {
      m_settings = Settings.Empty;
    }

    /// <summary>
    /// Генерация таймлайна для указанных параметров
    /// </summary>
    private Image CreateTimeLine(Size _resolution, TimeSpan _windowStartTime, TimeSpan _windowEndTime)
    {
      if (_resolution.Width <= 0 || _resolution.Height <= 0)
        return null;

      // Changed both compares and stores the new values; this works only because m_settings is a
      // mutable, non-readonly field, so the call updates it in place. From here on m_settings
      // holds the current request.
      if (!m_settings.Changed(_resolution, _windowStartTime, _windowEndTime))
      {
        return m_timeLine;
      }

      //Создание буфера-изображения и его GDI контекста
      Bitmap tmp = new Bitmap(m_settings.Resolution.Width, m_settings.Resolution.Height);
      
      //Вычисление шагов
      const int textWidth = 45; // в точках
      // Allows one marker fewer than the number of 45 px labels that fit: a 900 px strip gives
      // 900/45-1 = 19.
      int maxMarkersAmount = m_settings.Resolution.Width / textWidth - 1;
      TimeSpan duration = m_settings.EndTime - m_settings.StartTime;
      double durationPerPixel = duration.TotalSeconds / m_settings.Resolution.Width;
      bool minimizingIsActive = false;
      TimeSpan step = m_steps[0];
      // Walks from the largest step down and ends on the smallest step whose marker count stays
      // within the limit. Example: a 10 s window at 900 px gives counts of 0 for steps of 25 s and
      // up, 1 at 10 s, then 2, 5 and 10, and 20 at 500 ms exceeds 19, so the loop backs up to 1 s.
      // If no count exceeds the limit, the step stays at 10 ms.
      for (int stepInd = m_steps.Length - 1; stepInd >= 0; --stepInd)
      {
        int markerAmount = (int)(duration.TotalSeconds / m_steps[stepInd].TotalSeconds);
        if (markerAmount > maxMarkersAmount)
        {
          // Backs off to the previous, larger step; if the very first nonzero count already
          // exceeds the limit, that step is kept.
          if (minimizingIsActive)
            stepInd++;
          step = m_steps[stepInd];
          break;
        }
        if (!minimizingIsActive && markerAmount > 0)
        {
          minimizingIsActive = true;
        }
      }

      //Создание массива временных значений для отображения на таймлайне
      TimeSpan[] timeLine = new TimeSpan[(int)(duration.TotalSeconds / step.TotalSeconds)];
      double lastMarkerSec;
      if (timeLine.Length > 0)
      {
        // The last marker is the end time rounded down to a multiple of the step, and each earlier
        // marker is one step back: a 5–15 s window with a 1 s step gives 10 markers, 6 through 15.
        lastMarkerSec = (int)(m_settings.EndTime.TotalSeconds / step.TotalSeconds) * step.TotalSeconds;
        timeLine[timeLine.Length - 1] = TimeSpan.FromSeconds(lastMarkerSec);
        for (int i = timeLine.Length - 2; i >= 0; --i)
        {
          timeLine[i] = timeLine[i + 1] - step;
        }
      }

      // Выбор формата временных значений (mm:ss.ms или hh:mm:ss:hh)
      string timeFormat;
      // Sub-second steps show minutes:seconds.hundredths and drop the hours, so 0:05:07.250
      // renders as 5:07.25; otherwise labels show hours:minutes:seconds, such as 1:05:07. The
      // indices match the argument order in CreateDigits.
      if (step < TimeSpan.FromSeconds(1))
      {
        timeFormat = "{1:D1}:{2:D2}.{3:D2}";
      }
      else
      {
        timeFormat = "{0:D1}:{1:D2}:{2:D2}";
      }

      Graphics gr = Graphics.FromImage(tmp);
      // The background leaves the bottom two rows unfilled, and the last row gets a border line.
      gr.FillRectangle((new Pen(SystemColors.ControlLight)).Brush, 0, 0, m_settings.Resolution.Width, m_settings.Resolution.Height-2);
      gr.DrawLine(new Pen(SystemColors.ActiveBorder), 0, m_settings.Resolution.Height - 1, m_settings.Resolution.Width, m_settings.Resolution.Height - 1); 
      foreach (TimeSpan drawedTime in timeLine)
      {
        TimeSpan currentTime = TimeSpan.Zero;
        // Only the hour, minute and second of StartTime are used, so the date and fractional
        // seconds never reach the labels; the offset changes the label text, not the marker
        // position.
        if (StartTime != DateTime.MinValue)
        {
          DateTime orignalTime = StartTime;
          currentTime = new TimeSpan(orignalTime.Hour, StartTime.Minute, StartTime.Second);
        }
        Image digits = CreateDigits(currentTime + drawedTime, timeFormat);
        // Maps the marker time linearly into the window: at 900 px with a 5–15 s window, a marker
        // at 6 s lands at 90 px.
        double markerPosition = (m_settings.Resolution.Width * 
                                 ((drawedTime - m_settings.StartTime).TotalSeconds / (m_settings.EndTime - m_settings.StartTime).TotalSeconds));

        // Digit images are always 45 px wide, so each label is shifted 22 px left to centre it
        // over its tick, a 4 px line at the bottom edge.
        gr.DrawImage(digits, new Point((int)(markerPosition - (digits.Width > 45 ? 22 : digits.Width / 2)), 1));
        gr.DrawLine(new Pen(Color.Black), 
          new Point((int)markerPosition, m_settings.Resolution.Height - 5),
          new Point((int)markerPosition, m_settings.Resolution.Height - 1));
      }
      gr.Dispose();

      return tmp;
    }

    private struct Settings
    {
      public static Settings Empty
      {
        get { return new Settings(); }
      }

      public Size Resolution
      {
        get { return m_resolution; }
      }

      public TimeSpan StartTime
      {
        get { return m_startTime; }
      }

      public TimeSpan EndTime
      {
        get { return m_endTime; }
      }
      
      /// <summary>
      /// Проверяет равны ли текущие настройки переданным параметрам и при необходимости отображения обновляет их
      /// </summary>
      /// <returns>Возвращает true, если настройки были изменены, иначе - false</returns>
      public bool Changed(Size _resolution, TimeSpan _startTime, TimeSpan _endTime)
      {
        bool changed = (m_resolution != _resolution || m_startTime != _startTime || m_endTime != _endTime);
        if (changed)
        {
          m_resolution = _resolution;
          m_startTime = _startTime;
          m_endTime = _endTime;
        }
        return changed;
      }

      private Size m_resolution;
      private TimeSpan m_startTime;
      private TimeSpan m_endTime;
    }

    private Settings m_settings = Settings.Empty;
    private Image m_timeLine = null;

    /// <summary>
    /// Must stay in ascending order, because the step search walks it from the end and backs up one
    /// index.
    /// </summary>
    readonly TimeSpan[] m_steps = new TimeSpan[] 
    {
      TimeSpan.FromMilliseconds(10),
      TimeSpan.FromMilliseconds(25),
      TimeSpan.FromMilliseconds(50),
      TimeSpan.FromMilliseconds(100),
      TimeSpan.FromMilliseconds(200),
      TimeSpan.FromMilliseconds(500),
      TimeSpan.FromSeconds(1),
      TimeSpan.FromSeconds(2),
      TimeSpan.FromSeconds(5),
      TimeSpan.FromSeconds(10),
      TimeSpan.FromSeconds(25),
      TimeSpan.FromMinutes(1),
      TimeSpan.FromMinutes(2),
      TimeSpan.FromMinutes(5),
      TimeSpan.FromMinutes(10),
      TimeSpan.FromMinutes(25),
      TimeSpan.FromHours(1),
      TimeSpan.FromHours(2),
      TimeSpan.FromHours(5),
      TimeSpan.FromHours(10),
    };
   
    /// <summary>
    /// Must be set before any redraw that places markers, since CreateDigits measures and draws
    /// text with it.
    /// </summary>
    public Font TimelineFont { get; set; }

    /// <param name="_format">формат трехкомпонентной строки цифрового представления времени</param>
    private Image CreateDigits(TimeSpan _time, string _format)
    {
      // A fixed 45x12 canvas, matching the 45 px per-label width used when choosing steps.
      Bitmap tmp = new Bitmap(45, 12);

      Graphics gr = Graphics.FromImage(tmp);
      // Milliseconds/10 gives hundredths, so 250 ms becomes 25.
      string timeLabelFormatted = String.Format(_format, _time.Hours, _time.Minutes, _time.Seconds, _time.Milliseconds / 10);
      SizeF labelSize = gr.MeasureString(timeLabelFormatted, TimelineFont);
      Size timeLabel = new Size((int)Math.Round(labelSize.Width, MidpointRounding.AwayFromZero),
                                (int)Math.Round(labelSize.Height, MidpointRounding.AwayFromZero));

      // x-координата начала текста, такая что текст разместится по центру
      double textBegin = (45 - timeLabel.Width) / 2.0;
      
      // Draws the text without anti-aliasing, snapped to the pixel grid.
      gr.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
      gr.DrawString(timeLabelFormatted, this.TimelineFont, new Pen(Color.Black).Brush, new Point((int)textBegin, 0));
      gr.Dispose();

      return tmp;
    }
  }
}
