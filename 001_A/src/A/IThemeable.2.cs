/*
 * A one-method contract for applying a theme. ApplyTheme takes no arguments, so the theme comes
 * from the implementer's state.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;

using Pelvedor;
using Pelvedor.Dialogs;
using Pelvedor.DataModel;

namespace A
{
  #region interface
	internal interface IThemeable
		{
			void ApplyTheme();
		} 
	#endregion
}
