/*
 * Declares an indicator bound to a support-library ViewPager, with an optional initial position.
 * It supports selecting an item, forwarding page-change callbacks and a data-changed notification.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Graphics.Drawable;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;


using A;

namespace A
{
	#region interface
	internal interface IPagerIndicator
	{
		void SetViewPager(Android.Support.V4.View.ViewPager view);

		void SetViewPager(Android.Support.V4.View.ViewPager view, int initialPosition);

		void SetCurrentItem(int item);

		void SetOnPageChangeListener(Android.Support.V4.View.ViewPager.IOnPageChangeListener listener);

		void NotifyDataSetChanged();
	} 
	#endregion
}
