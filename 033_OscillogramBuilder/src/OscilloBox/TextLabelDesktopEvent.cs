using System;
using System.Drawing;
using OscillogramBuilder.Annotations;

namespace OscillogramBuilder.OscilloBox
{
    /// <summary>
    /// Represents a text label that describes desktop event (application start/terminate).
    /// </summary>
    [UsedImplicitly]
    public class TextLabelDesktopEvent : TextLabel
    {
        #region Properties
        /// <summary>
        /// Gets or sets a state indicating whether a text label text rectangle should be drawn.
        /// </summary>
        public bool DrawTextRectangle { get; set; }
        /// <summary>
        /// Gets or sets a state indicating whether a text label shows application terminated mark.
        /// </summary>
        public bool DrawApplicationTerminatedMark { get; set; }
        /// <summary>
        /// Gets or sets a state indicating whether a text label shows application started mark.
        /// </summary>
        public bool DrawApplicationStartedMark { get; set; }
        /// <summary>
        /// Gets or sets started label color.
        /// </summary>
        public Color ApplicationStartedMarkColor { get; set; }
        /// <summary>
        /// Gets or sets a application name that is being executed at the time specified in the label.
        /// </summary>
        public string ApplicationName { get; set; }
        /// <summary>
        /// Gets or sets terminating or startig label width.
        /// </summary>
        public int ApplicationMarkWidth { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Initializes a new instance of the type.
        /// </summary>
        /// <param name="_id">Identifier GUID.</param>
        /// <param name="_popupText">Popup text.</param>
        /// <param name="_startOffest">Start offset in seconds.</param>
        /// <param name="_duration">Duration in seconds.</param>
        /// <param name="_channel">Channel identifier.</param>
        /// <param name="_backgroundColor">Beakground color.</param>
        /// <param name="_tags">Array of tags.</param>
        /// <param name="_display">Draw mode.</param>
        /// <param name="_showToolTip">Tooltip visibility state.</param>
        /// <param name="_isGradientLabels">Gradient filling.</param>
        /// <param name="_level">Horizontal level.</param>
        public TextLabelDesktopEvent(Guid _id, string _popupText, double _startOffest, double _duration, ChannelsEnum _channel,
            Color _backgroundColor, TextTags _tags, TextLabelDisplayEnum _display, bool _showToolTip = true,
            bool _isGradientLabels = false, int _level = 0)
            : base(_id, _popupText, _startOffest, _duration, _channel, _backgroundColor, _tags, true, _level, _display, _showToolTip, _isGradientLabels)
        {
            ApplicationMarkWidth = 5;
        }
        #endregion
    }
}
