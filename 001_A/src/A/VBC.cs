/*
 * Keeps a bounded list of recent items that is guarded by a lock on the instance itself. Add drops
 * the oldest entries once MaxCount is reached. Every mutation raises Changed after the lock is
 * released. GetLast and Exists read under the lock and hand back copies or answers. Items hands
 * out the live list itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace A
{
	internal sealed class VBC<T>
	{
		private List<T> items;
		public int MaxCount;
		private Action<VBC<T>, T> changed;

		public event Action<VBC<T>, T> Changed
		{
			// Lock-free subscribe: the combine is retried until no other thread has swapped the
			// delegate in the meantime.
			add
			{
				Action<VBC<T>, T> action = changed;
				Action<VBC<T>, T> action1;

				do
				{
					action1 = action;
					Action<VBC<T>, T> action2 = (Action<VBC<T>, T>)Delegate.Combine(action1, value);
					action = Interlocked.CompareExchange<Action<VBC<T>, T>>(ref changed, action2, action1);
				}
				while (action != (object)action1);
			}
			remove
			{
				Action<VBC<T>, T> action = changed;
				Action<VBC<T>, T> action1;

				do
				{
					action1 = action;
					Action<VBC<T>, T> action2 = (Action<VBC<T>, T>)Delegate.Remove(action1, value);
					action = Interlocked.CompareExchange<Action<VBC<T>, T>>(ref changed, action2, action1);
				}
				while (action != (object)action1);
			}
		}

		public List<T> Items
		{
			get
			{
				bool flag = false;
				List<T> list;

				try
				{
					Monitor.Enter(this, ref flag);
					list = items;
				}
				finally
				{
					if (flag)
					{
						Monitor.Exit(this);
					}
				}

				return list;
			}
		}

		public VBC(int maxCount = 10)
		{
			this.MaxCount = (maxCount < 1 ? 1 : maxCount);
			this.items = new List<T>(maxCount);
		}

		/// <summary>
		/// Runs outside the lock, so handlers can call back into this instance. An exception from a
		/// handler is swallowed, and the handlers after it in the chain do not run.
		/// </summary>
		private void OnChanged(T item)
		{
			if (changed == null)
			{
				return;
			}
			try
			{
				changed(this, item);
			}
			catch
			{
			}
		}

		public VBC<T> Add(T item)
		{
			bool flag = false;
			VBC<T> lockObject = this;
			try
			{
				Monitor.Enter(lockObject, ref flag);
				// Trims from the front so the new item fits. With MaxCount 3 and 3 items, one is
				// removed. If MaxCount has dropped from 10 to 3 with 10 items held, 8 are removed
				// and 2 remain before the add.
				if (items.Count >= MaxCount)
				{
					items.RemoveRange(0, 1 + items.Count - MaxCount);
				}
				items.Add(item);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(lockObject);
				}
			}

			this.OnChanged(item);
			return this;
		}

		public VBC<T> Remove(T item)
		{
			bool flag = false;
			VBC<T> lockObject = this;
			try
			{
				Monitor.Enter(lockObject, ref flag);
				if (items.Contains(item))
				{
					items.Remove(item);
				}
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(lockObject);
				}
			}

			// Raised even when the item was absent, and with default(T), so handlers cannot tell
			// which item went.
			this.OnChanged(default(T));
			return this;
		}

		public VBC<T> Clear()
		{
			bool flag = false;
			VBC<T> lockObject = this;
			try
			{
				Monitor.Enter(lockObject, ref flag);
				items.Clear();
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(lockObject);
				}
			}

			this.OnChanged(default(T));
			return this;
		}

		public List<T> GetLast(int count = 0)
		{
			VBC<T> lockObject = this;
			List<T> list;
			bool flag = false;

			try
			{
				Monitor.Enter(lockObject, ref flag);
				// A zero, negative or too-large count falls back to a full copy. For example, 5
				// items and a count of 2 skip 3 and return the last 2.
				if (count > 0 && count < items.Count)
				{
					list = new List<T>(Enumerable.Take<T>(Enumerable.Skip<T>(items, items.Count - count), count));
				}
				else
				{
					list = new List<T>(items);
				}
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(lockObject);
				}
			}
			return list;
		}

		public bool Exists(Func<T, bool> predicate)
		{
			bool flag = false;
			bool found;
			VBC<T> lockObject = this;

			try
			{
				Monitor.Enter(lockObject, ref flag);
				// Reports whether any item satisfies the predicate, including items equal to
				// default(T).
				found = Enumerable.Any<T>(items, predicate);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(lockObject);
				}
			}

			return found;
		}
	}
}
