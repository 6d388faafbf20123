/*
 * Runs the action on each element at once, in enumeration order.
 */
using System;
using System.Collections.Generic;

namespace Pelvedor
{
    static class IENumerableExtensions
    {
        public static void ForEach<T> (this IEnumerable<T> @enum, Action<T> mapFunction)
        {
            foreach (var item in @enum)
            {
                mapFunction(item);
            }
        }
    }
}
