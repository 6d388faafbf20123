/*
 * A first-in-first-out queue that maps each item to its linked-list node, so Remove can unlink any
 * item directly without scanning the list.
 */
using System.Collections.Generic;
namespace Pelvedor.Collections {
    internal sealed class IndexedQueue<T> {
        private LinkedList<T> items;
        private Dictionary<T, LinkedListNode<T>> nodes;
        public IndexedQueue() {
            this.items = new LinkedList<T>();
            this.nodes = new Dictionary<T, LinkedListNode<T>>();
        }
        public T Enqueue(T item) {
            // Queuing an item that is already present adds a second node, and the map then keeps
            // only the newer node.
            this.nodes[item] = this.items.AddLast(item);
            return item;
        }
        public T Dequeue() {
            var node = this.items.First;
            if (node != null) {
                this.nodes.Remove(node.Value);
            }
            // On an empty queue this throws InvalidOperationException before node.Value is read.
            this.items.RemoveFirst();
            return node.Value;
        }
        public T Remove(T item) {
            LinkedListNode<T> node;
            // Items not in the queue are ignored but are still returned.
            if (this.nodes.TryGetValue(item, out node)) {
                this.items.Remove(node);
                this.nodes.Remove(item);
            }
            return item;
        }
        public int Count {
            get {
                return this.items.Count;
            }
        }
        public void Clear() {
            this.items.Clear();
            this.nodes.Clear();
        }
        public T First {
            get {
                // With no items, First is null, so this throws.
                return this.items.First.Value;
            }
        }
        internal void Rotate() {
            // Moves the head item to the tail, and throws on an empty queue.
            this.Enqueue(this.Dequeue());
        }
    }
}
