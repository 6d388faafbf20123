/*
 * Declares a selector that extracts an IList of items from a source object, for example
 * ListSelector<Order, Line>.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;



using Pelvedor;
using Pelvedor.Dialogs;
using Pelvedor.DataModel;

using ZXing.Common;

namespace A
{
	#region interface
	internal delegate System.Collections.Generic.IList<TItem> ListSelector<TSource, TItem>(TSource dataObject); 
	#endregion
}
