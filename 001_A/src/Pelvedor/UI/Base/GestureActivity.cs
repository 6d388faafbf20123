/*
 * Activity that steps through ItemList by moving ItemToDisplay one position forward or back.
 * Previous and Next buttons on the action bar trigger the steps, and swipe methods do the same
 * when gestures are enabled. Buttons are added after the view loads, and only for lists of more
 * than one item. Each step transitions the page found for the parent item, then refreshes button
 * states, then redisplays content. Subclasses supply the item, the list and DisplayContent.
 */
using System;

using Android.Support.V4.App;

using Pelvedor.Logging;

namespace Pelvedor.UI.Base
{
	abstract class GestureActivity<ITEM> : WindowTranslationActivity<ITEM>
	{
		const int _DefaultTranslationDurationMs = 120;

		Pelvedor.Controls.ActionBar.AMActionBar _ActionBar;

		float _DeltaX = 0;
		float _DeltaY = 0;
		float _StartX;
		float _StartY;

		bool _IsSwipeGesturesEnabled;
		MenuDirection _SwipeDirection;

		/// <summary>
		/// Navigation finds the current position with ItemList.IndexOf(ItemToDisplay), so the item
		/// must belong to the list.
		/// </summary>
		internal abstract ITEM ItemToDisplay { get; set; }
		internal abstract System.Collections.ObjectModel.ReadOnlyCollection<ITEM> ItemList { get; set; }

		protected abstract void DisplayContent();

		public GestureActivity()
		{
			IsSwipeGesturesEnabled = true;
			SwipeDirection = MenuDirection.Both;
		}

		public GestureActivity(int aMenuHorizontalTranslationInDp, int aMenuDurationToOpenScreenInMs) : base(aMenuHorizontalTranslationInDp, aMenuDurationToOpenScreenInMs)
		{
			IsSwipeGesturesEnabled = true;
			SwipeDirection = MenuDirection.Both;
		}

		public GestureActivity(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		internal Pelvedor.Controls.ActionBar.AMActionBar NavigationActionBar
		{
			get { return _ActionBar; }
		}

		internal bool IsSwipeGesturesEnabled
		{
			get { return _IsSwipeGesturesEnabled; }
			set { _IsSwipeGesturesEnabled = value; }
		}

		internal MenuDirection SwipeDirection
		{
			get { return _SwipeDirection; }
			set { _SwipeDirection = value; }
		}

		protected override void OnViewLoaded()
		{
			base.OnViewLoaded();

			InitializeNavigationButtons();
		}

		protected virtual void InitializeNavigationButtons()
		{
			DisplayNavigationButtons();
			UpdateNavigationButtons();
		}

		protected override void OnContentRefreshed()
		{
			base.OnContentRefreshed();

			DisplayContent();
		}

		void SwipeToNextItem()
		{
			// Swipes use the same enabled checks as the buttons and also honour
			// IsSwipeGesturesEnabled.
			if (!IsSwipeGesturesEnabled || !IsNextPageEnabled())
			{
				return;
			}

			Logger.Info(StringTable.Get(133617));
			OnNextButtonTapped();
		}

		void SwipeToPreviousItem()
		{
			if (!IsSwipeGesturesEnabled || !IsPreviousPageEnabled())
			{
				return;
			}

			Logger.Info(StringTable.Get(133674));
			OnPreviousButtonTapped();
		}

		/// <summary>
		/// If there is one item or no action bar, _ActionBar stays null and UpdateNavigationButtons
		/// does nothing.
		/// </summary>
		void DisplayNavigationButtons()
		{
			if (ItemList != null)
			{   // re-evaluate in case the item list as changed.
				if (ItemList.Count > 1)
				{
					var bar = AMActionBar;
					if (bar != null)
					{
						global::Android.Views.View previous_button = bar.AddPreviousButton(OnPreviousButtonTapped);
						global::Android.Views.View next_button = bar.AddNextButton(OnNextButtonTapped);
						_ActionBar = bar;
					}
				}
			}
		}

		void UpdateNavigationButtons()
		{
			if (_ActionBar == null || ItemList == null)
			{
				return;
			}

			_ActionBar.SetEnabledNavigationButton(DWButtonType.SegmentPageUp, IsPreviousPageEnabled());
			_ActionBar.SetEnabledNavigationButton(DWButtonType.SegmentPageDown, IsNextPageEnabled());
		}

		/// <summary>
		/// For three items with the current one at index 2, 2 &lt; 2 is false, so Next is disabled.
		/// An item not in the list gives -1, also false.
		/// </summary>
		internal virtual bool IsNextPageEnabled()
		{
			if (! AreAreOtherItemsInList())
			{
				return false;
			}

			var index = ItemList.IndexOf(ItemToDisplay);
			if (index >= 0)
			{
				return index < ItemList.Count - 1;
			}
			
			return false;
		}

		internal virtual void OnNextButtonTapped()
		{
			bool canexecute = AreAreOtherItemsInList();
			if (! canexecute)
			{
				return;
			}
			
			// An item missing from the list gives IndexOf -1, so +1 selects index 0. Range
			// handling is left to GetSafelyAt.
			ItemToDisplay = ItemList.GetSafelyAt(ItemList.IndexOf(ItemToDisplay) + 1);
			
			OnGoToPage();
		}

		internal virtual bool IsPreviousPageEnabled()
		{
			if (! AreAreOtherItemsInList())
			{
				return false;
			}

			return ItemList.IndexOf(ItemToDisplay) > 0;
		}

		/// <summary>
		/// Order: the page transition first, then the button states for the new position, then the
		/// content.
		/// </summary>
		void OnGoToPage()
		{
			TransitionablePage root_controller_view = ActivityHelper.FindTransitionablePage(ApplicationItem.Parent);

			if (root_controller_view != null)
			{
				root_controller_view.Transition(ItemToDisplay);
			}

			UpdateNavigationButtons();
			DisplayContent();
		}

		internal virtual void OnPreviousButtonTapped()
		{
			bool canexecute = AreAreOtherItemsInList();
			if (! canexecute)
			{
				return;
			}

			ItemToDisplay = ItemList.GetSafelyAt(ItemList.IndexOf(ItemToDisplay) - 1);

			OnGoToPage();
		}

		/// <summary>
		/// Checks only that both values are set. The callers do the position checks.
		/// </summary>
		protected bool AreAreOtherItemsInList()
		{
			if (ItemToDisplay == null || ItemList == null)
			{
				return false;
			}
			return true;
		}
	}
}
