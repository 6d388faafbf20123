/*
 * Keeps items in first-in, first-out order in a linked list, with a dictionary from each item to
 * its node so Remove can unlink a middle item without scanning. Every change updates both
 * structures together.
 */
using System.Collections.Generic;
namespace Pelvedor.Collections
{
    internal sealed partial class LinkedQueue<T0>
    {
        LinkedList<T0> items = new LinkedList<T0>();
        /// <summary>
        /// Holds one node per item; enqueuing an equal item again overwrites the entry with the
        /// newest node.
        /// </summary>
        Dictionary<T0, LinkedListNode<T0>> nodes = new Dictionary<T0, LinkedListNode<T0>>();
        public LinkedQueue()
        {
        }
        public T0 Enqueue( T0 item )
        {
            nodes[item] = this.items.AddLast( item );
            return item;
        }
        public T0 Dequeue()
        {
            var first = items.First;
            if( first != null )
                nodes.Remove( first.Value );
            // RemoveFirst throws InvalidOperationException when the queue is empty.
            items.RemoveFirst();
            return first.Value;
        }
        public T0 Remove( T0 item )
        {
            if( nodes.TryGetValue( item, out var node ) )
            {
                this.items.Remove( node );
                nodes.Remove( item );
            }
            return item;
        }
        public int Count => items.Count;
        public void Clear()
        {
            items.Clear();
            nodes.Clear();
        }
        public T0 Peek => items.First.Value;
        /// <summary>
        /// Moves the head to the tail, so A,B,C becomes B,C,A; the queue must not be empty.
        /// </summary>
        internal void Rotate()
        {
            T0 item = this.Enqueue( this.Dequeue() );
        }
    }
}
