/*
 * An abstract data widget that pages through a read-only list of items, FQD, and tracks the
 * current item, GQD. Once the activity is wired, it adds previous and next buttons to the action
 * bar when there is more than one item. Buttons and swipe requests step GQD one index back or
 * forward. Each step then tells the parent group, re-enables the buttons for the new position and
 * calls the subclass's VQD.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.Controls.ActionBar;
using Pelvedor.Droid.Extensions;
using Pelvedor.Logging;
using Android.Support.V4.Widget;

namespace A
{
	internal abstract class PCC<TItem> : DataWidgetBase<TItem>
	{
		const int SwipeMinDistance = 120;
		AMActionBar navigationActionBar;
		float touchStartX, touchStartY;
		float touchEndX, touchEndY;
		bool swipeGesturesEnabled;
		SwipeGestureDirection swipeDirection;

		/// <summary>
		/// Collection of pageable items
		/// </summary>
		internal abstract ReadOnlyCollection<TItem> FQD { get; set; }

		/// <summary>
		/// Current Item
		/// </summary>
		internal abstract TItem GQD { get; set; }

		protected abstract void VQD();

		/// <summary>
		/// Swipes are on and horizontal by default. The JNI constructor skips this, so those
		/// instances start with swipes off and the default direction.
		/// </summary>
		public PCC()
		{
			IsSwipeGesturesEnabled = true;
			SwipeDirection = SwipeGestureDirection.Horizontal;
		}

		public PCC(int layoutId, int menuId) : base(layoutId, menuId)
		{
			IsSwipeGesturesEnabled = true;
			SwipeDirection = SwipeGestureDirection.Horizontal;
		}

		public PCC(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

		internal AMActionBar ah_ => navigationActionBar;

		internal bool IsSwipeGesturesEnabled { get => swipeGesturesEnabled; set => swipeGesturesEnabled = value; }

		internal SwipeGestureDirection SwipeDirection { get => swipeDirection; set => swipeDirection = value; }

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();

			// Runs after the base has finished wiring.
			QQD();
		}

		protected virtual void QQD()
		{
			// Adding must come first: UpdateNavigationButtons returns at once while
			// navigationActionBar is still null.
			AddNavigationButtons();
			UpdateNavigationButtons();
		}

		protected override void OnWidgetStart()
		{
			base.OnWidgetStart();
			VQD();
		}

		void RequestForwardSwipe()
		{
			// Does nothing when swipes are off or there is no next item. Otherwise it logs and
			// advances.
			if (!IsSwipeGesturesEnabled || !MQD())
				return;
			QKD.IC(RMB.C(133617));
			HQD();
		}
		void RequestBackSwipe()
		{
			if (!IsSwipeGesturesEnabled || !AQD())
				return;
			QKD.IC(RMB.C(133674));
			TQD();
		}

		void AddNavigationButtons()
		{
			if (FQD != null)
			{
				// With one item or none, or with no action bar, no buttons are added and
				// navigationActionBar stays null.
				if (FQD.Count > 1)
				{
					var actionBar = AMActionBar;

					if (actionBar != null)
					{
						var back = actionBar.AddPreviousButton(TQD);
						var next = actionBar.AddNextButton(HQD);

						navigationActionBar = actionBar;
					}
				}
			}
		}

		void UpdateNavigationButtons()
		{
			if (navigationActionBar == null || FQD == null)
				return;
			// Up is enabled when a previous item exists, and down when a next one exists. Example:
			// with 3 items and the current item at index 0, up is disabled and down is enabled.
			navigationActionBar.SetEnabledNavigationButton(DWButtonType.SegmentPageUp, AQD());
			navigationActionBar.SetEnabledNavigationButton(DWButtonType.SegmentPageDown, MQD());
		}

		/// <summary>
		/// True is items remain
		/// </summary>
		internal virtual bool MQD()
		{
			if (!aas())
				return false;

			// An item that is not in the list gives -1 and counts as having no next item. Example:
			// with Count 3 and pos 2, 2 < 2 is false.
			var pos = FQD.IndexOf(GQD);
			if (pos < 0)
				return false;

			return pos < FQD.Count - 1;
		}

		internal virtual void HQD()
		{
			if (!aas())
				return;
			// HQD checks only that both values are set. RequestForwardSwipe checks MQD before
			// calling it.
			GQD = LAD.N(FQD, FQD.IndexOf(GQD) + 1);
			OnItemRequestModified();
		}

		internal virtual bool AQD()
		{
			if (!aas())
				return false;
			// True only from index 1 upward. A missing item gives -1, which is false.
			return FQD.IndexOf(GQD) > 0;
		}

		void OnItemRequestModified()
		{
			var group = YM.vr(ApplicationItem.Parent);

			// The parent group is told of the new item only if YM.vr returns one.
			if (group != null)
				group.YBD(GQD);

			UpdateNavigationButtons();
			VQD();
		}

		internal virtual void TQD()
		{
			if (!aas())
				return;
			GQD = LAD.N(FQD, FQD.IndexOf(GQD) - 1);
			OnItemRequestModified();
		}

		protected bool aas()
		{
			// Guards every navigation step, since IndexOf and Count need both values set.
			if (GQD == null || FQD == null)
				return false;
			return true;
		}
	}
}
