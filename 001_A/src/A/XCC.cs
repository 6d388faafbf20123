/*
 * Declares an item kind enum with eight consecutive values, zero through seven.
 */
using System;
using System.Collections.Generic;
namespace A {



	internal enum ItemKind : int {
		Value0 = 0, Value1 = 1, Value2 = 2, Value3 = 3, Value4 = 4, Value5 = 5, Value6 = 6, Value7 = 7
	}
}
