/*
 * Contract for an Android control bound through IControlDataBinding; SetupControl, SetTextValue
 * and SetImageValue return bool, and each has a matching After event.
 */
using System;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A
{
	internal interface IDataBoundControl
	{
		IControlDataBinding DataBindingController { get; set; }
		object ControlTag { get; set; }
		
		bool SetupControl();
		
		bool SetTextValue();
		
		bool SetImageValue();
		
		string GetTextValue();
		
		event Action AfterSetupControlEvent;
		event Action AfterSetTextValueEvent;
		event Action AfterSetImageValueEvent;
	}
}
