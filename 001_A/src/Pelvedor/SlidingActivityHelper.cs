using System;
using Android.App;
using Android.OS;
using Android.Views;

namespace Pelvedor
{
	/// <summary>
	/// Gives an activity a sliding menu: the activity registers its content (RegisterAboveContentView)
	/// and its menu (SetBehindContentView), and after its creation (OnPostCreate) the helper puts
	/// both into the SlidingMenu, which takes the content's place in the window. Whether the menu was
	/// open is kept across a restart through the saved state.
	/// </summary>
	internal class SlidingActivityHelper
	{
		const string OpenKey = "SlidingActivityHelper.open";

		readonly WeakReference<Activity> activity;
		SlidingMenu slidingMenu;
		View viewAbove;
		View viewBehind;
		bool onPostCreateCalled;
		bool enableSlide = true;

		public SlidingActivityHelper(Activity activity)
		{
			this.activity = new WeakReference<Activity>(activity);
		}

		Activity Activity
		{
			get
			{
				Activity target;
				return activity.TryGetTarget(out target) ? target : null;
			}
		}

		public void OnCreate(Bundle savedInstanceState)
		{
			var owner = Activity;
			if (owner != null && slidingMenu == null)
				slidingMenu = new SlidingMenu(owner);
		}

		/// <summary>
		/// Builds the sliding menu from the registered views; both must have been given by now.
		/// </summary>
		public void OnPostCreate(Bundle savedInstanceState)
		{
			if (viewBehind == null || viewAbove == null)
				throw new InvalidOperationException("Both SetBehindContentView and SetContentView must be called in OnCreate in addition to OnCreate of the helper.");

			onPostCreateCalled = true;
			var owner = Activity;
			if (owner == null || slidingMenu == null)
				return;

			slidingMenu.AttachToActivity(owner, enableSlide);

			var open = savedInstanceState != null && savedInstanceState.GetBoolean(OpenKey, false);
			if (open)
				slidingMenu.ShowMenu(false);
			else
				slidingMenu.ShowContent(false);
		}

		/// <summary>
		/// Whether the action bar slides with the content (the whole window moves) or stays (only the
		/// content moves). It must be set before OnPostCreate.
		/// </summary>
		public void SetSlidingActionBarEnabled(bool slidingActionBarEnabled)
		{
			if (onPostCreateCalled)
				throw new InvalidOperationException("enableSlidingActionBar must be called in OnCreate.");
			enableSlide = slidingActionBarEnabled;
		}

		/// <summary>
		/// Called from the activity's SetContentView; the first content view is the one that slides.
		/// </summary>
		public void RegisterAboveContentView(View view, ViewGroup.LayoutParams layoutParams)
		{
			viewAbove = view;
		}

		public void SetBehindContentView(View view, ViewGroup.LayoutParams layoutParams)
		{
			viewBehind = view;
			if (slidingMenu != null)
				slidingMenu.SetMenu(view, layoutParams);
		}

		public SlidingMenu GetSlidingMenu()
		{
			return slidingMenu;
		}

		public void Toggle()
		{
			if (slidingMenu != null)
				slidingMenu.Toggle();
		}

		public void ShowContent()
		{
			if (slidingMenu != null)
				slidingMenu.ShowContent();
		}

		public void ShowSecondaryMenu()
		{
			if (slidingMenu != null)
				slidingMenu.ShowSecondaryMenu();
		}

		public void OnSaveInstanceState(Bundle outState)
		{
			if (outState != null && slidingMenu != null)
				outState.PutBoolean(OpenKey, slidingMenu.IsMenuShowing());
		}
	}
}
