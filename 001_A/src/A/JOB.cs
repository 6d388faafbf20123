/*
 * A first-in, first-out queue that keeps order in a linked list while a dictionary maps each item
 * to its node, so Remove finds any queued item without scanning the list. Enqueue, Dequeue, Remove
 * and Clear each update both structures together so that they stay matched.
 */
using System.Collections.Generic;

using Pelvedor;

namespace A {
    internal sealed class JOB<T0> {
        
        #region Private Members
         
        LinkedList<T0> list__;
        Dictionary<T0, LinkedListNode<T0>> cache__;

        #endregion

        #region Constructors

        public JOB() {
            this.list__ = new LinkedList<T0>();
            this.cache__ = new Dictionary<T0, LinkedListNode<T0>>();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Enqueueing an item that is already queued adds a second node and points the cache entry
        /// at the newer one; a null item throws from the dictionary.
        /// </summary>
        public T0 Enqueue(T0 item) {
            this.cache__[item] = this.list__.AddLast(item);
            return item;
        }

        public T0 Dequeue() {

            var first = this.list__.First;

            if (first != null) {
                        
                this.cache__.Remove(first.Value);
            }

            // On an empty queue first is null, and RemoveFirst throws InvalidOperationException
            // before first.Value is read.
            this.list__.RemoveFirst();
            return first.Value;
        }

        public T0 Remove(T0 item) {      

            LinkedListNode<T0> node;

            if (this.cache__.TryGetValue(item, out node)) {      

                this.list__.Remove(node);
                this.cache__.Remove(item);
            }

            return item;
        }

        public int Count {
            get {
                return this.list__.Count;
            }
        }

        public void Clear() {
            this.list__.Clear();
            this.cache__.Clear();
        }

        public T0 Peek {
            get {
                return this.list__.First.Value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Rotates the queue by one, so [a, b, c] becomes [b, c, a]; throws when the queue is
        /// empty.
        /// </summary>
        internal void MoveFirstToLast() {
            
            this.Enqueue(this.Dequeue());
        }

        #endregion
    }
}
