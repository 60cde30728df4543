using System;

namespace OscillogramBuilder.OscilloBox
{
    /// <summary>
    /// Represents a text label tag.
    /// </summary>
    public class TextLabelTag
    {
        #region Fields
        private string m_text = string.Empty;
        private bool m_active;
        /// <summary>
        /// Cached hash code; valid because m_text never changes after construction.
        /// </summary>
        private int? m_hash = null;
        #endregion

        #region Properties
        /// <summary>
        /// Gets text.
        /// </summary>
        public string Text { get { return m_text; } }
        /// <summary>
        /// Gets or sets a text label visibility state by the tag.
        /// </summary>
        public bool Active { get { return m_active; } set { m_active = value; } }
        #endregion

        #region Methods
        /// <summary>
        /// Initializes a new instance of the type.
        /// </summary>
        /// <param name="_text">Text.</param>
        public TextLabelTag(string _text)
            : this(_text, true)
        { }
        /// <summary>
        /// Initializes a new instance of the type.
        /// </summary>
        /// <param name="_text">Text.</param>
        /// <param name="_active">Visibility state.</param>
        public TextLabelTag(string _text, bool _active)
        {
            // A null text is rejected so that Equals and GetHashCode can always use m_text.
            if (_text != null)
            {
                m_text = _text;
                m_active = _active;
            }
            else
                throw new ArgumentNullException("_text");
        }

        /// <summary>
        /// Determines whether the specified value is equal to the current value. Make a comparison in a case-insensitive manner.
        /// </summary>
        public override bool Equals(object obj)
        {
            var tag = obj as TextLabelTag;
            bool ret = tag != null;

            // Comparison ignores case, so "Noise" and "noise" are the same tag; Active takes no
            // part in equality.
            if (ret)
                ret = string.Compare(Text, tag.Text, true) == 0;

            return ret;
        }

        /// <summary>
        /// Gets a hash code for the current instance.
        /// </summary>
        public override int GetHashCode()
        {
            // Lower-cased so that tags equal under the case-insensitive Equals also share a hash
            // code.
            if (m_hash == null)
                m_hash = m_text.ToLower().GetHashCode();

            return m_hash.Value;
        }
        /// <summary>
        /// Gets text description.
        /// </summary>
        public override string ToString()
        {
            return m_text;
        }
        #endregion
    }
}
