/*
 * Thin activity bound to one Fragment type T. T is preset as the application type, so the fragment
 * is created from T and not from the item's controller lookup.
 */
using System;

using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;

namespace Pelvedor.UI.Base
{
	[global::Android.App.Activity(WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.ScreenSize)]
	sealed class PelvedorActivity<T> : ThinPelvedorActivity where T : Fragment
    {
		public PelvedorActivity(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
		public PelvedorActivity()
		{
			// With this set, the ApplicationType getter never resolves a type from the AppItem.
			ApplicationType = typeof(T);
		}

		/// <summary>
		/// Yields null when the stored fragment is not a T.
		/// </summary>
		new internal T FragmentItem { get { return base.FragmentItem as T; } set { base.FragmentItem = value; } }
	}
}
