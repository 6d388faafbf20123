/*
 * Fragment whose view is a StackedViewPager built by GenericViewFragment. Adapter, current page,
 * transition and paging flag are kept in fields and applied to the pager whenever it exists.
 * OnViewCreated applies paging, the adapter, the saved page and the transition, then raises
 * OnInitialized. OnDestroyView saves the current page before the base class destroys the pager, so
 * a recreated view returns to that page.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor.Components.Animation.Transition;
using Pelvedor.Components.Fragments.Generic;
using Pelvedor.Components.Views;
using Android.Support.V4.App;
using Android.OS;
using Android.Support.V4.View;
using Fragment = Android.Support.V4.App.Fragment;

namespace Pelvedor.Components.Fragments
{
	internal class ViewPagerFragment : GenericViewFragment<StackedViewPager>, IPaging
	{
		private int _currentItem;
		private PagerAdapter _adapter;
		private TransitionEffect _transitionEffect;
		private bool _pagingEnabled = true;

		public event EventHandler<EventArgs> OnInitialized;

		internal PagerAdapter Adapter
		{
			get { return _adapter; }
			set
			{
				_adapter = value;
				if (ViewPager is not null)
				{
					// The transition is applied again before the new adapter is set on the pager.
					Transition = _transitionEffect;
					ViewPager.Adapter = value;
				}
			}
		}
		internal new StackedViewPager ViewPager => View;
		internal bool SmoothScroll { get; set; }

		public bool PagingEnabled
		{
			get
			{
				// Reports paging off whenever the transition is None, whatever was set.
				return _pagingEnabled 
					&& Transition is not TransitionEffect.None;
			}
			set
			{
				_pagingEnabled = value;
				ViewPager.NotDestroyed(vp => vp.PagingEnabled = value);
			}
		}

		internal TransitionEffect Transition
		{
			get { return _transitionEffect; }
			set
			{
				_transitionEffect = value;
				if (ViewPager is not null)
				{
					// None zeroes the scroll duration; any other effect attaches a handler with
					// duration 1000, whether or not an adapter is set.
					if (value is TransitionEffect.None)
						ViewPager.SetScrollDuration(0);
					else
						new ViewPagerTransitionHandler(ViewPager, value, 1000);
				}
			}
		}

		public ViewPagerFragment(IntPtr ptr, JniHandleOwnership owner) : base (ptr, owner)
		{ 
		}

		public ViewPagerFragment(PagerAdapter adapter = null, int currentItem = 0, bool smoothScroll = true)
		{
			Adapter = adapter;
			_transitionEffect = Animation.Transition.TransitionEffect.Default;
			_currentItem = currentItem;
			SmoothScroll = smoothScroll;
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			// Paging is applied before the adapter here; page 0 is skipped because the pager
			// starts there.
			ViewPager.PagingEnabled = PagingEnabled;
			ViewPager.Adapter = Adapter;
			if (_currentItem != 0)
				ViewPager.CurrentItem = _currentItem;
			Transition = _transitionEffect;

			OnInitialized.Dispatch(this);
		}

		public override void OnResume()
		{
			base.OnResume();
			ViewPager.NotDestroyed(vp => vp.PagingEnabled = PagingEnabled);
		}

		public override void OnShow()
		{
			base.OnShow();
			ViewPager.NotDestroyed(vp => vp.PagingEnabled = PagingEnabled);
		}

		public override void OnDestroyView()
		{
			// Saved before base.OnDestroyView destroys the pager and View starts returning null.
			if (ViewPager is not null)
				_currentItem = ViewPager.CurrentItem;
			base.OnDestroyView();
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
				_currentItem = value;
				if (ViewPager is not null)
					ViewPager.SetCurrentItem(value, SmoothScroll);
			}
		}

		public void SetAdapterAsync(PagerAdapter adapter)
		{
			// Defers the assignment by posting it through UIManager.
			UIManager.Post(() => Adapter = adapter);
		}

		protected override void DispatchVisibilityHintToChildren(bool value)
		{
			ViewPager.GetCurrentFragment().NotDisposed(f => f.UserVisibleHint = value);
		}
	}
}
