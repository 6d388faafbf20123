namespace A
{
    using System.Collections.Generic;
	/// <summary>
	/// Represents a generic queue whose items can also be removed by value
	/// </summary>
	internal sealed class TNF<T>
    {
        private System.Collections.Generic.LinkedList<T> items;
        /// <summary>
        /// Each value maps to its list node so that removal by value does not scan the list.
        /// Pushing a value that is already queued overwrites its map entry, so only the newest node
        /// stays reachable by value.
        /// </summary>
        private Dictionary<T, LinkedListNode<T>> nodes;

        /// <summary>
        /// Initializes a new instance of the <see cref="TNF{T}"/> class.
        /// </summary>
        public TNF()
        {
            items = new LinkedList<T>();
            nodes = new Dictionary<T, LinkedListNode<T>>();
        }
        /// <summary>
        /// Push the specified value.
        /// </summary>
        /// <param name="value">Value.</param>
        public T D(T value)
        {
            // A duplicate value is added to the list again and replaces the older node in the map.
            nodes[value] = items.AddLast(value);
            return value;
        }

        /// <summary>
        /// Removes and returns the first value.
        /// </summary>
        public T D()
        {
            // On an empty queue node is null and RemoveFirst throws InvalidOperationException.
            var node = items.First;
            if (node != default(LinkedListNode<T>))
            {
                // Removal is by value, so with duplicates this also drops the map entry of a later
                // copy, which is then no longer removable by value.
                var removed = nodes.Remove(node.Value);
            }
            items.RemoveFirst();
            return node.Value;
        }

        /// <summary>
        /// Remove the specified value.
        /// </summary>
        /// <param name="value">Value.</param>
        public T C(T value)
        {
            LinkedListNode<T> node;
            // A value that is not present is ignored and still returned.
            if (nodes.TryGetValue(value, out node))
            {
                items.Remove(node);
                var removed = nodes.Remove(value);
            }
            return value;
        }

        /// <summary>
        /// Gets the number of values in the collection.
        /// </summary>
        public int Count => items.Count;

        /// <summary>
        /// Clear this instance.
        /// </summary>
        public void jsh()
        {
            items.Clear();
            nodes.Clear();
        }

        /// <summary>
        /// On an empty queue First is null and this throws.
        /// </summary>
        public T Peek => items.First.Value;
        internal void C()
        {
            // Moves the head to the tail, for example [a,b,c] becomes [b,c,a]. It throws when the
            // queue is empty.
            var item = D(D());
        }
    }
}
