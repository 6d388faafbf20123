/*
 * Holds the CMS lists of the program in a dictionary keyed by list id, and guards every read and
 * write with one lock object. The lookups find a list by id, name, data table id or application
 * item, or find a single content entry inside any list. Each lookup either reads under the lock or
 * first copies the values out under the lock and then searches the copy. Lists that are found are
 * passed through CMSList.Prepare outside the lock, so callers get prepared lists. The IDictionary
 * members wrap the inner dictionary, and enumeration returns a snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor.DataModel {
    /// <summary>
    /// Container for working with CMS data.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay ("{Count} items")]
    class CmsData : IDictionary<Guid, CMSList> {
        /// <summary>
        /// Every access to cmsData in this class takes this lock. CMSList.Prepare is always called
        /// after the lock is released, so a slow prepare step never holds up other threads that are
        /// waiting on the dictionary.
        /// </summary>
        readonly object syncRoot;
        readonly Dictionary<Guid, CMSList> cmsData;

        public CmsData ()
        {
            syncRoot = new object ();
            cmsData = new Dictionary <Guid, CMSList> ();
        }
        #region lookup

        /// <summary>
        /// A lookup performed on the id of a CMS list.
        /// </summary>
        /// <returns>The CMS list.</returns>
        /// <param name="id">Identifier.</param>
        public CMSList Find (Guid id) {
            // ContainsKey and the indexer run under the same lock, so the key cannot be removed
            // between the check and the read. An unknown id returns null without logging a
            // warning, unlike the name and data table lookups below.
            CMSList ret = null;
            lock (syncRoot) {
                if (cmsData.ContainsKey (id))
                    ret = cmsData [id];
            }
            if (ret != null) {
                ret.Prepare ();
            }
            return ret;
        }


        /// <summary>
        /// Find content by id.
        /// </summary>
        /// <param name="id">Identifier.</param>
        CMSListContent FindCMSContentList (Guid id) {
            // The values are copied under the lock and then searched outside it. The first list in
            // dictionary order that holds an entry with this id wins. The entry is returned
            // without calling Prepare, and the method returns null if no list holds it.
            var tmp = new List <CMSList> ();
            lock (syncRoot) {
                tmp.AddRange (cmsData.Values);
            }
            foreach (var cmsList in tmp) {
                var i = cmsList.FirstOrDefault (x => x.Id == id);
                if (i != null) {
                    return i;
                }
            }
            return null;
        }

        /// <see cref="Find(Guid)"/>
        public T Find <T>(Guid id) {
            // Only CMSList and CMSListContent are handled. Any other T, such as Find<string>,
            // returns default(T). The cast goes through object because C# cannot convert a CMSList
            // straight to an open generic T.
            if (typeof(T) == typeof(CMSList)) {
                return (T)(object)Find (id);
            } else if (typeof(T) == typeof (CMSListContent)) {
                return (T)(object)FindCMSContentList (id);
            }
            return default(T);
        }
        /// <summary>
        /// A lookup performed on the name of a CMS list.
        /// </summary>
        /// <returns>First CMS list if found.</returns>
        /// <param name="name">Name.</param>
        public CMSList Find (string name) {
            Arg.NotNullOrWhiteSpace ("name", name);
            CMSList ret = null;
            lock (syncRoot) {
                // The match is ordinal and ignores case, so "News" finds a list named "NEWS". If
                // several names match, the first one in dictionary order is returned.
                ret = cmsData.Values.FirstOrDefault (
                          value => string.Equals (value.Name, name, StringComparison.OrdinalIgnoreCase));
            }
            if (ret != null) {
                ret.Prepare ();
            } else {
                Log.Warning ("CMS List with name '{0}' could not be found.", name);
            }

            return ret;
        }

        /// <summary>
        /// Lookup CMS List by DataTable Guid.
        /// </summary>
        /// <returns>The CMS list.</returns>
        /// <param name="dataTableGuid">Data table GUI.</param>
        public CMSList FindByDataTableGuid (Guid dataTableGuid) {
            CMSList ret = null;
            lock (syncRoot) {
                // This gives the same result as FindByDataTableId, since both compare DataTableId
                // for equality with the given Guid.
                ret = cmsData.Values.FirstOrDefault (value => Equals (value.DataTableId, dataTableGuid));
            }
            if (ret != null) {
                ret.Prepare ();
            } else {
                Log.Warning ("CMS List with dataTableGuid '{0}' could not be found.", dataTableGuid);
            }

            return ret;
        }

        /// <summary>
        /// Lookup CMS List by DataTableId
        /// </summary>
        /// <returns>The CMS list.</returns>
        /// <param name="guid">Dataset id.</param>
        public CMSList FindByDataTableId (Guid guid) {
            CMSList ret = null;
            lock (syncRoot) {
                ret = cmsData.Values.FirstOrDefault (value => value.DataTableId.Equals (guid));
            }
            if (ret != null) {
                ret.Prepare ();
            } else {
                Log.Warning ("CMS List with data table id '{0}' could not be found.", guid);
            }

            return ret;
        }

        /// <summary>
        /// Lookup CMS Lists for a given DataTable Guid.
        /// </summary>
        /// <returns>The CMS list.</returns>
        /// <param name="id">Identifier.</param>
        public IEnumerable <CMSList> ListsForDataTable (Guid id) {
            // The snapshot is taken when the method is called, but Where and Select are deferred.
            // Prepare therefore runs each time the returned sequence is enumerated, not at call
            // time.
            var lists = new List <CMSList> ();
            lock (syncRoot) {
                lists.AddRange (cmsData.Values);
            }
            return lists.Where (list => list.DataTableId == id).Select (list => list.Prepare ());
        }

        /// <summary>
        /// Lookup CMS Lists for a given application item Guid.
        /// </summary>
        /// <returns>The CMS list.</returns>
        /// <param name="appitem">app Id.</param>
        public IEnumerable <CMSList> ListsForApplicationItem (Guid appitem) {
            // This follows the same snapshot and deferred Prepare pattern as ListsForDataTable,
            // but filters on ApplicationItemId.
            var lists = new List <CMSList> ();
            lock (syncRoot) {
                lists.AddRange (cmsData.Values);
            }
            return lists.Where (list => list.ApplicationItemId == appitem).Select (list => list.Prepare ());
        }
        #endregion

        #region IDictionary implementation
        /// <summary>
        /// Dictionary.Add throws if the key already exists. Use the indexer setter to replace a
        /// list.
        /// </summary>
        public void Add (Guid key, CMSList value)
        {
            lock (syncRoot) {
                cmsData.Add (key, value);
            }
        }

        public bool ContainsKey (Guid key)
        {
            lock (syncRoot) {
                return cmsData.ContainsKey (key);
            }
        }

        public ICollection <Guid> Keys {
            get {
                lock (syncRoot) {
                    return cmsData.Keys;
                }
            }
        }

        public bool Remove (Guid key)
        {
            lock (syncRoot) {
                return cmsData.Remove (key);
            }
        }

        public bool TryGetValue (Guid key, out CMSList value)
        {
            lock (syncRoot) {
                return cmsData.TryGetValue (key, out value);
            }
        }

        public ICollection <CMSList> Values {
            get {
                lock (syncRoot) {
                    return cmsData.Values;
                }
            }
        }

        /// <summary>
        /// The getter throws KeyNotFoundException for an unknown key. Find(Guid) or TryGetValue
        /// return null or false instead. The setter adds a new entry or replaces the existing one.
        /// </summary>
        public CMSList this [ Guid key] {
            get {
                lock (syncRoot) {
                    return cmsData [key];
                }
            }
            set {
                lock (syncRoot) {
                    cmsData [key] = value;
                }
            }
        }

        public void Add (KeyValuePair <Guid, CMSList> item)
        {
            Arg.NotNull ("item", item);
            lock (syncRoot) {
                cmsData.Add (item.Key, item.Value);
            }
        }

        public void Clear ()
        {
            lock (syncRoot) {
                cmsData.Clear ();
            }
        }

        public bool Contains (KeyValuePair <Guid, CMSList> item)
        {
            lock (syncRoot) {
                return cmsData.Contains (item);
            }
        }

        public void CopyTo (KeyValuePair <Guid, CMSList> [] array, int arrayIndex)
        {
            if (array == null) {
                throw new ArgumentNullException ("array is null", "array");
            }

            if (arrayIndex < 0) {
                throw new ArgumentOutOfRangeException ("index is less than 0", "arrayIndex");
            }

            // The entries are copied under the lock, and the size check runs against that copy.
            // For example, 3 entries with an array of length 4 and arrayIndex 2 fails, because 3 >
            // 4 - 2.
            var tmp = new List <KeyValuePair <Guid, CMSList>> ();
            lock (syncRoot) {
                tmp.AddRange (cmsData);
            }

            if (tmp.Count > array.Length - arrayIndex) {
                throw new ArgumentException ("the number of elements to be copied do not fit in the specified array", "array");
            }

            foreach (var item in tmp) {
                array [arrayIndex] = item;
                arrayIndex++;
            }
        }

        public int Count {
            get {
                lock (syncRoot) {
                    return cmsData.Count;
                }
            }
        }

        public bool IsReadOnly {
            get {
                return false;
            }
        }

        public bool Remove (KeyValuePair <Guid, CMSList> item)
        {
            lock (syncRoot) {
                // The pair is removed only when the stored value is == to the given value. A
                // matching key with a different list leaves the entry in place and returns false.
                if (cmsData.ContainsKey (item.Key) && cmsData [item.Key] == item.Value) {
                    return cmsData.Remove (item.Key);
                }
            }
            return false;
        }

        public IEnumerator <KeyValuePair <Guid, CMSList>> GetEnumerator ()
        {
            lock (syncRoot) {
                // ToList copies the pairs under the lock, so the enumerator walks a fixed copy and
                // callers may add or remove entries while they iterate.
                return cmsData.ToList ().GetEnumerator ();
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator ()
        {
            lock (syncRoot) {
                return cmsData.ToList ().GetEnumerator ();
            }
        }
        #endregion

    }
}
