/*
 * Declares a four-member enum with values zero through three.
 */
using System;
using System.Collections.Generic;
namespace A {


	internal enum ScopeKind : int {
		Value0 = 0, Value1 = 1, Value2 = 2, Value3 = 3
	}


}
