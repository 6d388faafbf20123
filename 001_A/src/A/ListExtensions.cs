/*
 * Extensions for sequences and string lists: DistinctBy filters lazily by key, and the Add helpers
 * append formatted or conditional entries.
 */
using System;
using System.Collections.Generic;

namespace A
{
    internal static class ListExtensions
    {
        /// <summary>
        /// Keeps the first element for each key using the key type's default equality; elements are
        /// produced as the caller enumerates.
        /// </summary>
        internal static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            HashSet<TKey> hashSet = new HashSet<TKey>();
            foreach (TSource element in source)
            {
                if (hashSet.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
            yield break;
        }
        
        internal static void AddFormat(this IList<string> list, string format, params object[] args)
        {
            // A null args array adds format untouched, so braces in it are not parsed. A call with
            // no extra arguments passes an empty array and still goes through string.Format.
            if (args == null)
            {
                list.Add(format);
                return;
            }
            list.Add(string.Format(format, args));
        }
        
        internal static void AddFormatIf(this IList<string> list, bool condition, string format, params object[] args)
        {
            if (condition)
            {
                list.AddFormat(format, args);
            }
        }
        
        /// <summary>
        /// Returns the same list so calls can be chained.
        /// </summary>
        internal static List<T> AddIf<T>(this List<T> list, bool condition, T value)
        {
            Pelvedor.Guard.NotNull("Item", list);
            if (condition)
            {
                list.Add(value);
            }
            return list;
        }
    }
}
