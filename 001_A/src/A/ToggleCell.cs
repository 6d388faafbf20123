/*
 * Declares ToggleCell, a sealed ZPZ subclass whose J override only calls the base version, holding
 * a private isToggled flag.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor.Scripting;
using Pelvedor.Controls;

namespace A
{
	internal sealed class ToggleCell : ZPZ
	{

		protected override void J ()
		{
			base.J ();
		}

		private bool isToggled;
	}
}
