/*
 * Android activity that shows an application item's widget as a support fragment. On Initialize it
 * either builds a view pager over the item's navigation siblings, when menu paging is on and
 * siblings exist, or instantiates FragmentType and adds it to a frame container. A fragment that
 * can replace its item is subscribed so that a switch re-runs Display for the new item, and
 * OnDestroy removes that handler and the gesture subscription. The generic subclass fixes
 * FragmentType to its type argument and retypes the Fragment property.
 */
namespace Pelvedor
{
	using System;
	using System.Collections.Generic;
	using global::Android.App;
	using global::Android.Content.PM;
	using global::Android.Graphics;
	using global::Android.Graphics.Drawables;
	using global::Android.OS;
	using global::Android.Runtime;
	using global::Android.Support.V4.App;
	using global::Android.Support.V4.View;
	using global::Android.Views;
	using global::Android.Views.Animations;
	using global::Android.Widget;
	using Pelvedor.Components.Fragments;
	using Pelvedor.Components.Views;
	using Core.Adapters;
	using Core.Base;
	using Core.Navigation;

	[Activity(WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	class WidgetFragmentActivity<TFragment> : WidgetFragmentActivity
		where TFragment : global::Android.Support.V4.App.Fragment
	{
		/// <summary>
		/// Returns null when the held fragment is not a TFragment.
		/// </summary>
		internal new TFragment Fragment
		{
			get { return base.Fragment as TFragment; }
			set { base.Fragment = value; }
		}

		public WidgetFragmentActivity(IntPtr handle, JniHandleOwnership owner) : base(handle, owner) { }

		public WidgetFragmentActivity()
		{
			FragmentType = typeof(TFragment);
		}
	}

	[Activity(WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	class WidgetFragmentActivity : BaseActionBarActivity
	{
		#region Events (1)

		internal virtual event Action<global::Android.Support.V4.App.Fragment> OnFragment;

		#endregion Events

		#region Fields

		/// <summary>
		/// Held through a weak reference, so reading Fragment can yield null once the fragment is
		/// gone.
		/// </summary>
		private WeakReference<global::Android.Support.V4.App.Fragment> _fragment;
		private Type _fragmentType;
		private object displayLock = new object();

		#endregion Fields

		#region Constructors

		public WidgetFragmentActivity()
		{
			// Only the default constructor turns on automatic display in Initialize and turns off
			// sibling paging; the JNI handle constructor sets neither.
			AutoDisplay = true;
			MenuPagingEnabled = false;
		}

		public WidgetFragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		#endregion Constructors

		#region Properties

		protected bool AutoDisplay { get; set; }
		protected FrameLayout FragmentContainer { get; private set; }

		internal virtual global::Android.Support.V4.App.Fragment Fragment
		{
			get { return _fragment.GetTarget(); }
			set { _fragment = _fragment.SetTargetOrCreate(value); }
		}
		/// <summary>
		/// When no type is set and an item exists, resolves the type through UIManager and stores
		/// the item back, since GetWidgetType takes the item by ref and may replace it.
		/// </summary>
		internal Type FragmentType
		{
			get
			{
				var item = ApplicationItem;
				if (_fragmentType == null && item != null)
				{
					FragmentType = UIManager.GetWidgetType(ref item, false, false);
					ApplicationItem = item;
				}
				return _fragmentType;
			}
			set { _fragmentType = value; }
		}
		internal bool MenuPagingEnabled { get; set; }

		#endregion Properties

		#region Methods

		/// <summary>
		/// The lock stops two Display calls from building content at the same time. Paging is used
		/// only when it is enabled and at least one sibling comes back; otherwise a fresh fragment
		/// replaces the held one. In both cases a hidden zero-size SurfaceView is then added to the
		/// content frame.
		/// </summary>
		private void Display()
		{
			lock (displayLock)
			{
				var siblings = MenuPagingEnabled ? UIManager.GetNavigationSiblings(ApplicationItem) : null;
				if (MenuPagingEnabled && siblings != null && siblings.Count > 0)
				{
					DisplayViewPager(siblings);
				}
				else
				{
					Fragment = CreateFragment();
					DisplayFragment(Fragment);
				}
			}
			var mySurfaceView = new SurfaceView(this) { LayoutParameters = new FrameLayout.LayoutParams(0, 0), Visibility = global::Android.Views.ViewStates.Gone };
			FindViewById<FrameLayout>(global::Android.Resource.Id.Content).AddView(mySurfaceView);
		}

		/// <summary>
		/// Gives every page the action bar height as its top margin, opens at the current item, and
		/// restyles the action bar for each selected page. Unsubscribing before subscribing keeps
		/// the gesture handler attached only once across repeated calls.
		/// </summary>
		protected virtual void DisplayViewPager(List<ApplicationItem> items)
		{
			if (this.IsDisposed()) return;
			items.ForEach(i => i.Style.ContentTopMargin = ActionBarHeight);
			var adapter = new WidgetsAdapter(this, items);
			var pager = new StackedViewPager(this) { Adapter = adapter };
			pager.CurrentItem = items.IndexOf(ApplicationItem);
			// Paging stays on only if the pager allows it and navigation gestures are enabled.
			pager.PagingEnabled = pager.PagingEnabled && UIManager.NavigationGesturesEnabled;
			pager.PageSelected += (s, a) =>
			{
				AMActionBar.Style(adapter.GetApplicationItem(pager.CurrentItem), true);
			};
			SetContentView(pager);
			UIManager.OnNavigationGesturesChanged -= OnNavigationGesturesChanged;
			UIManager.OnNavigationGesturesChanged += OnNavigationGesturesChanged;
		}

		/// <summary>
		/// Null when no type can be resolved, and DisplayFragment then ignores it.
		/// </summary>
		protected virtual global::Android.Support.V4.App.Fragment CreateFragment()
		{
			return FragmentType != null ? FragmentType.CreateInstance<global::Android.Support.V4.App.Fragment>() : null;
		}

		protected override void Initialize()
		{
			base.Initialize();
			if (AutoDisplay) Display();
		}

		/// <summary>
		/// Displays the item only if its resolved widget type is a support fragment, taking
		/// FragmentType from the item's ControllerType; otherwise it logs an error and leaves the
		/// current content in place.
		/// </summary>
		protected virtual void Display(ApplicationItem item)
		{
			Arg.NotNull(nameof(item));
			var fragmentType = UIManager.GetWidgetType(ref item);
			ApplicationItem = item;
			if (fragmentType.Extends(typeof(global::Android.Support.V4.App.Fragment)))
			{
				FragmentType = item.ControllerType;
			}
			else
			{
				Log.Error("Trying to load a non Fragment widget");
				return;
			}
			Display();
		}

		/// <summary>
		/// Finishes the activity when no item is set. Removing the switch handler before adding it
		/// keeps it attached once, and a new container becomes the content view whenever the old
		/// one reports destroyed.
		/// </summary>
		protected virtual void DisplayFragment(global::Android.Support.V4.App.Fragment fragment)
		{
			if (fragment == null) return;
			if (ApplicationItem == null)
			{
				Finish();
				return;
			}
			Fragment.Is<IReplaceableApplicationItem>(f => f.OnReplaceApplicationItem -= HandleApplicationItemSwitch);

			if (FragmentContainer.IsDestroyed())
			{
				FragmentContainer = new FrameLayout(this);
				SetContentView(FragmentContainer);
			}
			// With the action bar enabled, the content is pushed down by the bar's height.
			if (_actionBarEnabled) ApplicationItem.Style.ContentTopMargin = ActionBarHeight;
			fragment.Is<IReplaceableApplicationItem>(f => f.OnReplaceApplicationItem += HandleApplicationItemSwitch);
			fragment.Is<ISupportsApplicationItem>(f => f.ApplicationItem = ApplicationItem);
			FragmentContainer.AddFragment(fragment);
		}

		/// <summary>
		/// Runs through UIManager.Post and ignores a null new item. Clearing _fragmentType makes
		/// FragmentType resolve again from the new item, which also becomes AppData.CurrentItem.
		/// </summary>
		private void HandleApplicationItemSwitch(object sender, Pelvedor.Services.ApplicationItemChangedEventArgs args)
		{
			UIManager.Post(() =>
			{
				if (args.NewApplicationItem != null)
				{
					_fragmentType = null;
					ApplicationItem = args.NewApplicationItem;
					AppData.CurrentItem = ApplicationItem;
					Display();
				}
			});
		}

		protected override void OnDestroy()
		{
			Fragment.Is<IReplaceableApplicationItem>(f => f.OnReplaceApplicationItem -= HandleApplicationItemSwitch);
			UIManager.OnNavigationGesturesChanged -= OnNavigationGesturesChanged;
			base.OnDestroy();
		}

		void OnNavigationGesturesChanged(bool enabled)
		{
			(ContentView as StackedViewPager).NotDestroyed(vp => vp.PagingEnabled = enabled);
		}

		#endregion Methods
	}

}
