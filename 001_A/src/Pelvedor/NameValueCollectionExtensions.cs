using System;
using System.Collections.Specialized;
using System.Globalization;

namespace Pelvedor
{
    /// <summary>
    /// Fluent filling of a NameValueCollection.
    /// </summary>
    internal static class NameValueCollectionExtensions
    {
        /// <summary>
        /// Sets the key to the value as invariant text (null stays null), replacing what the key
        /// held, and returns the same collection.
        /// </summary>
        internal static NameValueCollection WithNameValue(this NameValueCollection collection, string key, object value)
        {
            if (collection == null)
                throw new ArgumentNullException("collection");
            collection[key] = value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
            return collection;
        }
    }
}
