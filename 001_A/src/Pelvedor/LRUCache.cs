using System.Collections;
using System.Collections.Generic;
using Pelvedor.Collections;

namespace Pelvedor
{
	/// <summary>
	/// Dictionary that holds at most capacity entries (0 or int.MaxValue: no limit). Reading or writing a key
	/// makes it the most recently used; on overflow the least recently used entry is dropped. Entries are not
	/// disposed: their owners release them. Not thread safe; callers lock.
	/// </summary>
	internal sealed class LRUCache<TKey, TValue> : IDictionary<TKey, TValue>
	{
		private readonly Dictionary<TKey, TValue> items = new Dictionary<TKey, TValue>();
		private readonly LruQueue<TKey> usage = new LruQueue<TKey>();
		private readonly int capacity;

		public LRUCache(int capacity)
		{
			this.capacity = capacity <= 0 ? int.MaxValue : capacity;
		}

		public TValue this[TKey key]
		{
			get
			{
				var value = items[key];
				usage.Add(key);
				return value;
			}
			set
			{
				items[key] = value;
				usage.Add(key);
				if (items.Count > capacity)
					ReclaimLRU(items.Count - capacity);
			}
		}

		/// <summary>The least recently used key.</summary>
		public TKey FirstKey
		{
			get { return usage.Oldest; }
		}

		/// <summary>Makes the least recently used key the most recently used one.</summary>
		public void MoveFirst()
		{
			usage.RequeueOldest();
		}

		/// <summary>Drops the count least recently used entries (fewer when there are fewer).</summary>
		public void ReclaimLRU(int count)
		{
			while (--count >= 0 && usage.Count > 0)
				items.Remove(usage.RemoveOldest());
		}

		public ICollection<TKey> Keys
		{
			get { return items.Keys; }
		}

		public ICollection<TValue> Values
		{
			get { return items.Values; }
		}

		public int Count
		{
			get { return items.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public void Add(TKey key, TValue value)
		{
			items.Add(key, value);
			usage.Add(key);
			if (items.Count > capacity)
				ReclaimLRU(items.Count - capacity);
		}

		public void Add(KeyValuePair<TKey, TValue> item)
		{
			Add(item.Key, item.Value);
		}

		public bool ContainsKey(TKey key)
		{
			return items.ContainsKey(key);
		}

		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			return ((ICollection<KeyValuePair<TKey, TValue>>)items).Contains(item);
		}

		public bool Remove(TKey key)
		{
			usage.Remove(key);
			return items.Remove(key);
		}

		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			if (!((ICollection<KeyValuePair<TKey, TValue>>)items).Remove(item))
				return false;
			usage.Remove(item.Key);
			return true;
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			if (!items.TryGetValue(key, out value))
				return false;
			usage.Add(key);
			return true;
		}

		public void Clear()
		{
			items.Clear();
			usage.Clear();
		}

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			((ICollection<KeyValuePair<TKey, TValue>>)items).CopyTo(array, arrayIndex);
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}
}
