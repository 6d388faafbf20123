/*
 * Contract for any object that exposes a support-library ViewPager through a get-only property, so
 * code can reach the pager without knowing the concrete type of the host.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Util;

using Pelvedor.DataModel;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Graphics;
using Android.Support.V4.Widget;
using Android.OS;
using Pelvedor.Framework;
using Android.Annotation;

namespace A
{
	#region interface
	internal interface IViewPagerHost

	{
		Android.Support.V4.View.ViewPager ViewPager { get; }
	} 
	#endregion
}
