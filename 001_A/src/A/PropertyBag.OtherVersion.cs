/*
 * Keeps object values under case-insensitive string keys, and every member takes one private lock
 * before touching the dictionary. The indexer returns null for a missing key and overwrites on
 * assignment. Add refuses a duplicate key with ArgumentException and returns the bag so that calls
 * can be chained. GetValue casts the stored value to T and falls back to the given default for a
 * missing or null entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace A
{
    internal sealed class PropertyBag : IEnumerable<KeyValuePair<string, object>>, IEnumerable
    {
        private readonly object syncRoot;
        private readonly Dictionary<string, object> values;

        public PropertyBag()
        {
            syncRoot = new object();
            lock (syncRoot)
            {
                values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            }
        }

        internal object this[string key]
        {
            get
            {
                lock (syncRoot)
                {
                    if (values.ContainsKey(key))
                    {
                        return values[key];
                    }
                }
                return null;
            }
            set
            {
                lock (syncRoot)
                {
                    values[key] = value;
                }
            }
        }

        /// <summary>
        /// A stored value of another type makes the cast throw InvalidCastException; no conversion
        /// is tried, so a boxed int read as long fails.
        /// </summary>
        internal T GetValue<T>(string key, T defaultValue)
        {
            lock (syncRoot)
            {
                if (values.ContainsKey(key))
                {
                    object value = values[key];
                    if (value == null)
                    {
                        return defaultValue;
                    }
                    return (T)value;
                }
            }
            return defaultValue;
        }

        internal bool ContainsKey(string key)
        {
            lock (syncRoot)
            {
                return values.ContainsKey(key);
            }
        }

        /// <summary>
        /// Compares the exact runtime type, so subclasses do not match. A key stored with null
        /// gives false.
        /// </summary>
        internal bool IsOfType(string key, Type type)
        {
            lock (syncRoot)
            {
                // ContainsKey takes the same lock again; Monitor locks are reentrant, so this does
                // not deadlock.
                if (!ContainsKey(key))
                {
                    return false;
                }
                return values[key] != null && values[key].GetType().Equals(type);
            }
        }

        internal PropertyBag Add(string key, object value)
        {
            lock (syncRoot)
            {
                if (values.ContainsKey(key))
                {
                    // With the case-insensitive comparer, "Key" and "key" count as the same key
                    // here.
                    throw new ArgumentException(string.Format(OJK.N(116298), key));
                }
                values.Add(key, value);
            }
            return this;
        }

        /// <summary>
        /// The lock covers only creating the enumerator; the enumeration itself runs outside it.
        /// </summary>
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            lock (syncRoot)
            {
                return values.GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            lock (syncRoot)
            {
                return values.GetEnumerator();
            }
        }
    }
}
