/*
 * Keeps the StackedViewPager on the page that its PatternAdapter names as InitialPage. The page is
 * applied when an adapter is assigned after the view exists, and again in OnViewCreated for an
 * adapter set earlier. It is applied only for values above 0, so page 0 is left as the pager's
 * default.
 */
using A;
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Pelvedor.Adapters;
using Pelvedor.Components.Views;


namespace Pelvedor
{
    internal sealed class PatternViewPagerFragment : ViewPagerFragment
    {
		public PatternViewPagerFragment () : base (null, 0, true)
		{
		}

		public PatternViewPagerFragment (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		public PatternViewPagerFragment (PatternAdapter<PatternPage> adapter = null, int initialPage = 0, bool swipeEnabled = true) : base (adapter, initialPage, swipeEnabled)
		{
		}

		/// <summary>
		/// Hides the base property with a typed version. The getter returns null when the base
		/// adapter is some other type.
		/// </summary>
		new internal PatternAdapter<PatternPage> PagerAdapter {
			get {
				return base.PagerAdapter as PatternAdapter<PatternPage>;
			}
			set {
				base.PagerAdapter = value;
				if (value != null) {
					// The current item is moved only while the pager view is still alive.
					if (!((IFragmentAware<StackedViewPager>)this).ContentView.IsDestroyed ()) {
						if (value.InitialPage > 0) {
							((IFragmentAware<StackedViewPager>)this).ContentView.CurrentItem = value.InitialPage;
						}
					}
				}

			}
		}
	   
		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);

			// Covers an adapter passed to the constructor before the view existed.
			var pattern = PagerAdapter;
            if (pattern != null)
            {
                if (pattern.InitialPage > 0)
                {
                    ((IFragmentAware<StackedViewPager>)this).ContentView.CurrentItem = pattern.InitialPage;
                }
            }
		}

	}
}
