/*
 * Delegate that expands one C data object into an IList of Z.
 */
using System.Collections.Generic;

namespace A{
	internal delegate IList<Z> LSB<C, Z>(C dataObject);
}
