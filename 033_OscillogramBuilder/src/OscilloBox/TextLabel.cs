using System;
using System.Drawing;

namespace OscillogramBuilder.OscilloBox
{
    /// <summary>
    /// Represents a text label visualized over the one channel oscillogram and presented in the main editor window.
    /// </summary>
    public class TextLabel
    {
        #region Constants
        /// <summary>
        /// Gets the default text label color.
        /// </summary>
        public static readonly Color ManualClor = Color.GreenYellow;
        /// <summary>
        /// Gets the default text label duration in seconds.
        /// </summary>
        public static readonly double ManualLength = 0.003; // in seconds
        /// <summary>
        /// Gets the default text label tag.
        /// </summary>
        public static readonly string ManualGroup = Properties.Resources.text_default_tag;
        /// <summary>
        /// Gets the position for manual added text labels
        /// </summary>
        public static readonly int ManualPosition = 10;
        #endregion

        #region Enums
        /// <summary>
        /// Enumerates text label operations.
        /// </summary>
        public enum Operation
        {
            /// <summary>
            /// Default value of the enum, used when no operation is set.
            /// </summary>
            Undefined,
            Add,
            Edit,
            Delete
        }
        #endregion

        #region Fields
        private Guid m_id = Guid.Empty;
        private string m_popupText = string.Empty;
        /// <summary>
        /// Labels are read-only unless a constructor passes false explicitly.
        /// </summary>
        private bool m_readOnly = true;
        /// <summary>
        /// May be negative; the manager then draws the label ending at StartOffest instead of
        /// starting there.
        /// </summary>
        private double m_duration;
        private Color m_backgroundColor = Color.Empty;
        /// <summary>
        /// Used for a gradient only when IsGradientLabels is also true.
        /// </summary>
        private Color m_secondBackgroundColor = Color.Empty;
        /// <summary>
        /// Stacking level; the cache takes the highest one to reserve vertical room, and popup text
        /// is drawn only for levels above 0.
        /// </summary>
        private int m_level;
        private double m_startOffest;
        private TextTags m_tags;
        private ChannelsEnum m_channel;
        private TextLabelDisplayEnum m_display = TextLabelDisplayEnum.InFrontOf;
        private bool m_showToolTip = true;
        private bool m_isGradientLabels;
        #endregion

        #region Properties
        /// <summary>
        /// Gets a text label id.
        /// </summary>
        public Guid Id { get { return m_id; } }
        /// <summary>
        /// Gets or sets a text label tags.
        /// </summary>
        public TextTags TextTags { get { return m_tags; } set { m_tags = value; } }
        /// <summary>
        /// Gets the channel name.
        /// </summary>
        public ChannelsEnum Channel { get { return m_channel; } }
        /// <summary>
        /// Gets or sets a duration in seconds.
        /// </summary>
        public double Duration { get { return m_duration; } set { m_duration = value; } }
        /// <summary>
        /// Gets or sets popup text.
        /// </summary>
        public string PopupText { get { return m_popupText; } set { m_popupText = value; } }

        /// <summary>
        /// Gets a start the offest from the oscillogram wave beginning in seconds.
        /// </summary>
        public double StartOffest { get { return m_startOffest; } }
        /// <summary>
        /// Gets or sets a label backgroud color.
        /// </summary>
        public Color BackgroundColor { get { return m_backgroundColor; } set { m_backgroundColor = value; } }
        /// <summary>
        /// Gets or sets a label second background color. If it is configured, the background has gradiend.
        /// </summary>
        public Color SecondBackgroundColor { get { return m_secondBackgroundColor; } set { m_secondBackgroundColor = value; } }
        /// <summary>
        /// Gets a value indicating whether a text label is read-only.
        /// </summary>
        public bool ReadOnly { get { return m_readOnly; } }
        /// <summary>
        /// Gets a text label level.
        /// </summary>
        public int Level { get { return m_level; } set { m_level = value; } }
        /// <summary>
        /// Gets a text label phonorgam index.
        /// </summary>
        public int PhonogramIndex { get; set; }
        /// <summary>
        /// Gets the label draw mode.
        /// </summary>
        public TextLabelDisplayEnum Display { get { return m_display; } }
        /// <summary>
        /// Gets or sets a value indicating whether a tooltip is shown when the cursor hovers over a label.
        /// </summary>
        public bool ShowToolTip
        {
            get
            {
                return m_showToolTip;
            }
            set
            {
                m_showToolTip = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether a label display with a gradien.
        /// </summary>
        public bool IsGradientLabels
        {
            get { return m_isGradientLabels; }
            set { m_isGradientLabels = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initializes a new instance of the type.
        /// </summary>
        public TextLabel(Guid _id, string _popupText, double _startOffest, double _duration, ChannelsEnum _channel,
            Color _backgroundColor, TextTags _tags, int _level = 0)
            : this(_id, _popupText, _startOffest, _duration, _channel, _backgroundColor, _tags, true, _level, TextLabelDisplayEnum.InFrontOf, true, false)
        { }
        /// <summary>
        /// Initializes a new instance of the type.
        /// </summary>
        public TextLabel(Guid _id, string _popupText, double _startOffest, double _duration, ChannelsEnum _channel,
            Color _backgroundColor, TextTags _tags, TextLabelDisplayEnum _display, bool _showToolTip = true, bool _isGradientLabels = false)
            : this(_id, _popupText, _startOffest, _duration, _channel, _backgroundColor, _tags, true, 0, _display, _showToolTip, _isGradientLabels)
        { }
        /// <summary>
        /// Initializes a new instance of the type.
        /// </summary>
        public TextLabel(Guid _id, string _popupText, double _startOffest, double _duration, ChannelsEnum _channel,
            Color _backgroundColor, TextTags _tags, bool _readOnly, int _level = 0, TextLabelDisplayEnum _display = TextLabelDisplayEnum.InFrontOf, bool _showToolTip = true,
            bool _isGradientLabels = false)
        {
            // SecondBackgroundColor is not a parameter and stays Color.Empty until it is set
            // afterwards.
            m_id = _id;
            m_popupText = _popupText;
            m_startOffest = _startOffest;
            m_duration = _duration;
            m_backgroundColor = _backgroundColor;
            m_channel = _channel;
            m_tags = _tags;
            m_readOnly = _readOnly;
            m_level = _level;
            m_display = _display;
            m_showToolTip = _showToolTip;
            m_isGradientLabels = _isGradientLabels;
        }
        #endregion
    }
}
