using System.Collections.Generic;
using System.Linq;
using Pelvedor;
using CNX = Pelvedor.CMSList;

namespace A
{
    /// <summary>
    /// Contains an application item dictionary, accessed through both a GUID key and a string key.
    /// This class is thread safe.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Count} items")]
    sealed class RID : IDictionary<System.Guid, CNX>
    {
        /// <summary>
        /// Object used to lock access to the dictionary and attached collections.
        /// </summary>
        readonly object syncRoot;

        /// <summary>
        /// The dictionary of application item.
        /// </summary>
        readonly Dictionary<System.Guid, CNX> items;

        public RID()
        {
            syncRoot = new object();
            items = new Dictionary<System.Guid, CNX>();
        }

        /// <summary>
        /// Finds the application item corresponding to the given key.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <returns>The application item, or null if the key is not present.</returns>
        public CNX I(System.Guid key)
        {
            // GX is called on the found item only after the lock is released, so the item's own
            // work never runs while the store is locked.
            CNX item = null;
            lock (this.syncRoot)
            {
                // A missing key gives null here instead of the KeyNotFoundException that the
                // indexer throws.
                if (this.items.ContainsKey(key))
                    item = this.items[key];
            }
            if (item != null)
                item.Prepare();
            return item;
        }

        private CMSListContent FindListContent(System.Guid id)
        {
            // The values are copied under the lock and searched outside it, so the nested content
            // search does not hold the lock. Items added or removed later are not seen.
            IReadOnlyList<CNX> snapshot = new List<CNX>();
            lock (this.syncRoot)
            {
                (snapshot as List<CNX>).AddRange(items.Values);
            }
            foreach (var c in snapshot)
            {
                // Items are searched in dictionary order, and the first content with a matching id
                // wins.
                CMSListContent content = c.FirstOrDefault((CMSListContent ps) => ps.Id == id);
                if (content != null)
                    return content;
            }
            return null;
        }

        /// <summary>
        /// Finds the application item or the CMS list content with the given id.
        /// The retrieved object is returned at its dynamic type, without any casting involved.
        /// </summary>
        /// <typeparam name="T">Type of object to fetch. Can be CNX and CMSListContent</typeparam>
        /// <param name="id">Id of the object.</param>
        /// <returns>The object.</returns>
        public T I<T>(System.Guid id)
        {
            // Only CNX and CMSListContent are handled; any other T gives default(T), which is null
            // for reference types.
            if (typeof(T) == typeof(CNX))
                return (T)(object)this.I(id);
            if (typeof(T) == typeof(CMSListContent))
                return (T)(object)FindListContent(id);
            return default(T);
        }

        /// <summary>
        /// Finds the application item with the given name.
        /// </summary>
        /// <param name="name">Name of the application item.</param>
        /// <returns>The application item.</returns>
        public CNX I(string name)
        {
            // Names are compared ignoring case with ordinal rules, so "Home" and "HOME" find the
            // same item. If several names match, whichever comes first in dictionary order is
            // returned.
            Arg.NotNullOrWhiteSpace(HNB.D(18021), name);
            CNX item = null;
            lock (this.syncRoot)
            {
                item = items.Values.FirstOrDefault((CNX candidate) => string.Equals(candidate.Name, name, System.StringComparison.OrdinalIgnoreCase));
            }
            if (item != null)
                item.Prepare();
            else
                System.Log.Warning(HNB.D(200101), new object[] { name });
            return item;
        }

        /// <summary>
        /// Finds the application item referencing the given table.
        /// </summary>
        /// <param name="tableId">ID of the table.</param>
        /// <returns>The application item.</returns>
        public CNX G(System.Guid tableId)
        {
            CNX item = null;
            lock (this.syncRoot)
            {
                // This uses object.Equals, so DataTableId is boxed. That still matches by value
                // because Guid overrides Equals.
                item = items.Values.FirstOrDefault((CNX candidate) => Equals(candidate.DataTableId, tableId));
            }
            if (item != null)
                item.Prepare();
            else
                System.Log.Warning(HNB.D(200190), new object[] { tableId });
            return item;
        }

        /// <summary>
        /// Finds the application item that references the table. If many items reference the table, this method returns the first result. There is therefore no
        /// guarantee about which item will be returned.
        /// </summary>
        /// <param name="tableId">Table</param>
        /// <returns>Application item.</returns>
        public CNX V(System.Guid tableId)
        {
            CNX item = null;
            lock (this.syncRoot)
            {
                // When several items use the table, the one returned depends on dictionary order,
                // which is not guaranteed.
                item = items.Values.FirstOrDefault((CNX candidate) => candidate.DataTableId.Equals(tableId));
            }
            if (item != null)
                item.Prepare();
            else
                System.Log.Warning(HNB.D(200297), new object[] { tableId });
            return item;
        }

        /// <summary>
        /// Gets the application items referencing the given table.
        /// </summary>
        /// <param name="tableId">ID of the table.</param>
        /// <returns>The application items.</returns>
        public IEnumerable<CNX> aso(System.Guid tableId)
        {
            IReadOnlyList<CNX> snapshot = new List<CNX>();
            lock (this.syncRoot)
            {
                (snapshot as List<CNX>).AddRange(items.Values);
            }

            // The filter is lazy. It runs over the snapshot only when the caller enumerates, and
            // GX runs again on each item every time the result is enumerated.
            return snapshot.Where((CNX ps) => ps.DataTableId == tableId).Select((CNX ps) => ps.Prepare());
        }

        /// <summary>
        /// Gets the application items with the given application item id.
        /// </summary>
        /// <param name="applicationItemId">ID of the application item.</param>
        /// <returns>The application items.</returns>
        public IEnumerable<CNX> asp(System.Guid applicationItemId)
        {
            IReadOnlyList<CNX> snapshot = new List<CNX>();
            lock (this.syncRoot)
            {
                (snapshot as List<CNX>).AddRange(items.Values);
            }
            // The filter is lazy like the table version. GX is called per matching item on every
            // enumeration, not when this method is called.
            return snapshot.Where((CNX ps) => ps.ApplicationItemId == applicationItemId).Select((CNX ps) => ps.Prepare());
        }

        #region IDictionary implementation

        public void Add(System.Guid key, CNX value)
        {
            lock (this.syncRoot)
            {
                // A duplicate key throws ArgumentException from the inner dictionary.
                items.Add(key, value);
            }
        }

        public bool ContainsKey(System.Guid key)
        {
            lock (this.syncRoot)
            {
                return items.ContainsKey(key);
            }
        }

        public ICollection<System.Guid> Keys
        {
            get
            {
                lock (this.syncRoot)
                {
                    // The lock covers only getting the live key view. Enumerating it later is not
                    // under the lock and can fail if the store changes during enumeration.
                    return items.Keys;
                }
            }
        }

        public bool Remove(System.Guid key)
        {
            lock (this.syncRoot)
            {
                return items.Remove(key);
            }
        }

        public bool TryGetValue(System.Guid key, out CNX value)
        {
            lock (this.syncRoot)
            {
                return items.TryGetValue(key, out value);
            }
        }

        public ICollection<CNX> Values
        {
            get
            {
                lock (this.syncRoot)
                {
                    // This returns the live value view, not a copy. Enumerating it has the same
                    // concurrency limits as Keys.
                    return items.Values;
                }
            }
        }

        public CNX this[System.Guid key]
        {
            get
            {
                lock (this.syncRoot)
                {
                    // A missing key throws KeyNotFoundException; I(Guid) returns null instead.
                    return items[key];
                }
            }
            set
            {
                lock (this.syncRoot)
                {
                    // The setter adds a new key or overwrites an existing one, unlike Add, which
                    // throws on duplicates.
                    items[key] = value;
                }
            }
        }

        #endregion

        #region ICollection implementation

        public void Add(KeyValuePair<System.Guid, CNX> item)
        {
            Arg.NotNull(HNB.D(46450), item);
            lock (this.syncRoot)
            {
                items.Add(item.Key, item.Value);
            }
        }

        public void Clear()
        {
            lock (this.syncRoot)
            {
                items.Clear();
            }
        }

        public bool Contains(KeyValuePair<System.Guid, CNX> item)
        {
            lock (this.syncRoot)
            {
                return items.Contains(item);
            }
        }

        public void CopyTo(KeyValuePair<System.Guid, CNX>[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new System.ArgumentNullException(HNB.D(200404), HNB.D(186902));
            }
            if (arrayIndex < 0)
            {
                throw new System.ArgumentOutOfRangeException(HNB.D(200431), HNB.D(200472));
            }
            List<KeyValuePair<System.Guid, CNX>> snapshot = new List<KeyValuePair<System.Guid, CNX>>();
            lock (this.syncRoot)
            {
                // The entries are copied first so the size check and the writes below use one
                // consistent count, even if the store changes.
                snapshot.AddRange(items);
            }
            // Example: an array of length 5 at index 3 has room for 2 entries, so 3 entries throw.
            if (snapshot.Count > (array.Length - arrayIndex))
            {
                throw new System.ArgumentException(HNB.D(200493), HNB.D(186902));
            }
            foreach (var kv in snapshot)
            {
                array[arrayIndex] = kv;
                arrayIndex++;
            }
        }

        public int Count
        {
            get
            {
                lock (this.syncRoot)
                {
                    return items.Count;
                }
            }
        }

        public bool IsReadOnly => false;

        public bool Remove(KeyValuePair<System.Guid, CNX> item)
        {
            lock (this.syncRoot)
            {
                if (items.ContainsKey(item.Key))
                {
                    // The entry is removed only when the stored value is the same instance as the
                    // given one, not merely an equal object.
                    if (ReferenceEquals(items[item.Key], item.Value))
                        return items.Remove(item.Key);
                }
            }
            return false;
        }

        #endregion

        #region IEnumerable implementation

        public IEnumerator<KeyValuePair<System.Guid, CNX>> GetEnumerator()
        {
            lock (this.syncRoot)
            {
                // Enumeration runs over a copy made under the lock, so callers can iterate while
                // other threads change the store.
                return items.ToList().GetEnumerator();
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            lock (this.syncRoot)
            {
                return items.ToList().GetEnumerator();
            }
        }

        #endregion

    }
}
