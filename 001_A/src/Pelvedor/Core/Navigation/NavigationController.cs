/*
 * Holds one app-wide fragment navigation stack in static state, bound to a single
 * FragmentActivity. Init must run before any other member. It picks the root view, creates the
 * animator only when an animation is supplied, and builds an AnimatedFragmentNavigationController
 * over a StackedFragmentsLayout whose slots are added to that root view. The Display and Back
 * members forward to that controller, and intents are wrapped in an IntentFragment so they go
 * through the same stack.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Pelvedor.Components;
using Pelvedor.Core.Fragments;
using Pelvedor.Core.Navigation.Fragments;
using Pelvedor.Core.Navigation.Fragments.Animations;
using Fragment = Android.Support.V4.App.Fragment;
using FragmentManager = Android.Support.V4.App.FragmentManager;


namespace Pelvedor.Core.Navigation {
	class NavigationController {
		static ViewGroup RootView;

		internal static FragmentActivity NavigationRoot { get; private set; }
		internal static FragmentManager MainFragmentManager => NavigationRoot.SupportFragmentManager;
		static FragmentAnimator _animator;
		static FragmentNavigationController _navigator;

		internal static bool IsHomeButtonEnabled { get; set; }
		internal static IFragmentAnimation FragmentAnimation { set {} }

		internal static void Init (FragmentActivity root, int rootId = -1, IFragmentAnimation animation = null)
		{
			NavigationRoot = root;
			// Without a rootId, the activity's standard content view (android.R.id.content) hosts
			// the fragment slots.
			RootView = root.FindViewById<ViewGroup> (rootId == -1 ? global::Android.Resource.Id.Content : rootId);

			// With a null animator, the animated controller uses the base stack behaviour for both
			// Display and Back.
			_animator = animation == null ? null : new FragmentAnimator (animation);
			_navigator = new AnimatedFragmentNavigationController (new StackedFragmentsLayout (NavigationRoot, RootView), MainFragmentManager, _animator);
		}

		/// <summary>
		/// This overload never adds to the back stack. The index replaces whatever is at that slot
		/// and trims the slots above it.
		/// </summary>
		internal static void Display (Fragment fragment, int index, int animationIn = -1, int animationOut = -1, string tag = null) => _navigator.Display (fragment, index, animationIn, animationOut, tag: tag);

		/// <summary>
		/// The intent becomes a fragment that gets the root activity's ActivityLoader, so launching
		/// it is pushed like any other fragment.
		/// </summary>
		internal static void Display (Intent intent, int animationIn = -1, int animationOut = -1, string tag = null, bool addToBackStack = false) => _navigator.Display (new IntentFragment (intent, ActivityLoader), animationIn, animationOut, addToBackStack, tag);

		internal static void Display (Fragment fragment, int animationIn = -1, int animationOut = -1, string tag = null, bool addToBackStack = false) => _navigator.Display (fragment, animationIn, animationOut, addToBackStack, tag);

		internal static bool Back () => _navigator.Back ();

		internal static ActivityLoader ActivityLoader =>
			NavigationRoot.Is<IActivityLoader, ActivityLoader> ((a) => a.ActivityLoader);

		internal static BackgroundActivity Load (Intent intent) =>
			NavigationRoot.Is<IActivityLoader, BackgroundActivity> ((a) => a.ActivityLoader.Load (intent, null));

	}
}
