/*
 * A size-bounded dictionary that evicts the least recently used key once it holds more entries
 * than its capacity. Every member takes the same syncRoot lock. An LruQueue of keys records the
 * order of use, and both reading and writing through the indexer move a key to the newest end.
 * Removing by key, clearing and eviction dispose values that are IDisposable or Java objects,
 * unless a dispose flag of false is passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using Pelvedor.Core;

namespace A
{
	/// <summary>
	/// Concurrent Dictionary with OrderMode
	/// </summary>
	sealed class FDC<TKey, TValue> : IDictionary<TKey, TValue>
	{
		private Dictionary<TKey, TValue> dictionary;
		/// <summary>
		/// The same dictionary, typed as a collection of pairs so that its explicit Contains,
		/// CopyTo and Remove(item) members can be reached.
		/// </summary>
		private ICollection<KeyValuePair<TKey, TValue>> collection;
		private int capacity;

		public FDC(int capacity)
		{
			// A zero or negative capacity becomes 10. With int.MaxValue the dictionary is created
			// without preallocating, so that value acts as unbounded.
			if (capacity <= 0)
				capacity = 10;
			dictionary = capacity == int.MaxValue ? new Dictionary<TKey, TValue>() : new Dictionary<TKey, TValue>(capacity);
			collection = dictionary;
			this.capacity = capacity;
		}

		public void Add(TKey key, TValue value)
		{
			// The lock spans both the check and the insert, so two threads cannot both add the
			// same key. The nested locks in ContainsKey and the indexer re-enter the same monitor.
			// The insert goes through the indexer, so Add can evict.
			lock (syncRoot)
				if (!ContainsKey(key))
				{
					this[key] = value;
				}
				else
				{
					throw new ArgumentException(RMB.C(134510));
				}
		}

		public bool ContainsKey(TKey key)
		{
			lock (syncRoot)
				return dictionary.ContainsKey(key);
		}

		/// <summary>
		/// Returns the dictionary's live key view. The lock covers only fetching it, not later
		/// enumeration.
		/// </summary>
		public ICollection<TKey> Keys { get { lock (syncRoot) return dictionary.Keys; } }

		public bool Remove(TKey key) => Remove(key, true);

		public bool Remove(TKey key, bool dispose)
		{
			lock (syncRoot)
			{
				// The value is disposed before the entry is removed, and only if the key exists.
				if (dispose && dictionary.TryGetValue(key, out var value))
				{
					(value as IDisposable)?.Dispose();
					(value as Java.Lang.Object)?.Dispose();
				}
				var result = dictionary.Remove(key);
				order.Remove(key);
				return result;
			}
		}

		public bool TryGetValue(TKey key, out TValue value) { lock (syncRoot) return dictionary.TryGetValue(key, out value); }

		public ICollection<TValue> Values { get { lock (syncRoot) return dictionary.Values; } }

		public TValue this[TKey key]
		{
			get
			{
				lock (syncRoot)
				{
					// A missing key throws here, before the order is touched. Example with
					// capacity 3: after inserting A, B and C, reading A makes the order B, C, A,
					// so setting D then evicts B.
					var r = dictionary[key];
					order.Remove(key);
					order.Add(key);
					return r;
				}
			}
			set
			{
				lock (syncRoot)
				{
					dictionary[key] = value;
					order.Remove(key);
					order.Add(key);
					if (dictionary.Count > capacity)
					{
						Remove(order.Oldest);
						order.RemoveOldest();
					}
				}
			}
		}

		public void Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

		public void Clear() => Clear(true);

		public void Clear(bool dispose)
		{
			lock (syncRoot)
			{
				if (dispose)
					dictionary.Values.All(DisposeValue);
				dictionary.Clear();
				order.Clear();
			}
		}

		public bool Contains(KeyValuePair<TKey, TValue> item) { lock (syncRoot) return collection.Contains(item); }

		/// <summary>
		/// Stops early once the order is empty. Each removal disposes its value.
		/// </summary>
		public void RemoveOldest(int count) { lock (syncRoot) while (count-- > 0 && order.Count > 0) Remove(order.Oldest); }

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) { lock (syncRoot) collection.CopyTo(array, arrayIndex); }

		public int Count { get { lock (syncRoot) return dictionary.Count; } }

		public bool IsReadOnly => false;

		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			lock (syncRoot)
			{
				bool removed = collection.Remove(item);
				if (removed)
				{
					// Runs only when both the key and the value matched. This path disposes only
					// IDisposable values.
					order.Remove(item.Key);
					(item.Value as IDisposable)?.Dispose();
				}
				return removed;
			}
		}

		/// <summary>
		/// Only the creation of the enumerator is locked; enumerating it runs outside the lock.
		/// </summary>
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() { lock (syncRoot) return collection.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { lock (syncRoot) return dictionary.GetEnumerator(); }

		object syncRoot = new object();
		Pelvedor.Collections.LruQueue<TKey> order = new Pelvedor.Collections.LruQueue<TKey>();
		public TKey OldestKey => order.Oldest;

		/// <summary>
		/// Goes through the indexer, so reading the oldest value makes its key the newest.
		/// </summary>
		public TValue OldestValue => this[OldestKey];

		internal void RefreshOrder()
		{
			lock (syncRoot)
				order.RequeueOldest();
		}

		static bool DisposeValue(TValue value)
		{
			(value as IDisposable)?.Dispose();
			(value as Java.Lang.Object)?.Dispose();
			// Returning true keeps All iterating through every value.
			return true;
		}
	}
}
