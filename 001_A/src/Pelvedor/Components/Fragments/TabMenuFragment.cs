/*
 * Builds a vertical frame that holds a tab indicator above a paging view and sets it as
 * WidgetBase's content view. Adapter, transition, current page, bar height and paging flag are
 * kept in fields and pushed to the pager or bar whenever those exist. They are applied again in
 * OnViewCreated, so they can be set before the view is built. OnDestroyView saves the current
 * page, clears handlers and subscribers, disposes the adapter and destroys both views.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor.Components.Animation.Transition;
using Pelvedor.Components.Views;
using Android.Support.V4.App;
using Android.App;
using Android.Support.V4.View;
using Pelvedor.Core.Interfaces;
using Exception = Java.Lang.Exception;
using FragmentManager = Android.Support.V4.App.FragmentManager;

namespace Pelvedor.Components.Fragments
{
	internal class TabMenuFragment : WidgetBase, ICustomTopImage, IPaging
	{
		private TransitionEffect _transitionEffect;
		private int _currentItem;
		private PagerAdapter _adapter;
		private int _barHeight;
		protected bool _pagingEnabled;

		public event EventHandler<EventArgs> OnInitialized;
		public event Func<int, View> OnCreateCustomTabView;
		public event Action<int> OnTabChanged;

		internal LinearLayout Frame { get; private set; }
		internal StackedViewPager ViewPager { get; private set; }
		internal TabPageIndicator TabBar { get; private set; }
		internal bool SmoothScroll { get; set; }

		public bool PagingEnabled
		{
			get
			{
				// Reports paging off whenever the transition is None, whatever the stored flag
				// says.
				return _pagingEnabled
					&& Transition is not TransitionEffect.None;
			}
			set
			{
				_pagingEnabled = value;
				ViewPager.NotDestroyed(vp => vp.PagingEnabled = value);
			}
		}

		internal int BarHeight
		{
			get { return _barHeight; }
			set
			{
				_barHeight = value;
				TabBar.NotDestroyed(bar => bar.SetHeight(_barHeight));
			}
		}

		internal virtual PagerAdapter Adapter
		{
			get { return _adapter; }
			set
			{
				_adapter = value;
				// Before the pager exists only the field is stored; afterwards Transition is
				// reapplied because its handler is only attached once an adapter is set.
				if (!ViewPager.IsDestroyed())
				{
					ViewPager.Adapter = value;
					Transition = _transitionEffect;
					if (_currentItem != 0)
						ViewPager.CurrentItem = _currentItem;
				}
			}
		}

		internal TransitionEffect Transition
		{
			get { return _transitionEffect; }
			set
			{
				_transitionEffect = value;
				if (!ViewPager.IsDestroyed())
				{
					// None zeroes the scroll duration; any other effect attaches a handler with
					// duration 1000.
					if (value is TransitionEffect.None)
						ViewPager.SetScrollDuration(0);
					else if (Adapter is not null)
						new ViewPagerTransitionHandler(ViewPager, value, 1000);
				}
			}
		}

		public int CurrentItem
		{
			get
			{
				return ViewPager is not null
					? ViewPager.CurrentItem
					: _currentItem;
			}
			set
			{
				SetCurrentItem(value, SmoothScroll);
			}
		}

		public TabMenuFragment(IntPtr ptr, JniHandleOwnership owner) : base(ptr, owner)
		{
		}

		public TabMenuFragment(PagerAdapter adapter = null, int currentItem = 0, bool smoothScroll = true, bool pagingEnabled = true)
		{
			Adapter = adapter;
			_transitionEffect = Animation.Transition.TransitionEffect.Default;
			_currentItem = currentItem;
			SmoothScroll = smoothScroll;
			PagingEnabled = pagingEnabled;
		}

		internal void SetCurrentItem(int value, bool smoothScroll)
		{
			_currentItem = value;
			if (ViewPager is not null)
				ViewPager.SetCurrentItem(value, smoothScroll);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The base view is returned, while this frame becomes ContentView; the pager is
			// created only when the activity is not disposed.
			var view = base.OnCreateView(inflater, container, savedInstanceState);
			var frame = new LinearLayout(view.Context);
			frame.MatchParent(true, true);
			frame.Orientation = Orientation.Vertical;
			TabBar = new TabPageIndicator(Activity);
			TabBar.MatchParentWidth();
			TabBar.SetHeight(BarHeight);
			if (!Activity.IsDisposed())
			{
				ViewPager = new StackedViewPager(Activity);
				ViewPager.MatchParent(true, true);
				frame.AddViews(TabBar, ViewPager);
			}
			ContentView = frame;
			return view;
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			// Subscribe to TabBar CreateTabView event
			TabBar.OnCreateCustomTabView += (i => OnCreateCustomTabView.Dispatch(i));
			ViewPager.PageSelected += PageSelectedHandler;
			// The adapter goes in before the saved page so there are pages to select; page 0 is
			// skipped because the pager starts there.
			ViewPager.Adapter = Adapter;
			if (_currentItem != 0)
				ViewPager.CurrentItem = _currentItem;

			TabBar.SetViewPager(ViewPager);
			// Applied again now that the adapter is set, so the handler can attach.
			Transition = _transitionEffect;
			ViewPager.PagingEnabled = PagingEnabled;

			OnInitialized.Dispatch(this);
		}

		private void PageSelectedHandler(object sender, ViewPager.PageSelectedEventArgs a)
		{
			OnTabChanged.Dispatch(a.Position);
		}

		public override void OnResume()
		{
			base.OnResume();
			// Reapplies the derived PagingEnabled so that a None transition keeps paging off after
			// resume.
			ViewPager.NotDestroyed(vp => vp.PagingEnabled = PagingEnabled);
		}

		public override void OnShow()
		{
			base.OnShow();
			ViewPager.NotDestroyed(vp => vp.PagingEnabled = PagingEnabled);
		}

		protected override void DispatchVisibilityHintToChildren(bool value)
		{
			// Only the pager's current fragment receives the visibility hint.
			ViewPager.GetCurrentFragment().NotDisposed(f => f.UserVisibleHint = value);
		}

		public override void OnDestroyView()
		{
			// Disposed and cleared, so a recreated view has no adapter unless Adapter is assigned
			// again.
			_adapter?.Dispose();
			_adapter = null;

			OnInitialized.Unwire();
			OnCreateCustomTabView.Unwire();
			OnTabChanged.Unwire();
			OnInitialized = null;
			OnCreateCustomTabView = null;
			OnTabChanged = null;

			// Saves the current page before destruction so that OnViewCreated restores it on a
			// recreated view.
			ViewPager.NotDestroyed(vp => 
			{
				vp.PageSelected -= PageSelectedHandler;
				_currentItem = vp.CurrentItem;
			});
			ViewPager.Destroy();
			ViewPager = null;
			TabBar.Destroy();
			TabBar = null;

			base.OnDestroyView();
		}
	}
}
