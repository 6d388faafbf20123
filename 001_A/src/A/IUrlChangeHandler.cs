/*
 * Receives a URL change passed as a PropertyBag.
 */
using Android.Annotation;
using Pelvedor.DataModel;
using Java.Interop;

namespace A
{
	#region interface
	
	internal interface IUrlChangeHandler
	{
		void OnUrlChanged(Pelvedor.PropertyBag url);
	} 
	#endregion
}
