/*
 * Registered as widget "Placeholder". It shows the StylePlaceholder layout with a localized
 * message that the widget has not been configured correctly. The background, label text and label
 * background colors come from the theme.
 */
using System;

using Android.Widget;
using Android.OS;
using Pelvedor;
using Pelvedor.Core.Base;

using String = System.L;

namespace Pelvedor
{
	[Widget ("Placeholder")]
	class Placeholder : WidgetBase
	{
		#region ctor that necessary for Android view -inflate- constructor

		public Placeholder (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			: base (handle, transfer)
		{
		}

		#endregion
		public Placeholder () : base ()
		{
		}

		public override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			// The layout is set here so OnViewCreated can find the root and label views.
			SetContentView (Resource.Layout.StylePlaceholder);
		}

		public override void OnViewCreated (global::Android.Views.View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);

			// The using blocks dispose only the managed wrappers after styling; the views stay in
			// the layout.
			using (var layout = FindViewById<RelativeLayout> (Resource.Id.root))
				layout.SetBackgroundColor (Theme.Colors ["BackgroundColor"]);

			using (var label = FindViewById<TextView> (Resource.Id.mainLabel))
			{
				label.SetTextColor (Theme.BodyColor);
				label.SetBackgroundColor (Theme.Colors ["CellBackgroundColor"]);
				// With visibleIfTextEmpty false, the label can be hidden if the localized message
				// is empty.
				label.SetNormalText (String.S ["This widget has not been configured correctly."], visibleIfTextEmpty: false);
			}
		}
	}
}
