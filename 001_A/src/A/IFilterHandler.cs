/*
 * A one-method contract that applies a PropertyBag filter to an ApplicationItem view. It returns
 * nothing, so its effect shows only through changed state.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;

using Pelvedor.DataModel;

using Java.Lang;

using static System.String;
using A;

namespace A
{
	#region interface
	internal interface IFilterHandler

	{
		void ApplyFilter
		(
		  Pelvedor.ApplicationItem view,

		  Pelvedor.PropertyBag filter
		);
	} 
	#endregion
}
