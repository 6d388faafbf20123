/*
 * Shows a list of items as pages, either as fragments when CreateFragment is set or as views when
 * CreateView is set, and moves to the next page automatically after TimerInterval. SetData picks
 * and reuses the matching adapter, goes back to page 0 and restarts the timer. The timer restarts
 * on page selection, scrolling and becoming visible. It stops on touch down, when hidden, in
 * DestroyTimer and in Dispose. A tap that moves less than the touch slop posts OnPressed with the
 * current item.
 */
using Pelvedor.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.Components.Adapters;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Fragment = Android.Support.V4.App.Fragment;
using Object = Java.Lang.Object;

namespace Pelvedor.Components.Views
{
	/// <summary>
	/// Kind of a hybrid to support all views.
	/// </summary>
	internal class WrappingViewPager<T> : StackedViewPager
	{
		/// <summary>
		/// When non-null this takes priority over CreateView in SetData, so the fragment adapter is
		/// used.
		/// </summary>
		internal Func<T, Fragment> CreateFragment;
		internal Func<int, T, View> CreateView;
		internal Action<T> OnPressed;
		FragmentManager fragmentManager;
		FragmentAdapter<T> fragmentAdapter;
		ViewAdapter<T> viewAdapter;
		ScheduledTimer timer;
		int touchSlop;
		/// <summary>
		/// Set once in Dispose, after which SetData, StartTimer, touch handling and auto-advance do
		/// nothing.
		/// </summary>
		bool isInvalid;
		/// <summary>
		/// Set by DestroyTimer and cleared by ResumeTimer or SetData, so StartTimer stays blocked
		/// in between.
		/// </summary>
		bool isDestroyed;
		/// <summary>
		/// Local copy of the selected page, so the setters can skip the base call when the value
		/// has not changed.
		/// </summary>
		int currentItem;
		/// <summary>
		/// Position of the last Down event, compared on Up to tell a tap from a swipe.
		/// </summary>
		PointF touchOrigin = new PointF();


		internal WrappingViewPager(IntPtr handle, JniHandleOwnership transfer)
			: base (handle, transfer) { }

		internal WrappingViewPager(Fragment fragment)
			: this(fragment.Activity)
		{ }

		internal WrappingViewPager(Context context)
			: this(context, null)
		{ }

		internal WrappingViewPager(Context context, IAttributeSet attrs)
			: base (context, attrs)
		{
			this.touchOrigin = new PointF();
			var id = this.GenerateId();

			// Default
			this.TimerInterval = 5000;
			SetBackgroundColor(Color.Transparent);

			// Removed again in Dispose.
			PageSelected += PageSelectedHandler;

			// Initialize constants.
			this.touchSlop = ViewConfiguration.Get(this.Context).ScaledTouchSlop;
		}
		
		/// <summary>
		/// Set timer interval to 0 to disable timer.
		/// </summary>
		public int TimerInterval { get; set; }

		/// <summary>
		/// Gets or sets the fragment adapter.
		/// </summary>
		/// <value>The fragment adapter.</value>
		public FragmentAdapter<T> FragmentAdapter
		{
			get { return fragmentAdapter; }
			set
			{ 
				fragmentAdapter = value;
				// Both adapter properties write the one base Adapter, so setting one replaces the
				// other on the pager while its field keeps the old value.
				Adapter = value; // Make sure to update base adapter as well!
			}
		}

		/// <summary>
		/// Gets or sets the view adapter.
		/// </summary>
		/// <value>The view adapter.</value>
		public ViewAdapter<T> ViewAdapter
		{
			get { return viewAdapter; }
			set
			{
				viewAdapter = value;
				Adapter = value; // Make sure to update base adapter as well!
			}
		}


		void PageSelectedHandler(object sender, PageSelectedEventArgs e)
		{
			currentItem = e.Position;
			StartTimer();
		}


		/// <summary>
		/// Returns silently after dispose or while detached, so data passed then is dropped. Throws
		/// if neither factory is set.
		/// </summary>
		internal void SetData(IList<T> data, INeedsChildFragmentManager fragment)
		{
			if (isInvalid || this.IsDetachedFromWindow())
			{
				return;
			}
			if (CreateFragment != null)
			{
				// Fragment pages are hosted by the child fragment manager of the fragment that is
				// passed in.
				fragmentManager = fragment.ChildFragmentManager;
				if (FragmentAdapter == null)
				{
					FragmentAdapter = new FragmentAdapter<T>(fragmentManager, data, OnFragment)
					{
						Fragment = fragment,
					};
				}
				else {
					FragmentAdapter.Fragment = fragment;
					FragmentAdapter.SetData(data);
				}
			}
			else if (CreateView != null)
			{
				if (ViewAdapter == null)
				{
					ViewAdapter = new ViewAdapter<T>(CreateView, data);
				}
				else
				{
					ViewAdapter.SetData(data);
				}
			}
			else {
				throw new Exception("Missing either 'CreateFragment' or 'CreateView'");
			}

			// Reset timer
			CurrentItem = 0;
			// Cleared before StartTimer so a pager stopped by DestroyTimer starts cycling again
			// with new data.
			isDestroyed = false;
			StartTimer();
		}

		/// <summary>
		/// Called by the fragment adapter to build the fragment for one position from the current
		/// data list.
		/// </summary>
		Fragment OnFragment(int position, IList<T> data)
		{
			return CreateFragment(data[position]);
		}



		/// <summary>
		/// Disposes the timer.
		/// </summary>
		void DisposeTimer()
		{
			if (timer != null)
			{
				timer.Stop();
				timer.Dispose();
				timer = null;
			}
		}


		protected override void Dispose(bool disposing)
		{
			// Destroy.
			if (disposing && !isInvalid)
			{
				PageSelected -= PageSelectedHandler;
				isInvalid = true;
				OnPressed = null;
				CreateFragment = null;
				fragmentManager = null;

				DisposeTimer();
				// Adapter dispose errors are logged and swallowed so the other adapter and
				// base.Dispose are still handled.
				try
				{
					AndroidExtensions.NotDisposed(fragmentAdapter, x => x.Dispose());
					fragmentAdapter = null;
				}
				catch (Exception e)
				{
					e.Debug();
				}
				try
				{
					AndroidExtensions.NotDisposed(viewAdapter, x => x.Dispose());
					viewAdapter = null;
				}
				catch (Exception e)
				{
					e.Debug();
				}
			}
			base.Dispose(disposing);
		}


		internal void ResumeTimer()
		{
			this.isDestroyed = false;
			StartTimer();
		}


		internal void DestroyTimer()
		{
			this.isDestroyed = true;
			DisposeTimer();
		}


		void StartTimer()
		{
			// Stops here while stopped, disposed, detached, without a parent or not visible.
			if (isDestroyed || this.Parent == null || isInvalid || this.IsDetachedFromWindow() || Visibility != ViewStates.Visible)
			{
				return;
			}

			// Stop prev
			DisposeTimer();

			// Start again
			if (TimerInterval > 0)
			{
				timer = Delayed.Execute(TimerInterval, TimerDelegate);
			}
		}


		/// <summary>
		/// Moves to the next page on the view thread.
		/// </summary>
		void TouchAndPerformClick()
		{
			// Marshals to the view thread and checks the guards again, since state may have
			// changed before the delay elapsed.
			MainThread.SwitchToViewThread(() =>
				{
					if (isDestroyed || this.Parent == null || isInvalid || this.IsDetachedFromWindow() || Visibility != ViewStates.Visible)
					{
						return;
					}

					try
					{
						// Wraps around: with 4 pages and CurrentItem 3, (3 + 1) % 4 = 0, back to
						// the first page. With 0 pages the modulo throws, and the catch logs it.
						SetCurrentItem((CurrentItem + 1) % Adapter.Count, true);
					}
					catch (Exception e)
					{
						e.Debug();
					}
				});
		}


		public override void SetCurrentItem(int item, bool smoothScroll)
		{
			// PageSelectedHandler already stores e.Position, so setting the same page afterwards
			// skips the base call.
			if (this.currentItem != item)
			{
				this.currentItem = item;
				base.SetCurrentItem(item, smoothScroll);
			}
		}

		public override int CurrentItem
		{
			get
			{
				return this.currentItem;
			}
			set
			{
				if (this.currentItem != value)
				{
					this.currentItem = value;
					base.CurrentItem = value;
				}
			}
		}

		protected override void OnVisibilityChanged (View changedView, ViewStates visibility)
		{
			// Only this view's own visibility changes start or stop the timer.
			if (changedView != this)
			{
				return;
			}
			switch (visibility)
			{
				case ViewStates.Visible:
					ResumeTimer();
					break;
				case ViewStates.Gone:
				case ViewStates.Invisible:
					DestroyTimer();
					break;
			}
			base.OnVisibilityChanged (changedView, visibility);
		}


		protected override void OnPageScrolled (int position, float offset, int offsetPixels)
		{
			base.OnPageScrolled (position, offset, offsetPixels);
			// Runs on every scroll step, so the delay counts from the last movement.
			StartTimer();
		}

		/// <summary>
		/// On click.
		/// </summary>
		/// <returns><c>true</c>, if touch event was handled, <c>false</c> otherwise.</returns>
		/// <param name="e">E.</param>
		public override bool OnTouchEvent(MotionEvent e)
		{
			if (isInvalid || this.IsDetachedFromWindow())
			{
				return false;
			}
			switch (e.Action)
			{
				case MotionEventActions.Down:
					// Stops auto-advance while a finger is down. Scrolling or page selection
					// starts it again.
					DisposeTimer();
					this.touchOrigin.X = e.GetX();
					this.touchOrigin.Y = e.GetY();
					break;
				case MotionEventActions.Up:
					// Straight-line distance from Down to Up: down at (10,10) and up at (13,14)
					// gives 5, a tap if the slop is larger. A tap is consumed here and not passed
					// to base. A swipe, or a tap with no OnPressed set, falls through.
					if (Math.Sqrt(Math.Pow(this.touchOrigin.X - e.GetX(), 2) + Math.Pow(this.touchOrigin.Y - e.GetY(), 2)) < this.touchSlop // Check that it was actually a click.
						&& this.OnPressed != null)
					{
						// Click handler is not triggered during Down/Up events because of internal checks.
						// This means we need to mimic the Down/Up event.
						if (fragmentAdapter != null)
						{
							var item = fragmentAdapter.GetFragment(CurrentItem);
							Post(() => this.OnPressed(item));
						}
						else if (viewAdapter != null)
						{
							var item = viewAdapter.GetItem(CurrentItem);
							Post(() => this.OnPressed(item));
						}
						return true;
					}
					break;
			}
			return base.OnTouchEvent(e);
		}

		/// <summary>
		/// Runs when the timer's delay elapses, possibly off the view thread.
		/// </summary>
		void TimerDelegate()
		{
			TouchAndPerformClick();
		}
	}
}
