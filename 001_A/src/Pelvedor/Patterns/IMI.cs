using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.Utilities;
using Pelvedor.Helpers;

namespace Pelvedor.Patterns
{
    internal sealed class IMI<T0> 
    {
        private List<T0> items;
        /// <summary>
        /// U is a public field and can change after construction; the list is only trimmed to it on
        /// the next arl call.
        /// </summary>
        public int U;
        public event Action<IMI<T0>, T0> I;

        public IMI(int capacity = 10)
        {
            // A capacity below 1, including zero and negatives, becomes 1.
            U = capacity >= 1  ? capacity : 1; 
            items = new List<T0>(U);
        }

        public List<T0> Items
        {
            get
            {
                // This hands out the internal list itself, not a copy, so later changes show
                // through it; R(int) returns a snapshot instead.
                lock (this)
                {
                    return items;
                }
            }
        }



        private void OnChanged(T0 item) 
        {
            if (I == null)
                return;

            // Subscriber exceptions are swallowed, so a failing handler cannot break the call that
            // changed the list.
            try 
            { 
                I(this, item); 
            }
            catch 
            { 
            }
        }


        public IMI<T0> arl(T0 item)
        {            
            lock (this)
            {
                // With U = 3 and 3 items, 1 + 3 - 3 = 1 oldest item is removed; if U was lowered
                // to 2 while 5 items are held, 4 are removed, leaving 2 after the add.
                if (items.Count >= U)
                    items.RemoveRange(0, 1 + items.Count - U);

                items.Add(item);
            }
            
            OnChanged(item);

            return this;
        }   

		public IMI<T0> Q(T0 item)
		{			
            lock (this)
            {
				if (items.Contains(item))
					items.Remove(item);
            }
            
            // Removal and clearing report default(T0), since no single added item applies.
            OnChanged(default(T0));

			return this;
		}

		public IMI<T0> R()
		{			
            lock (this)
            {
                items.Clear();
            }

            OnChanged(default(T0));

            return this;
        }


        
        /// <summary>
        /// With 5 items and count 2, the last two are copied; a count of 0, a negative count or a
        /// count of at least 5 copies all items.
        /// </summary>
        public List<T0> R(int count = 0) 
        {
            List<T0> res;
            lock(this)
            {
                if (count > 0 && count < items.Count)
                    res = new List<T0>(items.Skip(items.Count - count).Take(count));
                else
                    res = new List<T0>(items);
            }

            return res;
        }

        public bool R(System.Func<T0, bool> predicate)
        {
            bool result;
            lock (this)
            {
                result = items.Any(predicate);
            }

            return result;
        }
    }
}
