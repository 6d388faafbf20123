/*
 * Declares a callback that takes no arguments and returns nothing. Any matching method or lambda
 * can be assigned, and several can be combined as a multicast delegate.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Media;
using Android.Net;
using Android.Provider;
using Android.Views;
using Android.Runtime;
using Pelvedor;
using DialogFragment = Android.Support.V4.App.DialogFragment;
using Exception = System.Exception;
using Resources = Android.Content.Res.Resources;
using Color = Android.Graphics.Color;
using Object = System.Object;
using StringBuilder = System.Text.StringBuilder;
using SystemMath = System.Math;

namespace A
{
	internal delegate void SimpleCallback();
}
