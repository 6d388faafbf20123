/*
 * Declares a source of value-change events carrying ZZY arguments, and a six-value request state
 * enum.
 */
using System;
namespace A {


	internal interface IValueChangeSource {
		event EventHandler<ZZY> ValueChanged;
	}


	internal enum RequestState : int {
		Value0 = 0, Value1 = 1, Value2 = 2, Value3 = 3, Value4 = 4, Value5 = 5
	}
}
