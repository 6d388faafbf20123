/*
 * Keeps items in first-in-first-out order in a linked list, with a dictionary mapping each item to
 * its node so Remove can unlink any item without scanning; every mutating method updates both
 * collections together.
 */
using System.Collections.Generic;

namespace Valvonix.Google.Maps
{
	internal sealed class OrderedQueue<T>
	{
		private readonly LinkedList<T> list;
		private readonly Dictionary<T, LinkedListNode<T>> nodes;

		public OrderedQueue ()
		{
			this.list = new LinkedList<T> ();
			this.nodes = new Dictionary<T, LinkedListNode<T>> ();
		}

		public T Enqueue (T item)
		{
			this.nodes [item] = this.list.AddLast (item);
			return item;
		}

		public T Dequeue ()
		{
			LinkedListNode<T> first = this.list.First;
			if (first != null)
				this.nodes.Remove (first.Value);
			this.list.RemoveFirst ();
			return first.Value;
		}

		public T Remove (T item)
		{
			LinkedListNode<T> node;
			// An item that is not queued is ignored and still returned.
			if (this.nodes.TryGetValue (item, out node)) {
				this.list.Remove (node);
				this.nodes.Remove (item);
			}
			return item;
		}

		public int Count {
			get {
				return this.list.Count;
			}
		}

		public void Clear ()
		{
			this.list.Clear ();
			this.nodes.Clear ();
		}

		public T First {
			get {
				return this.list.First.Value;
			}
		}

		internal void MoveFirstToLast ()
		{
			// Rotates the queue, so A, B, C becomes B, C, A.
			this.Enqueue (this.Dequeue ());
		}
	}
}
