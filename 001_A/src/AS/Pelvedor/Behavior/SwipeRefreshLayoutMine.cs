/*
 * Extends the support-library pull-to-refresh layout so a refresh can only begin when the wrapped
 * content view cannot scroll further up, and so horizontal gestures stay with the children. Touch
 * interception is refused when any nested ViewPager reports it is being dragged. It is also
 * refused once the finger has moved sideways past the touch slop since the last down event. Layout
 * and detach calls are skipped when IsReleased reports true, and exceptions there are logged
 * rather than thrown.
 */
using Logger = A.Logger;
using System;
using Android.Views;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Util;
using Android.Graphics.Drawables;
using Android.Support.V4.Widget;
using Android.Support.V4.View;
using Pelvedor;
using Android.Webkit;
using A;

namespace AS.Pelvedor.Behavior
{
	/// <summary>
	/// Pull to refresh layout that leaves horizontal drags to its children
	/// </summary>
	internal sealed partial class SwipeRefreshLayoutMine : SwipeRefreshLayout
	{
		float mPrevX;
		/// <summary>
		/// Held weakly so this layout does not by itself keep the content view alive.
		/// </summary>
		WeakReference<View> _scrollablePart;
		/// <summary>
		/// Horizontal distance in pixels, from the platform's scaled touch slop, beyond which a
		/// move counts as a horizontal drag.
		/// </summary>
		int mDeclineX;
		/// <summary>
		/// Set by the first move past mDeclineX and cleared on each down event, so the rest of that
		/// gesture is left to the children.
		/// </summary>
		bool mIsBeingDragged;


		public SwipeRefreshLayoutMine (IntPtr h, Android.Runtime.JniHandleOwnership jo) : base (h, jo)
		{
		}

		public SwipeRefreshLayoutMine (Context c, View contentView) : base (c)
		{
			_scrollablePart = new WeakReference<View> (contentView);
			var viewConfiguration = ViewConfiguration.Get (Context);
			mDeclineX = viewConfiguration.NotDisposed (vc => vc.ScaledTouchSlop);
		}

		/// <summary>
		/// Returning true blocks the refresh gesture, so a released content view is treated as
		/// scrolled and no refresh starts. Older list views count as scrolled when the first
		/// visible row is not 0 or the first child's top is above the padding, and other views use
		/// ScrollY.
		/// </summary>
		public override bool CanChildScrollUp ()
		{
			if ( ScrollablePart.IsReleased ())
			{
				return true;
			}

			if (Build.VERSION.SdkInt >= BuildVersionCodes.IceCreamSandwich)
			{
				return ViewCompat.CanScrollVertically (ScrollablePart, -1);
			}

			var absListView = ScrollablePart as AbsListView;
			if ( absListView != null)
			{
				var absistView = absListView;
				return  absistView.ChildCount > 0
					&& (absistView.FirstVisiblePosition > 0
					|| absistView.GetChildAt(0).Top < absistView.PaddingTop);
			}
			else
			{
				return ScrollablePart.ScrollY > 0;
			}
		}



		public override bool OnInterceptTouchEvent (MotionEvent ev)
		{
			if (this.IsReleased() || this.CanChildScrollUp())
			{
				return false;
			}

			var mIsBeingDraggedVal = false;
			this.ForEachChildRecursive<ViewPager>((i) =>
				{
					if ( !mIsBeingDraggedVal ) //pour les imbriqués, vérifier si le premier a déjà été dragué, si oui, on ignore les imbriqués
					{
						mIsBeingDraggedVal = i.IsBeingDragged(ev); //vrai si le child est en train d'être draggé
					}
				});
				
			if (mIsBeingDraggedVal)
			{
				return false;
			}

			switch (ev.Action)
			{
				case MotionEventActions.Down: //toucher
					// Records the down position as the origin for later horizontal distances.
					mPrevX = MotionEvent.Obtain(ev).GetX();
					mIsBeingDragged = false;
					break;
				case MotionEventActions.Move: //glisser
					// Example: with a slop of 16 px, a down at x=100 and a move to x=120 give
					// xDiff 20, so the gesture is marked horizontal and not intercepted.
					float xDiff = (float)System.Math.Abs(ev.GetX() - mPrevX);
					if (mIsBeingDragged || xDiff > mDeclineX)
					{
						mIsBeingDragged = true;
						return false;
					}
					break;
			}
			// Up, cancel and moves within the slop go to the base class, which decides whether a
			// refresh pull begins.
			return base.OnInterceptTouchEvent(ev);

		}

		protected override void OnLayout (bool changed, int left, int top, int right, int bottom)
		{
			try
			{
				if (! this.IsReleased())
				{
					base.OnLayout(changed, left, top, right, bottom);
				}
			}
			catch (Exception e)
			{
				Logger.Error(BWU.J(142049), e.ToString());
			}
		}


		protected override void OnDetachedFromWindow()
		{
			try
			{
				if (!this.IsReleased())
				{
					base.OnDetachedFromWindow();
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
			}
		}

	}
}
