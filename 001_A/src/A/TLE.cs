/*
 * Exposes a plain EventHandler event GVE, a read-only flag WKW and a parameterless VKW call; the
 * implementer decides when GVE is raised.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.Components.Animation;
using Pelvedor.Components.Animation.Transition;
using Pelvedor.Services;
using Com.NineOldAndroids.Animations;
using System;
namespace A {
	internal interface TLE {
		event EventHandler GVE;
		bool WKW { get; }
		void VKW();
	}
}
