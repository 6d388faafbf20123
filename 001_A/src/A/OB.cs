using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace A
{
    /// <summary>
    /// <para>Thread safe collection to hold N latest objects.</para>
    /// </summary>
    /// <typeparam name="DataType"></typeparam>
    internal sealed class ACB<DataType>
    {
        public event Action<ACB<DataType>, DataType> onListUpdated;

        List<DataType> items;
        public int MaxItems;


        public ACB(int maxItems = 10)
        {
            // Values below 1 are raised to 1.
            this.MaxItems = maxItems < 1 ? 1 : maxItems;
            items = new List<DataType>(maxItems);
        }

        /// <summary>
        /// Get the underlying cached list
        /// </summary>
        public List<DataType> CachedList
        {
            get
            {
                // Returns the live list, not a copy. A(count) returns a snapshot.
                lock (this)
                {
                    return items;
                }

            }
        }

        void RaiseListUpdated(DataType item)
        {
            if (onListUpdated == null)
                return;
            try
            {
                // Listener exceptions are swallowed so a failing handler cannot break the update.
                // The event is raised after the lock is released.
                onListUpdated(this, item);
            }
            catch
            {
            }
        }




        /// <summary>
        /// <para>Adds the object at the end of the list. If the capacity has already been reached</para>
        /// <para>old object will be replaced with new object.</para>
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public ACB<DataType> eks(DataType item)
        {
            lock (this)
            {
                if (items.Count >= MaxItems)
                    items.RemoveRange(0, 1 + items.Count - MaxItems);

                items.Add(item);
            }
            RaiseListUpdated(item);
            return this;
        }

        public ACB<DataType> B(DataType item)
        {
            lock (this)
            {
                if (items.Contains(item))
                    items.Remove(item);
            }
            // Raised with the default value whether or not the item was present.
            RaiseListUpdated(default(DataType));
            return this;
        }

        /// <summary>
        /// Clears the entire list of all items
        /// </summary>
        /// <returns></returns>
        public ACB<DataType> A()
        {
            lock (this)
            {
                items.Clear();
            }

            RaiseListUpdated(default(DataType));

            return this;
        }

        /// <summary>
        /// Return a specific number of elements starting with most recent one.
        /// <para>If the count is zero or less, returns all the elements.</para>
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public List<DataType> A(int count = 0)
        {
            lock (this)
            {
                //if the count is zero or less, return all items
                if (count > 0)
                {
                    // With 10 items and a count of 3, this returns the last 3 in insertion order.
                    // A count of at least Count returns a copy of all items.
                    if (count < items.Count)
                        return new List<DataType>(items.Skip(items.Count - count)
                                                       .Take(count));
                }

                return new List<DataType>(items);
            }
        }

        public bool A(Func<DataType, bool> predicate)
        {
            lock (this)
            {
                return items.Any(predicate);
            }
        }
    }


    internal sealed class FDB<DataType> : EventArgs
    {
        #region Properties 
        public DataType Old { get; set; }

        public DataType New { get; set; }

        #endregion
    }
}
