using System;
using System.Collections.Generic;

namespace OscillogramBuilder.OscilloBox
{
    /// <summary>
    /// Represents a data for the text label tags changed event.
    /// </summary>
    public class TextLabelTagsChangedEventArgs : EventArgs
    {
        #region Fields
        /// <summary>
        /// Keyed by TextLabelTag, which compares case-insensitively, so tags differing only in case
        /// share one entry.
        /// </summary>
        private Dictionary<TextLabelTag, TextLabel.Operation> m_elements = new Dictionary<TextLabelTag, TextLabel.Operation>();
        #endregion

        #region Properties
        /// <summary>
        /// Gets and sets specified text label operation.
        /// </summary>
        public TextLabel.Operation this[TextLabelTag _tag]
        {
            // Throws KeyNotFoundException for a tag that was never added.
            get { return m_elements[_tag]; }
            set { m_elements[_tag] = value; }
        }
        /// <summary>
        /// Gets a tags collection.
        /// </summary>
        public IEnumerable<TextLabelTag> Tags
        {
            get { return m_elements.Keys; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds the specified text label operations.
        /// </summary>
        /// <param name="_elements">Labels to be added.</param>
        /// <param name="_operation">Operation to be performed.</param>
        public void AddRange(IEnumerable<TextLabelTag> _elements, TextLabel.Operation _operation)
        {
            if (_elements != null)
                foreach (var element in _elements)
                    m_elements[element] = _operation;
        }
        #endregion
    }
}
