/*
 * Keeps items in the order they were added, using a linked list for the order and a dictionary
 * from each item to its list node, so that removing by value needs no list search. The two
 * structures must always change together. MoveFirstToEnd rotates the oldest item to the back. On
 * an empty cache, list.RemoveFirst throws InvalidOperationException.
 */
namespace Pelvedor
{
    sealed class Cache<T>
    {
        private System.Collections.Generic.LinkedList<T> list;
        private System.Collections.Generic.Dictionary<T, System.Collections.Generic.LinkedListNode<T>> dictionary;

        public Cache()
        {
            list = new System.Collections.Generic.LinkedList<T> ();
            dictionary = new System.Collections.Generic.Dictionary<T, System.Collections.Generic.LinkedListNode<T>> ();
        }

        public T Add(T item)
        {
            // Adding an item that is already present appends a second node and points the
            // dictionary entry at that new node.
            dictionary [item] = list.AddLast (item);
            return item;
        }

        public T RemoveFirst()
        {
            var first = list.First;
            if (first != null)
                dictionary.Remove (first.Value);
            list.RemoveFirst ();
            return first.Value;
        }

        public T Remove (T item)
        {
            System.Collections.Generic.LinkedListNode<T> value;
            if (dictionary.TryGetValue (item, out value)) {
                list.Remove (value);
                dictionary.Remove (item);
            }
            return item;
        }

        public int Count { get { return list.Count; } }

        public void Clear()
        {
            list.Clear ();
            dictionary.Clear ();
        }

        public T First { get { return list.First.Value; } }

        internal void MoveFirstToEnd ()
        {
            var result = this.Add(this.RemoveFirst ());
        }
    }
}
