/*
 * Declares a delegate that converts an untyped object input into a value of type T.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;

using Pelvedor.Helpers;
using Pelvedor.DataModel;
using A;

namespace A
{
	#region interface
	internal delegate T InputConverter<T>(object input);
	#endregion
}
