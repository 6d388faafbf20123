/*
 * Keeps the most recent Size items in insertion order and drops the oldest when full. Add, Remove
 * and Clear raise Changed after they release the lock on the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	class CyclicList<T>
	{
		List<T> _items;

		public int Size;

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

		public event System.Action<CyclicList<T>, T> Changed;


		public CyclicList(int size = 10)
		{
			Size = size < 1 ? 1 : size;
			_items = new List<T>(size);
		}

		void FireChanged(T item)
		{
			if (Changed == null)
				return;
			
			try
			{
				Changed(this, item);
			}
			catch { }
		}

		/// <summary>
		/// With Size 3 and items a, b, c, adding d removes 1 + 3 - 3 = 1 item from the front,
		/// leaving b, c, d.
		/// </summary>
		public CyclicList<T> Add(T item)
		{
			lock (this)
			{
				if (_items.Count >= Size)
				{
					_items.RemoveRange(0, 1 + _items.Count - Size);
				}
				_items.Add(item);
			}
			FireChanged(item);
			return this;
		}

		public CyclicList<T> Remove(T item)
		{
			lock (this)
			{
				if (_items.Contains(item))
				{
					_items.Remove(item);
				}
			}
			FireChanged(default(T));
			return this;
		}

		public CyclicList<T> Clear()
		{
			lock (this)
			{
				_items.Clear();
			}
			FireChanged(default(T));
			return this;
		}

		/// <summary>
		/// A positive amount smaller than Count copies only the newest amount items; otherwise the
		/// whole list is copied.
		/// </summary>
		public List<T> Clone(int amount = 0)
		{
			lock (this)
			{
				if (amount > 0 && amount < _items.Count)
				{
					return new List<T>(_items.Skip(_items.Count-amount).Take(amount));
				}
				return new List<T>(_items);
			}
		}

		public bool Contains(Func<T, bool> comparer)
		{
			lock (this)
			{
				return _items.Any(comparer);
			}
		}
	}
}
