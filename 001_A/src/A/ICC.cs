using System;
using System.Reflection;

namespace A {
	internal interface ISelectionDispatcher {
		void Dispatch(HPY page, Pelvedor.PropertyBag selection);
	}



}
