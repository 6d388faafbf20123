/*
 * Provides a string-to-string dictionary with case-insensitive keys in which null means "absent".
 * The indexer hides the base one: it returns null for a missing key, and assigning null removes
 * the key. Constructors and From copy from a NameValueCollection or another map, optionally
 * keeping only prefixed keys with the prefix stripped. Parse reads delimited text and ToText
 * writes pairs back out. Set, SetIf, Delete and Reset return the map so calls can be chained.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;


namespace A // Pelvedor
{
    /// <summary>
    /// Keys are compared with OrdinalIgnoreCase, so "Name" and "name" are the same entry and the
    /// later write wins.
    /// </summary>
    internal sealed class KeyValueMap : Dictionary<string, string>
    {
        // static Dictionary
        public static readonly KeyValueMap Empty = new KeyValueMap();

        // constructors
        public KeyValueMap()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        /// <summary>
        /// Set skips null values, so keys holding null in the collection are left out of the map.
        /// </summary>
        public KeyValueMap(NameValueCollection objectCollection)
            : this()
        {
            foreach (string key in objectCollection.AllKeys)
            {
                this.Set(key, objectCollection[key]);
            }
        }

        public KeyValueMap(KeyValueMap source) 
            : this()
        {
            foreach (string key in source.Keys)
            {
                this.Set(key, source[key]);
            }
        }



        /// <summary>
        /// StartsWith is case-sensitive here even though the map ignores case. With prefix "app.",
        /// the key "app.name" is stored as "name".
        /// </summary>
        public KeyValueMap(NameValueCollection objectCollection, string keyPrefix)
            : this()
        {
            foreach (string key in objectCollection.AllKeys)
            {
                if (key.StartsWith(keyPrefix))
                {
                    this.Set(key.Remove(0, keyPrefix.Length), objectCollection[key]);
                }
            }
        }

        public KeyValueMap(KeyValueMap source, string keyPrefix)
            : this()
        {
            foreach (string key in source.Keys)
            {
                if (key.StartsWith(keyPrefix))
                {
                    this.Set(
                        key.Remove(0, keyPrefix.Length),
                        source[key]
                    );
                }
            }
        }

        /// <summary>
        /// Entries whose value is null are skipped by Set.
        /// </summary>
        public KeyValueMap(Dictionary<string, string> dictionary)
            : this()
        {
            foreach (KeyValuePair<string, string> pair in dictionary)
            {
                this.Set(pair.Key, pair.Value);
            }
        }



        // static
        public static KeyValueMap From(
                NameValueCollection objectCollection,
                string keyPrefix = null
            )
        {
            // special case
            if (objectCollection == null)
            {
                // A null source gives null and an empty one gives a new map, so callers must tell
                // the two cases apart.
                return null ;
            }

            if (objectCollection.Count < 1)
            {
                return new KeyValueMap();
            }

            // An empty or null prefix copies every key unchanged.
            return
                string.IsNullOrEmpty(keyPrefix)
                    ? new KeyValueMap(objectCollection)
                    : new KeyValueMap(objectCollection, keyPrefix);
        }


        public static KeyValueMap From(
                KeyValueMap source,
                string keyPrefix = null
            )
        {
            // special case
            if (source == null)
            {
                // Same null and empty handling as the NameValueCollection overload.
                return null;
            }

            if (source.Count < 1)
            {
                return new KeyValueMap();
            }

            return
                string.IsNullOrEmpty(keyPrefix)
                    ? new KeyValueMap(source)
                    : new KeyValueMap(source, keyPrefix);
        }



        /// <summary>
        /// Splits on any separator character and then cuts each entry at its first delimiter. For
        /// example, "a=1;b:2;c" gives a→"1", b→"2" and c→"".
        /// </summary>
        public static KeyValueMap Parse(
                string text, string separators = ";\n\r",
                string delimiters = "=:"
            )
        {
            KeyValueMap result = new KeyValueMap();
            if (string.IsNullOrEmpty(text))
            {
                return result;
            }

            char[] delimiterChars = delimiters.ToCharArray();

            // TrueForAll is used only to visit each entry; the lambda always returns true.
            bool parsed = Array.TrueForAll(text.Split(separators.ToCharArray(), StringSplitOptions.RemoveEmptyEntries), (string entry) =>
                {
                    int pos = entry.IndexOfAny(delimiterChars);
                    // pos is -1 when there is no delimiter and 0 when the entry starts with one.
                    // Either way the whole trimmed entry becomes a key with an empty value, so
                    // "=5" is stored under the key "=5".
                    if (pos < 1)
                    {
                        result.Set(entry.Trim(), string.Empty);
                        return true;
                    }

                    // Only the first delimiter splits the entry, so "x=a=b" stores x→"a=b"; a
                    // repeated key overwrites the earlier one.
                    result.Set(entry.Substring(0, pos).Trim(), entry.Substring(pos + 1).Trim());

                    return true;
                }
            );

            return result;
        }








        // indexer
        public new string this[string key]
        {
            get
            {
                // Returns null instead of throwing KeyNotFoundException for a missing key.
                if (!base.ContainsKey(key))
                {
                    return null ;
                }

                return base[key];
            }

            set
            {
                // Assigning null removes the key, or does nothing if the key is absent.
                if (value == null)
                {
                    if (base.ContainsKey(key))
                    {
                        bool removed = base.Remove(key);
                    }
                    return;
                }

                if (!base.ContainsKey(key))
                {
                    base.Add(key, value);

                    return;
                }

                base[key] = value;
            }
        }

        // if value != null
        public KeyValueMap Set(
                string key,
                object value
            )
        {
            // A null value leaves any existing entry in place; other values are stored as their
            // ToString text, so 5 becomes "5".
            if (value == null)
            {
                return this;
            }

            this[key] = value.ToString();

            return this;
        }

        public KeyValueMap SetIf(
                Func<bool> condition,
                string key,
                object value
            )
        {
            // The condition delegate is invoked before the value is checked, and is called exactly
            // once.
            if (!condition.Invoke())
            {
                return this;
            }

            if (value == null)
            {
                return this;
            }

            this[key] = value.ToString();

            return this;
        }


        public KeyValueMap SetIf(
                bool condition,
                string key,
                object value
            )
        {
            if (!condition)
            {
                return this;
            }

            if (value == null)
            {
                return this;
            }

            this[key] = value.ToString();


            return this;
        }

        public KeyValueMap Delete(string key)
        {
            // Goes through the indexer's null rule, so deleting a missing key does nothing.
            this[key] = null;

            return this;
        }

        public KeyValueMap Reset()
        {
            base.Clear();

            return this;
        }



        public string ToText(string separator = "\n", string delimiter = ",")
        {
            StringBuilder text = new StringBuilder();

            // All is used only for iteration; the lambda always returns true.
            bool written = this.All((KeyValuePair<string, string> pair) =>
                    {
                        var _ = text.Append(pair.Key);
                        _ = text.Append(delimiter);
                        _ = text.Append(pair.Value);
                        _ = text.Append(separator);

                        return true;
                    }
                )
            ;

            // Every pair ends with the separator, trailing one included: {a:1, b:2} gives
            // "a,1\nb,2\n" in enumeration order. With both methods' defaults, Parse would read
            // "a,1" back as a key with an empty value.
            return text.ToString();
        }
    }
}
