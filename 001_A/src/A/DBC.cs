namespace A
{
	using System;
	using System.Threading;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// A thread-safe queue designed to hold a fixed number
	/// of elements.
	/// </summary>
	internal sealed class DBC<T>
	{
		private List<T> queue;

		public Int32 dtf;

		/// <summary>
		/// A capacity below 1 is raised to 1, so the queue always holds at least one element.
		/// </summary>
		public DBC(Int32 capacity = 10)
		{
			dtf = capacity < 1 ? 1 : capacity;
			queue = new List<T>(dtf);
		}

		/// <summary>
		/// Raised when a new message is added to the queue, or with the default
		/// value when messages are removed. Handlers are called on the same thread
		/// that changed the queue.
		/// </summary>
		public event Action<DBC<T>, T> Changed;

		/// <summary>
		/// The list holding the elements in the queue.
		/// </summary>
		public List<T> Items
		{
			// Returns a copy taken under the lock, so callers may enumerate it safely;
			// changes to the copy do not affect the queue.
			get
			{
				var lockTaken = false;;
				try
				{
					Monitor.Enter(this, ref lockTaken);
					return new List<T>(queue);
				}
				finally
				{
					if (lockTaken) Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// Notifies all listeners of a change to the queue.
		/// </summary>
		private void Notify(T item)
		{
			// Changed is read twice here, once for the null test and once for the call.
			if (Changed == null) return;

			// call all subscribers if there are any
			try
			{
				// notify subscribers
				Changed(this, item);
			}
			catch {}
		}


		/// <summary>
		/// Appends an item, dropping the oldest entries first so the count never exceeds dtf.
		/// Listeners are notified with the new item after the lock is released.
		/// </summary>
		public DBC<T> hrn(T item)
		{
			var lockTaken = false;;
			try
			{
				Monitor.Enter(this, ref lockTaken);

				// With dtf 10 and 10 items, 1 + 10 - 10 = 1 oldest item is removed before the add,
				// leaving 10.
				if (queue.Count >= dtf)
				{
					this.queue.RemoveRange(0, 1 + queue.Count - dtf);
				}

				this.queue.Add(item);
			}
			finally
			{
				if (lockTaken) Monitor.Exit(this);
			}

			this.Notify(item);

			return this;
		}


		/// <summary>
		/// Listeners are notified with the default value even when the item was not present.
		/// </summary>
		public DBC<T> B(T item)
		{
			var lockTaken = false;;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (this.queue.Contains(item))
				{
					bool removed = this.queue.Remove(item);
				}

			}
			finally
			{
				if (lockTaken) Monitor.Exit(this);
			}

			this.Notify(default(T));
			return this;
		}

		/// <summary>
		/// Empties the queue and notifies listeners with the default value.
		/// </summary>
		public DBC<T> A()
		{
			var lockTaken = false;;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				queue.Clear();
			}
			finally
			{
				if (lockTaken) Monitor.Exit(this);
			}

			this.Notify(default(T));
			return this;
		}

		/// <summary>
		/// Returns the newest numMessages stored in the queue.
		/// </summary>
		/// <param name="numMessages">
		/// The number of messages to return. Set to zero, or a negative number, to
		/// always return a copy of the entire queue.
		/// </param>
		/// <returns>The newest numMessages stored in the queue.</returns>
		public List<T> A(Int32 numMessages = 0)
		{
			var lockTaken = false;;
			List<T> result;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				// With 8 items and numMessages 3, Skip(5) returns the last 3 items; a count of
				// zero, a negative count or one at least equal to the count copies the whole
				// queue.
				if (numMessages > 0 && numMessages < this.queue.Count)
					result = new List<T>(this.queue.Skip(this.queue.Count - numMessages).Take(numMessages));
				else
					result = new List<T>(queue);
			}
			finally
			{
				if (lockTaken) Monitor.Exit(this);
			}

			return result;
		}


		/// <summary>
		/// Returns true if the queue contains at least one element that
		/// satisfies the given predicate.
		/// </summary>
		/// <param name="predicate">
		/// The predicate to search for.
		/// </param>
		public Boolean A(Func<T, Boolean> predicate)
		{
			var lockTaken = false;;

			bool result;
			try
			{
				Monitor.Enter(this, ref lockTaken);
				// Any element satisfying the predicate counts as a match, including a null element.
				result = queue.Any(predicate);
			}
			finally
			{
				if (lockTaken) Monitor.Exit(this);
			}

			return result;
		}
	}
}
