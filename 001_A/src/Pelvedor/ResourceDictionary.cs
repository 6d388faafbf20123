/*
 * A Guid-keyed store of Resource objects in which every read and write of the inner Dictionary
 * happens under one private lock object. Lookups by id, name, table id or application item id find
 * a match inside the lock and then call UpdateResource on it after the lock is released, so that
 * call never runs while the lock is held. List lookups, CopyTo and enumeration copy the entries
 * into a new list under the lock and then work on that copy. Later additions or removals do not
 * disturb an enumeration already in progress. Keys and Values, however, hand out the inner
 * dictionary's own live collections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Pelvedor
{
	[DebuggerDisplay("{Count} items")]
	internal sealed class ResourceDictionary : IDictionary<Guid, Resource>, ICollection<KeyValuePair<Guid, Resource>>, IEnumerable<KeyValuePair<Guid, Resource>>, IEnumerable
	{
		/// <summary>
		/// Every access to _dictionaryImplementation takes this lock. It is private, so no outside
		/// code can hold it.
		/// </summary>
		private readonly object _syncRoot;

		private readonly Dictionary<Guid, Resource> _dictionaryImplementation;

		public ResourceDictionary()
		{
			_syncRoot = new object();

			this._dictionaryImplementation = new Dictionary<Guid, Resource>();
		}

		/// <summary>
		/// Returns null for an unknown id instead of throwing, unlike the indexer.
		/// </summary>
		public Resource Get(Guid id)
		{
			Resource result = null;
			lock (_syncRoot)
			{
				if (_dictionaryImplementation.ContainsKey(id))
				{
					result = _dictionaryImplementation[id];
				}
			}
			if (result != null)
			{
				result.UpdateResource();
			}
			return result;
		}

		/// <summary>
		/// Looks through the items of each resource in a snapshot and returns the first whose Id
		/// equals listId, or null when none does. Which resource is searched first follows the
		/// dictionary's enumeration order.
		/// </summary>
		private CMSListContent GetList(Guid listId)
		{
			List<Resource> lst = new List<Resource>();
			lock (_syncRoot)
			{
				lst.AddRange(_dictionaryImplementation.Values);
			}
			foreach (var res in lst)
			{
				var rv = res.FirstOrDefault(l => l.Id == listId);
				if (rv != null)
					return rv;
			}
			return null;
		}


		/// <summary>
		/// Dispatches on T exactly. For example, Get&lt;CMSListContent&gt;(id) goes to GetList,
		/// while any other T, including derived types, gets default(T).
		/// </summary>
		public T Get<T>(Guid id)
		{
			if (typeof(T) == typeof(Resource))
				return (T)(object)Get(id);
			if (typeof(T) == typeof(CMSListContent))
				return (T)(object)GetList(id);
			return default(T);
		}



		public Resource GetResource(string name)
		{
			LogBuffer.Log("Searching Resource Dictionary for {0}", name);
			Resource result = null;
			lock (_syncRoot)
			{
				// The comparison ignores case under the invariant culture, so "Menu" matches
				// "menu". If several resources match, the first in enumeration order wins.
				result = _dictionaryImplementation.Values.FirstOrDefault(r => string.Equals(r.Name, name, StringComparison.InvariantCultureIgnoreCase));
			}
			if (result != null)
			{
				result.UpdateResource();
			}
			else
			{
				LogBuffer.LogWarning("Resource {0} not found", name);
			}
			return result;
		}

		public Resource GetResourceFromTable(Guid tableId)
		{
			Resource result = null;
			lock (_syncRoot)
			{
				result = _dictionaryImplementation.Values.FirstOrDefault(r => object.Equals(r.DataTableId, tableId));
			}
			if (result != null)
			{
				result.UpdateResource();
			}
			else
			{
				LogBuffer.LogWarning("Resource with tableId {0} not found", tableId);
			}
			return result;
		}




		public Resource GetResourceFromApplicationItemId(Guid applicationItemId)
		{
			Resource result = null;
			lock (_syncRoot)
			{
				result = (from r in _dictionaryImplementation.Values
						  where r.ApplicationItemId.Equals(applicationItemId)
						  select r).FirstOrDefault();
			}
			if (result != null)
			{
				result.UpdateResource();
			}
			else
			{
				LogBuffer.LogWarning("Resource with applicationItemId {0} not found", applicationItemId);
			}
			return result;
		}

		public IEnumerable<Resource> GetListsFromTable(Guid tableId)
		{
			List<Resource> lst;
			lock (_syncRoot)
			{
				lst = _dictionaryImplementation.Values.ToList();
			}

			// The query is lazy. The filter runs against the snapshot taken above, but
			// UpdateResource is called again each time the caller enumerates the result. The
			// sequence yields whatever UpdateResource returns.
			var rv = lst.Where(r => r.DataTableId == tableId).Select(l => l.UpdateResource());
			return rv;
		}

		public IEnumerable<Resource> GetListsFromApplicationItem(Guid applicationItemId)
		{
			List<Resource> lst;
			lock (_syncRoot)
			{
				lst = _dictionaryImplementation.Values.ToList();
			}

			// Same lazy behaviour as GetListsFromTable: UpdateResource runs on each enumeration.
			var rv = lst.Where(r => r.ApplicationItemId == applicationItemId).Select(l => l.UpdateResource());
			return rv;
		}

		public void Add(Guid key, Resource value)
		{
			lock (_syncRoot)
			{
				// Dictionary.Add throws when the key already exists. Use the indexer setter to
				// overwrite instead.
				_dictionaryImplementation.Add(key, value);
			}
		}

		public bool ContainsKey(Guid key)
		{
			bool result;
			lock (_syncRoot)
			{
				result = _dictionaryImplementation.ContainsKey(key);
			}
			return result;
		}

		public ICollection<Guid> Keys
		{
			get
			{
				ICollection<Guid> result;
				lock (_syncRoot)
				{
					// Returns the live key view, so it reflects later changes and is read outside
					// the lock.
					result = _dictionaryImplementation.Keys;
				}
				return result;
			}
		}

		public bool Remove(Guid key)
		{
			bool result;
			lock (_syncRoot)
			{
				result = _dictionaryImplementation.Remove(key);
			}
			return result;
		}

		public bool TryGetValue(Guid key, out Resource value)
		{
			bool result;
			lock (_syncRoot)
			{
				result = _dictionaryImplementation.TryGetValue(key, out value);
			}
			return result;
		}

		public ICollection<Resource> Values
		{
			get
			{
				ICollection<Resource> result;
				lock (_syncRoot)
				{
					result = _dictionaryImplementation.Values;
				}
				return result;
			}
		}

		public Resource this[Guid key]
		{
			get
			{
				Resource result;
				lock (_syncRoot)
				{
					// Throws KeyNotFoundException for a missing key, whereas Get returns null.
					result = _dictionaryImplementation[key];
				}
				return result;
			}
			set
			{
				lock (_syncRoot)
				{
					_dictionaryImplementation[key] = value;
				}
			}
		}

		public void Add(KeyValuePair<Guid, Resource> item)
		{
			LogBuffer.Log("_dictionaryImplementation<Guid, Resource>.Add", item);
			lock (_syncRoot)
			{
				_dictionaryImplementation.Add(item.Key, item.Value);
			}
		}

		public void Clear()
		{
			lock (_syncRoot)
			{
				_dictionaryImplementation.Clear();
			}
		}

		public bool Contains(KeyValuePair<Guid, Resource> item)
		{
			bool result;
			lock (_syncRoot)
			{
				result = _dictionaryImplementation.Contains(item);
			}
			return result;
		}

		public void CopyTo(KeyValuePair<Guid, Resource>[] array, int arrayIndex)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array", "Array cannot be null.");
			}
			else if (arrayIndex < 0)
			{
				throw new ArgumentOutOfRangeException("arrayIndex", "Index is less than 0");
			}

			List<KeyValuePair<Guid, Resource>> list = new List<KeyValuePair<Guid, Resource>>();
			lock (_syncRoot)
			{
				list.AddRange(_dictionaryImplementation);
			}
			// Example: 3 entries, an array of length 5 and arrayIndex 3 leave 2 free slots, so
			// this throws before anything is written.
			if (list.Count > (array.Length - arrayIndex))
				throw new ArgumentException("Destination array is not large enough. Check array.Length and arrayIndex.", "array");
			foreach (var item in list)
			{
				array[arrayIndex] = item;
				arrayIndex++;
			}
		}

		public int Count
		{
			get
			{

				int result;
				lock (_syncRoot)
				{
					result = _dictionaryImplementation.Count;
				}
				return result;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public bool Remove(KeyValuePair<Guid, Resource> item)
		{
			lock (_syncRoot)
			{
				// The check of key and value and the removal happen under one lock, so no other
				// thread can replace the value in between.
				if (_dictionaryImplementation.ContainsKey(item.Key))
				{
					var value = _dictionaryImplementation[item.Key];
					// Removes the entry only when the stored value matches the given value under
					// ==; otherwise returns false and leaves the entry.
					if (value == item.Value)
					{
						return _dictionaryImplementation.Remove(item.Key);
					}
				}
			}
			return false;
		}

		public IEnumerator<KeyValuePair<Guid, Resource>> GetEnumerator()
		{
			IEnumerator<KeyValuePair<Guid, Resource>> result;
			lock (_syncRoot)
			{
				// Enumerates a copy made under the lock, so callers can iterate without holding
				// it.
				result = _dictionaryImplementation.ToList().GetEnumerator();
			}
			return result;
		}

		IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			System.Collections.IEnumerator result;
			lock (_syncRoot)
			{
				result = _dictionaryImplementation.ToList().GetEnumerator();
			}
			return result;
		}
	}
}
