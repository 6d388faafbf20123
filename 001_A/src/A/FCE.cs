/*
 * Holds a data binding and a value object, with three bool queries, a string method and three
 * Action events.
 */
using Pelvedor;
using System;
namespace A {
	internal interface FCE {
		IControlDataBinding I { get; set; }
		object W { get; set; }
		bool V();
		bool J();
		bool Q();
		string R();
		event Action D;
		event Action Z;
		event Action O;
	}
}
