/*
 * Keeps items in the order they were added, using a linked list plus a dictionary from each item
 * to its node, so removal by value needs no scan. Items serve as dictionary keys.
 */
#region

using System.Collections.Generic;

#endregion

namespace Pelvedor
{
    internal sealed class KUB<T>
    {
        public KUB()
        {
            _List = new LinkedList<T>();
            _ListIndices = new Dictionary<T, LinkedListNode<T>>();
        }

        private LinkedList<T> _List { get; }
        private Dictionary<T, LinkedListNode<T>> _ListIndices { get; }

        public T add(T value)
        {
            _ListIndices[value] = _List.AddLast(value);
            return value;
        }

        public T pop()
        {
            var node = _List.First;
            if (node != null)
            {
                _ListIndices.Remove(node.Value);
            }
            // On an empty queue, RemoveFirst throws InvalidOperationException before node is read.
            _List.RemoveFirst();
            return node.Value;
        }

        public T remove(T value)
        {
            LinkedListNode<T> node;
            // Absent values are ignored and still returned.
            if (_ListIndices.TryGetValue(value, out node))
            {
                _List.Remove(node);
                _ListIndices.Remove(value);
            }
            return value;
        }

        public int length
        {
            get { return _List.Count; }
        }

        public void clear()
        {
            _List.Clear();
            _ListIndices.Clear();
        }

        public T next
        {
            // Throws NullReferenceException when empty, since First is null.
            get { return _List.First.Value; }
        }

        internal void flush()
        {
            // Moves the front item to the back, so [a, b, c] becomes [b, c, a].
            var output = add(pop());
        }
    }
}
