/*
 * Finds the zero-based position of the first string in a sequence that equals a value, ignoring
 * case by default, or -1 when none does.
 */
using System;
using System.Collections.Generic;

namespace A
{
    internal static class LinqExtensions
    {
        internal static int IndexOf(this IEnumerable<string> source, string value, StringComparison comparison = StringComparison.OrdinalIgnoreCase)
        {
            var enumerator = source.GetEnumerator();
            if (!enumerator.MoveNext())
            {
                return -1;
            }
            var index = 0;
            do
            {
                // For {"a", "B"} and "b", the second element matches under the default comparison,
                // so 1 is returned.
                if (enumerator.Current.Equals(value, comparison))
                {
                    return index;
                }
                index++;
            } while (enumerator.MoveNext());
            return -1;
        }
    }
}
