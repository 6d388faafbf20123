/*
 * Declares an interface that carries a control binding, a settable value object and a dispose
 * event.
 */
using Pelvedor;
using System;

namespace A {
	internal interface XXI {
		IControlDataBinding Binding { get; set; }
		object Value { get; set; }

		event Action OnDispose;
	}
}
