using System;
using System.Collections.Generic;
using System.Linq;

namespace __APP__
{
	/// <summary>
	/// This class is a ringbuffer that supports collection changed.
	/// </summary>
	internal sealed class CollectionObservable<T0>
	{
		#region Members
		private List<T0> _content;
		#endregion
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="__APP__.CollectionObservable`1"/> class.
		/// </summary>
		/// <param name="capacity">Capacity.</param>
		public CollectionObservable(int capacity = 10)
		{
			// A capacity under 1 becomes 1, while the list itself is pre-sized with the value as
			// passed.
			Capacity = (capacity < 1) ? 1 : capacity;
			_content = new List<T0>(capacity);
		}
		#endregion
		#region Public members
		/// <summary>
		/// Occurs when collection changed.
		/// </summary>
		public event Action<CollectionObservable<T0>, T0> OnCollectionChanged;

		/// <summary>
		/// Content this instance.
		/// </summary>
		public List<T0> Content {
			// The live list is returned, so callers reading it are not covered by the lock;
			// Current returns a copy.
			get { lock(this) { return _content; } }
		}

		/// <summary>
		/// The capacity of the buffer.
		/// </summary>
		public int Capacity;
		#endregion
		#region Internals
		/// <summary>
		/// Raises the on collection changed event.
		/// </summary>
		private void RaiseOnCollectionChanged(T0 object1)
		{
			if (OnCollectionChanged == null)
				return;

			// Handler exceptions are swallowed so a faulty listener cannot break Add, Remove or
			// Clear.
			try
			{
				OnCollectionChanged (this, object1);
			} catch { }
		}
		#endregion
		#region Public methods
		/// <summary>
		/// Add the specified object1.
		/// </summary>
		/// <returns>The add.</returns>
		/// <param name="object1">Object1.</param>
		public CollectionObservable<T0> Add(T0 object1)
		{
			lock (this)
			{
				// Enough of the oldest entries are dropped to leave room for one; for example with
				// Capacity 3 and 5 entries, 3 are removed and 3 remain after the add.
				if (_content.Count >= Capacity)
					_content.RemoveRange(0, 1 + _content.Count - Capacity);

				_content.Add(object1);
			}
			// The event fires outside the lock so a handler can call back into this buffer.
			RaiseOnCollectionChanged (object1);

			return this;
		}

		/// <summary>
		/// Remove the specified object1.
		/// </summary>
		/// <returns>The remove.</returns>
		/// <param name="object1">Object1.</param>
		public CollectionObservable<T0> Remove(T0 object1)
		{
			lock (this)
			{
				if (_content.Contains(object1))
					_content.Remove(object1);
			}
			// Remove and Clear notify with the default value, whether or not anything was removed.
			RaiseOnCollectionChanged (default(T0));

			return this;
		}

		/// <summary>
		/// Clear this instance.
		/// </summary>
		public CollectionObservable<T0> Clear()
		{
			lock (this)
			{
				_content.Clear();
			}
			RaiseOnCollectionChanged (default(T0));

			return this;
		}

        /// <summary>
        /// Current the specified take.
        /// </summary>
        /// <returns>The current.</returns>
        /// <param name="take">Take.</param>
        public List<T0> Current(int take = 0)
        {
            lock(this)
            {
                if (take > 0 && take < _content.Count)
                {
                    // This takes the newest entries; for example take 2 from 5 gives the last two
                    // in order.
                    return new List<T0>(_content.Skip(_content.Count - take).Take(take));
                }
                return new List<T0>(_content);
            }
        }

		/// <summary>
		/// Has the specified selectFunc.
		/// </summary>
		/// <returns>The has.</returns>
		/// <param name="selectFunc">Select func.</param>
		public bool Has(Func<T0, bool> selectFunc)
		{
			lock (this)
			{
				// This reports whether any element matches the predicate.
				return _content.Any (selectFunc);
			}
		}
		#endregion
	}
}
