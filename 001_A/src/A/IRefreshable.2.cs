/*
 * A one-method contract for anything that can be told to refresh.
 */
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.Activities;
using Pelvedor.CSharpEval;

namespace A
{
	#region Interface
	internal interface IRefreshable
		{
			void Refresh(); 
		} 
	#endregion
}
