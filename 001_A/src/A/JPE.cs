/*
 * PEA extracts a list of Y items from a data object of type H.
 */
using System.Collections.Generic;

namespace A
{
	internal delegate IList<Y> PEA<H, Y>(H dataObject);
}
