/*
 * A dictionary with a size cap that evicts the least recently used key. Every read or write
 * through the indexer moves the key to the newest end of keyOrder, and a write past capacity
 * removes the oldest key. Removal through Remove, Z or Clear disposes values that are IDisposable
 * or Java objects. Most members lock on syncRoot.
 */
namespace A
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	using Android.Support.V4.App;

	sealed class VIJ<TKey, TValue> : IDictionary<TKey, TValue>
	{
		Dictionary<TKey, TValue> items;
		ICollection<KeyValuePair<TKey, TValue>> entries;
		readonly Object syncRoot = new Object ();
		readonly Pelvedor.Collections.LruQueue<TKey> keyOrder = new Pelvedor.Collections.LruQueue<TKey>();
		int capacity;

		public VIJ(Int32 capacity)
		{
			// A capacity of zero or less becomes 10. Int32.MaxValue skips preallocating the inner
			// dictionary to that size.
			if (capacity <= 0)
			{
				capacity = 10;
			}
			items = capacity == Int32.MaxValue ? new Dictionary<TKey, TValue> () : new Dictionary<TKey, TValue> (capacity);
			// The same dictionary viewed as a collection of pairs, used by Contains, CopyTo, pair
			// Remove and enumeration.
			entries = items;
			this.capacity = capacity;
		}

		public void Add (TKey key, TValue value)
		{
			lock (syncRoot)
			{
				// Add goes through the indexer, so a new key is queued and may cause an eviction.
				// Re-entering the lock here works because Monitor locks are re-entrant.
				if (!ContainsKey (key))
				{
					this [key] = value;
					return;
				}
				throw new ArgumentException (UXG.I (134231));
			}
		}

		public Boolean ContainsKey (TKey key)
		{
			Boolean result;
			lock (syncRoot)
			{
				result = items.ContainsKey (key);
			}
			return result;
		}

		public ICollection<TKey> Keys
		{
			get
			{
				ICollection<TKey> result;
				lock (syncRoot)
				{
					Dictionary<TKey, TValue>.KeyCollection keys = items.Keys;
					result = keys;
				}
				return result;
			}
		}

		public Boolean Remove (TKey key)
		{
			return this.Z (key, true);
		}

		/// <summary>
		/// When dispose is true and the key is present, the value is disposed before removal. The
		/// key is dropped from keyOrder either way. The return value tells whether the dictionary
		/// held the key.
		/// </summary>
		public Boolean Z (TKey key, Boolean dispose)
		{
			lock (this.syncRoot)
			{
				IDisposable disposable;
				if (dispose && this.items.ContainsKey (key))
				{
					disposable = (this.items [key] as IDisposable);
					if (disposable != null)
					{
						disposable.Dispose ();
						disposable = null;
					}
					Java.Lang.Object jobject = (this.items [key] as Java.Lang.Object);
					if (jobject != null)
					{
						jobject.Dispose ();
						jobject = null;
					}
				}
				Boolean result = this.items.Remove (key);
				TKey garbage = keyOrder.Remove (key);
				return result;
			}
		}

		public Boolean TryGetValue (TKey key, out TValue value)
		{
			Boolean result;
			lock (syncRoot)
			{
				result = items.TryGetValue (key, out value);
			}
			return result;
		}

		public ICollection<TValue> Values
		{
			get
			{
				ICollection<TValue> result;
				lock (syncRoot)
				{
					Dictionary<TKey, TValue>.ValueCollection values = items.Values;
					result = values;
				}
				return result;
			}
		}

		public TValue this[TKey key]
		{
			get
			{
				TValue result;
				lock (syncRoot)
				{
					// A missing key throws from the inner dictionary before keyOrder is touched. A
					// hit counts as a use and moves the key to the newest end.
					result = items [key];
					TKey garbage = keyOrder.Remove (key);
					TKey garbage2 = keyOrder.Add (key);
				}
				return result;
			}
			set
			{
				lock (syncRoot)
				{
					// Overwriting an existing key replaces the value without disposing the old one
					// and marks the key as newest.
					items [key] = value;
					TKey garbage = keyOrder.Remove (key);
					TKey garbage2 = keyOrder.Add (key);
					// Inserting one key past the capacity evicts the key at keyOrder.Oldest through
					// Remove, which disposes its value.
					if (items.Count > capacity)
					{
						Boolean garbage3 = Remove (keyOrder.Oldest);
						TKey garbage4 = keyOrder.RemoveOldest ();
					}
				}
			}
		}

		public void Add (KeyValuePair<TKey, TValue> item)
		{
			this.Add (item.Key, item.Value);
		}

		public void Clear ()
		{
			// Clear disposes every value, unlike Z(false).
			this.Z (true);
		}

		static bool DisposeValue (TValue value)
		{
			IDisposable disposable = value as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose ();
				disposable = null;
			}
			Java.Lang.Object jobject = value as Java.Lang.Object;
			if (jobject != null)
			{
				jobject.Dispose ();
				jobject = null;
			}
			// Returning true makes All visit every value instead of stopping at the first one.
			return true;
		}

		public void Z (Boolean dispose)
		{
			lock (this.syncRoot)
			{
				if (dispose)
				{
					Boolean garbage = items.Values.All (DisposeValue);
				}
				items.Clear ();
				keyOrder.Clear();
			}
		}

		public Boolean Contains (KeyValuePair<TKey, TValue> item)
		{
			Boolean result;
			lock (syncRoot)
			{
				result = entries.Contains (item);
			}
			return result;
		}

		/// <summary>
		/// Evicts up to count keys from keyOrder.Oldest and stops early when no key is left.
		/// </summary>
		public void Z (Int32 count)
		{
			lock (this.syncRoot)
			{
				// The decrement happens before the test. Example: count 2 runs the body for 1 and
				// 0, giving two evictions.
				while ((count = count - 1) >= 0)
				{
					if (keyOrder.Count == 0)
					{
						break;
					}
					Boolean garbage = Remove (keyOrder.Oldest);
				}
			}
		}

		public void CopyTo (KeyValuePair<TKey, TValue>[] array, Int32 arrayIndex)
		{
			lock (syncRoot)
			{
				entries.CopyTo (array, arrayIndex);
			}
		}

		public Int32 Count
		{
			get
			{
				Int32 result;
				lock (syncRoot)
				{
					result = items.Count;
				}
				return result;
			}
		}

		public Boolean IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public Boolean Remove (KeyValuePair<TKey, TValue> item)
		{
			Boolean result;
			lock (syncRoot)
			{
				// Succeeds only when both the key and the value match. On success only the
				// IDisposable path runs for the removed value.
				result = entries.Remove (item);
				if (result)
				{
					TKey garbage = keyOrder.Remove (item.Key);
					IDisposable disposable = item.Value as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose ();
					}
				}
			}
			return result;
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator ()
		{
			IEnumerator<KeyValuePair<TKey, TValue>> result;
			lock (syncRoot)
			{
				result = entries.GetEnumerator ();
			}
			return result;
		}

		IEnumerator IEnumerable.GetEnumerator ()
		{
			IEnumerator result;
			lock (syncRoot)
			{
				result = items.GetEnumerator ();
			}
			return result;
		}

		public TKey C
		{
			get
			{
				// Peeks at the oldest key without locking or reordering.
				return keyOrder.Oldest;
			}
		}

		public TValue OldestValue
		{
			get
			{
				// Reading through the indexer marks that key as newest, so the next C returns a
				// different key when more than one key is held.
				return this [C];
			}
		}

		internal void Z ()
		{
			lock (this.syncRoot)
			{
				keyOrder.RequeueOldest ();
			}
		}
	}
}
