using System.Collections.Generic;

namespace A {
	internal sealed class IndexedQueue<T> {
		private LinkedList<T> _queueList;
		private Dictionary<T, LinkedListNode<T>> _hashOfQueueList;

		/// <summary>
		/// Initializes a new instance of the <see cref="IndexedQueue{T}"/> class.
		/// </summary>
		public IndexedQueue() {
			_queueList = new LinkedList<T>(); // For containing queue items.
			_hashOfQueueList = new Dictionary<T, LinkedListNode<T>>(); // For caching to allow to access the items faster.
		}

		/// <summary>
		/// Adds the specified item.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>Given item</returns>
		public T Enqueue(T item) {
			// The item is the dictionary key, so a null item throws. Enqueuing an item already
			// queued replaces its cached node, so Remove then reaches only the latest copy.
			_hashOfQueueList[item] = _queueList.AddLast(item); // Add item last of the queue list. And cache by adding them to dictionary.
			return item;
		}

		/// <summary>
		/// Dequeues the specified item.
		/// </summary>
		/// <returns>Queue/Item</returns>
		public T Dequeue() {
			LinkedListNode<T> node = _queueList.First;

			if (node != null)
				_hashOfQueueList.Remove(node.Value);

			// On an empty queue RemoveFirst throws InvalidOperationException, so callers must
			// check Count first.
			_queueList.RemoveFirst();
			return node.Value;
		}

		/// <summary>
		/// Removes the specified item from the list efficiently.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>Given item</returns>
		public T Remove(T item) {
			LinkedListNode<T> node;

			// Check if item is in the queue list then remove it, otherwise skip..
			if (_hashOfQueueList.TryGetValue(item, out node)) {
				_queueList.Remove(node); // Remove item from the queue list.
				_hashOfQueueList.Remove(item); // Remove item from the cache.
			}

			return item;
		}

		/// <summary>
		/// Gets the count of queue.
		/// </summary>
		public int Count { get { return _queueList.Count; } } // Comes in O(1).

		/// <summary>
		/// Clears this instance.
		/// </summary>
		public void Clear()
		{
			_queueList.Clear();
			_hashOfQueueList.Clear();
		}

		/// <summary>
		/// Gets the next queue.
		/// </summary>
		public T Peek {
			// Throws NullReferenceException when the queue is empty.
			get { return _queueList.First.Value; }
		} // Comes in O(1).

		internal void Rotate() {
			// Dequeue must run first so the cache entry is removed before Enqueue re-adds it.
			var item = Enqueue(Dequeue());
		}
	}
}
