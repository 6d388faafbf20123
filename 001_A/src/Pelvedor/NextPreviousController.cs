/*
 * Base for data widgets that step through a read-only collection one item at a time. Subclasses
 * supply the current item, the collection and UpdateForm. Once the activity is wired, previous and
 * next buttons are added to the action bar if the collection holds more than one item. Each step
 * replaces the current item with its neighbour, tells the parent screen about the new selection,
 * refreshes the buttons' enabled state and redraws the form. The swipe handlers pass through the
 * same checks and can be switched off.
 */
namespace Pelvedor
{
	using global::Android.Content;
	using global::Android.Runtime;
	using global::Android.Support.V7.Widget;
	using global::Android.Util;
	using global::Android.Views;
	using Pelvedor.Controls.ActionBar;
	using Pelvedor.Core.Interfaces;
	using System;
	using System.Collections.ObjectModel;

    /// <summary>
    /// Next,previous controller to be used as view controller.
    /// </summary>
    abstract class NextPreviousController<TObject> : DataWidgetBase<TObject>
	{
		const int SwipMinDistance = 120;

		/// <summary>
		/// Set only when the buttons were actually added, so UpdateNextPreviousControls does
		/// nothing if the action bar was missing or the collection had fewer than two items.
		/// </summary>
		AMActionBar actionBarInstance;

		float downX;
		float downY;
		float upX;
		float upY;

		#region Properties

		/// <summary>
		/// Gets or sets the current item.
		/// </summary>
		/// <value>
		/// The current item.
		/// </value>
		internal abstract TObject CurrentItem { get; set; }
		/// <summary>
		/// Gets or sets the current collection.
		/// </summary>
		/// <value>
		/// The current collection.
		/// </value>
		internal abstract ReadOnlyCollection<TObject> CurrentCollection { get; set; }

		internal AMActionBar ActionBarInstance => actionBarInstance;
		internal bool IsSwipeGesturesEnabled { get; set; }
		internal SwipeGestureDirection SwipeDirection { get; set; }

		#endregion

		#region Initialization

		protected abstract void UpdateForm();

		public NextPreviousController() : base()
		{
			IsSwipeGesturesEnabled = true;
			SwipeDirection = SwipeGestureDirection.Horizontal;
		}
		public NextPreviousController(int layout, int root)
			: base(layout, root)
		{
			IsSwipeGesturesEnabled = true;
			SwipeDirection = SwipeGestureDirection.Horizontal;
		}

		/// <summary>
		/// This constructor does not enable swipe gestures, so IsSwipeGesturesEnabled stays false.
		/// </summary>
		public NextPreviousController(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership) { }

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();
			// The buttons are set up only after wiring. CurrentCollection must already be assigned
			// by then, or no buttons are added.
			InitNextPreviousControls();
		}

		protected virtual void InitNextPreviousControls()
		{
			SetupNextPreviousControls();
			UpdateNextPreviousControls();
		}

		protected override void OnWidgetStart()
		{
			base.OnWidgetStart();
			UpdateForm();
		}

		#endregion

		#region Actions

		void HandleSwipeNext()
		{
			if (!IsSwipeGesturesEnabled || !HasNext())
				return;

			Next();
		}

		void HandleSwipePrevious()
		{
			if (!IsSwipeGesturesEnabled || !HasPrevious())
				return;

			Previous();
		}

		internal virtual bool HasNext()
		{
			if (!ValidateCurrentState())
				return false;

			// IndexOf returns -1 for an item not in the collection, which yields false. Example:
			// with 3 items and the current one at index 1, 1 < 2, so there is a next item; at
			// index 2 there is none.
			var index = CurrentCollection.IndexOf(CurrentItem);
			return index >= 0 && index < CurrentCollection.Count - 1;
		}

		internal virtual void Next()
		{
			if (!ValidateCurrentState())
				return;

			// There is no bounds check here. The swipe handler checks HasNext first, and
			// UpdateNextPreviousControls disables the buttons at the ends.
			CurrentItem = CurrentCollection.FromIndex(CurrentCollection.IndexOf(CurrentItem) + 1);
			UpdateCurrentItem();
		}

		internal virtual bool HasPrevious()
		{
			if (!ValidateCurrentState())
				return false;

			return CurrentCollection.IndexOf(CurrentItem) > 0;
		}

		void UpdateCurrentItem()
		{
			// If the parent screen is still registered, it is told about the new item so its
			// selection follows the step.
			var parent = UIManager.GetReference(ApplicationItem.Parent);
			if (parent != null)
				parent.UpdateSelectedItem(CurrentItem);

			UpdateNextPreviousControls();

			UpdateForm();
		}

		internal virtual void Previous()
		{
			if (!ValidateCurrentState())
				return;

			CurrentItem = CurrentCollection.FromIndex(CurrentCollection.IndexOf(CurrentItem) - 1);
			UpdateCurrentItem();
		}

		protected bool ValidateCurrentState()
		{
			if (CurrentItem == null || CurrentCollection == null)
				return false;

			return true;
		}

		void SetupNextPreviousControls()
		{
			if (CurrentCollection != null && CurrentCollection.Count > 1)
			{
				var instance = AMActionBar;
				if (instance != null)
				{
					instance.AddPreviousButton(Previous);
					instance.AddNextButton(Next);
					actionBarInstance = instance;
				}
			}
		}

		void UpdateNextPreviousControls()
		{
			if (actionBarInstance == null || CurrentCollection == null)
				return;

			// SegmentPageUp stands for previous and SegmentPageDown for next.
			actionBarInstance.SetEnabledNavigationButton(DWButtonType.SegmentPageUp, HasPrevious());
			actionBarInstance.SetEnabledNavigationButton(DWButtonType.SegmentPageDown, HasNext());
		}

		#endregion
	}
}
