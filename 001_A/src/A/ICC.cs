/*
 * Declares a dispatcher that takes an application item and a property bag selection.
 */
using System;
using System.Reflection;

namespace A {
	internal interface ISelectionDispatcher {
		void Dispatch(Pelvedor.ApplicationItem page, Pelvedor.PropertyBag selection);
	}



}
