/*
 * A size-bounded dictionary that evicts the least recently used entry and disposes values it
 * drops. Most members take the same lock, and usage records keys from oldest to newest use. Both
 * the indexer getter and setter move a key to the newest end, so reads count as use. Eviction and
 * Remove dispose values that implement IDisposable or derive from Java.Lang.Object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace A
{
	sealed class LruDictionary<TKey, TValue> : IDictionary<TKey, TValue>
	{
		Dictionary<TKey, TValue> items;
		ICollection<KeyValuePair<TKey, TValue>> collection;
		int capacity;
		object sync = new object();
		Pelvedor.Collections.LruQueue<TKey> usage = new Pelvedor.Collections.LruQueue<TKey>();

		public LruDictionary(int capacity)
		{
			// A zero or negative capacity becomes 10.
			if (capacity <= 0)
				capacity = 10;

			// int.MaxValue means the size is effectively unbounded, so the backing dictionary is
			// not presized to that size.
			items = capacity == int.MaxValue ? new Dictionary<TKey, TValue>() : new Dictionary<TKey, TValue>(capacity);
			collection = items;
			this.capacity = capacity;
		}

		public void Add(TKey key, TValue value)
		{
			lock (sync)
			{
				// The lock is reentrant, so calling ContainsKey and the indexer while holding it
				// does not deadlock. An existing key throws ArgumentException.
				if (!ContainsKey(key))
					this[key] = value;
				else
					throw new ArgumentException(BWU.J(134510));
			}
		}

		public bool ContainsKey(TKey key)
		{
			lock (sync)
				return items.ContainsKey(key);
		}

		public ICollection<TKey> Keys
		{
			get
			{
				lock (sync)
					return items.Keys;
			}
		}

		public bool Remove(TKey key)
		{
			return Remove(key, true);
		}

		public bool Remove(TKey key, bool dispose)
		{
			lock (sync)
			{
				TValue existing;
				// With dispose false the entry is only removed, and its value is left to the
				// caller.
				if (dispose && items.TryGetValue(key, out existing))
				{
					// Nothing is disposed when the key is absent.
					var disposable = (object)existing as IDisposable;
					if (disposable != null)
						disposable.Dispose();

					var javaObject = (object)existing as Java.Lang.Object;
					if (javaObject != null)
						javaObject.Dispose();
				}

				var removed = items.Remove(key);
				usage.Remove(key);
				return removed;
			}
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			lock (sync)
				return items.TryGetValue(key, out value);
		}

		public ICollection<TValue> Values
		{
			get
			{
				lock (sync)
					return items.Values;
			}
		}

		public TValue this[TKey key]
		{
			get
			{
				lock (sync)
				{
					var value = items[key];
					// Reading moves the key to the newest end, so entries that are read often
					// survive eviction.
					usage.Remove(key);
					usage.Add(key);
					return value;
				}
			}
			set
			{
				lock (sync)
				{
					items[key] = value;
					usage.Remove(key);
					usage.Add(key);

					// Example with capacity 2: setting a, then b, then c makes the count 3, so a,
					// the oldest key, is removed and its value disposed.
					if (items.Count > capacity)
					{
						Remove(usage.Oldest);
						usage.RemoveOldest();
					}
				}
			}
		}

		public void Add(KeyValuePair<TKey, TValue> item)
		{
			Add(item.Key, item.Value);
		}

		public void Clear()
		{
			Clear(true);
		}

		public void Clear(bool dispose)
		{
			lock (sync)
			{
				if (dispose)
					items.Values.All(DisposeValue);

				items.Clear();
				usage.Clear();
			}
		}

		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			lock (sync)
				return collection.Contains(item);
		}

		public void RemoveOldest(int count)
		{
			lock (sync)
			{
				// Removes up to count entries from the oldest end and stops early once usage has
				// no oldest key. A count of 0 or less removes nothing.
				while (--count >= 0 && usage.Oldest != null)
					Remove(usage.Oldest);
			}
		}

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			lock (sync)
				collection.CopyTo(array, arrayIndex);
		}

		public int Count
		{
			get
			{
				lock (sync)
					return items.Count;
			}
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			lock (sync)
			{
				// Removes only when both the key and the value match an entry.
				var removed = collection.Remove(item);
				if (removed)
				{
					usage.Remove(item.Key);

					var disposable = (object)item.Value as IDisposable;
					if (disposable != null)
						disposable.Dispose();
				}
				return removed;
			}
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			lock (sync)
				return collection.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			lock (sync)
				return ((IEnumerable)items).GetEnumerator();
		}

		public TKey OldestKey
		{
			get { return usage.Oldest; }
		}

		public TValue OldestValue
		{
			// Goes through the indexer, so reading the oldest value also marks it as most recently
			// used.
			get { return this[OldestKey]; }
		}

		internal void RefreshUsage()
		{
			lock (sync)
				usage.RequeueOldest();
		}

		static bool DisposeValue(TValue value)
		{
			var disposable = (object)value as IDisposable;
			if (disposable != null)
				disposable.Dispose();

			var javaObject = (object)value as Java.Lang.Object;
			if (javaObject != null)
				javaObject.Dispose();

			return true;
		}
	}
}
