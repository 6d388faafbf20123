/*
 * Adapters that turn lists of items into support-library fragments for a pager. HomePagerAdapter
 * builds a new fragment on every GetItem call. CachedFragmentPagerAdapter keeps a copied list of
 * ApplicationItem values. When CacheEnabled is set, it recycles fragments through a queue instead
 * of destroying them, hiding and showing them in the current transaction.
 * MyFragmentStatePagerAdapter pages over arbitrary data objects and turns each one into an
 * ApplicationItem on demand. It records which data object each fragment was built from, so the
 * fragment's position can be found again after the data source is reloaded from a PageView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Support.V4.App;
using Pelvedor;
using Secondary = Android.Support.V4.App.Fragment;
using FPS = Android.Support.V4.App.FragmentStatePagerAdapter;

namespace Pelvedor.Droid
{
	/// <summary>
	/// Count is 0 while Items is null, so the pager can be attached before a source is assigned.
	/// </summary>
	sealed class HomePagerAdapter<T> : FPS, IFragmentAdapter
	{
		/// <summary>
		/// Raised after each GetItem call with the position and the fragment just created.
		/// </summary>
		public event EventHandler<KeyValueEventArgs<int, Java.Lang.Object>> OnItem;
		internal Func<T, ApplicationItem> GenerateItem { get; set; }
		internal IList<T> Items { get; set; }
		internal Context Context { get; set; }

		public override int Count
		{
			get
			{
				if (Items == null)
					return 0;
				return Items.Count;
			}
		}

		public HomePagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		internal HomePagerAdapter(Context context, global::Android.Support.V4.App.FragmentManager fragmentManager, IList<T> source = null) : base(fragmentManager)
		{
			this.Context = context;
			this.Items = source;
		}

		/// <summary>
		/// An element that is already an ApplicationItem is used as is. Any other element goes
		/// through GenerateItem, which yields null when GenerateItem is unset.
		/// </summary>
		ApplicationItem getCachedData(T s)
		{
			if (!((object)s is ApplicationItem))
				return GenerateItem?.Invoke(s);
			return (object)s as ApplicationItem;
		}

		/// <summary>
		/// The application argument must not be null, because its ControllerType is read first.
		/// Controller types deriving from the support Fragment are created through their
		/// parameterless constructor; any other type is wrapped in a YallaFragment.
		/// </summary>
		internal Secondary InitFragment(ApplicationItem application)
		{
			if (typeof(Secondary).IsAssignableFrom(application.ControllerType))
			{
				var item = Activator.CreateInstance(application.ControllerType) as Secondary;
				var homeFragment = item as IHomeFragment;
				if (homeFragment != null)
					homeFragment.ApplicationItem = application;
				return item;
			}
			return new YallaFragment(application, Context, null);
		}

		/// <summary>
		/// Each call produces a new fragment; nothing is reused between calls for the same
		/// position.
		/// </summary>
		public override Secondary GetItem(int position)
		{
			var result = InitFragment(getCachedData(Items[position]));
			OnItem?.Invoke(this, new KeyValueEventArgs<int, Java.Lang.Object>(position, result));
			return result;
		}

		public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
		{
			return new Java.Lang.String(getCachedData(Items[position]).Caption);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Handlers are detached before base disposal so the adapter no longer holds
				// subscribers.
				OnItem.DetachAll();
				OnItem = null;
			}
			base.Dispose(disposing);
		}
	}


	/// <summary>
	/// Keeps two lists: its own data objects in attri, and the base list of ApplicationItem values,
	/// reached through base.DataSource.
	/// </summary>
	sealed class MyFragmentStatePagerAdapter : CachedFragmentPagerAdapter<HomeFragment>
	{
		/// <summary>
		/// current is the item of the shown page, CurrentDs is its data object, and WithData is the
		/// PageView whose DataItems were last loaded.
		/// </summary>
		ApplicationItem current;
		object CurrentDs;
		PageView WithData;

		internal MyFragmentStatePagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Passes null items and a delay of 0 to the base. Recycling stays on only when the current
		/// item's controller type is a VLayerFragment.
		/// </summary>
		internal MyFragmentStatePagerAdapter(Context Context,
			global::Android.Support.V4.App.FragmentManager FragmentManager,
			ApplicationItem application, object data, IList datasource = null) :
								base(Context, null, null, FragmentManager, null, 0)
		{
			// Must run before DataSource is assigned, because the DataSource setter discards
			// values while attributes is null.
			attributes = new attri();
			CacheEnabled = true;
			current = application.FromCache();
			CurrentDs = data;
			if (!typeof(VLayerFragment).IsAssignableFrom(this.current.ControllerType))
				CacheEnabled = false;
			if (datasource == null)
			{
				DataSource = new List<object>();
				AddCurrent();
				return;
			}
			DataSource = datasource;
			// Current becomes -1 when data is not in datasource.
			Current = datasource.IndexOf(CurrentDs);
		}


		private void AddCurrent()
		{
			// Posted to the UI thread, so Destroyed is checked again when the action actually
			// runs.
			FragmentHelper.RunOnUIThread(() =>
			{
				if (Destroyed)
					return;
				var exist = DataSource.Add(CurrentDs);
				NotifyDataSetChanged();
			});
		}

		public event EventHandler DataSourceReloaded;

		public Dictionary<Guid, object> DataSet => attributes?.Dataset;

		sealed class attri
		{
			/// <summary>
			/// Maps a fragment's ApplicationItem.Id to the data object it was created for. GetKey
			/// reads it and CreateItem fills it.
			/// </summary>
			public Dictionary<Guid, object> Dataset = new Dictionary<Guid, object>();

			public IList dsource;
		}

		attri attributes;

		/// <summary>
		/// Hides the base DataSource. Inside this class, base.DataSource means the ApplicationItem
		/// list.
		/// </summary>
		internal new IList DataSource
		{
			get => attributes?.dsource;
			set
			{
				if (attributes != null)
					attributes.dsource = value;
			}
		}


		public override int Count
		{
			get
			{
				if (DataSource != null)
					return DataSource.Count;
				return 0;
			}
		}

		internal object CurrentData => GetData(Current);

		/// <summary>
		/// Yields -1 for a null or destroyed object, a missing DataSource, or any logged exception.
		/// A lookup by Equals comes first. For CMSListContent, the fallback matches on
		/// GetContentHash, so an equal-content copy still finds its page.
		/// </summary>
		internal int GetIndex(object data)
		{
			try
			{
				if (DataSource != null)
				{
					if (data == null || (data is Java.Lang.Object && AndroidExtensions.IsDestroyed(data as Java.Lang.Object)))
						return -1;

					var index = DataSource.IndexOf(data);
					if (index == -1 && data is CMSListContent)
					{
						var hash = (data as CMSListContent).GetContentHash();
						return DataSource.Cast<object>().ToList().FindIndex(A => (A as CMSListContent).GetContentHash().Equals(hash));
					}


					return index;
				}
			}
			catch (global::System.Exception e)
			{
				AndroidExtensions.Debug(e, null, true, false);
			}
			return -1;
		}


		/// <summary>
		/// Positions follow data objects rather than fragments, so a fragment keeps its page after
		/// DataSource is replaced.
		/// </summary>
		internal override int GetItemIndex(HomeFragment fragment)
		{
			var key = GetKey(fragment);
			if (key != null)
				return GetIndex(key);
			return -1;
		}

		private object GetKey(HomeFragment fragment)
		{
			object value;
			if (DataSet != null && DataSet.TryGetValue(fragment.ApplicationItem.Id, out value))
				return value;
			return null;
		}

		/// <summary>
		/// Out-of-range indexes fall back to CurrentDs. With Count 3, index 3 or -1 yields
		/// CurrentDs, and index 1 yields DataSource[1].
		/// </summary>
		internal object GetData(int index)
		{
			if (Count <= 0 || index < 0 || index > Count - 1)
				return CurrentDs;
			return DataSource[index];
		}

		/// <summary>
		/// The fragment at Current acts as the generator. The new item takes the theme of current,
		/// or of Items[Current] when current is null. Exceptions are logged and give null.
		/// </summary>
		internal ApplicationItem CreateApplicationItem(object data)
		{
			try
			{
				var application = GetApplication(GetFragment(Current), data);
				if (application != null)
				{
					if ((current ?? ApplicationItem) != null)
						application.Appearance.Theme = (current ?? ApplicationItem).Appearance.Theme;
				}

				return application;
			}
			catch (global::System.Exception e)
			{
				LogEntry.Error(Strings.Get(231813), e.ToString());
				return null;
			}
		}

		/// <summary>
		/// With no fragment, the current item itself is returned. A PageView generates from the
		/// data itself. A fragment with a CMSList goes through HomeModel with the data cast to
		/// CMSListContent. Anything else logs a warning and gives null.
		/// </summary>
		public ApplicationItem GetApplication(HomeFragment fragment, object data)
		{
			if (fragment == null)
				return current;
			if (fragment is PageView)
				return (fragment as PageView).GenerateData(data);
			if (fragment.CMSList != null)
				return HomeModel.GenerateData(fragment.ApplicationItem.Parent,
								fragment.CMSList, data as CMSListContent, fragment.ApplicationItem.ControllerType);
			LogEntry.Warning(Strings.Get(231900));
			return null;
		}

		public override ApplicationItem GetApplicationItem(int position)
		{
			// GetOrCreate on the base item list receives a factory that converts this position's
			// data object.
			return base.DataSource.GetOrCreate(position, () => ToApplicationItem(GetData(position)));
		}

		internal ApplicationItem ToApplicationItem(object data)
		{
			return CreateApplicationItem(data)?.Prepare(true);
		}

		/// <summary>
		/// Clears IsLoadPending only on a live fragment and only when there is more than one page.
		/// </summary>
		public override Java.Lang.Object InstantiateItem(View container, int position)
		{
			var obj = base.InstantiateItem(container, position);
			if (!AndroidExtensions.IsDestroyed(obj))
			{
				if (Count > 1)
				{
					var h = obj as ILazyLoadable;
					if (h != null)
						h.IsLoadPending = false;
				}
			}
			return obj;
		}

		internal override HomeFragment CreateItem(int position)
		{
			var item = base.CreateItem(position);
			var data = GetData(position);
			// Relies on attributes from the non-JNI constructor; otherwise DataSet is null here.
			DataSet[item.ApplicationItem.Id] = data;
			// Before ActualItem exists, the adapter waits for the fragment to load. Afterwards,
			// creating the Current page re-syncs current and CurrentDs.
			if (ActualItem == null)
				item.Loaded += ItemLoaded;
			else
			{
				if (position == Current)
					UpdateFromSwipe();
			}
			return item;
		}

		/// <summary>
		/// The handler unsubscribes itself, so it runs at most once per fragment.
		/// </summary>
		private void ItemLoaded(object sender, EventArgs e)
		{
			(sender as HomeFragment).Loaded -= ItemLoaded;
			if (sender is PageView)
				AddItemFromEventPage(sender as PageView);
		}

		private void UpdateFromSwipe()
		{
			if (Fragments.Count == 0)
				return;
			HomeFragment readyToUse;
			Fragments.TryGetValue(Current, out readyToUse);
			if (readyToUse != null)
			{
				current = readyToUse.ApplicationItem;
				CurrentDs = GetKey(readyToUse);
			}
		}

		/// <summary>
		/// Reloads only when the PageView differs from the one last used.
		/// </summary>
		private void AddItemFromEventPage(PageView WithData)
		{
			if (WithData != null)
			{
				if (this.WithData != WithData)
					ReloadWithNewData();
			}
		}

		/// <summary>
		/// Swaps in the PageView's DataItems and passes the new index of CurrentDs through
		/// IfNotFound with the old Current. It then clears the cached ApplicationItem list and
		/// fragment map so every page is rebuilt. This happens under Locker, and DataSourceReloaded
		/// is raised after the lock is released.
		/// </summary>
		internal void ReloadWithNewData()
		{
			var withData = ActualItem as PageView;
			if (withData == null || withData.DataItems == null || Destroyed)
				return;
			this.WithData = withData;
			FragmentHelper.RunOnUIThread(() =>
			{
				lock (Locker)
				{
					if (Destroyed)
						return;
					DataSource = withData.DataItems;
					Current = GetIndex(CurrentDs).IfNotFound(Current);
					base.DataSource.Clear();
					Fragments.Clear();
					NotifyDataSetChanged();
				}
				DataSourceReloaded?.Invoke(this, EventArgs.Empty);
			});
		}

		/// <summary>
		/// Dataset is cleared only if the adapter was not already destroyed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{

			if (disposing)
				if (!Destroyed && attributes != null)
				{
					DataSet.Clear();
				}

			base.Dispose(disposing);
		}
	}

	sealed class DefaultFragmentPagerAdapter : CachedFragmentPagerAdapter<Secondary>
	{
		internal DefaultFragmentPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		internal DefaultFragmentPagerAdapter(Context Context,
			IList<ApplicationItem> Items = null,
			global::Pelvedor.Core.Navigation.ActivityLoader Loader = null,
			global::Android.Support.V4.App.FragmentManager FragmentManager = null,
			BaseFragment Wrapper = null)
			: base(Context, Items, Loader, FragmentManager, Wrapper, DefaultDelay)
		{
		}

		/// <summary>
		/// Wrapper must not be null; its Activity is used as the context.
		/// </summary>
		internal DefaultFragmentPagerAdapter(BaseFragment Wrapper,
			 IList<ApplicationItem> Items = null,
			global::Pelvedor.Core.Navigation.ActivityLoader Loader = null,
			global::Android.Support.V4.App.FragmentManager FragmentManager = null)
			: base(Wrapper.Activity, Items, Loader, FragmentManager, Wrapper, DefaultDelay)
		{
		}
	}

	internal partial class CachedFragmentPagerAdapter<J> : BaseFragmentPagerAdapter<J>, ITitleProvider, IPositionReporter where J : Secondary, new()
	{
		internal const int DefaultDelay = 2000;

		/// <summary>
		/// Items holds the pages, and QueueCache holds recycled fragments waiting to be reused.
		/// </summary>
		sealed class Attributes
		{
			public IList<ApplicationItem> Items;
			public Queue<J> QueueCache;
		}

		Attributes attributes;

		/// <summary>
		/// Fragments reported as PositionNone because their item changed and could not be
		/// retargeted. DestroyFragment destroys these for real instead of recycling them.
		/// </summary>
		HashSet<Java.Lang.Object> pendingRemovals = new HashSet<Java.Lang.Object>();


		internal CachedFragmentPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public override int Count
		{
			get
			{
				// Unlike QueueCache and DataSource, Count assumes attributes is not null.
				if (attributes.Items != null)
					return attributes.Items.Count;
				return 0;
			}
		}
		internal Context Context { get; set; }
		/// <summary>
		/// Throws when Current is outside Items.
		/// </summary>
		internal ApplicationItem ApplicationItem => Items[Current];

		internal bool CacheEnabled { get; set; }



		internal IList<ApplicationItem> Items
		{
			get => attributes.Items;
			set
			{
				// ToList copies the caller's list, so later edits to it do not reach the pager;
				// null becomes an empty list.
				attributes.Items = value == null ? new List<ApplicationItem>() : value.ToList();
				NotifyDataSetChanged();
			}
		}

		protected Queue<J> QueueCache
		{ get => attributes?.QueueCache; }

		protected IList<ApplicationItem> DataSource => attributes?.Items;

		/// <summary>
		/// True only when every item resolves to one fragment type that is a VLayerFragment. Types
		/// A and A (a VLayerFragment) give true, types A and B give false, and an empty list gives
		/// false.
		/// </summary>
		private bool IsVLayerParents()
		{
			if (Items != null)
			{
				Type h = null;
				foreach (var item in Items)
				{
					var candidate = item;
					var S = FragmentHelper.GetFragmentType(ref candidate, false, true);
					{
						if (h != null)
							if (h != S)
								return false;
					}
					h = S;

				}
				if (h != null)
					return typeof(VLayerFragment).IsAssignableFrom(h);
			}
			return false;
		}




		/// <summary>
		/// A live page whose item is missing or inactive is dropped. A fragment holding a stale
		/// item is retargeted when it is a VLayerFragment; otherwise it is marked for real removal
		/// and dropped.
		/// </summary>
		public override int GetItemPosition(Java.Lang.Object @object)
		{
			var position = base.GetItemPosition(@object);
			if (position != PositionNone)
			{
				var m = @object as IHomeFragment;
				var item = GetApplicationItem(position);
				if (item == null || item.IsInactive())
					return PositionNone;
				if (m != null)
					if (m.ApplicationItem != item)
					{
						var actual = @object as VLayerFragment;
						if (actual != null)
							actual.SetApplicationItem(item);
						else
						{
							lock (pendingRemovals)
							{
								pendingRemovals.Add(@object);
							}

							return PositionNone;
						}
					}
			}
			return position;
		}

		internal global::Android.App.Activity GetActivity(YallaFragment actual)
		{
			if (actual != null)
			{
				if (actual.BackgroundActivity != null)
					return actual.BackgroundActivity.Activity;
			}
			return null;
		}





		/// <summary>
		/// GetFragmentType receives the item by ref, and the possibly replaced item is the one
		/// handed to the fragment.
		/// </summary>
		internal override J CreateItem(int position)
		{
			var application = GetApplicationItem(position);
			var ProcessedFragment = ObjectExtensions.CreateInstance<J>(FragmentHelper.GetFragmentType(ref application, false, true));
			var owner = ProcessedFragment as IApplicationItemOwner;
			if (owner != null)
				owner.ApplicationItemChanged += ApplicationItemChanged;
			var homeFragment = ProcessedFragment as IHomeFragment;
			if (homeFragment != null)
				homeFragment.ApplicationItem = application;
			return ProcessedFragment;
		}

		/// <summary>
		/// The index is captured before posting, and the swap happens on the UI thread. An old item
		/// that is not in the list throws.
		/// </summary>
		private void ApplicationItemChanged(object sender, ApplicationItemChangedEventArgs e)
		{
			if (e.NewApplicationItem == null)
				return;
			var indexofitem = attributes.Items.IndexOf(e.OldApplicationItem);
			if (indexofitem != -1)
			{
				FragmentHelper.RunOnUIThread(() =>
				{
					if (Destroyed)
						return;
					Fragments.Remove(indexofitem);
					attributes.Items[indexofitem] = e.NewApplicationItem;
					NotifyDataSetChanged();
				});
				return;
			}
			throw new global::System.Exception(Strings.Get(232070));
		}

		/// <summary>
		/// A cached fragment already on this position is returned, retargeting a VLayerFragment if
		/// needed. Otherwise a queued fragment is reused, and when neither exists the base creates
		/// one.
		/// </summary>
		public override Java.Lang.Object InstantiateItem(View container, int position)
		{
			J item;
			if (CacheEnabled)
			{
				J fragment;
				Fragments.TryGetValue(position, out fragment);
				var cached = (object)fragment as HomeFragment;
				if (cached != null)
				{
					var application = GetApplicationItem(position);
					if (cached.ApplicationItem == application)
						return cached;
					var vLayer = (object)cached as VLayerFragment;
					if (vLayer != null)
					{
						vLayer.SetApplicationItem(application);
						return cached;
					}
				}
			}
			if (!CacheEnabled || attributes.QueueCache.Count == 0)
				return base.InstantiateItem(container, position);

			item = attributes.QueueCache.Dequeue();
			var owner = item as IApplicationItemOwner;
			if (owner != null)
				owner.ApplicationItemChanged += ApplicationItemChanged;
			// Recycled fragments start without menu and user visibility.
			item.SetMenuVisibility(false);
			item.UserVisibleHint = false;
			// With a positive delay, Show is issued once per position under Locker, and the
			// transaction is committed at once unless an update is running.
			if (BackgroundLoadingDelay <= 0)
				CurrentTransaction.Show(item);
			else
			{
				lock (Locker)
				{
					InstantiatedPositions.Add(position);
					if (!ShownPositions.Contains(position))
					{
						ShownPositions.Add(position);
						CurrentTransaction.Show(item);
						if (!InUpdate)
							FinishUpdate((ViewGroup)Container);
					}
				}
			}
			// Registering lets Fragments find the reused fragment at this position.
			base.RegisterItem(item, position);
			var layer = (object)item as VLayerFragment;
			if (layer != null)
				layer.SetApplicationItem(GetApplicationItem(position));
			return item;
		}

		public override void FinishUpdate(View container)
		{
			// Exceptions from committing the transaction are logged, not rethrown.
			try
			{
				base.FinishUpdate(container);
			}
			catch (global::System.Exception e)
			{
				LogEntry.Error(Strings.Get(232125), e);
			}
		}

		/// <summary>
		/// The fragment is always unsubscribed from item changes first. With caching off or a
		/// pending removal, it is truly destroyed; otherwise it is recycled.
		/// </summary>
		protected override void DestroyFragment(int position, Java.Lang.Object @object)
		{
			var fragment = @object as Secondary;
			if (!(@object is Secondary))
				fragment = GetFragment(position);
			if (!AndroidExtensions.IsDestroyed(fragment))
			{
				var owner = fragment as IApplicationItemOwner;
				if (owner != null)
					Unsubscribe(owner);
			}
			bool pending;
			lock (pendingRemovals)
			{
				pending = pendingRemovals.Contains(@object);
			}
			if (!CacheEnabled || pending)
			{
				lock (pendingRemovals)
				{
					pendingRemovals.Remove(@object);
				}
				base.DestroyFragment(position, @object);
				return;
			}
			Recycle(@object as J, position);
		}

		/// <summary>
		/// Hides the fragment if it was shown and queues it at most once, so a repeated destroy
		/// does not duplicate it.
		/// </summary>
		private void Recycle(J item, int position)
		{
			UnregisterItem(position, item);
			lock (Locker)
			{
				if (ShownPositions.Contains(position))
				{
					ShownPositions.Remove(position);
					CurrentTransaction.Hide(item);
					if (!InUpdate)
						FinishUpdate((ViewGroup)Container);
				}
			}
			if (!attributes.QueueCache.Contains(item))
				attributes.QueueCache.Enqueue(item);
		}

		/// <summary>
		/// Queued fragments are destroyed through the FragmentManager before the queue is emptied.
		/// </summary>
		private void ClearQueueCache()
		{
			if (QueueCache != null)
			{
				foreach (var item in QueueCache)
					AndroidExtensions.Destroy(item, -1, -1, FragmentManager);
				QueueCache.Clear();
			}
		}

		protected override void Dispose(System.Boolean disposing)
		{
			if (disposing)
			{
				if (!Destroyed)
				{
					ClearQueueCache();
					if (DataSource != null)
					{
						// Removes one argument entry from every item in the list.
						foreach (var f in DataSource)
							f.Arguments.Remove(Strings.Get(576955));
					}
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Titles come from the same GetApplicationItem lookup the pages use.
		/// </summary>
		public string GetTitle(int position)
		{
			return GetApplicationItem(position).Caption;
		}

		private void Unsubscribe(IApplicationItemOwner owner)
		{
			owner.ApplicationItemChanged -= ApplicationItemChanged;
		}
	}
}
