/*
 * Encodes sort direction as a sign, so multiplying a comparison result by the value reverses it
 * for Descending. default(SortDirection) is 0, which names no member.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Framework;

using static Android.Views.View;
using InvalidOperationException = System.InvalidOperationException;
using Log = Android.Util.Log;

namespace A
{
	#region interface
	internal enum SortDirection
		{
			Descending = -1,
			Ascending = 1
		} 
	#endregion
}
