/*
 * Pager adapter that creates one widget fragment per ApplicationItem and, when caching is on,
 * keeps destroyed pages hidden in Pool for reuse instead of destroying them. Caching is on only
 * when every item resolves to one widget type that extends IAMUpdateable. InstantiateItem tries
 * the fragment cached at the position first, then a pooled fragment updated with the new item,
 * then the base path. GetItemPosition either updates a kept page in place or marks it invalid, so
 * DestroyItem destroys it rather than pooling it. Widgets that replace their own ApplicationItem
 * go through HandleApplicationItemSwitch, which swaps the list entry and refreshes the pager.
 */
using System;
using System.Collections.Generic;

using Android.OS;
using Android.Support.V4.App;
using Android.Widget;
using Android.Content;
using Android.Support.V4.View;
using Android.App;
using Android.Runtime;
using Android.Graphics;
using Android.Views;
using Java.Lang;
using Pelvedor.Components.Interfaces;
using System.Linq;
using Pelvedor.Droid;
using Pelvedor.Core.Fragments;
using Pelvedor.Core.Navigation;

using Android.Animation;
using System.Collections.Concurrent;

namespace Pelvedor.Core.Adapters
{
	internal class WidgetsAdapterData<TWidgetFragment> {
		internal IList<ApplicationItem> AppItems;
		internal Queue<TWidgetFragment> Pool;
	}
	/// <summary>
	/// Non-generic form fixed to the support Fragment. The second constructor takes its context and
	/// parent from a BaseFragment.
	/// </summary>
	internal class WidgetsAdapter : WidgetsAdapter<global::Android.Support.V4.App.Fragment>
	{
		internal WidgetsAdapter(IntPtr ptr, JniHandleOwnership owner) : base(ptr, owner) {}
		internal WidgetsAdapter (Context context, IList<ApplicationItem> items = null, ActivityLoader activityLoader = null, global::Android.Support.V4.App.FragmentManager fm = null, BaseFragment parent = null) 
			: base (context, items, activityLoader, fm, parent) 
		{}
		internal WidgetsAdapter(BaseFragment fragment, IList<ApplicationItem> items = null, ActivityLoader activityLoader = null, global::Android.Support.V4.App.FragmentManager fm = null) 
			: base (fragment.Activity, items, activityLoader, fm, fragment) 
		{}
	}

	internal class WidgetsAdapter<TWidgetFragment> : AMPagerAdapter<TWidgetFragment>, ITitleProvider, IApplicationItemProvider where TWidgetFragment : global::Android.Support.V4.App.Fragment, new() 
	{
		private WidgetsAdapterData<TWidgetFragment> _data;
		internal const int BACKGROUND_LOADING_DELAY = 2000;

		public override int Count { 
			get { return _data.AppItems == null ? 0 : _data.AppItems.Count; } 
		}
		internal Context Context { get; set; }
		/// <summary>
		/// Indexes ApplicationItems directly, so CurrentIndex must be within the list.
		/// </summary>
		internal ApplicationItem CurrentItem { get { return ApplicationItems[CurrentIndex]; }}
		internal bool CacheEnabled { get; set; }


		internal IList<ApplicationItem> ApplicationItems { 
			get { return _data.AppItems; }
			set {
				// A null value becomes an empty list, and any other value is copied with ToList,
				// so later changes to the caller's list do not reach the adapter. Caching is then
				// recomputed and the pager notified.
				_data.AppItems = value == null ? new List<ApplicationItem> () : value.ToList();
				CacheEnabled = IsCachable ();
				NotifyDataSetChanged ();
			}
		}

		protected Queue<TWidgetFragment> Pool {
			get { return _data.NotNull (d => d.Pool); }
		}

		protected IList<ApplicationItem> AppItems {
			get { return _data.NotNull (d => d.AppItems); }
		}

		internal WidgetsAdapter(IntPtr ptr, JniHandleOwnership owner) : base(ptr, owner) {}
		/// <summary>
		/// The fragment manager is chosen in this order: fm, then the parent's
		/// ChildFragmentManager, then the context's SupportFragmentManager. The last case needs
		/// context to be a FragmentActivity.
		/// </summary>
		internal WidgetsAdapter(Context context, 
									IList<ApplicationItem> items = null, ActivityLoader activityLoader = null, 
									global::Android.Support.V4.App.FragmentManager fm = null, 
									BaseFragment parent = null,
									int backgroundLoadingDelay = BACKGROUND_LOADING_DELAY
								) 
			: base (fm != null ? fm : 
					parent != null ? parent.ChildFragmentManager : (context as FragmentActivity).SupportFragmentManager, parent, backgroundLoadingDelay) 
		{
			Context = context;

			_data = new WidgetsAdapterData<TWidgetFragment>();
			_data.Pool = new Queue<TWidgetFragment>();
			ApplicationItems = items;

			CacheEnabled = IsCachable ();
		}

		/// <summary>
		/// Returns false for a null or empty list and as soon as two items resolve to different
		/// widget types. GetWidgetType receives a local copy by ref, so any replacement it makes
		/// leaves the list entry unchanged.
		/// </summary>
		private bool IsCachable() {
			if (ApplicationItems == null)
				return false;
			Type type = null;
			foreach (var item in ApplicationItems) {
				var app= item;
				var t = UIManager.GetWidgetType (ref app);

				if (type != null && type != t)
					return false;
				type = t;
			}

			if (type != null)
				return type.Extends (typeof(IAMUpdateable));

			return false;
		}

		/// <summary>
		/// Pages that GetItemPosition could not update in place. DestroyItem destroys these instead
		/// of pooling them.
		/// </summary>
		private HashSet<Java.Lang.Object>_invalidItems = new HashSet<Java.Lang.Object>();
		public override int GetItemPosition (Java.Lang.Object @object)
		{
			//when this is returned for non fragment page adapters the pageradapter invokes instantiate item
			int i = base.GetItemPosition (@object);
			// The base position survives only when the item there is valid and the page either
			// already holds it or accepts it through UpdateFromApplicationItem. Otherwise
			// PositionNone tells the pager to drop the page.
			if (i != PositionNone) {
				var fragment = @object as ISupportsApplicationItem;
				var appItem = GetApplicationItem (i);
				//ViewPager can keep some views around for the NextPreviousAdapter (hold on to preloaded CMSContent. If they are marked as invalid, start fresh
				if (appItem == null || appItem.IsInvalid())
					return PositionNone;

				if (fragment != null && fragment.ApplicationItem != appItem) {
					var updatable = @object as IAMUpdateable;
					if (updatable != null)
						updatable.UpdateFromApplicationItem (appItem);
					else {
						lock (_invalidItems) {
							_invalidItems.Add(@object);
						}
						return PositionNone;
					}
				}
			}
			return i;
		}


		public virtual ApplicationItem GetApplicationItem(int position) {
			return this.ApplicationItems.GetOrDefault (position);
		}

		internal Activity GetChild(WidgetIntentFragment f){
			return f != null && f.BackgroundActivity != null ? f.BackgroundActivity.Activity : null;
		}

		internal override TWidgetFragment CreateFragment (int position)
		{
			var appItem = GetApplicationItem (position);
			// The item returned through ref from GetWidgetType, possibly replaced, is the one
			// given to the widget.
			var widget = DataExtensions.CreateInstance<TWidgetFragment>(UIManager.GetWidgetType (ref appItem));

			widget.Is<IReplaceableApplicationItem>(f => f.OnReplaceApplicationItem += HandleApplicationItemSwitch);
			widget.Is<ISupportsApplicationItem>(f => f.ApplicationItem = appItem);
			return widget;
		}

		void HandleApplicationItemSwitch (object sender, Pelvedor.Services.ApplicationItemChangedEventArgs args)
		{
			if (args.NewApplicationItem == null)
				return;
			
			// For example, an old item at index 2 leads to a posted action that drops the fragment
			// cached at 2, stores the new item there and refreshes the pager, unless the adapter
			// has been disposed by then. An old item missing from the list throws.
			var idx = _data.AppItems.IndexOf (args.OldApplicationItem);
			if (idx != -1) {

				UIManager.Post (() => {

					if (IsDisposed)
						return;
					//remove the cached version if it exists
					this.Fragments.Remove (idx);
					_data.AppItems [idx] = args.NewApplicationItem;
					NotifyDataSetChanged ();
				});
			} else {
				throw new System.Exception ("Handle just one item failed");
			}
		}

		public override Java.Lang.Object InstantiateItem (global::Android.Views.View container, int position)
		{
			// A fragment already registered at this position is returned when it holds the same
			// item or can update itself to the new one.
			if (CacheEnabled) {
				var current = this.Fragments.GetOrDefault (position) as WidgetBase;

				if (current != null) {
					var appItem = GetApplicationItem (position);
					if (current.ApplicationItem == appItem)
						return current;
					if (current is IAMUpdateable) {
						(current as IAMUpdateable).UpdateFromApplicationItem (appItem);
						return current;
					}
				}
			}

			// A pooled fragment is rewired, has its menu and user-visible hint turned off, and is
			// shown. With no background delay it is shown at once. Otherwise it is shown under
			// _updateLock only when the position is not yet displayed, and the update is finished
			// immediately if none is in progress.
			if (CacheEnabled && _data.Pool.Count > 0) {
				var fragment = _data.Pool.Dequeue ();
				fragment.Is<IReplaceableApplicationItem> (f => f.OnReplaceApplicationItem += HandleApplicationItemSwitch);
				fragment.SetMenuVisibility (false);
				fragment.UserVisibleHint = false;

				if (BackgroundLoadingDelay <= 0)
					CurrentTransaction.Show (fragment);
				else {
					lock (_updateLock) {
						_addedFragments.Add (position);

						if (!_displayedFragments.Contains (position)) {
							_displayedFragments.Add (position);
							CurrentTransaction.Show (fragment);
							if (!_updating)
								FinishUpdate (ViewPager);
						}
						
					}
				}
				RegisterItemPosition (fragment, position);
				fragment.Is<IAMUpdateable> (f => f.UpdateFromApplicationItem (GetApplicationItem(position)));

				return fragment;
			}
			return base.InstantiateItem (container, position);
		}

		public override void FinishUpdate (global::Android.Views.View container)
		{
			//this is a contentview adapter, in this case cells and nextprevious pages
			try{
				// Exceptions from the base are logged and not rethrown.
				base.FinishUpdate (container);
			}catch(System.Exception ex){
				Log.Error ("AMPagerAdapter: Error finishing update: {0}", ex);
			}
		}

		protected override void DestroyItem (int position, Java.Lang.Object @object)
		{
			// Falls back to the fragment registered at position when the object is not a support
			// Fragment.
			var fragment = @object as global::Android.Support.V4.App.Fragment ?? GetFragment (position);

			if (!fragment.IsDisposed())
				fragment.Is<IReplaceableApplicationItem> (f => f.OnReplaceApplicationItem -= HandleApplicationItemSwitch);
			
			bool isInvalid = false;
			lock (_invalidItems) {
				isInvalid = _invalidItems.Contains (@object);
			}

			// Pages are pooled unless caching is off or GetItemPosition invalidated them. An
			// invalid mark is removed once it has been used here.
			if (!CacheEnabled || isInvalid) {
				lock (_invalidItems) {
					_invalidItems.Remove (@object);
				}
				base.DestroyItem (position, @object);
			} else {
				CacheItem (@object as TWidgetFragment, position);
			}
		}

		/// <summary>
		/// Hiding mirrors showing in InstantiateItem: the same lock and displayed-position set,
		/// with an immediate finish when no update is running. The pool check stops a fragment from
		/// being queued twice.
		/// </summary>
		void CacheItem(TWidgetFragment fragment, int position){
			UnRegisterItem (position, fragment);	
			lock (_updateLock) {
				if (_displayedFragments.Contains (position)) {
					_displayedFragments.Remove (position);
					CurrentTransaction.Hide (fragment);
					if (!_updating)
						FinishUpdate (ViewPager);
				}
			}

			if (!_data.Pool.Contains (fragment))
				_data.Pool.Enqueue (fragment);	
		}

		void ClearPool(){
			if (Pool != null) {
				// Every pooled fragment is destroyed through the FragmentManager, with -1 for both
				// numeric arguments, before the queue is emptied.
				foreach (TWidgetFragment fragment in Pool)
					fragment.Destroy (-1, -1, FragmentManager);
				Pool.Clear ();
			}
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing && !IsDisposed) {
				ClearPool ();
				//applicationItems hold a reference to this adapter in argument especially when the page view pager is also going to live (like the product view)
				if (AppItems != null)
					AppItems.ForEachNotNull (a => a.Arguments.Remove ("adapter"));
			}
			base.Dispose (disposing);
		}

		public string GetTitle (int position)
		{
			// Uses GetApplicationItem, so subclasses that override it, such as
			// NextPreviousAdapter, supply their own items' captions.
			return GetApplicationItem (position).Caption;
		}

	}
}
