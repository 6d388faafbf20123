/*
 * Keeps items in first-in-first-out order, while a dictionary from each item to its list node lets
 * Delete remove an item from the middle without scanning the list, so both collections must always
 * change together.
 */
using System.Collections.Generic;

namespace Pelvedor {
	internal sealed class FastCircularQueue<T> {
		LinkedList<T> queue;

		Dictionary<T, LinkedListNode<T>> nodes;

		public FastCircularQueue() {
			this.queue = new LinkedList<T>();
			this.nodes = new Dictionary<T, LinkedListNode<T>>();
		}

		public T Push(T item) {
			this.nodes[item] = this.queue.AddLast(item);

			return item;
		}

		public T Pop() {
			var first = this.queue.First;
			if (first != null)
				this.nodes.Remove(first.Value);
			this.queue.RemoveFirst();

			return first.Value;
		}

		public T Delete(T item) {
			LinkedListNode<T> node;

			// Deleting an item that is not queued changes nothing and still returns the item.
			if (this.nodes.TryGetValue(item, out node)) {
				this.queue.Remove(node);
				this.nodes.Remove(item);
			}

			return item;
		}

		public int Count { get { return this.queue.Count; } }

		public void Clear() {
			this.queue.Clear();
			this.nodes.Clear();
		}

		public T Peek { get { return this.queue.First.Value; } }

		/// <summary>
		/// Moves the front item to the back.
		/// </summary>
		internal void Rotate() {
			this.Push(this.Pop());
		}
	}
}
