namespace Pelvedor.Collections
{
	using System;
	using System.Collections.Generic;

	///<summary>
	///   LRU, or Least Recently Used, ordering of elements. The least recently used element is kept at the front, the most recently used at the back.
	///</summary>
	///<typeparam name="T"> The type of element being ordered. </typeparam>
	internal sealed class LruQueue<T>
	{
		private LinkedList<T> order;	//  Queue.
		/// <summary>
		/// Always holds exactly the elements in order, one node each, so lookups and removals avoid
		/// scanning the list.
		/// </summary>
		private Dictionary<T, LinkedListNode<T>> nodes;	//  Node of each element in the queue.

		///<summary>
		///   Constructs a new, empty LRU queue.
		///</summary>
		public LruQueue()
		{
			this.order = new LinkedList<T>();
			this.nodes = new Dictionary<T, LinkedListNode<T>>();
		}

		///<summary>
		///   Adds a given element to the back of the queue as the most recently used one.
		///</summary>
		///<param name="element"> The element being added to the least-recently-used queue. </param>
		///<exception cref="ArgumentNullException">
		///  Thrown if the Element parameter is null.
		///</exception>
		public T Add(T element)
		{
			LinkedListNode<T> existing;
			// The dictionary lookup throws ArgumentNullException for a null element.
			if (this.nodes.TryGetValue(element, out existing))
				this.order.Remove(existing);
			// Re-adding a present element moves it to the back, so each element appears at most
			// once and the dictionary holds its current node.
			this.nodes[element] = this.order.AddLast(element);
			return element;
		}

		///<summary>
		///   Removes the least recently used element from the queue and returns it.
		///</summary>
		public T RemoveOldest()
		{
			LinkedListNode<T> element = this.order.First;
			if (element != null)
				this.nodes.Remove(element.Value);
			// On an empty queue this throws InvalidOperationException.
			this.order.RemoveFirst();
			return element.Value;
		}

		///<summary>
		///   Removes a given element from the queue if it is present.
		///</summary>
		///<param name="element"> The element being removed from the least-recently-used queue. </param>
		///<exception cref="ArgumentNullException">
		///  Thrown if the Element parameter is null.
		///</exception>
		public T Remove(T element)
		{
			LinkedListNode<T> node;
			if (this.nodes.TryGetValue(element, out node))
			{
				// Removing by node takes constant time, unlike removing by value.
				this.order.Remove(node);
				this.nodes.Remove(element);
			}
			return element;
		}

		///<summary>
		///   Returns the number of elements in the queue.
		///</summary>
		public int Count
		{
			get
			{
				return this.order.Count;
			}
		}

		///<summary>
		///   Empties the queue.
		///</summary>
		public void Clear()
		{
			this.order.Clear();
			this.nodes.Clear();
		}

		///<summary>
		///   Identifies the least recently used element within the queue.
		///</summary>
		public T Oldest
		{
			get
			{
				// On an empty queue First is null, so this throws NullReferenceException.
				return this.order.First.Value;
			}
		}

		///<summary>
		///   Moves the least recently used element to the back of the queue.
		///</summary>
		internal void RequeueOldest()
		{
			// With a single element, it is taken off and added back, leaving the queue as it was.
			T discard = this.Add(this.RemoveOldest());
		}
	}
}
