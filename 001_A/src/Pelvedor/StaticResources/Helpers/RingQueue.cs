using System;
using System.Collections.Generic;
using System.Linq;


namespace Pelvedor.StaticResources.Helpers
{
    internal sealed class RingQueue<T>
    {
        private List<T> _items;

        /// <summary>
        /// Maximum number of elements.
        /// </summary>
        public int MaxCount;

        /// <summary>
        ///     Called whenever the queue changed. Param2: the added element, or "default()" after a removal or clear.
        /// </summary>
        public event Action<RingQueue<T>, T> Changed;

        /// <summary>
        ///     <param name="maxCount">Maximum number of elements.</param>
        ///     Example: new RingQueue(20);
        /// </summary>
        public RingQueue(int maxCount = 10)
        {
            // A value below 1 becomes 1, so the queue always holds at least one item.
            MaxCount = maxCount < 1 ? 1 : maxCount;
            _items = new List<T>(MaxCount);
        }

        /// <summary>
        ///     Returns all items as list.
        /// </summary>
        public List<T> Items
        {
            get
            {
                lock (this)
                {
                    return _items;
                }
            }
        }

        /// <summary>
        ///     Adds a new element.
        /// </summary>
        public RingQueue<T> Add(T item)
        {
            lock (this)
            {
                if (_items.Count >= MaxCount)
                    _items.RemoveRange(0, _items.Count - MaxCount + 1);
                _items.Add(item);
            }

            // Raised after the lock is released, so a handler runs without the lock held.
            OnChanged(item);
            return this;
        }

        // Internal function to handle the event call.
        private void OnChanged(T item)
        {
            // Copy to a temporary variable to be thread-safe.
            var tempChanged = Changed;
            if (tempChanged == null)
                // No one subscribed.
                return;

            // Exceptions from subscribers are swallowed, so Add, Remove and Clear always return
            // normally. A throwing handler still stops the handlers after it in the invocation
            // list.
            try
            {
                tempChanged(this, item);
            }
            catch
            {
                /* Exception in user code. */
            }
        }

        /// <summary>
        ///     Removes an element.
        /// </summary>
        public RingQueue<T> Remove(T item)
        {
            lock (this)
            {
                // Removes only the first equal occurrence; duplicates further back stay.
                if (_items.Contains(item))
                    _items.Remove(item);
            }

            // Raised even when the item was not found and nothing was removed.
            OnChanged(default(T));
            return this;
        }

        /// <summary>
        ///     Clears all items (resets the q).
        /// </summary>
        public RingQueue<T> Clear()
        {
            lock (this)
            {
                _items.Clear();
            }

            OnChanged(default(T));
            return this;
        }

        /// <summary>
        ///     Returns the latest n items as list, oldest first, or all items if n is not positive
        ///     or not less than the number of items.
        /// </summary>
        public List<T> GetLatest(int count = 0)
        {
            lock (this)
            {
                if (count > 0 && count < _items.Count)
                {
                    // With 5 items and count 2, this skips 3 and returns the 4th and 5th items.
                    return
                        _items.Skip(_items.Count - count).Take(count).ToList();
                }

                // Returns a copy, so changes to the result do not affect the queue.
                return new List<T>(_items);
            }
        }

        /// <summary>
        ///     Return true if the q contains an entry with the specified state.
        ///     Example: MessageQueue.ContainsWhere(entry => entry.State == EntryState.Scr).
        ///     For more Examples see https://msdn.microsoft.com/en-US/library/bfcke1bz.aspx.
        /// </summary>
        public bool ContainsWhere(Func<T, bool> predicate)
        {
            lock (this)
            {
                return _items.Any(predicate);
            }
        }
    }
}
