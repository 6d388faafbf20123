/*
 * Wraps a Dictionary as a least-recently-used map: every member takes one lock, and an LruQueue
 * keeps keys in use order. Reading or writing through the indexer moves a key to the newest end;
 * when a write pushes the count past capacity, the oldest key is removed and its value disposed,
 * both as IDisposable and as a Java object. Remove, Clear and the count-based D dispose values
 * too, while the bool overloads of D let callers drop entries without disposing them.
 */
namespace A
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Object = Java.Lang.Object;
	internal sealed class LIU<TKey, TValue>:
		IDictionary<TKey, TValue>
	{
		private Dictionary<TKey, TValue> dictionary;
		private object syncRoot = new object();
		private ICollection<KeyValuePair<TKey, TValue>> collection;
		private int capacity;
		private Pelvedor.Collections.LruQueue<TKey> order = new Pelvedor.Collections.LruQueue<TKey>();
		public LIU(int capacity)
		{
			// A non-positive capacity falls back to 10; int.MaxValue skips preallocation and in
			// practice disables eviction.
			if(capacity <= 0)
				capacity = 10;
			this.dictionary = capacity == int.MaxValue ? new Dictionary<TKey, TValue>() : new Dictionary<TKey, TValue>(capacity);
			this.collection = this.dictionary;
			this.capacity = capacity;
		}
		public void Add(TKey key, TValue value)
		{
			lock(this.syncRoot)
			{
				if(this.ContainsKey(key))
					throw new ArgumentException(WEB.U(134231));
				this[key] = value;
			}
		}
		public bool ContainsKey(TKey key)
		{
			lock(this.syncRoot)
				return this.dictionary.ContainsKey(key);
		}
		public ICollection<TKey> Keys
		{
			get
			{
				lock(this.syncRoot)
					return this.dictionary.Keys;
			}
		}
		public bool Remove(TKey key) => this.D(key, true);
		public bool D(TKey key, bool dispose)
		{
			lock(this.syncRoot)
			{
				if(dispose && this.dictionary.TryGetValue(key, out var value))
				{
					(value as IDisposable)?.Dispose();
					(value as Object)?.Dispose();
				}
				bool removed = this.dictionary.Remove(key);
				this.order.Remove(key);
				return removed;
			}
		}
		/// <summary>
		/// Unlike the indexer getter, this lookup leaves use order unchanged.
		/// </summary>
		public bool TryGetValue(TKey key, out TValue value)
		{
			lock(this.syncRoot)
				return this.dictionary.TryGetValue(key, out value);
		}
		public ICollection<TValue> Values
		{
			get
			{
				lock(this.syncRoot)
					return this.dictionary.Values;
			}
		}
		public TValue this[TKey key]
		{
			get
			{
				TValue value;
				lock(this.syncRoot)
				{
					value = this.dictionary[key];
					this.order.Remove(key);
					this.order.Add(key);
					return value;
				}
			}
			set
			{
				lock(this.syncRoot)
				{
					this.dictionary[key] = value;
					this.order.Remove(key);
					this.order.Add(key);
					// Example: with capacity 2 holding a and b, setting c makes the count 3, so a,
					// the oldest, is removed and disposed.
					if(this.dictionary.Count > this.capacity)
					{
						this.Remove(this.order.Oldest);
						this.order.RemoveOldest();
					}
				}
			}
		}
		public void Add(KeyValuePair<TKey, TValue> item) => this.Add(item.Key, item.Value);
		public void Clear() => this.D(true);
		public void D(bool dispose)
		{
			lock(this.syncRoot)
			{
				if(dispose)
					this.dictionary.Values.All(DisposeValue);
				this.dictionary.Clear();
				this.order.Clear();
			}
		}
		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			lock(this.syncRoot)
				return this.collection.Contains(item);
		}
		/// <summary>
		/// Evicts up to count of the oldest entries, disposing each; with count 3 and two entries,
		/// both go and the loop stops on the empty queue.
		/// </summary>
		public void D(int count)
		{
			lock(this.syncRoot)
				while((--count >= 0) && (this.order.Count > 0))
					this.Remove(this.order.Oldest);
		}
		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			lock(this.syncRoot)
				this.collection.CopyTo(array, arrayIndex);
		}
		public int Count
		{
			get
			{
				lock(this.syncRoot)
					return this.dictionary.Count;
			}
		}
		public bool IsReadOnly => false;
		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			lock(this.syncRoot)
			{
				bool removed = this.collection.Remove(item);
				if(removed)
				{
					this.order.Remove(item.Key);
					(item.Value as IDisposable)?.Dispose();
				}
				return removed;
			}
		}
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			lock(this.syncRoot)
				return this.collection.GetEnumerator();
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			lock(this.syncRoot)
				return this.dictionary.GetEnumerator();
		}
		public TKey Z => this.order.Oldest;
		/// <summary>
		/// Goes through the indexer, so reading the oldest value also marks it newest.
		/// </summary>
		public TValue OldestValue => this[this.Z];
		/// <summary>
		/// Rotates the oldest key to the back of the queue; ULU.Trim calls this when it cannot
		/// evict that key, so its walk moves on.
		/// </summary>
		internal void D()
		{
			lock(this.syncRoot)
				this.order.RequeueOldest();
		}
		private static bool DisposeValue(TValue value)
		{
			(value as IDisposable)?.Dispose();
			(value as Object)?.Dispose();
			return true;
		}
	}
}
