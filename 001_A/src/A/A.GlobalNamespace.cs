/*
 * Keeps a lock-guarded map from Guid to LJL lists and finds lists by key, name, data table id or
 * application item id, or finds one CMSListContent entry across every list. Lookups read the map
 * under syncRoot and call PL() on the lists they return only after leaving the lock. The
 * multi-result lookups copy the values first and filter that copy lazily. The IDictionary members
 * wrap the inner Dictionary under the same lock, and enumeration and CopyTo work on copies taken
 * under it.
 */
using System.Linq;

namespace A
{
    [global::System.Diagnostics.DebuggerDisplayAttribute("{Count} items")]
    internal sealed class ListContentRegistry : global::System.Collections.Generic.IDictionary<global::System.Guid, global::A.LJL>, global::System.Collections.Generic.ICollection<global::System.Collections.Generic.KeyValuePair<global::System.Guid, global::A.LJL>>, global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<global::System.Guid, global::A.LJL>>, global::System.Collections.IEnumerable
    {
        /// <summary>
        /// Every read and write of lists inside this class takes this lock.
        /// </summary>
        private readonly object syncRoot;
        private readonly global::System.Collections.Generic.Dictionary<global::System.Guid, global::A.LJL> lists;

        public ListContentRegistry()
        {
            this.syncRoot = new object();
            this.lists = new global::System.Collections.Generic.Dictionary<global::System.Guid, global::A.LJL>();
        }

        /// <summary>
        /// A missing id gives null. PL() runs after the lock is released, so it never runs while
        /// syncRoot is held.
        /// </summary>
        public global::A.LJL GetList(global::System.Guid id)
        {
            global::A.LJL list = null;
            lock (this.syncRoot)
            {
                if (this.lists.ContainsKey(id))
                {
                    list = this.lists[id];
                }
            }
            list?.PL();
            return list;
        }

        /// <summary>
        /// Copies the lists under the lock and searches them outside it, returning the first entry
        /// with a matching Id in snapshot order. Unlike the list lookups, it calls no PL().
        /// </summary>
        private global::Pelvedor.CMSListContent FindContent(global::System.Guid contentId)
        {
            global::System.Collections.Generic.List<global::A.LJL> snapshot = new global::System.Collections.Generic.List<global::A.LJL>();
            lock (this.syncRoot)
            {
                snapshot.AddRange(this.lists.Values);
            }
            foreach (global::A.LJL list in snapshot)
            {
                global::Pelvedor.CMSListContent content = list.FirstOrDefault((global::Pelvedor.CMSListContent item) => item.Id == contentId);
                if (content != null)
                {
                    return content;
                }
            }
            return null;
        }

        /// <summary>
        /// Compares the exact type: LJL goes to GetList and CMSListContent goes to FindContent. Any
        /// other T, including a base type or an interface, gets default(T), e.g. null.
        /// </summary>
        public T Get<T>(global::System.Guid id)
        {
            if (typeof(T) == typeof(global::A.LJL))
            {
                return (T)(object)this.GetList(id);
            }
            if (typeof(T) == typeof(global::Pelvedor.CMSListContent))
            {
                return (T)(object)FindContent(id);
            }
            return default(T);
        }

        /// <summary>
        /// Matches Name case-insensitively and ordinally; if names repeat, the first in dictionary
        /// enumeration order wins. A miss is logged through YK.U with the name and returns null.
        /// </summary>
        public global::A.LJL GetListByName(string name)
        {
            global::A.PEL.N(global::A.OJK.N(18023), name);
            global::A.LJL list;
            lock (this.syncRoot)
            {
                list = this.lists.Values.FirstOrDefault((global::A.LJL item) => string.Equals(item.Name, name, global::System.StringComparison.OrdinalIgnoreCase));
            }
            if (list != null)
            {
                list.PL();
            }
            else
            {
                global::A.YK.U(global::A.OJK.N(199521), new object[] { name });
            }
            return list;
        }

        /// <summary>
        /// Returns the first list whose DataTableId equals the id under object.Equals; a miss is
        /// logged with the id and gives null.
        /// </summary>
        public global::A.LJL GetListByDataTableId(global::System.Guid dataTableId)
        {
            global::A.LJL list;
            lock (this.syncRoot)
            {
                list = this.lists.Values.FirstOrDefault((global::A.LJL item) => object.Equals(item.DataTableId, dataTableId));
            }
            if (list != null)
            {
                list.PL();
            }
            else
            {
                global::A.YK.U(global::A.OJK.N(199610), new object[] { dataTableId });
            }
            return list;
        }

        /// <summary>
        /// Same as GetListByDataTableId, but compares with DataTableId.Equals and logs a different
        /// message on a miss.
        /// </summary>
        public global::A.LJL FindListByDataTableId(global::System.Guid dataTableId)
        {
            global::A.LJL list;
            lock (this.syncRoot)
            {
                list = this.lists.Values.FirstOrDefault((global::A.LJL item) => item.DataTableId.Equals(dataTableId));
            }
            if (list != null)
            {
                list.PL();
            }
            else
            {
                global::A.YK.U(global::A.OJK.N(199717), new object[] { dataTableId });
            }
            return list;
        }

        /// <summary>
        /// Filtering and the PL() calls are deferred and run each time the result is enumerated,
        /// always against the snapshot taken at call time. Later registry changes therefore don't
        /// show, and enumerating twice calls PL() twice per matching list.
        /// </summary>
        public global::System.Collections.Generic.IEnumerable<global::A.LJL> GetListsByDataTableId(global::System.Guid dataTableId)
        {
            global::System.Collections.Generic.List<global::A.LJL> snapshot = new global::System.Collections.Generic.List<global::A.LJL>();
            lock (this.syncRoot)
            {
                snapshot.AddRange(this.lists.Values);
            }
            return snapshot.Where((global::A.LJL item) => item.DataTableId == dataTableId).Select((global::A.LJL item) => item.PL());
        }

        /// <summary>
        /// Same deferred pattern as GetListsByDataTableId, filtered on ApplicationItemId.
        /// </summary>
        public global::System.Collections.Generic.IEnumerable<global::A.LJL> GetListsByApplicationItemId(global::System.Guid applicationItemId)
        {
            global::System.Collections.Generic.List<global::A.LJL> snapshot = new global::System.Collections.Generic.List<global::A.LJL>();
            lock (this.syncRoot)
            {
                snapshot.AddRange(this.lists.Values);
            }
            return snapshot.Where((global::A.LJL item) => item.ApplicationItemId == applicationItemId).Select((global::A.LJL item) => item.PL());
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate key, whereas the indexer setter
        /// replaces the value.
        /// </summary>
        public void Add(global::System.Guid key, global::A.LJL value)
        {
            lock (this.syncRoot)
            {
                this.lists.Add(key, value);
            }
        }

        public bool ContainsKey(global::System.Guid key)
        {
            lock (this.syncRoot)
            {
                return this.lists.ContainsKey(key);
            }
        }

        public global::System.Collections.Generic.ICollection<global::System.Guid> Keys
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.lists.Keys;
                }
            }
        }

        public bool Remove(global::System.Guid key)
        {
            lock (this.syncRoot)
            {
                return this.lists.Remove(key);
            }
        }

        public bool TryGetValue(global::System.Guid key, out global::A.LJL value)
        {
            lock (this.syncRoot)
            {
                return this.lists.TryGetValue(key, out value);
            }
        }

        public global::System.Collections.Generic.ICollection<global::A.LJL> Values
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.lists.Values;
                }
            }
        }

        /// <summary>
        /// The getter throws KeyNotFoundException for a missing key, unlike GetList, which returns
        /// null.
        /// </summary>
        public global::A.LJL this[global::System.Guid key]
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.lists[key];
                }
            }
            set
            {
                lock (this.syncRoot)
                {
                    this.lists[key] = value;
                }
            }
        }

        /// <summary>
        /// Same duplicate-key rule as Add(key, value).
        /// </summary>
        public void Add(global::System.Collections.Generic.KeyValuePair<global::System.Guid, global::A.LJL> item)
        {
            global::A.PEL.Q(global::A.OJK.N(46366), item);
            lock (this.syncRoot)
            {
                this.lists.Add(item.Key, item.Value);
            }
        }

        public void Clear()
        {
            lock (this.syncRoot)
            {
                this.lists.Clear();
            }
        }

        public bool Contains(global::System.Collections.Generic.KeyValuePair<global::System.Guid, global::A.LJL> item)
        {
            lock (this.syncRoot)
            {
                return this.lists.Contains(item);
            }
        }

        /// <summary>
        /// The size check runs on the snapshot, so the count can't change during the copy. For
        /// example, with 3 entries and an array of length 4, arrayIndex 2 leaves room for 2 and
        /// throws ArgumentException, while arrayIndex 1 fills slots 1 to 3.
        /// </summary>
        public void CopyTo(global::System.Collections.Generic.KeyValuePair<global::System.Guid, global::A.LJL>[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new global::System.ArgumentNullException(global::A.OJK.N(199824), global::A.OJK.N(186317));
            }
            if (arrayIndex < 0)
            {
                throw new global::System.ArgumentOutOfRangeException(global::A.OJK.N(199851), global::A.OJK.N(199892));
            }
            global::System.Collections.Generic.List<global::System.Collections.Generic.KeyValuePair<global::System.Guid, global::A.LJL>> snapshot = new global::System.Collections.Generic.List<global::System.Collections.Generic.KeyValuePair<global::System.Guid, global::A.LJL>>();
            lock (this.syncRoot)
            {
                snapshot.AddRange(this.lists);
            }
            if (snapshot.Count > array.Length - arrayIndex)
            {
                throw new global::System.ArgumentException(global::A.OJK.N(199913), global::A.OJK.N(186317));
            }
            foreach (global::System.Collections.Generic.KeyValuePair<global::System.Guid, global::A.LJL> current in snapshot)
            {
                array[arrayIndex] = current;
                arrayIndex++;
            }
        }

        public int Count
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.lists.Count;
                }
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Removes only when the stored value is the same instance as item.Value. An equal but
        /// distinct LJL, or a missing key, returns false.
        /// </summary>
        public bool Remove(global::System.Collections.Generic.KeyValuePair<global::System.Guid, global::A.LJL> item)
        {
            lock (this.syncRoot)
            {
                if (this.lists.ContainsKey(item.Key))
                {
                    if (object.ReferenceEquals(this.lists[item.Key], item.Value))
                    {
                        return this.lists.Remove(item.Key);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns an enumerator over a copy made under the lock, so callers iterate without
        /// holding syncRoot and don't see later changes.
        /// </summary>
        public global::System.Collections.Generic.IEnumerator<global::System.Collections.Generic.KeyValuePair<global::System.Guid, global::A.LJL>> GetEnumerator()
        {
            lock (this.syncRoot)
            {
                return this.lists.ToList().GetEnumerator();
            }
        }

        /// <summary>
        /// The non-generic path hands out the same kind of copy.
        /// </summary>
        global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator()
        {
            lock (this.syncRoot)
            {
                return this.lists.ToList().GetEnumerator();
            }
        }
    }
}
