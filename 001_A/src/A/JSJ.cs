/*
 * Keeps a first-in, first-out queue that can also drop any item without a scan. A LinkedList holds
 * the order and a Dictionary maps each item to its node, and every method changes both together.
 */
using System.Collections.Generic;

namespace A
{
    sealed class JSJ<T0>
    {
        private LinkedList<T0> items =
            new LinkedList<T0>();
        private Dictionary<T0, LinkedListNode<T0>> nodes =
            new Dictionary<T0, LinkedListNode<T0>>();

        public T0 Enqueue(T0 item)
        {
            // An item enqueued twice gets two list nodes, while the dictionary keeps only the
            // newer one.
            nodes[item] = items.AddLast(item);
            return item;
        }

        public T0 Dequeue()
        {
            var first = items.First;
            if (first != null)
            {
                nodes.Remove(first.Value);
            }
            // On an empty queue, first is null and RemoveFirst throws InvalidOperationException,
            // so callers check Count first; First and MoveFirstToEnd have the same precondition.
            items.RemoveFirst();
            return first.Value;
        }

        public T0 Remove(T0 item)
        {
            LinkedListNode<T0> node;
            if (nodes.TryGetValue(item, out node))
            {
                items.Remove(node);
                nodes.Remove(item);
            }
            return item;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public void Clear()
        {
            items.Clear();
            nodes.Clear();
        }

        public T0 First
        {
            get { return items.First.Value; }
        }

        internal void MoveFirstToEnd()
        {
            Enqueue(Dequeue());
        }
    }
}
