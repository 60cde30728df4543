using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace OscillogramBuilder.OscilloBox
{
    /// <summary>
    /// Represents a text label cache.
    /// </summary>
    internal class TextLabelCache : IEnumerable<TextLabelContextCollection>
    {
        #region Fields
        /// <summary>
        /// Highest Level among all labels, recomputed on every collection change; zero when the
        /// cache is empty or every label sits on level 0.
        /// </summary>
        private int m_levelCount;
        /// <summary>
        /// Its list's ICollection.SyncRoot serves as the lock for every guarded member of this
        /// cache.
        /// </summary>
        private List<TextLabelContextCollection> m_labels = new List<TextLabelContextCollection>();
        private TextLabelTagCollection m_tags = new TextLabelTagCollection();
        #endregion

        #region Properties
        /// <summary>
        /// Gets a label collection by the specified identifier.
        /// </summary>
        public TextLabelContextCollection this[int _index]
        {
            get
            {
                // An index outside 0..Count-1 yields null instead of throwing.
                var ret = default(TextLabelContextCollection);

                lock (SyncRoot)
                    if (_index > -1 && _index < m_labels.Count)
                        ret = m_labels[_index];

                return ret;
            }
        }
        /// <summary>
        /// Gets the label collection count.
        /// </summary>
        public int Count
        {
            // Read without taking the lock, so the value may be stale while another thread adds or
            // clears.
            get { return m_labels.Count; }
        }
        /// <summary>
        /// Gets a sync object.
        /// </summary>
        private object SyncRoot
        {
            get { return ((ICollection)m_labels).SyncRoot; }
        }
        /// <summary>
        /// Gets an internal tags.
        /// </summary>
        public TextLabelTagCollection Tags
        {
            get { return m_tags; }
        }
        /// <summary>
        /// Gets a maximum text labels level.
        /// </summary>
        public int LevelCount
        {
            get { return m_levelCount; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds the specified text label collection.
        /// </summary>
        /// <param name="_collection">Source text label collection.</param>
        public void Add(TextLabelContextCollection _collection)
        {
            if (_collection != null)
            {
                lock (SyncRoot)
                {
                    // Subscribing before the collection is stored means any later change to it
                    // rebuilds the tags and the level count.
                    _collection.CollectionChanged += new EventHandler(Label_CollectionChanged);
                    // Only tags present at add time are merged here; later changes arrive through
                    // Label_CollectionChanged.
                    m_tags.Add(_collection.Tags);
                    m_labels.Add(_collection);

                    foreach (var label in _collection)
                        if (label.TxtLabel.Level > m_levelCount)
                            m_levelCount = label.TxtLabel.Level;
                }
            }
        }
        /// <summary>
        /// Collection changed handler.
        /// </summary>
        private void Label_CollectionChanged(object sender, EventArgs e)
        {
            lock (SyncRoot)
            {
                var oldTags = m_tags;

                var oldTag = default(TextLabelTag);
                // The tag set is rebuilt from scratch; m_tags is swapped for a new instance rather
                // than edited in place, so a reference taken from Tags earlier keeps the old set.
                m_tags = new TextLabelTagCollection();
                m_levelCount = 0;

                foreach (var collection in m_labels)
                {
                    foreach (var tagText in collection.Tags)
                    {
                        // An existing tag object with the same text is reused so that its Active
                        // state survives the rebuild; only unseen texts get a fresh, active tag.
                        if ((oldTag = oldTags[tagText]) == null)
                            oldTag = new TextLabelTag(tagText);

                        m_tags.Add(oldTag);
                    }

                    // For example, labels on levels 0, 2 and 1 leave m_levelCount at 2.
                    foreach (var label in collection)
                        if (label.TxtLabel.Level > m_levelCount)
                            m_levelCount = label.TxtLabel.Level;
                }
            }
        }
        /// <summary>
        /// Clears a text label cache.
        /// </summary>
        public void Clear()
        {
            lock (SyncRoot)
            {
                // Handlers are detached first so that cleared collections no longer rebuild this
                // cache when they change later.
                foreach (var collection in m_labels)
                    collection.CollectionChanged -= Label_CollectionChanged;

                m_labels.Clear();
                m_tags.Clear();
                m_levelCount = 0;
            }
        }
        /// <summary>
        /// Gets the enumerator for the current cache.
        /// </summary>
        /// <returns>The enumerator object.</returns>
        public IEnumerator<TextLabelContextCollection> GetEnumerator()
        {
            // The enumerator is taken outside the lock; a concurrent Add or Clear makes List
            // enumeration throw.
            return m_labels.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_labels.GetEnumerator();
        }
        #endregion
    }
}
