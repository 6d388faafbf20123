/*
 * Builds a vertical LinearLayout holding a TabPageIndicator above a StackedViewPager in
 * OnCreateView, then wires them together in OnViewCreated. The adapter, initial item, transition
 * effect and paging flag are kept in fields, so they can be set before the views exist and applied
 * again once the pager is created. Page selections go out through V, and tab title views are
 * requested through QL. AVL is raised after the wiring is done. OnDestroyView disposes the
 * adapter, clears all three events and releases the pager and tab bar.
 */
namespace A {
	using Android.Graphics.Drawables;
	using Android.Runtime;
	using Android.Support.V4.App;
	using Android.Support.V4.View;
	using Android.Views;
	using Android.Widget;
	using Pelvedor;
	using Pelvedor.Components.Animation.Transition;
	using Pelvedor.Components.Views;
	using System;

	class KAK : OO, ACN, YU
	{
	    public event EventHandler<EventArgs> AVL;
	    public event Func<int, View> QL;
	    public event Action<int> V;

	    LinearLayout _Frame;
		StackedViewPager _ViewPager;
		TabPageIndicator _TabBar;
		bool _SmoothScroll;
		TransitionEffect _TransitionEffect;
		int _InitialViewPagerItem;
		PagerAdapter _PagerAdapter;
		int _TabBarHeight;
		protected bool _EnableTransitions = false;

		public KAK(nint handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		/// <summary>
		/// The PagerAdapter setter runs here, before OnCreateView has created any pager, so the
		/// stored fields carry these values into OnViewCreated.
		/// </summary>
		public KAK(PagerAdapter adapter = null, int initialItem = 0, bool smoothScroll = true, bool enableTransitions = true)
		{
			PagerAdapter = adapter;
			_TransitionEffect = TransitionEffect.Default;
			_InitialViewPagerItem = initialItem;
			SmoothScroll = smoothScroll;
			WKN = enableTransitions;
		}

		internal LinearLayout Frame
		{
			get { return _Frame; }
			private set { _Frame = value; }
		}

		internal StackedViewPager ViewPager
		{
			get { return _ViewPager; }
			private set { _ViewPager = value; }
		}

		internal TabPageIndicator TabBar
		{
			get { return _TabBar; }
			private set { _TabBar = value; }
		}

		internal bool SmoothScroll
		{
			get { return _SmoothScroll; }
			set { _SmoothScroll = value; }
		}

		public bool WKN 
		{
			// Reports true only when transitions are enabled and the effect is not None; for
			// example, enabled with TransitionEffect.None gives false.
			get { return _EnableTransitions ? TransitionEffect != TransitionEffect.None : false; }
			set
			{
				_EnableTransitions = value;
				// The raw flag is passed to the pager here, while OnViewCreated, OnResume and
				// OnShow set PagingEnabled from the derived getter.
				ViewPager.NotDestroyed(I => I.PagingEnabled = value);
			}
		}

		internal int TabBarHeight
		{
			get { return _TabBarHeight; }

			set
			{
				_TabBarHeight = value;

				TabBar.NotDestroyed(ApplyTabBarHeight);
			}
		}

		internal virtual PagerAdapter PagerAdapter
		{
			get { return _PagerAdapter; }

			set
			{
				_PagerAdapter = value;

				if (!ViewPager.aje())
				{
					ViewPager.Adapter = value;
					TransitionEffect = _TransitionEffect;

					// A zero initial item is never set explicitly.
					if (_InitialViewPagerItem != 0)
						ViewPager.CurrentItem = _InitialViewPagerItem;
				}
			}
		}

		internal TransitionEffect TransitionEffect
		{
			get { return _TransitionEffect; }

			set
			{
				_TransitionEffect = value;

				// The else belongs to the inner if: None sets a zero scroll duration, while any
				// other effect builds an EAK with the pager, the effect and 1000, and only when an
				// adapter is set.
				if (!ViewPager.aje())
					if (value == TransitionEffect.None)
						ViewPager.SetScrollDuration(0);

					else
						if (PagerAdapter != null)
							new EAK(ViewPager, value, 1000);
			}
		}

		public int CLN
		{
			// Falls back to the stored initial item when there is no pager, both before creation
			// and after OnDestroyView clears it.
			get { return ViewPager != null ? ViewPager.CurrentItem : _InitialViewPagerItem; }

			set
			{
				SetCurrentItem(value, SmoothScroll);
			}
		}

		internal void SetCurrentItem(int item, bool smoothScroll)
		{
			// The item is stored first, so a pager created later in OnViewCreated starts on it.
			_InitialViewPagerItem = item;

			if (ViewPager != null)
				ViewPager.SetCurrentItem(item, smoothScroll);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			var view = base.OnCreateView(inflater, container, savedInstanceState);
			var viewF = new LinearLayout(view.Context);
			viewF.aix(true, true);
			viewF.Orientation = Android.Widget.Orientation.Vertical;
			TabBar = new TabPageIndicator(Activity);
			TabBar.I();
			TabBar.SetHeight(TabBarHeight);
			
			if (!Activity.T())
			{
				// The pager is created and added to the layout, together with the tab bar, only in
				// this branch.
				ViewPager = new StackedViewPager(Activity);
				ViewPager.aix(true, true);
				viewF.T( new View[] { TabBar, ViewPager });
			}
			
			SIN = viewF;
			return view;
	   }
		
		public override void OnViewCreated(View view, Android.OS.Bundle savedInstanceState)
	   {
			base.OnViewCreated(view, savedInstanceState);
			TabBar.QL += GetPagerTitleView;
			ViewPager.PageSelected += OnPageSelected;
			// The adapter and starting item are set before SetViewPager, so the tab bar is
			// attached to a pager that already has its pages.
			ViewPager.Adapter = PagerAdapter;
			
			if (_InitialViewPagerItem != 0)
				ViewPager.CurrentItem = _InitialViewPagerItem;
			
			TabBar.SetViewPager(ViewPager);
			// The effect is applied again now that the pager exists.
			TransitionEffect = _TransitionEffect;
			ViewPager.PagingEnabled = WKN;
			// AVL is raised last, after the handlers, adapter, effect and paging flag are in
			// place.
			WG.Q(AVL, this);
		}

		void OnPageSelected(object sender, Android.Support.V4.View.ViewPager.PageSelectedEventArgs e)
		{
			WG.N(V, e.Position);
		}

		public override void OnResume()
		{
			base.OnResume();
			// Paging is updated again on resume, because WKN can change while the fragment is
			// away.
			ViewPager.NotDestroyed<StackedViewPager, bool>(UpdatePagingEnabled);
		}

		public override void OnShow()
		{
			base.OnShow();
			ViewPager.NotDestroyed<StackedViewPager, bool>(UpdatePagingEnabledOnShow);
		}

		protected override void XLN(bool visible)
		{
			// Passes the visibility change on to the pager's current fragment as its
			// UserVisibleHint.
			ViewPager.GetCurrentFragment().NotDisposed(I => I.UserVisibleHint = visible);
		}

		public override void OnDestroyView()
		{
			if (_PagerAdapter != null)
			{
				_PagerAdapter.Dispose();
				_PagerAdapter = null;
			}

			NDL.J(AVL);
			NDL.J(QL);
			NDL.J(V);
			AVL = null;
			QL = null;
			V = null;
			// The PageSelected handler is removed before the pager is destroyed, and the fields
			// are then cleared so CLN falls back to the stored item.
			ViewPager.NotDestroyed(DetachPageSelected);
			ViewPager.Destroy();
			ViewPager = null;
			TabBar.C();
			TabBar = null;
			base.OnDestroyView();
		}

		void ApplyTabBarHeight(TabPageIndicator tabBar)
		{
			tabBar.SetHeight(_TabBarHeight);
		}

		View GetPagerTitleView(int position)
		{
			return WG.Q(QL, position);
		}

		bool UpdatePagingEnabled(StackedViewPager pager)
		{
			// The assignment expression returns the value that was just assigned to PagingEnabled.
			return pager.PagingEnabled = WKN;
		}

		bool UpdatePagingEnabledOnShow(StackedViewPager pager)
		{
			return pager.PagingEnabled = WKN;
		}

		void DetachPageSelected(StackedViewPager pager)
		{
			pager.PageSelected -= OnPageSelected;
		}

	}

}
