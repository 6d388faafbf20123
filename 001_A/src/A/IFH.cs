/*
 * A settable IControlDataBinding and object Value, with an OnDispose event.
 */
using System;
using Pelvedor;

namespace A
{
	internal interface IFH
	{
		IControlDataBinding Binding {
			get;
			set;
		}
		object Value {
			get;
			set;
		}
		event Action OnDispose;
	}
}
