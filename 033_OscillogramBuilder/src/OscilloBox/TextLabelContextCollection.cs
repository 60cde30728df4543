using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using OscillogramBuilder.Annotations;

namespace OscillogramBuilder.OscilloBox
{
    /// <summary>
    /// Represents a context text label collection.
    /// </summary>
    internal class TextLabelContextCollection : IEnumerable<TextLabelContext>
    {
        #region Events

        /// <summary>
        /// Occurs when collection has been changed.
        /// </summary>
        public event EventHandler CollectionChanged;

        #endregion

        #region Fields

        private readonly List<TextLabelContext> m_labels;
        /// <summary>
        /// Mouse hit tolerance in pixels: a label counts as hit only when its distance is 0 or 1.
        /// </summary>
        private readonly int m_lapse = 2; // это расстояние в пикселях, на котором курсор мыши может отстоять от метки, чтобы ее определили - она выбралась.

        #endregion

        #region Properties
        /// <summary>
        /// Gets a label context by the specified identifier.
        /// </summary>
        public TextLabelContext this[int _index]
        {
            get
            {
                var ret = default(TextLabelContext);

                // An index outside 0..Count-1 yields null instead of throwing.
                lock (SyncRoot)
                    if (_index > -1 && _index < m_labels.Count)
                        ret = m_labels[_index];

                return ret;
            }
        }
        /// <summary>
        /// Gets tags.
        /// </summary>
        public IEnumerable<string> Tags
        {
            // Yields each tag text once per collection, in order of first appearance. The check is
            // case-sensitive, unlike TextLabelTag equality. Enumerated lazily and without the
            // lock.
            get
            {
                var handled = new List<string>();

                foreach (var context in m_labels)
                {
                    foreach (var tagText in context.TxtLabel.TextTags)
                    {
                        if (!handled.Contains(tagText))
                        {
                            handled.Add(tagText);
                            yield return tagText;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gets a sync object.
        /// </summary>
        private object SyncRoot
        {
            get { return ((ICollection)m_labels).SyncRoot; }
        }
        /// <summary>
        /// Gets the collection count.
        /// </summary>
        public int Count
        {
            get { return m_labels.Count; }
        }
        #endregion

        #region Methods

        public TextLabelContextCollection([CanBeNull] List<TextLabelContext> _labels)
        {
            // A null list yields an empty collection. A list that is passed in is kept, not
            // copied, so the caller still shares it.
            m_labels = _labels ?? new List<TextLabelContext>();
        }

        /// <summary>
        /// Gets the context of the text label nearest to the cursor by the specified pixel and with the specified radius.
        /// </summary>
        public TextLabelContext getLabelByPoint(Point _locationMouse)
        {
            return getLabelByPoint(_locationMouse, m_lapse);
        }

        /// <summary>
        /// Gets the context of the text label nearest to the cursor by the specified pixel and with the specified radius.
        /// </summary>
        public TextLabelContext getLabelByPoint(Point _locationMouse, int _lapse)
        {
            // A negative distance means the label has no image or the point is outside its
            // vertical band.
            int distance = 0;
            TextLabelContext ret = null;

            lock (SyncRoot)
                foreach (var label in m_labels)
                {
                    distance = label.LabelManager.getDistance(_locationMouse);

                    // When several labels qualify, the last one in list order wins.
                    if (distance < _lapse && distance >= 0)
                        ret = label;
                }

            return ret;
        }

        /// <summary>
        /// Gets the contextes of the text labels nearest to the cursor by the specified pixel and with the specified radius.
        /// </summary>
        public List<TextLabelContext> getLabelsByPoint(Point _locationMouse)
        {
            int distance = 0;
            var textLabels = new List<TextLabelContext>();

            lock (SyncRoot)
                foreach (var label in m_labels)
                {
                    // Returns every label within the default tolerance, for overlapping labels.
                    distance = label.LabelManager.getDistance(_locationMouse);

                    if (distance < m_lapse && distance >= 0)
                        textLabels.Add(label);
                }

            return textLabels;
        }

        /// <summary>
        /// Gets the contextes of the text labels nearest to the cursor by the specified position and with the specified radius.
        /// </summary>
        public TextLabelContext getLabelByPosition(int _locationPosition)
        {
            // Matches on X only, ignoring the vertical band; the last match wins.
            int distance = 0;
            TextLabelContext ret = null;

            lock (SyncRoot)
                foreach (var label in m_labels)
                {
                    distance = label.LabelManager.getDistance(_locationPosition);

                    if (distance < m_lapse && distance >= 0)
                        ret = label;
                }

            return ret;
        }

        /// <summary>
        /// Returns the list of labels that are under the current time position (including those that do not have a tooltip)
        /// </summary>
        public List<TextLabelContext> getToolTipByTimePosition(int timePositionMs)
        {
            lock (SyncRoot)
            {
                var currentLabels = new List<TextLabelContext>();

                // Offsets are in seconds, compared in ms. For example, StartOffest 1.5 with
                // Duration 0.2 covers 1500..1700 ms, both ends included. A negative duration never
                // matches.
                foreach (var label in m_labels)
                    if ((timePositionMs >= label.TxtLabel.StartOffest * 1000) &&
                        (timePositionMs <= (label.TxtLabel.StartOffest + label.TxtLabel.Duration) * 1000))
                        currentLabels.Add(label);

                // Returns null instead of an empty list when nothing is under the position.
                return currentLabels.Count > 0
                    ? currentLabels
                    : null;
            }
        }

        /// <summary>
        /// Provides raising OnCollectionChanged event.
        /// </summary>
        protected virtual void OnCollectionChanged(EventArgs e)
        {
            // The handler is copied first, so an unsubscribe on another thread between the check
            // and the call cannot cause a null call.
            var ch = CollectionChanged;
            if (ch != null)
                ch(this, e);
        }

        /// <summary>
        /// Adds the ranges.
        /// </summary>
        public void AddRange(IEnumerable<TextLabelContext> _contexts)
        {
            if (_contexts != null)
            {
                // Changes are taken under SyncRoot, like the lookups.
                lock (SyncRoot)
                    m_labels.AddRange(_contexts);
                OnCollectionChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Removes the specified _label.
        /// </summary>
        public bool Remove([NotNull] TextLabelContext _label)
        {
            var ret = false;

            if (_label != null)
            {
                lock (SyncRoot)
                    ret = m_labels.Remove(_label);
                // Raised even when the label was not found and nothing was removed.
                OnCollectionChanged(EventArgs.Empty);
            }

            return ret;
        }

        /// <summary>
        /// Clears the collection.
        /// </summary>
        public void Clear()
        {
            lock (SyncRoot)
                m_labels.Clear();
            OnCollectionChanged(EventArgs.Empty);
        }

        #endregion

        #region IEnumerable<TextLabelContext> Members

        /// <summary>
        /// Returns an enumerator that iterates through the specified collection.
        /// </summary>
        public IEnumerator<TextLabelContext> GetEnumerator()
        {
            return m_labels.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_labels.GetEnumerator();
        }

        #endregion
    }
}
