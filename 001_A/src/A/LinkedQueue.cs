/*
 * A first-in-first-out queue that pairs a linked list with a map from each item to its list node.
 * This lets Remove unlink an item anywhere in the queue without a scan, and every change updates
 * both collections together.
 */
namespace A
{
	using System.Collections.Generic;

	internal sealed class LinkedQueue<T>
    {
        private System.Collections.Generic.LinkedList<T> items;
        private System.Collections.Generic.Dictionary<T, System.Collections.Generic.LinkedListNode<T>> nodes;

        public int Count
        {
            get
            {
                return items.Count;
            }
        }

		public T First
        {
            get
            {
                return items.First.Value;
            }
        }

        public LinkedQueue()
		{
            items = new LinkedList<T>();
            nodes = new Dictionary<T, LinkedListNode<T>>();
		}

		public T Enqueue(T item)
		{
			// Re-enqueueing an item already present adds a second node, and the map then keeps
			// only the newest one.
			nodes[item] = items.AddLast(item);
			return item;
		}

		public T Dequeue()
		{
			var linkedListNode = items.First;
			if (linkedListNode != null)
				this.nodes.Remove(linkedListNode.Value);
			this.items.RemoveFirst();
			return linkedListNode.Value;
		}

		public T Remove(T item)
		{
			LinkedListNode<T> value;
			if (nodes.TryGetValue(item, out value))
			{
				this.items.Remove(value);
				this.nodes.Remove(item);
			}
			return item;
		}

		public void Clear()
		{
			this.items.Clear();
			this.nodes.Clear();
		}

		internal void Rotate()
		{
			// Dequeue runs first, so the head's map entry is dropped and then re-added for its new
			// tail node.
			this.Enqueue(this.Dequeue());
		}
	}
}
