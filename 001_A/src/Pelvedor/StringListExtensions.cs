/*
 * Returns the position of the first string equal to the value under the given comparison, which
 * defaults to ordinal ignoring case. It returns -1 for an empty sequence or no match.
 */
using System;
using System.Collections.Generic;

namespace Pelvedor
{
    static class StringListExtensions
    {
        internal static int IndexOf(
            this IEnumerable<string> array,
            string value,
            StringComparison comparison = StringComparison.OrdinalIgnoreCase)
        {
            var enumerator = array.GetEnumerator();
            enumerator.Reset();
            if (enumerator.MoveNext())
            {
                var counter = 0;

                do
                {
                    // A null element throws here, because Equals is called on it.
                    if (enumerator.Current.Equals(value, comparison))
                    {
                        return counter;
                    }

                    ++counter;
                }
                while (enumerator.MoveNext());
            }

            return -1;
        }
    }
}
