namespace Pelvedor.Collections
{
	/// <summary>
	/// Each value maps to its list node, so Remove skips a list scan.
	/// </summary>
	internal sealed class LinkedQueue<T0>
	{
		/// <summary>
		/// LinkedList
		/// </summary>
		private System.Collections.Generic.LinkedList<T0> items = new System.Collections.Generic.LinkedList<T0>();

		/// <summary>
		/// Dictionary
		/// </summary>
		private System.Collections.Generic.Dictionary<T0, System.Collections.Generic.LinkedListNode<T0>> nodes = new System.Collections.Generic.Dictionary<T0, System.Collections.Generic.LinkedListNode<T0>>();

		/// <summary>
		/// Add
		/// </summary>
		public T0 Enqueue(T0 value)
		{
			this.nodes[value] = this.items.AddLast(value);
			return value;
		}

		/// <summary>
		/// Dequeue
		/// </summary>
		public T0 Dequeue()
		{
			System.Collections.Generic.LinkedListNode<T0> oFirst = this.items.First;

			if (oFirst != null)
			{
				this.nodes.Remove(oFirst.Value);
			}

			// Throws InvalidOperationException when the queue is empty.
			this.items.RemoveFirst();

			// An unlinked node keeps its Value, so reading it here is valid.
			return oFirst.Value;
		}

		/// <summary>
		/// Remove
		/// </summary>
		public T0 Remove(T0 value)
		{
			System.Collections.Generic.LinkedListNode<T0> oNode;

			// A value not queued is ignored; the argument returns either way.
			if (this.nodes.TryGetValue(value, out oNode))
			{
				this.items.Remove(oNode);
				this.nodes.Remove(value);
			}
			return value;
		}

		public int Count
		{
			get
			{
				return this.items.Count;
			}
		}

		public void Clear()
		{
			this.items.Clear();
			this.nodes.Clear();
		}

		/// <summary>
		/// first value
		/// </summary>
		public T0 First
		{
			get
			{
				// Throws NullReferenceException when empty.
				return this.items.First.Value;
			}
		}

		internal void MoveFirstToEnd()
		{
			this.Enqueue(this.Dequeue());
		}
	}
}
