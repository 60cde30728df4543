namespace OscillogramBuilder.OscilloBox
{
    /// <summary>
    /// Represents a context text label.
    /// </summary>
    internal class TextLabelContext
    {
        #region Fields
        private TextLabel m_txtLabel;
        private TextLabelManager m_label;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets an object <see cref="TextLabel"/>.
        /// </summary>
        internal TextLabel TxtLabel
        {
            // Holds the label data; LabelManager draws it and has to be set before SetNewDuration
            // or any hit test is used.
            get { return m_txtLabel; }
            set { m_txtLabel = value; }
        }
        /// <summary>
        /// Gets or sets a text label object.
        /// </summary>
        internal TextLabelManager LabelManager
        {
            get { return m_label; }
            set { m_label = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initializes a new instance of the type.
        /// </summary>
        public TextLabelContext(TextLabel _label)
        {
            m_txtLabel = _label;
        }
        /// <summary>
        /// Sets a new duration time of the text label.
        /// </summary>
        /// <param name="_duration">New duration.</param>
        public void SetNewDuration(double _duration)
        {
            // Both the label data and its drawing manager have to be updated so that hit tests and
            // drawing agree.
            m_txtLabel.Duration = _duration;
            m_label.SetNewDuration(_duration);
        }
        #endregion
    }
}
