/*
 * Activity that shows its AppItem either as one fragment or, when menu paging is enabled, as a
 * pager over associated items. The fragment type is resolved lazily from the item's controller and
 * can be replaced on updates. The shown fragment's ApplicationItemChanged event drives redisplay
 * on the main thread, and the current item is pushed into the fragment before it is shown.
 * Data-point updates route to the base propagation method. Subscriptions to the paging toggle and
 * fragment events are removed in OnDestroy.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Support.V4.App;
using Android.Views;

using Pelvedor.Components.Views;
using Pelvedor.Core.Navigation;
using Pelvedor.Core.UI.Elements;
using Pelvedor.Logging;

namespace Pelvedor.UI.Base
{
	[global::Android.App.Activity(WindowSoftInputMode = SoftInput.AdjustResize, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.ScreenSize)]
	class ThinPelvedorActivity : PelvedorActivity
	{
		/// <summary>
		/// FragmentItem returns null once the fragment has been collected.
		/// </summary>
		WeakReference<Fragment> FragmentReferenceWeakReference;
		Type _ApplicationType;

		public ThinPelvedorActivity()
		{
			// Defaults: content is shown as soon as the view is created, as a single fragment.
			AutoDisplay = true;
			MenuPagingEnabled = false;
		}

		public ThinPelvedorActivity(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		internal virtual event Action<Fragment> FragmentPostInit;

		// Internal Properties
		protected bool AutoDisplay { get; set; }
		protected global::Android.Widget.FrameLayout FragmentContainer { get; private set; }

		internal virtual Fragment FragmentItem
		{
			get
			{
				Fragment fragment;
				if (FragmentReferenceWeakReference != null && FragmentReferenceWeakReference.TryGetTarget(out fragment))
				{
					return fragment;
				}
				return null;
			}
			set { FragmentReferenceWeakReference = ObjectOperations.Set(FragmentReferenceWeakReference, value); }
		}

		/// <summary>
		/// GetControllerType takes the item by ref and may replace it, so the resolved item is
		/// written back.
		/// </summary>
		internal Type ApplicationType
		{
			get
			{
				AppItem item = this.ApplicationItem;

				if (_ApplicationType == null)
				{
					if (item != null)
					{
						ApplicationType = ActivityHelper.GetControllerType(ref item, false, false);
						this.ApplicationItem = item;
					}
				}

				return _ApplicationType;
			}

			set
			{
				_ApplicationType = value;
			}
		}

		internal bool MenuPagingEnabled { get; set; }

		/// <summary>
		/// Makes the choice between pager and fragment, and its display, one step per call.
		/// </summary>
		private object lock_ = new object();
				
		protected override void ViewCreated()
		{
			base.ViewCreated();

			if (AutoDisplay)
			{
				DisplayContent();
			}
		}
	
		private void DisplayContent()
		{
			List<AppItem> items;
			
			lock(lock_)
			{
				// The pager is used only when paging is enabled and there is at least one
				// associated item. An empty list falls through to the single fragment.
				items = (MenuPagingEnabled ? ApplicationItem.GetAssociatedItems() : null);

				bool paged = false;

				if (MenuPagingEnabled && items != null)
				{
					if (items.Count > 0)
					{
						DisplayPageViewer(items);
						paged = true;
					}
				}

				if (!paged)
				{
					FragmentItem = CreateFragment();
					DisplayFragment(FragmentItem);
				}
			}
			
			// Every call adds another hidden zero-size SurfaceView to the window's content root.
			var root = FindViewById<global::Android.Widget.FrameLayout>(global::Android.Resource.Id.Content);
			var surface = new global::Android.Views.SurfaceView(this);
				surface.LayoutParameters = new global::Android.Widget.FrameLayout.LayoutParams(0, 0);
				surface.Visibility = ViewStates.Gone;
			
			((ViewGroup)root).AddView(surface);
		}

		protected virtual void DisplayPageViewer(List<AppItem> items)
		{
			if (AndroidExtensions.IsDestroyed(this))
			{
				return;
			}

			// Assignment replaces any Updated handler already set on each item's DataPoint.
			items.ForEach(SubscribeToDataPointUpdates);

			var adapter = new MenuPagerAdapter(this, items, null, null, null);

			var pager = new StackedViewPager(this);
			pager.Adapter = adapter;
			// An item not in the list gives -1.
			pager.CurrentItem = items.IndexOf(ApplicationItem);
			// Paging stays on only if the pager allows it and ActivityHelper allows menu paging.
			pager.PagingEnabled = pager.PagingEnabled && ActivityHelper.IsMenuPagingAllowed;
			pager.PageSelected += (sender, e) => AMActionBar.UpdateItem(adapter.GetApplicationItem(pager.CurrentItem), true);

			SetContentView(pager);

			// Removing first keeps a single subscription when the pager is built more than once.
			ActivityHelper.MenuPagingChanged -= OnMenuPagingChanged;
			ActivityHelper.MenuPagingChanged += OnMenuPagingChanged;
		}

		protected virtual Fragment CreateFragment()
		{
			var FragmentItemType = ApplicationType;
			if (FragmentItemType != null)
			{
				return ObjectOperations.TryGetObjectAs<Fragment>(FragmentItemType);
			}
			return null;
		}

		protected virtual void UpdateNewApplicationItem(AppItem NewApplicationItem)
		{
			Tracer.Write(StringTable.Get(134355));
			Type new_controller_type = ActivityHelper.GetControllerType(ref NewApplicationItem, false, false);

			ApplicationItem = NewApplicationItem;

			// ApplicationItem is already replaced here. A controller that is not a Fragment is
			// logged as fatal, and nothing is redisplayed.
			if (ObjectOperations.BaseTypeIs(new_controller_type, typeof(Fragment)))
			{
				ApplicationType = NewApplicationItem.ControllerType;
			}
			else
			{
				Logger.Fatal(StringTable.Get(134364));
				return;
			}

			DisplayContent();
		}

		protected virtual void DisplayFragment(Fragment articleitem)
		{
			if (articleitem == null)
			{
				return;
			}

			if (ApplicationItem == null)
			{
				Logger.Fatal(StringTable.Get(134437));
				AMActivityIndicator.Hide();
				Finish();
				return;
			}


			// From DisplayContent, FragmentItem already equals articleitem. Removing before the
			// later add keeps one subscription.
			FragmentItem.ExecuteIfIs<IWorkingItemChanged>(UnsubscribeFromDataChanged);
			
			// The container is created and set as content only once, then reused for later
			// fragments.
			if (FragmentContainer.IsNull())
			{
				FragmentContainer = new global::Android.Widget.FrameLayout(this);
				SetContentView(FragmentContainer);
			}

			if (IsLiveObjectView)
			{
				ApplicationItem.DataPoint.Updated = PropagateToApplicationItemForEmbeddedItems;
			}

			articleitem.ExecuteIfIs<IWorkingItemChanged>(SubscribeToDataUpdates);

			articleitem.ExecuteIfIs<IElementWithApplicationItem>(UpdateApplicationItem);
						
			var fragment_container = FragmentPresenter.Show<Fragment>(FragmentContainer, articleitem, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, false, null, null);
		}

		/// <summary>
		/// Redisplay runs on the main thread. Clearing _ApplicationType makes the getter resolve
		/// the controller type again for the new item.
		/// </summary>
		void OnApplicationItemUpdatedFromOtherViewer(object sender, ApplicationItemUpdatedEventArgs e)
		{
			ActivityHelper.RunOnMainThread(() =>
			{
				if (e.NewApplicationItem != null)
				{
					_ApplicationType = null;
					ApplicationItem = e.NewApplicationItem;
					DreamApplication.CurrentWorkingItem = ApplicationItem;
					DisplayContent();
				}
			});
		}

		protected override void OnDestroy()
		{
			// Fragment and paging subscriptions are removed before the base teardown clears the
			// content view.
			FragmentItem.ExecuteIfIs<IWorkingItemChanged>(DetachFromDataChanged);
			ActivityHelper.MenuPagingChanged -= OnMenuPagingChanged;

			base.OnDestroy();
		}

		void OnMenuPagingChanged(bool enabled)
		{
			// Applies the toggle only when ContentView is a StackedViewPager that is not
			// destroyed.
			bool updated = AndroidExtensions.NotDestroyed<StackedViewPager, bool>(ContentView as StackedViewPager, pager => pager.PagingEnabled = enabled);
		}

		void SubscribeToDataPointUpdates(AppItem item)
		{
			item.DataPoint.Updated = PropagateToApplicationItemForEmbeddedItems;
		}

		void UnsubscribeFromDataChanged(IWorkingItemChanged fragment)
		{
			fragment.ApplicationItemChanged -= OnApplicationItemUpdatedFromOtherViewer;
		}

		void SubscribeToDataUpdates(IWorkingItemChanged fragment)
		{
			fragment.ApplicationItemChanged += OnApplicationItemUpdatedFromOtherViewer;
		}

		void UpdateApplicationItem(IElementWithApplicationItem element)
		{
			element.ApplicationItem = ApplicationItem;
		}

		void DetachFromDataChanged(IWorkingItemChanged fragment)
		{
			fragment.ApplicationItemChanged -= OnApplicationItemUpdatedFromOtherViewer;
		}
	}
}
