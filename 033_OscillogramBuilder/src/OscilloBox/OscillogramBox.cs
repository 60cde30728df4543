/*
 * Shows one or more groups of audio recordings as stacked signal rows in a PictureBox. Each row
 * can carry text labels drawn behind or in front of the signal, and the control also draws a
 * timeline strip, a red cursor and fade-in scroll buttons. LoadSignals builds a SignalManager per
 * recording and a label collection per recording, then starts a pool thread that waits for the
 * asynchronous loads. ShowPicture asks every signal to compute the visible window (m_startSecond,
 * m_secondsToShow) and waits for the results, and OnPaint only draws what was computed. Mouse
 * handlers move the cursor, drag or button-scroll the window, zoom, draw user labels in edit mode
 * and build context menus. Painting and resizing are skipped until LoadSignals sets m_initialized,
 * and UnloadSignals stops and waits for every signal before dropping it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Infragistics.Win.UltraWinToolTip;
using OscillogramBuilder.OscilloBox.ScrollButton;
using RALMEFEN.Utils;
using System.ComponentModel;
using Delegates = OscillogramBuilder.Delegates;
using System.IO;
using OscillogramBuilder.Properties;

namespace OscillogramBuilder.OscilloBox
{
    public class OscillogramBox : PictureBox
    {
        /// <summary>
        /// Relative folder under the user's ApplicationData folder; ConfigDirectory joins the two,
        /// and the hidden-tag file lives there.
        /// </summary>
        public const string ConfigAppDataDirectory = @"Northwind Audio Lab\OscillogramBuilder";
        /// <summary>
        /// File holding the XML-serialized List&lt;string&gt; of hidden tag texts; LoadState reads
        /// it and SaveState overwrites it.
        /// </summary>
        public const string DisabledLayoutsFile = "DisabledLayouts.xml";

        #region Logger

        /// <summary>
        /// Resolved once when the class is first used, so every instance writes to the same logger.
        /// </summary>
        private static ILogTool m_logger = GetLogger();

        /// <summary>
        /// Names the logger after the entry assembly's file name in lower case. When there is no
        /// entry assembly, or no name can be taken from its path, it falls back to the shared
        /// Log.Instance.
        /// </summary>
        private static ILogTool GetLogger()
        {
            if (Assembly.GetEntryAssembly() != null)
            {
                string logPrefix = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location);
                if (logPrefix != null) return LogTool.GetLogger(logPrefix.ToLower());
            }

            return RALMEFEN.Utils.Log.Instance;
        }

        private static ILogTool Log { get { return m_logger; } }
        #endregion

        #region fields
        private IContainer components;
        private UltraToolTipManager toolTipManager;
        /// <summary>
        /// Alpha 128 makes labels drawn with the mouse in edit mode half transparent green;
        /// AddUserLabel gives this colour to every new user label.
        /// </summary>
        private readonly Color UserLabelColor = Color.FromArgb(128, Color.Green);
        /// <summary>
        /// Holds the state of a cursor drag started by a left press within 10 px of the cursor: the
        /// grab offset, the start time and the current time.
        /// </summary>
        private DragNDropContext m_cursorDragContext = new DragNDropContext();
        /// <summary>
        /// Holds the state of a right-button drag that moves the visible window. StartPosition is
        /// the time under the pointer when the button went down.
        /// </summary>
        private DragNDropContext m_scrollDragContext = new DragNDropContext();
        /// <summary>
        /// Pixel height of the timeline strip. SignalsDrawArea subtracts it from the signal height,
        /// and it is also the top offset of the rows when the timeline is at the top.
        /// </summary>
        private int m_timeLineHeight = 20;
        private ContextMenuStrip LabelsMenu;
        /// <summary>
        /// One TextLabelContextCollection per recording, added in LoadSignals in group order and
        /// then recording order. It also supplies the tag set (Tags) and the number of label levels
        /// (LevelCount) used for layout.
        /// </summary>
        private TextLabelCache m_labels = new TextLabelCache();
        private int m_levelLabelHeight = 16;
        private int m_levelLabelTextHeight = 14;
        /// <summary>
        /// Ratio of the signal height left after reserving label level rows to the full row height.
        /// OnPaint recomputes it and passes it to every signal's DrawItem.
        /// </summary>
        private double m_verticalLevelsScale = 1;
        private int m_textLabelTopMargin = 2;
        /// <summary>
        /// Text and time of the last tooltip shown. ShowToolTip uses them to avoid re-showing
        /// identical text more often than every 50 ms.
        /// </summary>
        private string m_lastToolTip = "";
        private DateTime m_lastTimeToolTip = DateTime.MinValue;
        /// <summary>
        /// Last pointer position from MouseMove. ChangeScale uses it as the zoom anchor for
        /// ZoomKind.StaticMousePointer.
        /// </summary>
        private Point m_mouseLocation = new Point();
        /// <summary>
        /// Texts of the tags the user has unchecked in the tag menu. HideLabels applies the list to
        /// tags after labels are loaded or added, and LoadState/SaveState persist it.
        /// </summary>
        private List<string> m_HideLabels = new List<string>();
        #endregion

        /// <summary>
        /// Creates the tooltip manager and the labels menu inside the components container, so
        /// Dispose releases both through components.Dispose.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            toolTipManager = new UltraToolTipManager(components);
            LabelsMenu = new ContextMenuStrip(components);
            ((ISupportInitialize)this).BeginInit();
            SuspendLayout();
            // 
            // LabelsMenu
            // 
            LabelsMenu.Name = "LabelsMenu";
            ((ISupportInitialize)this).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Built lazily and cached in m_configDirectory. A derived class that assigns
        /// m_configDirectory before the first read changes where LoadState and SaveState look.
        /// </summary>
        public string ConfigDirectory
        {
            get
            {
                if (m_configDirectory == null)
                    m_configDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ConfigAppDataDirectory);
                return m_configDirectory;
            }
        }

        [Category("RALMEFENProperties"), Description("Шрифт временной шкалы")]
        public Font TimelineFont
        {
            get
            {
                return m_timeLineFont;
            }
            // A null value keeps the current font. The timeline only exists after LoadSignals,
            // which copies TimelineFont into the new TimeLineConstructor, so a font set before
            // loading still takes effect.
            set
            {
                m_timeLineFont = value ?? m_timeLineFont;
                if (m_timeLine != null)
                {
                    m_timeLine.TimelineFont = m_timeLineFont;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The container owns the tooltip manager and the labels menu, so disposing it releases
        /// both before the PictureBox itself is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Minimum on-screen width of a label in pixels. It is copied into each TextLabelManager
        /// when label contexts are created; changing it later does not touch managers that already
        /// exist.
        /// </summary>
        private int m_minLabelWidth = 3; // в пикселах

        [DefaultValue(ShowTypeEnum.List), Category("RALMEFENProperties"), Description("Тип отображения меток")]
        public ShowTypeEnum ShowType { get; set; }

        /// <summary>
        /// When false, ShowToolTip hides any tooltip instead of showing label text.
        /// </summary>
        private bool m_showTextLabelToolTip = true;

        public int TimeLineHeight
        {
            get { return m_timeLineHeight; }
            // The setter only repaints. The signals' cached calculations keep the size they had
            // until the next ShowPicture from zoom, scroll, resize or a level change.
            set { m_timeLineHeight = value; Invalidate(); }
        }
        public VerticalPositionEnum TimeLinePosition
        {
            get { return m_timeLinePosition; }
            set { m_timeLinePosition = value; Invalidate(); }
        }
        /// <summary>
        /// Returns the array given to the last LoadSignals call; null before any load.
        /// </summary>
        public PhonogramDescriptorCollection[] LoadedPhonograms { get { return m_phonoList; } }

        /// <summary>
        /// Width of the left strip holding the recording name controls. It is the largest
        /// LabelControlWidth when PhonogramLabelVisible is set, otherwise 0, and every signal and
        /// timeline rectangle starts after it.
        /// </summary>
        int m_labelsAreaWidth; // ширина доп области на экране для отображения списка фонограмм.
        /// <summary>
        /// Number of label levels at the last full recalculation. When m_labels.LevelCount differs,
        /// OnPaint flags signals and labels for new data, calls ShowPicture and then stores the new
        /// count.
        /// </summary>
        int m_maxlevel = 0;

        /// <summary>
        /// Client area minus the left label strip and the timeline height, moved down by the
        /// timeline height when the timeline is on top. Example: client 800x300, label strip 100
        /// and timeline 20 on top give (100, 20, 700, 280).
        /// </summary>
        private Rectangle SignalsDrawArea { get { int top = 0; if (m_timeLinePosition == VerticalPositionEnum.Top) top = m_timeLineHeight; return new Rectangle(ClientRectangle.Left + m_labelsAreaWidth, ClientRectangle.Top + top, ClientRectangle.Width - m_labelsAreaWidth, ClientRectangle.Height - m_timeLineHeight); } }
        /// <summary>
        /// Strip of m_timeLineHeight pixels at the top or bottom of the client area, over the same
        /// horizontal span as SignalsDrawArea.
        /// </summary>
        private Rectangle m_timelineDrawArea
        {
            get
            {
                if (m_timeLinePosition == VerticalPositionEnum.Top)
                    return new Rectangle(ClientRectangle.Left + m_labelsAreaWidth, ClientRectangle.Top, ClientRectangle.Width - m_labelsAreaWidth, m_timeLineHeight);
                else
                    return new Rectangle(ClientRectangle.Left + m_labelsAreaWidth, ClientRectangle.Bottom - m_timeLineHeight, ClientRectangle.Width - m_labelsAreaWidth, m_timeLineHeight);
            }
        }

        /// <summary>
        /// Scroll buttons at the left and right edges of the signal area. OnPaint resets IsShowing
        /// and sets it again only when it draws a button; the mouse handlers test DrawingArea only
        /// while IsShowing is set.
        /// </summary>
        private ScrollButtonManager m_btnLeft;
        private ScrollButtonManager m_btnRight;

        public double CursorPosInSeconds
        {
            get { return m_cursorPosInSeconds; }
            // After storing the time and repainting, it asks each label collection for the labels
            // covering the cursor in whole milliseconds and raises LabelSelected once per match.
            // For example, 12.3456 s becomes 12345 ms. Without a LabelSelected subscriber no
            // lookup is done.
            set
            {
                m_cursorPosInSeconds = value;
                Invalidate();
                if (LabelSelected != null)
                {
                    List<TextLabelContext> labelsByPos;
                    foreach (TextLabelContextCollection cntxCol in m_labels)
                    {
                        labelsByPos = cntxCol.getToolTipByTimePosition((int)(m_cursorPosInSeconds * 1000));
                        if (labelsByPos != null)
                        {
                            foreach (TextLabelContext cntx in labelsByPos)
                            {
                                LabelSelected(cntx.TxtLabel.Id);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Maps the cursor time to a client x: area left + (cursor - start) / seconds shown * area
        /// width. Example: left 100, width 700, start 10 s, 20 s shown, cursor 15 s gives 100 +
        /// 0.25 * 700 = 275. The setter writes the field directly, so LabelSelected is not raised.
        /// </summary>
        private int CursorPosInPix
        {
            get { Rectangle area = SignalsDrawArea; return area.Left + (int)((m_cursorPosInSeconds - m_startSecond) / m_secondsToShow * SignalsDrawArea.Width); }
            set { m_cursorPosInSeconds = PixToSec(value); Invalidate(); }
        }

        [DefaultValue(true)]
        public bool PhonogramLabelVisible { get { return m_phonogramLabelVisible; } set { m_phonogramLabelVisible = value; } }

        [DefaultValue(false)]
        public bool ShowTruthSign { get { return m_showTruthSign; } set { m_showTruthSign = value; } }

        [DefaultValue(true)]
        public bool ShowTextLabelToolTip { get { return m_showTextLabelToolTip; } set { m_showTextLabelToolTip = value; } }

        /// <summary>
        /// Values below 1 are stored as 1.
        /// </summary>
        [DefaultValue(3)]
        public int MinLabelWidth { get { return m_minLabelWidth; } set { if (value < 1) { value = 1; } m_minLabelWidth = value; } }
        
        public Color ScrollButtonColor { get { return m_scrollButtonColor; } set { m_scrollButtonColor = value; } }

        /// <summary>
        /// Also resets the running offset that scrollTimer_Tick increases while a scroll button is
        /// held.
        /// </summary>
        [DefaultValue(5)]
        public int ScrollOffset { get { return m_scrollOffset; } set { m_scrollOffset = value; m_currentScrollOffset = value; } }

        [Browsable(false)]
        public double FullDuration
        {
            // Computed from LoadedPhonograms only while the cached value is 0. LoadSignals assigns
            // the field directly, and a load whose total length is 0 is recomputed on every read.
            get
            {
                // Ленивый рассчет
                if (m_fullDuration == 0)
                    m_fullDuration = GetFullDuration(LoadedPhonograms);

                return m_fullDuration;
            }
        }

        /// <summary>
        /// Alpha used for both scroll buttons when the pointer is 205 px or more from a button, and
        /// after the pointer leaves the control.
        /// </summary>
        [DefaultValue(50)]
        public int StandardAlphaBalance { get { return m_standardAlphaBalance; } set { m_standardAlphaBalance = value; } }

        /// <summary>
        /// While set, OnPaint moves the window so the cursor sits mid-screen whenever no button is
        /// held and no cursor drag is running.
        /// </summary>
        [DefaultValue(false)]
        public bool CoursorFollowing { get { return m_coursorFollowing.isFollowing; } set { m_coursorFollowing.isFollowing = value; } }

        [DefaultValue(true)]
        public bool ShowTagMenu { get { return m_showTagMenu; } set { m_showTagMenu = value; } }

        [DefaultValue(false)]
        public bool UserEditMode { get { return m_userEditMode; } set { m_userEditMode = value; } }

        /// <summary>
        /// When the number of user labels reaches this count, a new left press in edit mode first
        /// deletes the oldest one; with 1, each new label replaces the previous one.
        /// </summary>
        [DefaultValue(1)]
        public UInt16 UserLabelsMaxCount { get { return m_userLabelsMaxCount; } set { m_userLabelsMaxCount = value; } }

        [DefaultValue(null)]
        public ContextMenuStrip UserTagMenu { get { return m_userTagMenu; } set { m_userTagMenu = value; } }

        [DefaultValue(null)]
        public ContextMenuStrip EditTagMenu { get { return m_editTagMenu; } set { m_editTagMenu = value; } }


        [DefaultValue(false)]
        [Description("Скрывать ли курсор")]
        [Category("RALMEFENProperties")]
        public bool HideCursor
        {
            get
            {
                return m_HideCursor;
            }
            set
            {
                m_HideCursor = value;
            }
        }

        [Category("RALMEFENProperties"), DefaultValue(true), Description(@"Разрешение зумирования")]
        public bool EnableZoom
        {
            get
            {
                return m_EnableZoom;
            }
            set
            {
                m_EnableZoom = value;
            }
        }

        /// <summary>
        /// Passed to each signal's AsyncLoad inside LoadSignals; the shown code reads it nowhere
        /// else, so it applies from the next load.
        /// </summary>
        [Description("Коеффициент сжатия по оси y (0 - автоматически)")]
        [DefaultValue(0)]
        [Category("RALMEFENProperties")]
        public double HeightSqueezeCoef
        {
            get
            {
                return m_HeightSqueezeCoef;
            }
            set
            {
                m_HeightSqueezeCoef = value;
            }
        }

        [DefaultValue(false)]
        [Category("RALMEFENProperties")]
        [Description("Флаг разрешения контектных операций на метками к фонограммам")]
        public bool EnableContextLabelOperations
        {
            get
            {
                return m_enableContextLabelOperations;
            }
            set
            {
                m_enableContextLabelOperations = value;
            }
        }

        [DefaultValue(false)]
        [Category("RALMEFENProperties")]
        [Description("Флаг разрешения показ контектного меню для у метки")]
        public bool EnableMenuForLabel
        {
            get
            {
                return m_EnableMenuForLabel;
            }

            set
            {
                m_EnableMenuForLabel = value;
            }
        }

        [Description("Цвет текста метки")]
        [Category("RALMEFENProperties")]
        public Color TextLabelColor
        {
            get
            {
                return m_TextLabelColor;
            }

            set
            {
                m_TextLabelColor = value;
            }
        }

        /// <summary>
        /// Pixel height of one label level row. OnPaint reserves LevelCount rows of this height
        /// plus TextLabelTopMargin under each signal, DrawLabels places levels with it, and it is
        /// copied into each new TextLabelManager.
        /// </summary>
        [Description("Высота одного уровня в px.")]
        [DefaultValue(16)]
        [Category("RALMEFENProperties")]
        public int LevelHeightInPx
        {
            get
            {
                return m_levelLabelHeight;
            }

            set
            {
                m_levelLabelHeight = value;
            }
        }

        [DefaultValue(14)]
        [Description("Высота шрифта текста метки в px.")]
        [Category("RALMEFENProperties")]
        public int TextLabelFontHeightInPx
        {
            get
            {
                return m_levelLabelTextHeight;
            }

            set
            {
                m_levelLabelTextHeight = value;
            }
        }

        /// <summary>
        /// Gap added to each level row in the same reservation and placement formulas as
        /// LevelHeightInPx.
        /// </summary>
        [Description("Отступ между уровнями в px.")]
        [Category("RALMEFENProperties")]
        [DefaultValue(2)]
        public int TextLabelTopMargin
        {
            get
            {
                return m_textLabelTopMargin;
            }

            set
            {
                m_textLabelTopMargin = value;
            }
        }

        [DefaultValue(false)]
        [Description("Флаг разрешающий показ меню всегда.")]
        [Category("RALMEFENProperties")]
        public bool AlwaysShowMenu
        {
            get
            {
                return m_AlwaysShowMenu;
            }

            set
            {
                m_AlwaysShowMenu = value;
            }
        }

        [ToolboxItem(false)]
        public ITextLabelEditor TextLabelEditor
        {
            get { return m_textLabelEditor; }
            set { m_textLabelEditor = value; }
        }

        public Double StartSecond
        {
            get { return m_startSecond; }
        }

        public Double SecondsToShow
        {
            get { return m_secondsToShow; }
        }

        /// <summary>
        /// The three emo colours are read and written straight through ColorManager; this control
        /// keeps no field of its own for them.
        /// </summary>
        [DefaultValue("#A1DE96")]
        [Category("RALMEFENProperties")]
        [Description("Цвет эмо-слоя для минимального значения.")]
        public Color MinEmoColor
        {
            get
            {
                return ColorManager.MinColor;
            }

            set
            {
                ColorManager.MinColor = value;
            }
        }

        [DefaultValue("#FFFFFFA8")]
        [Category("RALMEFENProperties")]
        [Description("Цвет эмо-слоя для среднего значения.")]
        public Color MidEmoColor
        {
            get
            {
                return ColorManager.MidColor;
            }

            set
            {
                ColorManager.MidColor = value;
            }
        }

        [DefaultValue("#FFF5A8A8")]
        [Category("RALMEFENProperties")]
        [Description("Цвет эмо-слоя для максимального значения.")]
        public Color MaxEmoColor
        {
            get
            {
                return ColorManager.MaxColor;
            }

            set
            {
                ColorManager.MaxColor = value;
            }
        }

        /// <summary>
        /// Reads and writes FileWork.IsEmoJoint directly; the control keeps no copy.
        /// </summary>
        [DefaultValue(true)]
        [Description("Флаг объединения эмо-меток.")]
        [Category("RALMEFENProperties")]
        public bool IsEmoJoint
        {
            get
            {
                return FileWork.IsEmoJoint;
            }

            set
            {
                FileWork.IsEmoJoint = value;
            }
        }

        #region events
        /// <summary>
        /// Both arguments are times in seconds: the position when the drag began and the current
        /// position.
        /// </summary>
        public event PositionChangeDlg OnPositionChange;
        public event PositionChangeDlg OnPositionChangeBegin;
        public event PositionChangeDlg OnPositionChangeEnd;
        public event AgentSelectionChangeDlg OnAgentSelectionChange;
        public event Delegates.TDelegate<Guid> LabelSelected;
        /// <summary>
        /// Raised with the two times passed to Scroll; the window start moves by their difference.
        /// </summary>
        public event Delegates.TDelegate<double, double> OnOscillgramScrolled;
        public event TextLabelOperationEventHandler TextLabelOperation;
        #endregion

        /// <summary>
        /// InitializeComponent must run first because the tooltip info is fetched from
        /// toolTipManager, which it creates. The 50 ms timer repeats scrolling while a scroll
        /// button is held.
        /// </summary>
        public OscillogramBox()
        {
            InitializeComponent();

            ShowType = ShowTypeEnum.List;
            m_tooltipInfo = toolTipManager.GetUltraToolTip(this);
            m_btnLeft = new ScrollButtonManager(Resources.ShadowArrowLeft, ScrollButtonEnum.Left);
            m_btnRight = new ScrollButtonManager(Resources.ShadowArrowRight, ScrollButtonEnum.Right);

            MouseMove += OscillogramBox_MouseMove;
            Resize += OscillogramBox_Resize;
            MouseDown += OscillogramBox_MouseDown;
            MouseUp += OscillogramBox_MouseUp;
            MouseClick += OscillogramBox_MouseClick;
            MouseLeave += OscillogramBox_MouseLeave;
            MouseWheel += OscillogramBox_MouseWheel;
            m_scrollTimer.Tick += scrollTimer_Tick;
            m_scrollTimer.Interval = 50;

            // Both buttons start at the standard alpha until the pointer comes near them.
            m_alphaBalanceLeft = m_alphaBalanceRight = StandardAlphaBalance;
            m_maxlevel = 0;
        }

        void OscillogramBox_MouseClick(object sender, MouseEventArgs e)
        {
            Focus();
        }

        /// <summary>
        /// Stops cursor following until MouseUp so the view does not jump under the pointer. A left
        /// press checks the visible scroll buttons first, then edit mode, then a cursor grab. A
        /// right press starts a window drag only when the view is zoomed in.
        /// </summary>
        void OscillogramBox_MouseDown(object sender, MouseEventArgs e)
        {
            m_coursorFollowing.freezeFollowing = true;
            if (e.Button == MouseButtons.Left)
            {
                if (m_btnLeft.IsShowing)
                {
                    Rectangle rect = m_btnLeft.DrawingArea;
                    if (rect.Contains(e.Location))
                    {
                        m_isScrolling = true;
                        // Scroll(a, b) moves the start by a - b, so passing a larger second value
                        // moves the window earlier. The step is ScrollOffset pixels of time: 20 s
                        // over 700 px with offset 5 is about 0.143 s. The timer then keeps
                        // repeating with growing steps.
                        Scroll(m_startSecond, m_startSecond + m_secondsToShow / SignalsDrawArea.Width * ScrollOffset);
                        m_scrollSide = ScrollButtonEnum.Left;
                        m_scrollTimer.Start();
                        return;
                    }
                }
                if (m_btnRight.IsShowing)
                {
                    Rectangle rect = m_btnRight.DrawingArea;
                    if (rect.Contains(e.Location))
                    {
                        m_isScrolling = true;
                        // The same step with the sign reversed, so the window moves later.
                        Scroll(m_startSecond, m_startSecond - m_secondsToShow / SignalsDrawArea.Width * ScrollOffset);
                        m_scrollSide = ScrollButtonEnum.Right;
                        m_scrollTimer.Start();
                        return;
                    }
                }
                if (m_userEditMode)
                {
                    if (SignalsDrawArea.Contains(e.Location))
                    {
                        // Uses == on the configured maximum. At the limit, the oldest user label
                        // is removed before a new zero-length label is started at the time under
                        // the pointer.
                        if (m_userLabelList.Count == m_userLabelsMaxCount)
                        {
                            DeleteFirstUserLabel();
                        }

                        int xPos = e.X;
                        double time = PixToSec(xPos);
                        AddUserLabel(time);
                    }
                    return;
                }
                else
                {
                    // Двигаем бегунок
                    int diff = CursorPosInPix - e.X;
                    // A grab counts only within 10 px of the cursor line. DragPosOffset keeps the
                    // gap between pointer and cursor so the cursor does not jump to the pointer
                    // when dragging starts.
                    if (Math.Abs(diff) <= 10)
                    {
                        Capture = true;
                        m_cursorDragContext.DragPosOffset = diff;
                        m_cursorDragContext.StartPosition = m_cursorPosInSeconds;

                        if (m_phonogramLabelVisible)
                            m_cursorDragContext.CurrentPosition = m_cursorDragContext.StartPosition;

                        m_cursorDragContext.IsDnDInProcess = true;
                        if (OnPositionChangeBegin != null) OnPositionChangeBegin(m_cursorDragContext.StartPosition, m_cursorDragContext.CurrentPosition);
                    }
                }
            }

            if (e.Button == MouseButtons.Right)
            {
                // When the whole recording is visible there is nothing to drag, so the right
                // button only opens menus on release.
                if (m_secondsToShow != FullDuration)
                {
                    // Двигаем фонограмму
                    m_scrollDragContext.DragPosOffset = 0;
                    m_scrollDragContext.StartPosition = PixToSec(e.X);
                    m_scrollDragContext.IsDnDInProcess = true;
                    
                }
            }

        }

        /// <summary>
        /// Fades the scroll buttons by distance, extends a user label in edit mode, follows a
        /// cursor or window drag, then repaints and updates the tooltip.
        /// </summary>
        void OscillogramBox_MouseMove(object sender, MouseEventArgs e)
        {
            m_mouseLocation = e.Location;

            // Определение коэфициента прозрачности над кнопками.
            int diffLeft = Math.Min(Math.Abs(e.X - m_btnLeft.DrawingArea.Left), Math.Abs(e.X - m_btnLeft.DrawingArea.Right));
            // Distance is taken to the nearer edge of the button. Within 205 px the alpha is 255
            // minus the distance, so the edge gives 255, 40 px gives 215 and 204 px gives 51;
            // farther away the standard alpha is used.
            if (diffLeft < 205)
            {
                m_alphaBalanceLeft = 255 - diffLeft;
            }
            else
            {
                m_alphaBalanceLeft = StandardAlphaBalance;
            }

            int diffRight = Math.Min(Math.Abs(e.X - m_btnRight.DrawingArea.Left), Math.Abs(e.X - m_btnRight.DrawingArea.Right));
            if (diffRight < 205)
            {
                m_alphaBalanceRight = 255 - diffRight;
            }
            else
            {
                m_alphaBalanceRight = StandardAlphaBalance;
            }

            // While the left button is held in edit mode, the label being drawn is stretched to
            // the time under the pointer. The early return skips cursor dragging and tooltips in
            // this mode.
            if (m_userEditMode && e.Button == MouseButtons.Left)
            {
                if (SignalsDrawArea.Contains(e.Location))
                {
                    int xPos = e.X;
                    double time = PixToSec(xPos);

                    if (m_currentUserLabelGuid != Guid.Empty)
                    {
                        SetLabelDuration(m_currentUserLabelGuid, time);
                    }
                }
                return;
            }

            if (m_cursorDragContext.IsDnDInProcess)
            {
                int xPos = e.X;
                int xCursor = xPos + m_cursorDragContext.DragPosOffset;
                // The cursor is kept inside the signal area and off any visible scroll button, so
                // a drag cannot move it behind a button.
                xCursor = Math.Max(xCursor, SignalsDrawArea.Left + (m_btnLeft.IsShowing ? m_btnLeft.ButtonImage.Width : 0));
                xCursor = Math.Min(xCursor, SignalsDrawArea.Right - (m_btnRight.IsShowing ? m_btnRight.ButtonImage.Width : 0));

                CursorPosInPix = xCursor;
                m_cursorDragContext.CurrentPosition = m_cursorPosInSeconds;
                Invalidate();
                if (OnPositionChange != null)
                {
                    // Exceptions thrown by OnPositionChange subscribers are caught and ignored, so
                    // the drag keeps tracking the pointer.
                    try
                    {
                        OnPositionChange(m_cursorDragContext.StartPosition, m_cursorDragContext.CurrentPosition);
                    }
                    catch
                    {
                    }
                }
            }

            // StartPosition stays fixed while PixToSec uses the current window start, so the
            // grabbed time stays under the pointer. Grabbing time S at x0 and moving to x1 makes
            // Scroll set the start to S minus the seconds for (x1 - area left); before clamping, S
            // is again at x1.
            if (m_scrollDragContext.IsDnDInProcess)
            {
                int xPos = e.X;
                int xCursor = xPos + m_scrollDragContext.DragPosOffset;
                xCursor = Math.Max(xCursor, SignalsDrawArea.Left);
                xCursor = Math.Min(xCursor, SignalsDrawArea.Right);

                m_scrollDragContext.CurrentPosition = PixToSec(xCursor);
                Scroll(m_scrollDragContext.StartPosition, m_scrollDragContext.CurrentPosition);
            }

            Invalidate();

            ShowToolTip(e.Location);
        }

        /// <summary>
        /// Releases cursor following and stops button scrolling. A button-scroll release only
        /// resets the step and returns. Otherwise it finishes edit-mode labels, cursor drags and
        /// window drags, then builds menus for the right button.
        /// </summary>
        void OscillogramBox_MouseUp(object sender, MouseEventArgs e)
        {
            m_coursorFollowing.freezeFollowing = false;
            m_scrollTimer.Stop();
            if (m_isScrolling)
            {
                m_currentScrollOffset = ScrollOffset;
                m_isScrolling = false;
                return;
            }
            if (e.Button == MouseButtons.Left)
            {
                if (m_userEditMode)
                {
                    // The last label in m_userLabelList is taken as the one just drawn. A
                    // zero-length label is discarded, and so is one overlapping any accepted
                    // range; otherwise its range joins m_noneIntersectLabelDict for later overlap
                    // tests.
                    if (m_currentUserLabelGuid != Guid.Empty && m_userLabelList.Count > 0)
                    {
                        TextLabel textLabel = m_userLabelList[m_userLabelList.Count - 1];

                        if (textLabel.Duration == 0)
                        {
                            DeleteLabel(textLabel.Id);
                            m_userLabelList.Remove(textLabel);
                        }
                        else
                        {
                            KeyValuePair<double, double> pair = GetPairByLabel(textLabel);
                            if (IntersectWithOthers(pair))
                            {
                                DeleteLabel(textLabel.Id);
                                m_userLabelList.Remove(textLabel);
                            }
                            else
                            {
                                m_noneIntersectLabelDict.Add(textLabel.Id, pair);
                            }
                        }
                    }

                    m_currentUserLabelGuid = Guid.Empty;
                    return;
                }

                // Ends a cursor drag and reports start and end. The code below then moves the
                // cursor to the release point, so a drag end raises OnPositionChangeEnd twice and
                // a plain click raises it once with equal arguments.
                if (m_cursorDragContext.IsDnDInProcess)
                {
                    Capture = false;
                    m_cursorDragContext.IsDnDInProcess = false;
                    if (OnPositionChangeEnd != null)
                    {
                        OnPositionChangeEnd(m_cursorDragContext.StartPosition, m_cursorDragContext.CurrentPosition);
                    }
                }

                // Переставляем бегунок
                int newCursorPos = Math.Max(e.X, SignalsDrawArea.Left + (m_btnLeft.IsShowing ? m_btnLeft.ButtonImage.Width : 0));
                newCursorPos = Math.Min(newCursorPos, SignalsDrawArea.Right - (m_btnRight.IsShowing ? m_btnRight.ButtonImage.Width : 0));
                CursorPosInPix = newCursorPos;
                if (OnPositionChangeEnd != null)
                {
                    OnPositionChangeEnd(CursorPosInSeconds, CursorPosInSeconds);
                }
            }

            // Checked for any button; a right-drag of the window ends here and reports the grab
            // time and the last time under the pointer.
            if (m_scrollDragContext.IsDnDInProcess)
            {
                Capture = false;
                m_scrollDragContext.IsDnDInProcess = false;
                if (OnOscillgramScrolled != null)
                {
                    OnOscillgramScrolled(m_scrollDragContext.StartPosition, m_scrollDragContext.CurrentPosition);
                }
            }

            // The release point is kept for TextLabelOperationHandler, and the tag items are
            // rebuilt every time. With context operations enabled, the Add/Edit/Delete items are
            // appended and the menu is always shown. Otherwise, in edit mode, a user or edit label
            // under the pointer opens its own menu, and the tag menu appears only when
            // AlwaysShowMenu is set.
            if (e.Button == MouseButtons.Right)
            {
                m_contextMenuLocation = e.Location;
                InitTextLabelContextMenu(LabelsMenu);
                if (m_enableContextLabelOperations)
                {
                    AddContextLabelOperations(LabelsMenu, e.Location);
                    LabelsMenu.Show(this, e.Location);
                }
                else
                {
                    // Passes a lapse of 1 to the collection's point lookup; the first collection
                    // that returns a label sets m_currentLabelId.
                    SetCurrentLabel(e.Location, 1);

                    if (m_currentLabelId != Guid.Empty && m_userEditMode)
                    {
                        if (IsContainsLabel(m_userLabelList, m_currentLabelId))
                        {
                            if (m_userTagMenu != null)
                            {
                                m_userTagMenu.Show(this, e.Location);
                            }
                            return;
                        }
                        else if (IsContainsLabel(m_editLabelList, m_currentLabelId))
                        {
                            if (m_editTagMenu != null)
                            {
                                m_editTagMenu.Show(this, e.Location);
                            }
                            return;
                        }
                    }

                    if (m_AlwaysShowMenu)
                    {
                        LabelsMenu.Show(this, e.Location);
                    }
                }
            }
        }

        void OscillogramBox_MouseLeave(object sender, EventArgs e)
        {
            m_alphaBalanceLeft = m_alphaBalanceRight = StandardAlphaBalance;
        }

        /// <summary>
        /// Any wheel turn hides an open labels menu. With zoom enabled, each notch up zooms in by
        /// 1.1 and each notch down zooms out by 0.9, keeping the time under the pointer in place.
        /// </summary>
        void OscillogramBox_MouseWheel(object sender, MouseEventArgs e)
        {
            if (LabelsMenu != null)
            {
                LabelsMenu.Hide();
            }
            if (m_EnableZoom)
            {
                if (e.Delta > 0)
                {
                    ChangeScale(1.1, ZoomKind.StaticMousePointer);
                }
                else if (e.Delta < 0)
                {
                    ChangeScale(0.9, ZoomKind.StaticMousePointer);
                }
            }
        }

        /// <summary>
        /// Recomputes every signal for the new size once signals are loaded, then refreshes the
        /// tooltip if the four MousePosition checks pass.
        /// </summary>
        void OscillogramBox_Resize(object sender, EventArgs e)
        {
            if (m_initialized)
            {
                ShowPicture();
                Point pos = MousePosition;
                if (pos.X > this.PointToScreen(this.Location).X)
                {
                    Point pos2 = MousePosition;
                    if (pos2.X < this.PointToScreen(this.Location).X + Width)
                    {
                        Point pos3 = MousePosition;
                        if (pos3.Y > this.PointToScreen(this.Location).Y)
                        {
                            Point pos4 = MousePosition;
                            if (pos4.Y < this.PointToScreen(this.Location).Y + Height)
                            {
                                ShowToolTip(MousePosition);
                            }
                        }
                    }
                }
            }
        }

        private readonly static Font DefaultTimeLineFont = new Font("Small font", 10, FontStyle.Regular, GraphicsUnit.Pixel);
        private Font m_timeLineFont = DefaultTimeLineFont;

        /// <summary>
        /// Draws the timeline, then each recording row: background, labels behind, signals,
        /// separator. It then draws labels in front, the cursor and the scroll buttons. Nothing is
        /// drawn before LoadSignals.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_initialized)
            {
                Size size;

                Rectangle signalsArea = SignalsDrawArea;
                size = signalsArea.Size;

                m_timeLine.DrawItem(e.Graphics, m_timelineDrawArea.Location);

                // Rows get equal integer heights. Label levels are reserved from each row: with a
                // 280 px area, 2 rows (140 px) and 2 levels of 16 + 2 px, 36 px are reserved, the
                // signal gets 104 px and the scale is 104 / 140 ≈ 0.743.
                int signalHeight = size.Height / m_phonoList.Length;
                int correctHeight = signalHeight;

                int labelsCount = m_labels.LevelCount;
                if (labelsCount > 0)
                {
                    int freeSpaceForLabels = m_labels.LevelCount * (m_levelLabelHeight + m_textLabelTopMargin);

                    correctHeight = signalHeight;
                    signalHeight -= freeSpaceForLabels;
                    m_verticalLevelsScale = (double)signalHeight / (double)correctHeight;
                }
                else
                {
                    m_verticalLevelsScale = 1;
                }

                // With following on, the start is moved so the cursor is mid-screen. Scroll with
                // equal arguments then only clamps and recomputes. Nothing moves when the cursor
                // is less than half a width from the client's left edge.
                if (!m_coursorFollowing.freezeFollowing && !m_cursorDragContext.IsDnDInProcess)
                {
                    if (m_coursorFollowing.isFollowing)
                    {
                        if (LoadedPhonograms.Length > 0)
                        {
                            int left = CursorPosInPix - SignalsDrawArea.Width / 2;
                            if (left > 0)
                            {
                                m_startSecond = PixToSec(left);
                                if (Double.IsNaN(m_startSecond)) m_startSecond = 0;
                                Scroll(m_startSecond, m_startSecond);
                            }
                        }
                    }
                }
                // Labels whose Display value is above 1 go behind the signals, all others in
                // front. Each group is merged into one collection; DrawLabels places each label by
                // its own PhonogramIndex, so a single collection covers all rows.
                List<TextLabelContext> behindCntx = new List<TextLabelContext>();
                List<TextLabelContext> infrontCntx = new List<TextLabelContext>();

                m_labels.ToList().ForEach(x =>
                {
                    behindCntx.AddRange(x.Where(y => (int)y.TxtLabel.Display > 1));
                    infrontCntx.AddRange(x.Where(y => (int)y.TxtLabel.Display <= 1));
                });

                TextLabelCache labelsBehind = new TextLabelCache();
                labelsBehind.Add(new TextLabelContextCollection(behindCntx));
                TextLabelCache labelsInfront = new TextLabelCache();
                labelsInfront.Add(new TextLabelContextCollection(infrontCntx));

                for (int signalIndex = 0; signalIndex < m_phonoList.Length; signalIndex++)
                {
                    PhonogramDescriptorCollection phonogramCollection = m_phonoList[signalIndex];

                    int start = 0;
                    if (m_timeLinePosition == VerticalPositionEnum.Top)
                    {
                        // Row tops use the exact fractional row height, shifted down by the
                        // timeline when it is on top. Example: 280 px, 2 rows and a 20 px timeline
                        // on top give tops 20 and 160.
                        start = (int)(signalIndex * ((double)(size.Height) / m_phonoList.Length) + m_timeLineHeight);
                    }
                    else
                    {
                        start = (int)(signalIndex * ((double)(size.Height) / m_phonoList.Length));
                    }
                    // Fills the whole row including the label strip, with the full row height
                    // before label space is reserved.
                    e.Graphics.FillRectangle(new Pen(phonogramCollection.BackgroundColor).Brush, 0, start, ClientRectangle.Width, correctHeight);
                    if (PhonogramLabelVisible && phonogramCollection.LabelControlWidth > 0)
                    {
                        // Places the recording's name control at x 2, centred on the signal part
                        // of the row.
                        phonogramCollection.LabelControl.Location = new Point(2, ((signalHeight - phonogramCollection.LabelControl.Height) / 2) + start);
                    }
                    // Called once per row with all behind labels, so behind labels are painted
                    // under every row's signal pass.
                    DrawLabels(labelsBehind, e, labelsCount, signalHeight, size.Width);

                    for (int j = 0; j < phonogramCollection.Phonograms.Length; j++)
                    {
                        PhonogramContext phonoContext = phonogramCollection.Phonograms[j];

                        phonoContext.Signal.DrawItem(e.Graphics, start, signalHeight, size.Width, SignalsDrawArea.Left, m_verticalLevelsScale);
                        // A change in level count invalidates each signal's cached drawing,
                        // because its height has changed.
                        if (m_maxlevel != labelsCount)
                        {
                            phonoContext.Signal.SetNewDataFlag();
                        }

                        // A first recording with no samples gets a thick line along the bottom of
                        // its signal area instead of a waveform.
                        if (j == 0 &&
                            phonogramCollection.Phonograms.Length > 0 &&
                            phonogramCollection.Phonograms[0].PhonoDescriptor.PcmData.SamplesPerChannel == 0)
                        {
                            e.Graphics.DrawLine(new Pen(SystemColors.ActiveBorder, 3), 0, start + signalHeight, ClientRectangle.Width, start + signalHeight);
                        }
                    }
                }
                DrawLabels(labelsInfront, e, labelsCount, signalHeight, size.Width);
                // After a level-count change the signals are recalculated for the new height, and
                // the count is stored so this happens once per change.
                if (m_maxlevel != labelsCount)
                {
                    ShowPicture();
                    m_maxlevel = labelsCount;
                }
                // One-pixel border between the name strip and the signal area.
                e.Graphics.DrawLine(new Pen(SystemColors.ActiveBorder), new Point(SignalsDrawArea.Left - 1, 0), new Point(SignalsDrawArea.Left - 1, SignalsDrawArea.Bottom));

                double posInPercents = m_cursorPosInSeconds * 100 / m_fullDuration;
                DrawCursor(e.Graphics, posInPercents);

                m_btnLeft.IsShowing = m_btnRight.IsShowing = false;

                // The left button appears only when something lies before the window, and the
                // right button only when the window ends before FullDuration. Both are 15 px wide,
                // drawn with the alpha set by MouseMove.
                if (m_startSecond > 0)
                {
                    m_btnLeft.ViewItem(new Size(15, SignalsDrawArea.Height), m_timeLineHeight, 15);
                    m_btnLeft.DrawItem(e.Graphics, new SolidBrush(Color.FromArgb(m_alphaBalanceLeft, ScrollButtonColor)),
                        SignalsDrawArea.Left, m_timeLineHeight, SignalsDrawArea.Height);
                    m_btnLeft.IsShowing = true;
                }

                double restPart = m_startSecond + m_secondsToShow;
                if (restPart < FullDuration)
                {
                    m_btnRight.ViewItem(new Size(15, SignalsDrawArea.Height), m_timeLineHeight, 15);
                    m_btnRight.DrawItem(e.Graphics, new SolidBrush(Color.FromArgb(m_alphaBalanceRight, ScrollButtonColor)),
                        SignalsDrawArea.Right - m_btnRight.ButtonImage.Width, m_timeLineHeight, SignalsDrawArea.Height);
                    m_btnRight.IsShowing = true;
                }
            }
        }

        /// <summary>
        /// For each label, the first tag that is known and active decides that the label is drawn,
        /// once. Labels with no active tag are not drawn.
        /// </summary>
        private void DrawLabels(TextLabelCache _labels, PaintEventArgs e, int _levelCount, int _height, int _width)
        {
            if (_labels != null)
            {
                TextLabelTag labelTag = null;
                TextLabel textLabel = null;

                for (int i = 0; i < _labels.Count; i++)
                {
                    foreach (TextLabelContext cnx in _labels[i])
                    {
                        textLabel = cnx.TxtLabel;
                        foreach (string tag in textLabel.TextTags.Tags)
                        {
                            labelTag = m_labels.Tags[tag];
                            if (labelTag != null && labelTag.Active)
                            {
                                Rectangle signalsArea = SignalsDrawArea;
                                // Row top for the label's recording. A level above 0 puts the
                                // label in the reserved rows under the signal. Example: row 1 of 2
                                // over 280 px is 140; with a 104 px signal and level 2: 140 + 104
                                // + 18 = 262. Level 0 labels are drawn over the signal itself.
                                int top = (int)((double)(signalsArea.Size.Height) / m_phonoList.Length * textLabel.PhonogramIndex);

                                if (textLabel.Level > 0)
                                {
                                    top += _height + (textLabel.Level - 1) * (m_levelLabelHeight + m_textLabelTopMargin);
                                    if (top < 0)
                                    {
                                        break;
                                    }
                                }

                                int start = 0;
                                if (m_timeLinePosition == VerticalPositionEnum.Top)
                                {
                                    start = m_timeLineHeight;
                                }


                                // Level 0 labels overlap the signal, so their cached drawing is
                                // reset when the level count (and with it the signal height)
                                // changes.
                                if (m_maxlevel != _levelCount && textLabel.Level == 0)
                                {
                                    cnx.LabelManager.SetNewDataFlag();
                                }
                                // Geometry is recomputed for the current window on every paint
                                // before the label is drawn.
                                cnx.LabelManager.ViewLabel(SignalsDrawArea.Size, m_startSecond, m_secondsToShow, cnx.TxtLabel, _levelCount);

                                cnx.LabelManager.DrawItem(e.Graphics, start, _width, SignalsDrawArea.Left, top);
                                break;
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Draws a red line at the cursor with a 10 px translucent band on each side, over the
        /// signal and timeline height, clipped at the name strip. Nothing is drawn when HideCursor
        /// is set or the cursor is more than 10 px inside the strip. Example: strip 100, x 95 gives
        /// only a 5 px band starting at 100.
        /// </summary>
        private void DrawCursor(Graphics _gr, double _posInPercents)
        {
            if (m_HideCursor) return;
            int x = CursorPosInPix;
            if (x + 10 < m_labelsAreaWidth) return;

            int height;
            height = this.SignalsDrawArea.Height;

            height += m_timelineDrawArea.Height;
            Pen pen = new Pen(Color.FromArgb(50, 20, 40, 40));
            if (x < m_labelsAreaWidth)
            {
                _gr.FillRectangle(pen.Brush, m_labelsAreaWidth, 0, 10 - (m_labelsAreaWidth - x), height);
            }
            else
            {
                _gr.FillRectangle(pen.Brush, x + 1, 0, 10, height);
                if (x >= m_labelsAreaWidth)
                {
                    _gr.DrawLine(new Pen(Color.Red, 1), x, 0, x, height);
                }

                if (x - 10 - 1 < m_labelsAreaWidth)
                {
                    _gr.FillRectangle(pen.Brush, m_labelsAreaWidth, 0, x - m_labelsAreaWidth, height);
                }
                else
                {
                    _gr.FillRectangle(pen.Brush, x - 10, 0, 10, height);
                }
            }
        }

        /// <summary>
        /// Loads with the reader optimizer enabled.
        /// </summary>
        public void LoadSignals(PhonogramDescriptorCollection[] _phonograms)
        {
            LoadSignals(_phonograms, true);
        }

        /// <summary>
        /// Clears the label collections, user labels, edit labels and accepted ranges, then loads
        /// with the span computed from the recordings.
        /// </summary>
        public void LoadSignals(PhonogramDescriptorCollection[] _phonograms, bool _EnableReaderoptimizer)
        {
            m_labels.Clear();
            m_userLabelList = new List<TextLabel>();
            m_editLabelList = new List<TextLabel>();
            m_noneIntersectLabelDict = new Dictionary<Guid, KeyValuePair<double, double>>();
            LoadSignals(_phonograms, GetFullDuration(_phonograms), _EnableReaderoptimizer);
        }

        /// <summary>
        /// Acts only after a load, and only when the time changes; timeline settings are cleared
        /// and the view recomputed.
        /// </summary>
        public void SetStartTimeOffset(DateTime _startTime)
        {
            if (m_timeLine != null)
            {
                if (m_timeLine.StartTime != _startTime)
                {
                    m_timeLine.StartTime = _startTime;
                    m_timeLine.ClearSettings();
                    ShowPicture();
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Needs at least one recording, since LINQ Min throws InvalidOperationException on an
        /// empty sequence. The timeline starts at the earliest recording start. The view resets to
        /// the whole span with the cursor in the middle, and the Invoke calls need the control's
        /// handle to exist.
        /// </summary>
        public void LoadSignals(PhonogramDescriptorCollection[] _phonoList, double _fullDuration, bool _EnableReaderoptimizer)
        {
            DateTime ti = _phonoList.SelectMany(x => x.Phonograms).Select(x => x.PhonoDescriptor.StartTime).Min();
            m_timeLine = new TimeLineConstructor(ti);
            m_timeLine.TimelineFont = TimelineFont;

            m_startSecond = 0;
            m_maxlevel = 0;
            m_cursorPosInSeconds = _fullDuration / 2;
            m_fullDuration = _fullDuration;
            m_secondsToShow = m_fullDuration;
            m_phonoList = _phonoList;

            // Each group's share of height is its VertScale over this sum; weights 1 and 3 give
            // 0.25 and 0.75.
            double totalVertScale = 0; // эта переменная будет содрежать суммарный вес всех фонограмм

            m_labelsAreaWidth = 0;
            foreach (PhonogramDescriptorCollection phonies in m_phonoList)
            {
                m_labelsAreaWidth = (PhonogramLabelVisible)? Math.Max(m_labelsAreaWidth, phonies.LabelControlWidth) : 0;
                totalVertScale += phonies.VertScale;
            }
            for (int i = 0; i < m_phonoList.Length; i++)
            {
                PhonogramDescriptorCollection phonoCollection = m_phonoList[i];
                // Name controls become child controls. Their CheckedChanged is forwarded as
                // OnAgentSelectionChange.
                if (PhonogramLabelVisible && phonoCollection.LabelControlWidth > 0)
                {
                    Controls.Add(phonoCollection.LabelControl);
                    phonoCollection.CheckedChanged += phonoGroup_CheckedChanged;
                }
                for (int j = 0; j < phonoCollection.Phonograms.Length; j++)
                {
                    PhonogramContext phonoContext = phonoCollection.Phonograms[j];

                    double vertScaleArea = phonoCollection.VertScale / totalVertScale;
                    // Label times are shifted by the recording's own start offset so all labels
                    // share one time axis. PhonogramIndex is the group index i, which DrawLabels
                    // uses to pick the row.
                    TextLabelContextCollection textLabelCollection = AddLabelsToCollection(vertScaleArea, phonoContext.PhonoDescriptor.StartOffest, phonoContext.PhonoDescriptor.TextLabels);
                    foreach (TextLabelContext cnx in textLabelCollection)
                    {
                        cnx.TxtLabel.PhonogramIndex = i;
                    }
                    m_labels.Add(textLabelCollection);

                    phonoContext.SetSignal(
                        new SignalManager(
                            phonoContext.PhonoDescriptor.PcmData,
                            phonoContext.PhonoDescriptor.StartOffest,
                            phonoCollection.VertScale / totalVertScale,
                            phonoContext.PhonoDescriptor.ChannelColors,
                            phonoCollection.BackgroundColor));

                    // AsyncLoad is started through Invoke on the control's thread, with the
                    // squeeze coefficient fixed at this moment.
                    Invoke(new MethodInvoker(() =>
                    {
                        phonoContext.Signal.AsyncLoad(_EnableReaderoptimizer, m_HeightSqueezeCoef);
                    }));
                }
            }
            // Persisted hidden tags are applied to the new tag set. The pool thread then waits for
            // the loads and redraws, and m_initialized is set last so painting starts with
            // everything in place.
            HideLabels(m_labels.Tags);
            ThreadPool.QueueUserWorkItem(RedrawAtLoadFunc);
            AllowDrop = true;
            m_initialized = true;
        }

        /// <summary>
        /// Targets the first recording of the first group; does nothing when there is none.
        /// </summary>
        public void AddLabelsToPhonogramm(List<TextLabel> txtlabels)
        {
            string filename = GetFirstPhonoFilename();
            if (!String.IsNullOrEmpty(filename))
            {
                AddLabelsToPhonogramm(filename, txtlabels);
            }
        }

        public void AddLabelsToPhonogramm(List<TextLabel> txtlabels, bool isEdited)
        {
            string filename = GetFirstPhonoFilename();
            if (!String.IsNullOrEmpty(filename))
            {
                AddLabelsToPhonogramm(filename, txtlabels, isEdited);
            }
        }

        /// <summary>
        /// Labels added through the params or plain-list overloads are not marked as edit labels.
        /// </summary>
        public void AddLabelsToPhonogramm(String phonogramName, params TextLabel[] txtlabels)
        {
            AddLabelsToPhonogramm(phonogramName, new List<TextLabel>(txtlabels), false);
        }

        public void AddLabelsToPhonogramm(String phonogramName, List<TextLabel> txtlabels)
        {
            AddLabelsToPhonogramm(phonogramName, txtlabels, false);
        }

        /// <summary>
        /// Finds the first recording whose source name matches, appends the labels to its
        /// descriptor, builds their contexts and adds them to m_labels at the group index. It then
        /// reapplies hidden tags, repaints and returns; a name that matches nothing changes
        /// nothing.
        /// </summary>
        public void AddLabelsToPhonogramm(String phonogramName, List<TextLabel> txtlabels, bool isEdited)
        {
            // Recomputes the weight total and the name strip width the same way LoadSignals does,
            // so new label managers get the same height share.
            double totalVertScale = 0; // эта переменная будет содрежать суммарный вес всех фонограмм

            foreach (PhonogramDescriptorCollection phonies in m_phonoList)
            {
                m_labelsAreaWidth = (PhonogramLabelVisible) ? Math.Max(m_labelsAreaWidth, phonies.LabelControlWidth) : 0;
                totalVertScale += phonies.VertScale;
            }

            for (int i = 0; i < m_phonoList.Length; i++)
            {
                double offset = 0;
                foreach (PhonogramContext pg in m_phonoList[i].Phonograms)
                {
                    if (pg.PhonoDescriptor.PcmData.SourceName.Equals(phonogramName))
                    {
                        pg.PhonoDescriptor.TextLabels.AddRange(txtlabels);
                        offset += pg.PhonoDescriptor.StartOffest;
                    }
                    else
                    {
                        continue;
                    }

                    int k = 0;
                    List<TextLabelContext> TxtContext = new List<TextLabelContext>();
                    foreach (TextLabel label in txtlabels)
                    {
                        TxtContext.Add(new TextLabelContext(label));
                        TxtContext[k].LabelManager = new TextLabelManager(m_phonoList[i].VertScale / totalVertScale,
                            label.Duration,
                            label.StartOffest + offset,
                            label.Channel,
                            label.BackgroundColor,
                            m_minLabelWidth,
                            TextLabelColor,
                            m_levelLabelHeight,
                            m_levelLabelTextHeight,
                            m_textLabelTopMargin,
                            label.SecondBackgroundColor,
                            label.IsGradientLabels);
                        // Edit labels are tracked for edit-mode menus, and their ranges join the
                        // overlap set. Dictionary.Add throws on an Id that is already present.
                        if (isEdited)
                        {
                            m_editLabelList.Add(label);
                            m_noneIntersectLabelDict.Add(label.Id, GetPairByLabel(label));
                        }

                        k++;
                    }
                    // Contexts are added only when a collection exists at the group index;
                    // otherwise the labels go only into the descriptor's list.
                    if (i < m_labels.Count)
                    {
                        m_labels[i].AddRange(TxtContext);
                    }
                    HideLabels(m_labels.Tags);
                    // Refresh repaints at once, so the new labels show before the method returns.
                    Refresh();

                    return;
                }
            }
        }

        /// <summary>
        /// Only deactivates tags whose text is in m_HideLabels; active tags not in the list are
        /// left as they are.
        /// </summary>
        private void HideLabels(TextLabelTagCollection labels)
        {
            foreach (TextLabelTag tag in labels)
            {
                if (m_HideLabels.Contains(tag.Text))
                {
                    tag.Active = false;
                }
            }
        }

        /// <summary>
        /// Operates on m_selectedLabelId, which ShowToolTip sets from the label under the pointer;
        /// an empty old tag means only the new tag is added.
        /// </summary>
        public void AddTagToLabel(String newTag)
        {
            AddTagToLabel(newTag, String.Empty);
        }

        public void AddTagToLabel(String newTag, Guid labelId)
        {
            m_selectedLabelId = labelId;
            AddTagToLabel(newTag);
        }

        /// <summary>
        /// Only the first label with the selected Id is changed: the old tag is removed and the new
        /// one added. Nothing changes when no label has that Id.
        /// </summary>
        public void AddTagToLabel(String newTag, String oldTag)
        {
            foreach (TextLabelContextCollection cntxCol in m_labels)
            {
                for (int i = 0; i < cntxCol.Count; i++)
                {
                    if (cntxCol[i].TxtLabel.Id == m_selectedLabelId)
                    {
                        cntxCol[i].TxtLabel.TextTags.Remove(oldTag);
                        cntxCol[i].TxtLabel.TextTags.Add(newTag);
                        return;
                    }
                }
            }
        }

        public void AddTagToLabel(String newTag, String oldTag, Guid labelId)
        {
            m_selectedLabelId = labelId;
            AddTagToLabel(newTag, oldTag);
        }

        /// <summary>
        /// Clears m_initialized first so paints and resizes stop using the signals. It asks every
        /// signal to stop, then blocks until each reports LoadCompleted, logging every 500 ms of
        /// waiting. Each signal is then nulled under its lock so ShowPicture and SetPhonoChanColors
        /// see null.
        /// </summary>
        public void UnloadSignals()
        {
            m_initialized = false;
            m_maxlevel = 0;
            Controls.Clear();

            if (m_phonoList != null)
            {
                foreach (PhonogramDescriptorCollection phonoCollection in m_phonoList)
                {
                    if (phonoCollection.Phonograms != null)
                    {
                        foreach (PhonogramContext phonoContext in phonoCollection.Phonograms)
                        {
                            if (phonoContext.Signal != null)
                            {
                                // Interrupt async drawing
                                phonoContext.Signal.StopExecutionAsync();

                            }
                        }
                    }
                }
            }

            // Ожидаем завершения расчетов фонограмм
            {
                if (m_phonoList != null)
                {
                    PhonogramContext[] phonograms = PhonogramDescriptorCollection.GetAllPhonograms(m_phonoList);

                    foreach (PhonogramContext phonoContext in phonograms)
                    {
                        if (phonoContext.Signal != null && phonoContext.Signal.LoadCompleted != null)
                        {
                            while (!phonoContext.Signal.LoadCompleted.WaitOne(500))
                            {
                                Log.Debug("UnloadSignals: Signal.LoadCompleted.WaitOne");
                            }
                        }

                        // Предосторожность: после этой ф-ции ни одна фонограмма
                        // не должна использоваться с этим OscilogramBox-ом.
                        lock (phonoContext.SignalLocker)
                        {
                            phonoContext.SetSignalSafe(null);
                        }
                    }
                }
            }

            m_labels.Clear();
            m_userLabelList = new List<TextLabel>();
            m_editLabelList = new List<TextLabel>();
            m_noneIntersectLabelDict = new Dictionary<Guid, KeyValuePair<double, double>>();
            Invalidate();
        }

        /// <summary>
        /// Zooms by a factor (above 1 zooms in) around an anchor chosen by the zoom kind. It clamps
        /// the window to the recording span, recomputes the signals, hides the tooltip and clears
        /// the selected label. Signals must be loaded, as m_phonoList is read without a null check.
        /// </summary>
        public void ChangeScale(Double _coeff, ZoomKind _scaleKind)
        {
            // #21356: запрещаем зуммироваться ниже 1 дискрета по времени
            foreach (PhonogramDescriptorCollection phonograms in m_phonoList)
            {
                foreach (PhonogramContext phonogram in phonograms.Phonograms)
                {
                    // Zooming in is refused once any recording shows fewer samples than the signal
                    // area has pixels. At 44100 Hz, 0.01 s is 441 samples, so a 700 px area
                    // refuses to zoom in further. Zooming out is still allowed.
                    int sampleRate = phonogram.PhonoDescriptor.PcmData.SampleRate;
                    double visibleSamples = m_secondsToShow * sampleRate;

                    // можно зуммироваться только вверх, если сами не зумировались пока
                    // ниже 1 дискрета по времени. Если зумировались - то запрещаем любой
                    // зум, пока расчетное значение зума не вернется в нормальное
                    // положение (0.5 и более фреймов при данном зуме)
                    if (visibleSamples < SignalsDrawArea.Width && _coeff > 1) return;
                }
            }

            Double relativeSizeOfLeftPart;
            if (_scaleKind == ZoomKind.StaticCenter)
                relativeSizeOfLeftPart = 0.5;                       // размер левой части осциллограммы по отношению к размеру вы
            else if (_scaleKind == ZoomKind.StaticMousePointer)
            {
                // The anchor is the pointer's fraction across the signal area, clamped to 0..1.
                // For the cursor kind it is the cursor's fraction of the window, and for the
                // centre kind 0.5.
                relativeSizeOfLeftPart = (Double)(m_mouseLocation.X - m_labelsAreaWidth) / (Double)SignalsDrawArea.Size.Width; //размер левой части осциллограммы по отношению к размеру вы
                relativeSizeOfLeftPart = Math.Min(relativeSizeOfLeftPart, 1);
                relativeSizeOfLeftPart = Math.Max(relativeSizeOfLeftPart, 0);
            }
            else if (_scaleKind == ZoomKind.StaticCursor)
                relativeSizeOfLeftPart = (m_cursorPosInSeconds - m_startSecond) / m_secondsToShow;
            else
                throw new ApplicationException("Scale type is not supported.");

            Double m_fullDuration = this.FullDuration;
            // Moving the start by the removed time times the anchor fraction keeps the anchored
            // time in place. Example: 20 s shown from 10 s, factor 2, fraction 0.25: 10 s shown
            // from 12.5 s, and the time at the anchor stays 15 s.
            Double newSecondsToShow = m_secondsToShow / _coeff;
            Double resize = m_secondsToShow - newSecondsToShow;
            m_startSecond += resize * relativeSizeOfLeftPart;

            // A window longer than the recording shows it all from 0; a window running past the
            // end is moved back so it ends at FullDuration.
            if (m_fullDuration < newSecondsToShow)
            {
                newSecondsToShow = m_fullDuration;
                m_startSecond = 0;
            }
            else if (m_fullDuration < newSecondsToShow + m_startSecond)
                m_startSecond = m_fullDuration - newSecondsToShow;
            if (m_startSecond < 0 || Double.IsNaN(m_startSecond)) m_startSecond = 0;
            m_secondsToShow = newSecondsToShow;

            ShowPicture();
            HideToolTip();
            m_selectedLabelId = Guid.Empty;
        }

        /// <summary>
        /// Sets the window as given, without clamping, and recomputes the signals.
        /// </summary>
        public void ShowOscillogram(Double _startSecond, Double _secondsToShow)
        {
            m_startSecond = _startSecond;
            m_secondsToShow = _secondsToShow;
            ShowPicture();
        }

        /// <summary>
        /// True while the last tooltip pass found a label with an active tag under the pointer, or
        /// after an AddTagToLabel overload set an Id.
        /// </summary>
        public bool IsLabelSelected()
        {
            return !m_selectedLabelId.Equals(Guid.Empty);
        }

        /// <summary>
        /// Set by the right-click lookup in SetCurrentLabel, or by AddContextLabelOperations from
        /// the selected label.
        /// </summary>
        public Guid GetCurrentLabel()
        {
            return m_currentLabelId;
        }

        /// <summary>
        /// Removes the oldest user label from the display and from the user list. A user label that
        /// never got a length has no display context, so only the list entry is removed.
        /// </summary>
        public void DeleteFirstUserLabel()
        {
            if (m_userLabelList.Count == 0)
            {
                return;
            }

            TextLabel label = m_userLabelList[0];
            DeleteLabel(label.Id);
            m_userLabelList.Remove(label);
        }

        public void DeleteLastUserLabel()
        {
            if (m_userLabelList.Count == 0)
            {
                return;
            }

            TextLabel label = m_userLabelList[m_userLabelList.Count - 1];
            DeleteLabel(label.Id);
            m_userLabelList.Remove(label);
        }

        public void DeleteAllUserLabels()
        {
            while (m_userLabelList.Count > 0)
            {
                DeleteLabel(m_userLabelList[0].Id);
                m_userLabelList.Remove(m_userLabelList[0]);
            }
        }

        /// <summary>
        /// Returns (start, end) per user label with start ≤ end. A label drawn leftwards has a
        /// negative duration: start 5 with duration -2 gives (3, 5).
        /// </summary>
        public List<KeyValuePair<double, double>> GetUserLabelsPairs()
        {
            List<KeyValuePair<double, double>> pairList = new List<KeyValuePair<double, double>>();

            foreach (TextLabel label in m_userLabelList)
            {
                double first = label.StartOffest;
                double second = label.StartOffest + label.Duration;
                if (label.Duration < 0)
                {
                    first = second;
                    second = label.StartOffest;
                }

                pairList.Add(new KeyValuePair<double, double>(first, second));
            }
            return pairList;
        }

        public void SetPhonoChanColors(Color[] colors)
        {
            String filename = GetFirstPhonoFilename();
            if (!String.IsNullOrEmpty(filename))
            {
                SetPhonoChanColors(filename, colors);
            }
        }

        /// <summary>
        /// Updates the first recording with the given source name. It replaces the channel colours,
        /// recomputes the current window and blocks until the calculation finishes, all under the
        /// signal's lock. It returns after the first match, also when its signal is already null;
        /// an empty name or colour array throws.
        /// </summary>
        public void SetPhonoChanColors(String phonogramName, Color[] colors)
        {
            if (String.IsNullOrEmpty(phonogramName)) throw new ArgumentNullException("phonogramName");
            if (colors == null || colors.Length == 0) throw new ArgumentNullException("colors");

            for (int i = 0; i < m_phonoList.Length; i++)
            {
                if (m_phonoList[i].Phonograms != null)
                {
                    foreach (PhonogramContext pg in m_phonoList[i].Phonograms)
                    {
                        if (pg.PhonoDescriptor.PcmData.SourceName.Equals(phonogramName))
                        {
                            lock (pg.SignalLocker)
                            {
                                SignalManager signal = pg.Signal;
                                if (signal == null) return;

                                signal.ChanColors = colors;
                                signal.SetNewDataFlag();
                                signal.AsyncCalc(SignalsDrawArea.Size, m_startSecond, m_secondsToShow);
                                signal.CalculatedSignal.WaitOne();
                            }
                            Invalidate();
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the displayed context, its accepted range and its edit-list entry. The label
        /// stays in the descriptor's TextLabels list, and an unknown Id changes nothing.
        /// </summary>
        public void DeleteLabel(Guid labelId)
        {
            TextLabelContextCollection textCollection;
            TextLabelContext cntx = GetLabelById(labelId, out textCollection);

            if (cntx != null && textCollection != null)
            {
                if (m_noneIntersectLabelDict.ContainsKey(labelId))
                {
                    m_noneIntersectLabelDict.Remove(labelId);
                }

                DeleteEditLabel(labelId);
                textCollection.Remove(cntx);
                Invalidate();
            }
        }

        /// <summary>
        /// Empties every collection but keeps the collections, so later additions still find one
        /// per index. User labels, edit labels and accepted ranges are left as they are.
        /// </summary>
        public void DeleteAllLabels()
        {
            foreach (TextLabelContextCollection cntxCollection in m_labels)
            {
                cntxCollection.Clear();
            }
            Invalidate();
        }

        public void DeleteLabels(Guid[] labelIds)
        {
            foreach (Guid labelId in labelIds)
            {
                DeleteLabel(labelId);
            }
        }

        /// <summary>
        /// Same normalization as GetUserLabelsPairs, for displayed labels only; Ids not found are
        /// skipped, so the result can be shorter than the input.
        /// </summary>
        public List<KeyValuePair<double, double>> GetLabelsPairs(Guid[] labelIds)
        {
            List<KeyValuePair<double, double>> pairList = new List<KeyValuePair<double, double>>();

            foreach (Guid labelId in labelIds)
            {
                TextLabelContextCollection textCollection;
                TextLabelContext cntx = GetLabelById(labelId, out textCollection);

                if (cntx != null && textCollection != null)
                {
                    TextLabel label = cntx.TxtLabel;
                    double first = label.StartOffest;
                    double second = label.StartOffest + label.Duration;
                    if (label.Duration < 0)
                    {
                        first = second;
                        second = label.StartOffest;
                    }

                    pairList.Add(new KeyValuePair<double, double>(first, second));
                }
            }
            return pairList;
        }

        #region Scrolling
        /// <summary>
        /// Sets the window start without clamping, recomputes and repaints.
        /// </summary>
        public void TestScroll(double start)
        {
            this.m_startSecond = start;
            ShowPicture();
            this.Invalidate();
        }
        #endregion

        #region State Loading Saving
        /// <summary>
        /// Replaces the hidden-tag list when the file exists; errors are logged and the current
        /// list is kept. It must run before LoadSignals or AddLabelsToPhonogramm for the list to be
        /// applied to the loaded tags.
        /// </summary>
        public virtual void LoadState()
        {
            try
            {
                String filePath = Path.Combine(ConfigDirectory, DisabledLayoutsFile);

                if (File.Exists(filePath))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<string>));

                    using (Stream stream = File.OpenRead(filePath))
                    {
                        m_HideLabels = (List<string>)serializer.Deserialize(stream);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("OscillogramBox.LoadState", ex);
            }
        }

        /// <summary>
        /// Creates the folder when missing and truncates any existing file (FileMode.Create) before
        /// writing; errors are only logged.
        /// </summary>
        public virtual void SaveState()
        {
            try
            {
                if (!Directory.Exists(ConfigDirectory))
                {
                    Directory.CreateDirectory(ConfigDirectory);
                }

                String filePath = Path.Combine(ConfigDirectory, DisabledLayoutsFile);

                XmlSerializer serializer = new XmlSerializer(typeof(List<string>));

                using (Stream stream = new FileStream(filePath, FileMode.Create))
                {
                    serializer.Serialize(stream, m_HideLabels);
                }
            }
            catch (Exception ex)
            {
                Log.Error("OscillogramBox.SaveState", ex);
            }
        }

        #endregion

        #region Private

        // отображает часть фонограммы
        private void ShowPicture()
        {
            // First starts AsyncCalc for every signal for the current window, then lays out the
            // timeline while they run, then waits for each signal's result. This blocks the caller
            // until all are done. It needs a prior LoadSignals, since m_phonoList and m_timeLine
            // are used without null checks.
            Rectangle signalsArea = SignalsDrawArea;
            Size size = signalsArea.Size;

            PhonogramContext[] phonograms = PhonogramDescriptorCollection.GetAllPhonograms(m_phonoList);

            for (int i = 0; i < phonograms.Length; i++)
            {
                // The lock pairs with UnloadSignals, which nulls the signal under the same lock,
                // so a signal is never used after it has been dropped.
                lock (phonograms[i].SignalLocker)
                {
                    if (phonograms[i].Signal != null)
                    {
                        phonograms[i].Signal.AsyncCalc(size, m_startSecond, m_secondsToShow);
                    }
                }
            }

            m_timeLine.CalcTimeLine(m_timelineDrawArea.Size, TimeSpan.FromSeconds(m_startSecond), TimeSpan.FromSeconds(m_startSecond + m_secondsToShow));

            for (int i = 0; i < phonograms.Length; i++)
            {
                lock (phonograms[i].SignalLocker)
                {
                    if (phonograms[i].Signal != null)
                    {
                        phonograms[i].Signal.CalculatedSignal.WaitOne();
                    }
                }
            }

            Invalidate();
        }
        /// <summary>
        /// Converts a screen point to coordinates relative to the signal area's left edge, by
        /// removing the control's screen origin and the name strip width.
        /// </summary>
        private Point TranslatePosToClientCoords(Point _globalCoords)
        {
            Point clientBasePoint = this.PointToScreen(new Point(0, 0));
            return new Point(_globalCoords.X - clientBasePoint.X - m_labelsAreaWidth, _globalCoords.Y - clientBasePoint.Y);
        }
        /// <summary>
        /// Runs on a pool thread started by LoadSignals. Zoom is disabled while loading, and a
        /// counter makes overlapping loads restore the value saved by the first only when the last
        /// one ends.
        /// </summary>
        private void RedrawAtLoadFunc(Object _param)
        {
            try
            {
                lock (m_zoomLoadLocker)
                {
                    if (m_zoomLoadCount++ == 0) m_zoomBeforeLoad = m_EnableZoom;
                }
                m_EnableZoom = false;
                PhonogramContext[] phonograms = PhonogramDescriptorCollection.GetAllPhonograms(m_phonoList);
                WaitHandle[] loadHandles = new WaitHandle[phonograms.Length];
                WaitHandle[] newDataHandles = new WaitHandle[phonograms.Length];
                for (int i = 0; i < phonograms.Length; i++)         // составим массив ресетов для того чтобы ждать результата
                {
                    loadHandles[i] = phonograms[i].Signal.LoadCompleted;
                    newDataHandles[i] = phonograms[i].Signal.NewDataLoaded;
                }

                // ожидаем загрузки либо обновления данных
                while (!WaitHandle.WaitAll(loadHandles, 100, false))
                {
                    // если обновляются данные, то перерисовываем картинку
                    switch (WaitHandle.WaitAny(newDataHandles, 0, false))
                    {
                        case WaitHandle.WaitTimeout: break;
                        default: Invoke(new ThreadStart(ShowPicture)); break;
                    }
                }
                // A final redraw is queued once all loads are complete, without waiting for it.
                ThreadStart redrawDelegate = new ThreadStart(ShowPicture);
                BeginInvoke(redrawDelegate);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs even when the wait or an Invoke throws, so zoom is re-enabled.
                lock (m_zoomLoadLocker)
                {
                    if (--m_zoomLoadCount == 0) m_EnableZoom = m_zoomBeforeLoad;
                }
            }

        }

        private void TagMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Fires every 50 ms while a scroll button is held. The step grows by one pixel's worth of
        /// time per tick, so scrolling speeds up: with 20 s over 700 px, a step of 15 moves about
        /// 0.43 s.
        /// </summary>
        private void scrollTimer_Tick(object sender, EventArgs e)
        {
            m_currentScrollOffset++;
            switch (m_scrollSide)
            {
                case ScrollButtonEnum.Left:
                    Scroll(m_startSecond, m_startSecond + m_secondsToShow / SignalsDrawArea.Width * m_currentScrollOffset);
                    break;
                case ScrollButtonEnum.Right:
                    Scroll(m_startSecond, m_startSecond - m_secondsToShow / SignalsDrawArea.Width * m_currentScrollOffset);
                    break;
            }
        }

        /// <summary>
        /// Starts a zero-length label at the pressed time on both channels with an empty tag, and
        /// makes it the current one for MouseMove. It is displayed only after SetLabelDuration
        /// gives it a length and adds it to the first recording.
        /// </summary>
        private void AddUserLabel(double startPosition)
        {
            TextLabel label = new TextLabel(Guid.NewGuid(), String.Empty, startPosition, 0, ChannelsEnum.Both, UserLabelColor, new TextTags(String.Empty), 0);
            m_userLabelList.Add(label);
            m_currentUserLabelGuid = label.Id;
        }

        /// <summary>
        /// Stops after the first match, since removing from the list while enumerating it further
        /// would throw.
        /// </summary>
        private void DeleteEditLabel(Guid labelId)
        {
            foreach (TextLabel label in m_editLabelList)
            {
                if (label.Id == labelId)
                {
                    m_editLabelList.Remove(label);
                    break;
                }
            }
        }

        /// <summary>
        /// Treats ranges as closed intervals, so touching ends count as overlap: (2, 4) against (4,
        /// 6) returns true. With no accepted ranges it returns false.
        /// </summary>
        private bool IntersectWithOthers(KeyValuePair<double, double> pair)
        {
            foreach (KeyValuePair<double, double> other in m_noneIntersectLabelDict.Values)
            {
                if (pair.Key >= other.Key && pair.Key <= other.Value)
                {
                    return true;
                }
                if (pair.Value >= other.Key && pair.Value <= other.Value)
                {
                    return true;
                }
                if (other.Key >= pair.Key && other.Key <= pair.Value)
                {
                    return true;
                }
                if (other.Value >= pair.Key && other.Value <= pair.Value)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The span covered by all recordings: the largest start offset plus duration. Recording
        /// lengths 30 s at offset 0 and 20 s at offset 15 give 35 s; with no recordings it is 0.
        /// </summary>
        private double GetFullDuration(PhonogramDescriptorCollection[] _phonograms)
        {
            double fullDuration = 0;
            foreach (PhonogramContext phonogram in PhonogramDescriptorCollection.GetAllPhonograms(_phonograms))
            {
                fullDuration = Math.Max(fullDuration, phonogram.PhonoDescriptor.StartOffest + phonogram.PhonoDescriptor.PcmData.Duration);
            }
            return fullDuration;
        }

        /// <summary>
        /// Converts a client x to seconds within a recording that starts at the given offset. The
        /// time between offset and window start is added when the recording starts before the
        /// window. Example: start 10, offset 4, 20 s over 700 px, x at area left + 350 gives 6 + 10
        /// = 16.
        /// </summary>
        private double PixToRecordSec(int param, double offset)
        {
            double skipped = 0;
            if (offset < m_startSecond)
            {
                skipped = m_startSecond - offset;
            }
            return skipped + m_secondsToShow / SignalsDrawArea.Width * (param - SignalsDrawArea.Left);
        }

        /// <summary>
        /// With offset 0, the result is the window start plus the pixels' worth of time, which is
        /// the absolute time on the shared axis.
        /// </summary>
        private double PixToSec(int param)
        {
            return PixToRecordSec(param, 0);
        }

        /// <summary>
        /// Moves the window start by startPosition - currentPosition, clamps it to 0 and then to
        /// FullDuration minus the seconds shown. It recomputes, repaints and raises
        /// OnOscillgramScrolled with the original two values.
        /// </summary>
        private void Scroll(double startPosition, double currentPosition)
        {
            if (startPosition > currentPosition)
            {
                m_startSecond += startPosition - currentPosition;
            }
            else
            {
                m_startSecond -= currentPosition - startPosition;
            }
            if (m_startSecond < 0)
            {
                m_startSecond = 0;
            }
            double fullDuration = FullDuration;
            if (m_startSecond > fullDuration - m_secondsToShow)
            {
                m_startSecond = fullDuration - m_secondsToShow;
            }
            ShowPicture();
            Invalidate();
            if (OnOscillgramScrolled != null)
            {
                OnOscillgramScrolled(startPosition, currentPosition);
            }
        }

        /// <summary>
        /// Gate for OnPaint and Resize; set at the end of LoadSignals and cleared first in
        /// UnloadSignals.
        /// </summary>
        private Boolean m_initialized = false;

        private Double m_cursorPosInSeconds = 0;
        /// <summary>
        /// 0 means "not computed" for the lazy FullDuration getter.
        /// </summary>
        private Double m_fullDuration;
        /// <summary>
        /// Start and length in seconds of the visible window; every pixel-to-time conversion uses
        /// them.
        /// </summary>
        private Double m_startSecond;
        private Double m_secondsToShow;
        private VerticalPositionEnum m_timeLinePosition;
        private Boolean m_showTruthSign = false;

        private bool m_phonogramLabelVisible = true;
        private int m_alphaBalanceLeft = 0;
        private int m_alphaBalanceRight = 0;
        private Color m_scrollButtonColor = Color.Silver;
        private int m_scrollOffset = 5;
        /// <summary>
        /// Step in pixels for the next timer tick; grows while a scroll button is held and returns
        /// to ScrollOffset on release.
        /// </summary>
        private int m_currentScrollOffset = 5;
        private int m_standardAlphaBalance = 50;
        private ScrollButtonEnum m_scrollSide;
        private System.Windows.Forms.Timer m_scrollTimer = new System.Windows.Forms.Timer();
        private bool m_isScrolling = false;
        private CoursorFolloingContext m_coursorFollowing;
        private bool m_userEditMode;
        private bool m_showTagMenu = true;
        private ContextMenuStrip m_userTagMenu;
        private ContextMenuStrip m_editTagMenu;
        private bool m_HideCursor = false;
        private volatile bool m_EnableZoom = true;
        private readonly object m_zoomLoadLocker = new object();
        /// <summary>
        /// Count of RedrawAtLoadFunc runs still waiting; guarded by m_zoomLoadLocker together with
        /// m_zoomBeforeLoad.
        /// </summary>
        private int m_zoomLoadCount = 0;
        private bool m_zoomBeforeLoad = true;
        private double m_HeightSqueezeCoef = 0;
        private List<TextLabel> m_userLabelList = new List<TextLabel>();
        private List<TextLabel> m_editLabelList = new List<TextLabel>();
        /// <summary>
        /// Id of the user label being stretched with the mouse in edit mode; Guid.Empty between
        /// drags.
        /// </summary>
        private Guid m_currentUserLabelGuid = Guid.Empty;
        private UInt16 m_userLabelsMaxCount = 1;
        /// <summary>
        /// Accepted label ranges keyed by label Id, normalized to start ≤ end; a newly drawn user
        /// label is discarded if it overlaps any of them.
        /// </summary>
        private Dictionary<Guid, KeyValuePair<double, double>> m_noneIntersectLabelDict = new Dictionary<Guid, KeyValuePair<double, double>>();
        private bool m_enableContextLabelOperations;
        public bool m_EnableMenuForLabel = false;
        private bool m_AlwaysShowMenu = false;
        private ITextLabelEditor m_textLabelEditor;

        /// <summary>
        /// Where the last right-button release happened; TextLabelOperationHandler finds the target
        /// recording from it.
        /// </summary>
        private Point m_contextMenuLocation = new Point();

        #region RALMEFENProperties

        protected String m_configDirectory;
        private UltraToolTipInfo m_tooltipInfo;
        private PhonogramDescriptorCollection[] m_phonoList;
        private TimeLineConstructor m_timeLine;
        /// <summary>
        /// Label chosen by the last tooltip pass; used by tag edits and by the context operations.
        /// </summary>
        private Guid m_selectedLabelId = Guid.Empty;
        private Guid m_currentLabelId = Guid.Empty;
        private Color m_TextLabelColor = Color.Black;

        #endregion

        #endregion

        /// <summary>
        /// Non-edit labels only. A null list yields an empty collection, so every recording still
        /// gets a collection.
        /// </summary>
        private TextLabelContextCollection AddLabelsToCollection(double vertScaleArea, double xOffset, List<TextLabel> textLabels)
        {
            return AddLabelsToCollection(vertScaleArea, xOffset, textLabels, false);
        }

        private TextLabelContextCollection AddLabelsToCollection(double vertScaleArea, double xOffset, List<TextLabel> textLabels, bool isEdited)
        {
            int k = 0;
            List<TextLabelContext> txtContext = new List<TextLabelContext>();
            if (textLabels != null)
            {
                foreach (TextLabel label in textLabels)
                {
                    txtContext.Add(new TextLabelContext(label));
                    // Each manager gets the label's time shifted by the recording's start offset,
                    // the group's height share and the current size settings.
                    txtContext[k].LabelManager = new TextLabelManager(vertScaleArea,
                        label.Duration,
                        label.StartOffest + xOffset,
                        label.Channel,
                        label.BackgroundColor,
                        m_minLabelWidth,
                        TextLabelColor,
                        m_levelLabelHeight,
                        m_levelLabelTextHeight,
                        m_textLabelTopMargin,
                        label.SecondBackgroundColor,
                        label.IsGradientLabels);
                    if (isEdited)
                    {
                        m_editLabelList.Add(label);
                        m_noneIntersectLabelDict.Add(label.Id, GetPairByLabel(label));
                    }

                    k++;
                }
            }

            return new TextLabelContextCollection(txtContext);
        }

        /// <summary>
        /// Forwards a name control's CheckedChanged with the sending group. Exceptions from
        /// subscribers are caught and ignored.
        /// </summary>
        private void phonoGroup_CheckedChanged(object sender, EventArgs e)
        {
            if (OnAgentSelectionChange != null)
            {
                try
                {
                    OnAgentSelectionChange((PhonogramDescriptorCollection)sender);
                }
                catch
                {
                    // exception was thrown while calling External Event
                }
            }
        }

        private void SetCurrentLabel(Point point)
        {
            SetCurrentLabel(point, -1);
        }

        /// <summary>
        /// Clears the current label, then takes the first label any collection reports at the
        /// point. A non-negative lapse uses the lookup overload that takes it.
        /// </summary>
        private void SetCurrentLabel(Point point, int lapse)
        {
            if (m_labels == null)
            {
                return;
            }

            m_currentLabelId = Guid.Empty;
            TextLabelContext cntx;
            foreach (TextLabelContextCollection cntxCol in m_labels)
            {
                cntx = null;
                if (lapse >= 0)
                {
                    cntx = cntxCol.getLabelByPoint(point, lapse);
                }
                else
                {
                    cntx = cntxCol.getLabelByPoint(point);
                }

                if (cntx != null)
                {
                    m_currentLabelId = cntx.TxtLabel.Id;
                    break;
                }
            }
        }

        /// <summary>
        /// Builds tooltip text from the labels under the point. For each label it takes the first
        /// active tag, if the label allows tooltips, and collects its popup text plus truth sign
        /// per tag without duplicates. It also picks the selected label, preferring the first
        /// editable one.
        /// </summary>
        private void ShowToolTip(Point point)
        {
            if (m_labels != null)
            {
                String val = String.Empty;
                List<TextLabelContext> cntxList = new List<TextLabelContext>();
                m_selectedLabelId = Guid.Empty;
                // Ключи словаря - теги, значения - тексты подсказок меток с этими тегами
                Dictionary<String, List<String>> labelDictionary = new Dictionary<string, List<string>>();
                foreach (TextLabelContextCollection cntxCol in m_labels)
                {
                    cntxList.AddRange(cntxCol.getLabelsByPoint(point));
                }

                if (cntxList != null && cntxList.Count > 0)
                {
                    TextLabelTag labelTag = null;
                    val = String.Empty;
                    Guid labelId = Guid.Empty;
                    TextLabelContext lastContext = null;
                    foreach (TextLabelContext cntx in cntxList)
                    {
                        foreach (String tag in cntx.TxtLabel.TextTags.Tags)
                        {
                            labelTag = m_labels.Tags[tag];
                            if (labelTag != null && labelTag.Active && cntx.TxtLabel.ShowToolTip)
                            {
                                if (labelId == Guid.Empty)
                                {
                                    labelId = cntx.TxtLabel.Id;
                                }

                                if (lastContext == null && !cntx.TxtLabel.ReadOnly)
                                {
                                    lastContext = cntx;
                                }

                                if (val.Contains(cntx.TxtLabel.PopupText + GetTruthSign(cntx.TxtLabel.TextTags)))
                                {
                                    break;
                                }

                                if (!labelDictionary.ContainsKey(tag)) { labelDictionary.Add(tag, new List<string>()); }

                                String toolTipText = cntx.TxtLabel.PopupText + GetTruthSign(cntx.TxtLabel.TextTags);
                                if (labelDictionary[tag].Contains(toolTipText))
                                {
                                    break;
                                }
                                labelDictionary[tag].Add(toolTipText);
                                break;
                            }
                        }
                        // In List mode only the first label under the point is looked at; in Group
                        // mode all are collected.
                        if (ShowType == ShowTypeEnum.List)
                            break;
                    }
                    m_selectedLabelId = labelId;
                    if (lastContext != null)
                    {
                        m_selectedLabelId = lastContext.TxtLabel.Id;
                    }
                }

                foreach (String tag in labelDictionary.Keys)
                {
                    // Group mode writes "tag: texts" per line, with the word "есть" where a text
                    // equals its tag (ignoring case), and skips blank texts. List mode puts each
                    // text on its own line.
                    if (ShowType == ShowTypeEnum.Group)
                    {
                        val += tag;

                        if (labelDictionary[tag].Count == 1)
                        {
                            if (tag.Equals(labelDictionary[tag][0], StringComparison.CurrentCultureIgnoreCase))
                            {
                                val += ": есть";
                            }
                            else
                            {
                                if (labelDictionary[tag][0].Trim(' ').Length != 0)
                                {
                                    val += ": " + labelDictionary[tag][0] + " ";
                                }
                            }
                        }
                        else
                        {
                            val += ": ";
                            foreach (String _text in labelDictionary[tag])
                            {
                                if (tag.Equals(_text, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    val += "есть";
                                }
                                else
                                {
                                    if (_text.Trim(' ').Length != 0)
                                    {
                                        val += _text + " ";
                                    }
                                }
                            }
                        }

                        if (val.Length != 0)
                        {
                            val += "\n";
                        }
                    }
                    else
                    {
                        foreach (string _text in labelDictionary[tag])
                        {
                            if (val.Length != 0)
                            {
                                val += "\n";
                            }
                            val += _text + " ";
                        }
                    }
                }

                DateTime now = DateTime.Now;
                TimeSpan diff = now - m_lastTimeToolTip;
                // An empty result or disabled tooltips hide the tooltip and reset the throttle
                // state.
                if (!m_showTextLabelToolTip || String.IsNullOrEmpty(val))
                {
                    HideToolTip();
                    return;
                }

                // The same text is shown again only after 50 ms; changed text first hides the old
                // tooltip and is shown at once.
                if (diff.TotalMilliseconds > 50 || !m_lastToolTip.Equals(val))
                {
                    if (!m_lastToolTip.Equals(val))
                        toolTipManager.HideToolTip();
                    m_tooltipInfo.ToolTipText = val;
                    toolTipManager.ShowToolTip(this);
                    m_lastToolTip = val;
                    m_lastTimeToolTip = now;
                }
            }
        }

        /// <summary>
        /// Any exception on the way (no recordings, empty arrays, null members) yields null, which
        /// callers treat as "no target".
        /// </summary>
        private string GetFirstPhonoFilename()
        {
            string filename = null;
            try
            {
                filename = m_phonoList[0].Phonograms[0].PhonoDescriptor.PcmData.SourceName;
            }
            catch
            {
                // при исключительных ситуациях вернется null
            }

            return filename;
        }

        /// <summary>
        /// On the first drag step of a new user label, the label is not displayed yet: the second
        /// half gives it a length and adds it to the first recording. Later steps find its context
        /// and only update the duration, which is negative when dragging left.
        /// </summary>
        private void SetLabelDuration(Guid labelGuid, double endPos)
        {
            double duration;
            foreach (TextLabelContextCollection cntxCol in m_labels)
            {
                foreach (TextLabelContext cntx in cntxCol)
                {
                    if (cntx.TxtLabel.Id == labelGuid)
                    {
                        duration = endPos - cntx.TxtLabel.StartOffest;
                        cntx.SetNewDuration(duration);
                        Invalidate();
                        return;
                    }
                }
            }

            String filename = GetFirstPhonoFilename();
            if (String.IsNullOrEmpty(filename))
            {
                return;
            }

            TextLabel label = null;
            foreach (TextLabel txtLabel in m_userLabelList)
            {
                if (txtLabel.Id == labelGuid)
                {
                    label = txtLabel;
                    break;
                }
            }

            if (label == null)
            {
                return;
            }

            // A drag back to the start point leaves the label at zero length and undisplayed.
            if (endPos - label.StartOffest == 0)
            {
                return;
            }

            label.Duration = endPos - label.StartOffest;

            List<TextLabel> labels = new List<TextLabel>();
            labels.Add(label);
            AddLabelsToPhonogramm(filename, labels);
        }

        /// <summary>
        /// Linear search over all collections; returns the first match and its collection, or null
        /// with a null collection.
        /// </summary>
        private TextLabelContext GetLabelById(Guid labelId, out TextLabelContextCollection outLabelCollection)
        {
            outLabelCollection = null;
            TextLabelContext outLabelContext = null;

            foreach (TextLabelContextCollection cntxCol in m_labels)
            {
                for (int i = 0; i < cntxCol.Count; i++)
                {
                    if (cntxCol[i].TxtLabel.Id == labelId)
                    {
                        outLabelCollection = cntxCol;
                        outLabelContext = cntxCol[i];
                        return outLabelContext;
                    }
                }
            }
            return null;
        }

        private bool IsContainsLabel(List<TextLabel> labelList, Guid labelId)
        {
            foreach (TextLabel label in labelList)
            {
                if (label.Id == labelId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same start ≤ end normalization used for overlap tests and accepted ranges.
        /// </summary>
        private KeyValuePair<double, double> GetPairByLabel(TextLabel label)
        {
            double first = label.StartOffest;
            double second = label.StartOffest + label.Duration;
            if (label.Duration < 0)
            {
                first = second;
                second = label.StartOffest;
            }
            return new KeyValuePair<double, double>(first, second);
        }

        /// <summary>
        /// Detaches the handler from old items before clearing so removed items keep no reference
        /// to this control. It then adds one checkable item per tag when ShowTagMenu is set and
        /// either no label is selected or EnableMenuForLabel is set.
        /// </summary>
        private void InitTextLabelContextMenu(ContextMenuStrip _menu)
        {
            if (_menu != null)
            {
                ToolStripMenuItem menuItem = null;
                foreach (ToolStripItem item in _menu.Items)
                {
                    if ((menuItem = item as ToolStripMenuItem) != null)
                    {
                        menuItem.CheckedChanged -= TextLabelCheckedChangedHandler;
                    }
                }
                _menu.Items.Clear();

                if (!IsLabelSelected() || m_EnableMenuForLabel)
                {
                    if (m_showTagMenu)
                    {
                        foreach (TextLabelTag tag in m_labels.Tags)
                        {
                            menuItem = new ToolStripMenuItem(tag.Text);
                            menuItem.CheckOnClick = true;
                            menuItem.Checked = tag.Active;
                            menuItem.Tag = tag;
                            menuItem.CheckedChanged += TextLabelCheckedChangedHandler;
                            _menu.Items.Add(menuItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends label operations after the tag items, separated when tag items exist. An
        /// editable selected label gets Edit and Delete. Otherwise Add is offered unless the point
        /// is over a top timeline or the label is a desktop event; with no operation the separator
        /// is removed.
        /// </summary>
        private void AddContextLabelOperations(ContextMenuStrip _menu, Point _menuLocation)
        {
            if (_menu != null)
            {
                // Operation items and their separator carry an Operation tag, so this removes the
                // previous set before new items are added.
                ClearContextLabelOperations(_menu);

                TextLabelContext labelContext = null;
                TextLabelContextCollection labelCollection = null;
                bool editable = false;
                bool isDesktopEvent = false;
                if ((labelContext = GetLabelById(m_selectedLabelId, out labelCollection)) != null)
                {
                    editable = !labelContext.TxtLabel.ReadOnly;
                    m_currentLabelId = labelContext.TxtLabel.Id;
                    isDesktopEvent = labelContext.TxtLabel is TextLabelDesktopEvent;
                }

                ToolStripSeparator separator = null;
                if (_menu.Items.Count > 0)
                {
                    separator = new ToolStripSeparator();
                    separator.Tag = TextLabel.Operation.Undefined;
                    _menu.Items.Add(separator);
                }

                if (editable)
                {
                    _menu.Items.Add(CreateContextLabelOperationItem(TextLabel.Operation.Edit));
                    _menu.Items.Add(CreateContextLabelOperationItem(TextLabel.Operation.Delete));
                    return;
                }

                // Counts as over the timeline only when the timeline is on top and y is between 1
                // and its height.
                bool overTimeLine = m_timeLinePosition == VerticalPositionEnum.Top && _menuLocation.Y > 0 && _menuLocation.Y < m_timeLineHeight + 1;
                if (!overTimeLine && !isDesktopEvent)
                {
                    _menu.Items.Add(CreateContextLabelOperationItem(TextLabel.Operation.Add));
                    return;
                }

                if (separator != null)
                {
                    _menu.Items.Remove(separator);
                }
            }
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not shift items not yet checked.
        /// </summary>
        private void ClearContextLabelOperations(ContextMenuStrip _menu)
        {
            if (_menu != null)
            {
                for (int i = _menu.Items.Count - 1; i >= 0; i--)
                {
                    if (_menu.Items[i].Tag is TextLabel.Operation)
                    {
                        _menu.Items.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for Undefined. The Tag lets TextLabelOperationHandler pick the operation
        /// and lets ClearContextLabelOperations find the item again.
        /// </summary>
        private ToolStripItem CreateContextLabelOperationItem(TextLabel.Operation _operation)
        {
            ToolStripItem item = null;
            if (_operation != TextLabel.Operation.Undefined)
            {
                switch (_operation)
                {
                    case TextLabel.Operation.Add:
                        item = new ToolStripMenuItem(Resources.text_add_label, null, TextLabelOperationHandler);
                        break;
                    case TextLabel.Operation.Edit:
                        item = new ToolStripMenuItem(Resources.text_edit_label, null, TextLabelOperationHandler);
                        break;
                    case TextLabel.Operation.Delete:
                        item = new ToolStripMenuItem(Resources.text_delete_label, null, TextLabelOperationHandler);
                        break;
                }
                item.Tag = _operation;
            }
            return item;
        }

        /// <summary>
        /// Mirrors a tag item's check state into the tag and into the hidden list, without
        /// duplicate entries. It does not repaint.
        /// </summary>
        private void TextLabelCheckedChangedHandler(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            TextLabelTag tag = null;
            if (menuItem != null)
            {
                if ((tag = menuItem.Tag as TextLabelTag) != null)
                {
                    tag.Active = menuItem.Checked;
                    if (menuItem.Checked)
                    {
                        m_HideLabels.Remove(tag.Text);
                    }
                    else if (!m_HideLabels.Contains(tag.Text))
                    {
                        m_HideLabels.Add(tag.Text);
                    }
                }
            }
        }

        /// <summary>
        /// Runs only with a TextLabelEditor set and a recording under the menu point. Add creates a
        /// manual label at the time under the point and keeps it if the editor accepts. Edit opens
        /// the current label, and Delete asks for confirmation. A completed operation raises
        /// TextLabelOperation with the recording's source name.
        /// </summary>
        private void TextLabelOperationHandler(object sender, EventArgs e)
        {
            ToolStripItem item = sender as ToolStripItem;
            if (item != null && item.Tag is TextLabel.Operation && TextLabelEditor != null)
            {
                Point location = m_contextMenuLocation;
                PhonogramContext phonogram = null;
                location.X = location.X - SignalsDrawArea.X;
                int phonogramIndex = 0;

                if ((phonogram = GetPhonogram(location, out phonogramIndex)) != null)
                {
                    int xPos = 0;
                    bool done = false;
                    TextLabel.Operation operation = (TextLabel.Operation)item.Tag;
                    TextLabel label = null;
                    TextLabelContextCollection labelCollection = null;
                    TextLabelContext labelContext = null;

                    switch (operation)
                    {
                        case TextLabel.Operation.Add:
                            xPos = location.X + SignalsDrawArea.X - phonogram.Signal.Bounds.Left;
                            label = new TextLabel(Guid.NewGuid(), String.Empty, PixToRecordSec(xPos, phonogram.PhonoDescriptor.StartOffest), TextLabel.ManualLength, ChannelsEnum.Both, TextLabel.ManualClor, new TextTags(TextLabel.ManualGroup), false, 0, TextLabelDisplayEnum.InFrontOf, true, false);
                            label.PhonogramIndex = phonogramIndex;
                            if (TextLabelEditor.EditLabel(label))
                            {
                                AddLabelsToPhonogramm(phonogram.PhonoDescriptor.PcmData.SourceName, new TextLabel[] { label });
                                done = true;
                            }
                            break;
                        case TextLabel.Operation.Edit:
                            if ((labelContext = GetLabelById(GetCurrentLabel(), out labelCollection)) != null && TextLabelEditor != null)
                            {
                                label = labelContext.TxtLabel;
                                done = TextLabelEditor.EditLabel(label);
                            }
                            break;
                        case TextLabel.Operation.Delete:
                            if ((labelContext = GetLabelById(GetCurrentLabel(), out labelCollection)) != null &&
                                MessageBox.Show(Resources.text_delete_label_warning, String.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                label = labelContext.TxtLabel;
                                done = true;
                                DeleteLabel(label.Id);
                            }
                            break;
                    }

                    if (done)
                    {
                        OnTextLabelOperation(phonogram.PhonoDescriptor.PcmData.SourceName, label, operation);
                    }
                }
            }
        }

        /// <summary>
        /// Rows have equal heights of area height divided by row count, using integer division. A
        /// point matches a row only strictly inside it: 280 px, 2 rows and a 20 px timeline on top
        /// give rows (20, 160) and (160, 300). With no match it returns null and the index ends at
        /// the row count.
        /// </summary>
        private PhonogramDescriptorCollection GetPhonoCollection(Point _location, out int _phonogramIndex)
        {
            PhonogramDescriptorCollection collection = null;
            double height = SignalsDrawArea.Size.Height / m_phonoList.Length;
            double top = m_timeLinePosition == VerticalPositionEnum.Top ? m_timeLineHeight : 0;
            double bottom = top;
            _phonogramIndex = 0;

            for (int i = 0; i < m_phonoList.Length; i++)
            {
                bottom += height;
                if (top < _location.Y && _location.Y < bottom)
                {
                    collection = m_phonoList[i];
                    break;
                }
                top += height;
                _phonogramIndex++;
            }
            return collection;
        }

        /// <summary>
        /// Within the matched row, returns the first recording whose signal bounds contain x, ends
        /// included.
        /// </summary>
        private PhonogramContext GetPhonogram(Point _location, out int _phonogramIndex)
        {
            PhonogramContext phonogram = null;
            PhonogramDescriptorCollection collection = GetPhonoCollection(_location, out _phonogramIndex);
            if (collection != null)
            {
                foreach (PhonogramContext context in collection.Phonograms)
                {
                    Rectangle bounds = context.Signal.Bounds;
                    if (bounds.Left <= _location.X && _location.X <= context.Signal.Bounds.Right)
                    {
                        phonogram = context;
                        break;
                    }
                }
            }
            return phonogram;
        }

        /// <summary>
        /// Virtual so a derived control can handle operations before or instead of raising
        /// TextLabelOperation.
        /// </summary>
        protected virtual void OnTextLabelOperation(string _source, TextLabel _label, TextLabel.Operation _operation)
        {
            if (TextLabelOperation != null)
            {
                TextLabelOperation(this, new TextLabelOperationEventArgs(_source, _label, _operation));
            }
        }

        /// <summary>
        /// Empty unless ShowTruthSign is set; otherwise one of three texts on a new line, chosen by
        /// whether a "truth" tag, a "false" tag or neither is present.
        /// </summary>
        private string GetTruthSign(TextTags tags)
        {
            if (!m_showTruthSign)
            {
                return String.Empty;
            }

            if (tags.IsExist("truth"))
            {
                return Environment.NewLine + "Найдено верно.";
            }
            else if (tags.IsExist("false"))
            {
                return Environment.NewLine + "Найдено неверно.";
            }
            else
            {
                return Environment.NewLine + "Истинность не определена.";
            }
        }

        /// <summary>
        /// Resetting the last text and time lets the next ShowToolTip show immediately.
        /// </summary>
        private void HideToolTip()
        {
            toolTipManager.HideToolTip();
            m_lastToolTip = "";
            m_lastTimeToolTip = DateTime.MinValue;
        }
    }
}
