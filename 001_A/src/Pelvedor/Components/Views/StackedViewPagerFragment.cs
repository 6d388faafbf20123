/*
 * ViewPagerFragment that uses an ItemPagerAdapter of TransitionablePage and moves the pager to the
 * adapter's CurrentIndex. The move happens either when an adapter is assigned after the view
 * exists, or when the view is created after the adapter was set.
 */
using A;
using System;

using Android.Content;
using Android.Views;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;

namespace Pelvedor.Components.Views
{
	sealed class StackedViewPagerFragment : ViewPagerFragment
	{
		public StackedViewPagerFragment() : base((global::Android.Support.V4.View.PagerAdapter)null, 0, true)
		{
		}

		public StackedViewPagerFragment(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public StackedViewPagerFragment(ItemPagerAdapter<TransitionablePage> adapter = null, int fragmentContainerId = 0, bool isStateful = true) : base(adapter, fragmentContainerId, isStateful)
		{
		}

		/// <summary>
		/// The getter yields null when the base adapter is another type. A CurrentIndex of zero is
		/// left to the pager's default first page.
		/// </summary>
		internal new ItemPagerAdapter<TransitionablePage> PagerAdapter
		{
			get { return base.PagerAdapter as ItemPagerAdapter<TransitionablePage>; }
			set
			{
				base.PagerAdapter = value;
				if (value != null)
				{
					if (!ContentView.IsNull())
					{
						if (value.CurrentIndex > 0)
						{
							ContentView.CurrentItem = value.CurrentIndex;
						}
					}
				}
			}
		}

        /// <summary>
        /// Covers an adapter assigned before the view existed, when the setter could not move the
        /// pager.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

			ItemPagerAdapter<TransitionablePage> pageradapter = this.PagerAdapter;
			if (pageradapter != null)
			{
				if (pageradapter.CurrentIndex > 0)
				{
					ContentView.CurrentItem = pageradapter.CurrentIndex;
				}
			}
		}
    }
}
