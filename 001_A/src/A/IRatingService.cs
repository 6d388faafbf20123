/*
 * Extends the ad provider base with a rating prompt hosted by a parent activity. The onSuccess
 * callback takes a View and an Activity. PerformRatingWithTag also carries an arbitrary tag
 * object.
 */
using System;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.OS;
using Android.Telephony;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using A;
using AndroidApplication = Android.App.Application;
using Debug = System.Diagnostics.Debug;
using Encoding = System.Text.Encoding;
using Pelvedor.Services;

namespace A
{
	internal interface IRatingService : Pelvedor.IAdProviderBase
	{
		void PerformRating(Action<View, Activity> onSuccess, Activity parentActivity);
		void PerformRatingWithTag(Action<View, Activity> onSuccess, Activity parentActivity, object tag);
	}
}
