/*
 * Declares a host for a control data binding that exposes a value, load-state queries, a
 * description, and parameterless loading, loaded and failed events.
 */
using System;
namespace A {
	internal interface IDataBindingHost {
		Pelvedor.IControlDataBinding Binding{get;set;}
		object Value{get;set;}
		bool CanLoad();
		bool IsLoaded();
		bool IsEmpty();
		string Describe();
		event Action Loading;
		event Action Loaded;
		event Action Failed;
	}
}
