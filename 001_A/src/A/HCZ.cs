/*
 * Adds T and U, each taking a callback over a View and an Activity plus an Activity; U also takes
 * a state object.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Application = Android.App.Application;
using Object = Java.Lang.Object;

namespace A{
	internal interface HCZ : Pelvedor.IAdProviderBase
	{
		void T(Action<View, Activity> callback, Activity activity);
		/// <summary>
		/// The object keyword here means System.Object, despite the Object alias to
		/// Java.Lang.Object above.
		/// </summary>
		void U(Action<View, Activity> callback, Activity activity, object state);
	}
}
