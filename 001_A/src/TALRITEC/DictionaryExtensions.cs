using System;
using System.Collections.Generic;

namespace TALRITEC
{
    /// <summary>
    /// Look-ups on dictionaries that do not throw for a missing key.
    /// </summary>
    internal static class DictionaryExtensions
    {
        /// <summary>
        /// Returns the value under the key; when there is none, makes one with the factory, stores it and returns it.
        /// </summary>
        internal static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TValue> factory)
        {
            lock (dictionary)
            {
                TValue value;
                if (!dictionary.TryGetValue(key, out value))
                {
                    value = factory();
                    dictionary[key] = value;
                }
                return value;
            }
        }

        /// <summary>
        /// Returns the value under the key, or the default of its type when the key is absent.
        /// </summary>
        internal static TValue ValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue value;
            return dictionary != null && dictionary.TryGetValue(key, out value) ? value : default(TValue);
        }
    }
}
