/*
 * Generic delegate that turns one T into an IList of C values.
 */
using System.Collections.Generic;

namespace A
{
    internal delegate IList<C> JST<T, C>(T dataObject);
}
