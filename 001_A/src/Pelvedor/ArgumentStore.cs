/*
 * Keeps named arguments as objects in a dictionary whose keys ignore case, guarding every access
 * with one lock object. Values are written through the indexer, which overwrites, or through Add,
 * which refuses duplicates and returns the store so calls can be chained. Get and Exists read them
 * back with a default value or a type check.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Pelvedor
{
    internal partial class ArgumentStore : IEnumerable<KeyValuePair<string, object>>
    {
        readonly object syncRoot;
        readonly Dictionary<string, object> argumentsStore;

        /// <summary>
        /// Missing keys read as null, the same as a key stored with a null value.
        /// </summary>
        internal object this[string key]
        {
            get
            {
                lock (syncRoot)
                {
                    if (argumentsStore.ContainsKey(key))
                        return argumentsStore[key];
                }

                return null;
            }

            set
            {
                lock (syncRoot)
                    argumentsStore[key] = value;
            }
        }

        public ArgumentStore()
        {
            syncRoot = new object();
            lock (syncRoot)
            {
                argumentsStore = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Returns defaultValue when the key is missing or holds null; a stored value of another
        /// type makes the cast throw InvalidCastException.
        /// </summary>
        internal T Get<T>(string key, T defaultValue)
        {
            lock (syncRoot)
            {
                if (argumentsStore.ContainsKey(key))
                {
                    var value = argumentsStore[key];
                    return value == null ? defaultValue : (T)value;
                }
            }
            return defaultValue;
        }

        internal bool Exists(string key)
        {
            lock (syncRoot)
                return argumentsStore.ContainsKey(key);
        }

        /// <summary>
        /// Requires the exact runtime type, so a subclass, or a boxed int checked against long,
        /// returns false. The nested Exists call takes the same lock again, which Monitor allows on
        /// one thread.
        /// </summary>
        internal bool Exists(string key, Type expectedType)
        {
            lock (syncRoot)
            {
                if (!Exists(key))
                    return false;

                return argumentsStore[key] != null && argumentsStore[key].GetType().Equals(expectedType);
            }
        }

        /// <summary>
        /// Key comparison ignores case, so Add("Id", 1).Add("id", 2) throws on the second call.
        /// </summary>
        internal ArgumentStore Add(string key, object value)
        {
            lock (syncRoot)
            {
                if (argumentsStore.ContainsKey(key))
                    throw new ArgumentException(string.Format("Key '{0}' already present in this instance of the argument store.", key));
                argumentsStore.Add(key, value);
            }

            return this;
        }

        #region IEnumerable<KeyValuePair<string, object>> implementation
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            lock (syncRoot)
                return argumentsStore.GetEnumerator();
        }
        #endregion

        #region IEnumerable implementation
        IEnumerator IEnumerable.GetEnumerator()
        {
            lock (syncRoot)
                return ((IEnumerable)argumentsStore).GetEnumerator();
        }
        #endregion
    }
}
