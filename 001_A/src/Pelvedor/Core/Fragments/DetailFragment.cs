/*
 * A pager fragment whose adapter can carry a starting page (CurrentIndex). That page is applied
 * both when the adapter is assigned to a live view and when the view is first created. This covers
 * both orders of setting the adapter and creating the view.
 */
using Android.OS;
using Android.Views;
using Pelvedor.Components.Fragments;
using Pelvedor.Core.Adapters;

namespace Pelvedor.Core.Fragments
{
    internal class DetailFragment : ViewPagerFragment
    {
		internal new AMPagerAdapter<WidgetBase> Adapter
		{
			get { return base.Adapter as AMPagerAdapter<WidgetBase>; }
			set 
			{
                base.Adapter = value;
                // Index 0 is skipped because a pager already starts on its first page. Without a
                // live view, OnViewCreated applies the index later.
                if (value != null && !View.IsDestroyed() && value.CurrentIndex > 0)
				{
                    View.CurrentItem = value.CurrentIndex;
				}
			}
		}

		public DetailFragment() : base() { }
		public DetailFragment(System.IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner) : base(ptr, owner) { }
        public DetailFragment(AMPagerAdapter<WidgetBase> adapter = null, int currentItem = 0, bool smoothScroll = true) : base(adapter, currentItem, smoothScroll) {}


        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
			var adapter = Adapter;
            if (adapter != null && adapter.CurrentIndex > 0)
            {
                View.CurrentItem = adapter.CurrentIndex;
            }
        }
	}
}
