/*
 * Stores items of type T in a dictionary keyed by each item's Index, so at most one item per key
 * is held. Each read and edit shown goes through OptionalLock on an optional shared monitor, and a
 * null monitor means no locking. Add, Remove and Clear run the AfterAdd or BeforeRemove callbacks
 * while the lock is held. They then raise IndexedCollectionChanged after releasing it, with an
 * IndexedCollectionChangedEventArgs describing the change. A read-only collection rejects each
 * edit with CollectionReadOnlyException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RALMEFEN.Utils
{
	public class IndexedCollection<T, I> : ICollection<T>
		where T : IIndexed<I>
	{
		#region Data

		public event EventHandler<IndexedCollectionChangedEventArgs<T, I>> IndexedCollectionChanged;

		private bool m_readonly;
		private object m_syncRoot;
		/// <summary>
		/// Set only while an Add, Remove or Clear is in progress. An edit that starts while it is
		/// set, including one made from AfterAdd or BeforeRemove, returns without changing
		/// anything.
		/// </summary>
		private IDisposable m_locker;
		private Dictionary<I, T> m_elements;

		public Action<T> AfterAdd { get; set; }
		public Action<T> BeforeRemove { get; set; }

		#endregion

		#region Public

		public T this[I _index]
		{
			get 
			{
				T result = default(T);

				// The default key (for example 0 or null) is never looked up and yields
				// default(T), the same as a missing key.
				if (!Object.Equals(_index, default(I))) {
					using (new OptionalLock(m_syncRoot)) {
						m_elements.TryGetValue(_index, out result);
					}
				}

				return result;
			}
		}

		public Int32 Count
		{
			get 
			{
				int count;

				using (new OptionalLock(m_syncRoot)) {
					count = m_elements.Count;
				}

				return count; 
			}
		}

		/// <summary>
		/// True whenever a monitor was supplied or created at construction.
		/// </summary>
		public Boolean IsSyncronized
		{
			get { return (m_syncRoot != null); }
		}

		public Boolean IsReadOnly
		{
			get { return m_readonly; }
		}

		#endregion

		#region Constructors

		public IndexedCollection(Boolean _syncronized)
			: this(null, false, _syncronized)
		{
		}

		public IndexedCollection(Object _syncRoot)
			: this(null, false, _syncRoot)
		{
		}

		/// <summary>
		/// A true flag creates a private monitor object; false passes null, so no call on this
		/// collection takes a lock.
		/// </summary>
		public IndexedCollection(IEnumerable<T> _values, Boolean _readonly, Boolean _syncronized)
			: this(_values, _readonly, _syncronized ? new Object() : null)
		{
		}

		public IndexedCollection(IEnumerable<T> _values, Boolean _readonly, Object _syncRoot)
		{
			if (_values != null) {
				// ToDictionary throws if two values share an Index, so duplicates in the initial
				// values make construction fail.
				m_elements = _values.ToDictionary(x => x.Index);
			} else {
				m_elements = new Dictionary<I, T>();
			}

			m_syncRoot = _syncRoot;
			m_readonly = _readonly;
		}

		#endregion

		#region ICollection<T> interface

		#region Edit methods

		public void Add(T _item)
		{
			if (m_readonly) {
				throw new CollectionReadOnlyException("Cannot clear readonly collection.");
			}

			if (_item == null) {
				throw new ArgumentNullException("_item");
			}

			if (m_locker == null) {
				try {
					Boolean added = false;
					m_locker = new OptionalLock(m_syncRoot);

					using (m_locker) {
						// An item whose Index is already present is ignored: no callback runs and
						// no event is raised.
						if (!m_elements.ContainsKey(_item.Index)) {
							m_elements.Add(_item.Index, _item);
							added = true;

							if (AfterAdd != null) {
								AfterAdd(_item);
							}
						}
					}

					if (added) {
						// Raised after the lock is released, so handlers run without holding the
						// monitor.
						IndexedCollectionChanged.Raize(this, new IndexedCollectionChangedEventArgs<T, I>(IndexedCollectionAction.Added, _item));
					}
				} finally {
					m_locker = null;
				}
			}
		}

		public Boolean Remove(T _item)
		{
			if (m_readonly) {
				throw new CollectionReadOnlyException("Cannot clear readonly collection.");
			}

			if (_item == null) {
				throw new ArgumentNullException("_item");
			}

			Boolean removed = false;
			T item = default(T);

			// Remove returns false both when the key is absent and when another edit is already in
			// progress.
			if (m_locker == null) {
				try {
					m_locker = new OptionalLock(m_syncRoot);

					using (m_locker) {
						// Only the key is compared. BeforeRemove receives the stored item, which
						// may be a different object with the same Index, while the event carries
						// the argument.
						if (m_elements.TryGetValue(_item.Index, out item)) {
							if (BeforeRemove != null) {
								BeforeRemove(item);
							}

							m_elements.Remove(_item.Index);
							removed = true;
						}
					}

					if (removed) {
						IndexedCollectionChanged.Raize(this, new IndexedCollectionChangedEventArgs<T, I>(IndexedCollectionAction.Removed, _item));
					}

				} finally {
					m_locker = null;
				}
			}

			return removed;
		}

		public void Clear()
		{
			if (m_readonly) {
				throw new CollectionReadOnlyException("Cannot clear readonly collection.");
			}

			if (m_locker == null) {
				try {
					Boolean changed = false;
					m_locker = new OptionalLock(m_syncRoot);

					using (var locker = m_locker) {
						if (this.Count > 0) {
							if (BeforeRemove != null) {
								// BeforeRemove sees every item before any of them is removed.
								foreach (var value in m_elements.Values) {
									BeforeRemove(value);
								}
							}

							m_elements.Clear();
							changed = true;
						}
					}

					if (changed) {
						IndexedCollectionChanged.Raize(this, new IndexedCollectionChangedEventArgs<T, I>(IndexedCollectionAction.Cleared));
					}
				} finally {
					m_locker = null;
				}
			}
		}

		#endregion

		#region Methods

		public Boolean Contains(T item)
		{
			Boolean result = false;

			if (item != null) {
				using (new OptionalLock(m_syncRoot)) {
					result = m_elements.ContainsKey(item.Index);
				}
			}

			return result;
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			using (new OptionalLock(m_syncRoot)) {
				// Values are copied to an array first; Array.Copy throws if the destination has
				// fewer than Count slots from arrayIndex on.
				Array.Copy(m_elements.Values.ToArray(), 0, array, arrayIndex, this.Count);
			}
		}

		public IEnumerator<T> GetEnumerator()
		{
			List<T> result = null;

			using (new OptionalLock(m_syncRoot)) {
				// Enumerates a copy taken under the lock, so iteration holds no lock and does not
				// see later edits.
				result = m_elements.Values.ToList();
			}

			return result.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion

		#endregion
	}

	public class IndexedCollectionChangedEventArgs<T, I> : EventArgs
		where T : IIndexed<I>
	{
		public T[] Elements { get; private set; }

		public IndexedCollectionAction Action { get; private set; }

		/// <summary>
		/// Cleared needs no elements; every other action must carry at least one, otherwise
		/// ArgumentNullException is thrown.
		/// </summary>
		public IndexedCollectionChangedEventArgs(IndexedCollectionAction _action, params T[] _elements)
		{
			switch (_action) {
				case IndexedCollectionAction.Cleared:
					break;
				default:
					if (_elements != null && _elements.Length > 0) {
						this.Elements = _elements;
					} else {
						throw new ArgumentNullException("_element");
					}
					break;
			}

			this.Action = _action;
		}
	}

	public class CollectionReadOnlyException : Exception
	{
		#region Constructors

		public CollectionReadOnlyException() { }
		public CollectionReadOnlyException(String _message) : base(_message) { }
		public CollectionReadOnlyException(String _message, Exception _innerException)
			: base(_message, _innerException) { }

		#endregion
	}
}
