/*
 * Builds an IList of U items from one N object.
 */
using System.Collections.Generic;

namespace A
{
	internal delegate IList<U> LFI<N, U>(N dataObject);
}
