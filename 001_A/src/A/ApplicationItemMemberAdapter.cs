/*
 * Pager adapters that map page positions to application items and to the fragments that show them.
 * The generic base keeps its DPI list and a queue of recycled fragments in a store object. When
 * caching is on, RI detaches, hides and queues a leaving fragment, and InstantiateItem reuses a
 * queued one before asking the base class for a new fragment. GetItemPosition compares each
 * fragment's item with the one now at its position: a VMI is updated in place through MIK, and any
 * other fragment is marked discarded so that RI destroys it instead of queuing it. The member
 * adapter pages over a list of arbitrary objects and records which object each created fragment
 * shows. After the first DMI fragment loads, it replaces that list with the source's YIK on a
 * posted callback and raises ItemsReloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Pelvedor;
using Pelvedor.Core.Navigation;

namespace A
{
	/// <summary>
	/// Holds the member adapter's object list and the map from a fragment's application-item Id to
	/// the object that fragment shows; the adapter reaches both through XY.Q on this instance.
	/// </summary>
	internal sealed class ApplicationItemMemberStore
	{
		internal System.Collections.IList Items;
		/// <summary>
		/// Filled in XI; a later fragment with the same Id overwrites the earlier entry.
		/// </summary>
		internal Dictionary<Guid, object> ObjectsByFragment = new Dictionary<Guid, object>();
	}

	internal sealed class ApplicationItemMemberAdapter : ApplicationItemPagerAdapter<XR>
	{
		#region MEMBERS

		ApplicationItemMemberStore _store;
		/// <summary>
		/// Starts as item.ME(); UpdateSelection replaces it with the current fragment's item, and
		/// it also supplies the XE.G value copied into generated items.
		/// </summary>
		DPI _applicationItem;
		/// <summary>
		/// ObjectAt falls back to this for an empty list or a rejected position, and ReloadItems
		/// looks it up again to keep the selection.
		/// </summary>
		object _selectedObject;
		/// <summary>
		/// Last DMI whose YIK was adopted; OnSourceLoaded skips the reload when this same source
		/// loads again.
		/// </summary>
		DMI _loadedSource;

		#endregion

		#region CONSTRUCTORS

		internal ApplicationItemMemberAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		/// <summary>
		/// The base receives null items, loader and owner, and a delay of 0.
		/// </summary>
		internal ApplicationItemMemberAdapter(Android.Content.Context context, FragmentManager fm, DPI item, object selectedObject, System.Collections.IList items = null) : base(context, null, null, fm, null, 0)
		{
			_store = new ApplicationItemMemberStore();
			CacheEnabled = true;
			_applicationItem = item.ME();
			_selectedObject = selectedObject;

			// Caching stays on only when the XY.Q check of ControllerType against VMI passes.
			if (!XY.Q(_applicationItem.ControllerType, typeof(VMI)))
				CacheEnabled = false;

			// With no list given, the list starts empty and the selected object is appended on a
			// posted callback, so Count is 0 until AddSelectedObject runs.
			if (null == items)
			{
				Items = new List<object>();
				PostAddSelectedObject();
				return;
			}

			Items = items;
			// IndexOf gives -1 when the selected object is absent.
			CurrentPosition = items.IndexOf(_selectedObject);
		}

		#endregion

		#region EVENTS

		/// <summary>
		/// Raised after ReloadItems has swapped the list, outside the lock on Y.
		/// </summary>
		public event EventHandler ItemsReloaded;

		#endregion

		#region PROPERTIES

		public Dictionary<Guid, object> ObjectsByFragment
		{
			get
			{
				return XY.Q<ApplicationItemMemberStore, Dictionary<Guid, object>>(_store, store => store.ObjectsByFragment);
			}
		}

		internal System.Collections.IList Items
		{
			get
			{
				return XY.Q<ApplicationItemMemberStore, System.Collections.IList>(_store, store => store.Items);
			}

			set
			{
				var _ = XY.Q<ApplicationItemMemberStore, System.Collections.IList>(_store, store => store.Items = value);
			}
		}

		/// <summary>
		/// Counts the object list rather than the base ApplicationItems; 0 when no list is set.
		/// </summary>
		public override int Count
		{
			get { return null == Items ? 0 : Items.Count; }
		}

		internal object CurrentObject
		{
			get { return ObjectAt(CurrentPosition); }
		}

		#endregion

		#region METHODS IMPLEMENTATION

		#region UTILITIES

		void PostAddSelectedObject()
		{
			SF.PI(AddSelectedObject);
		}

		/// <summary>
		/// Gives -1 for a null list, a null item, or an item that passes the AndroidExtensions.Z
		/// check. When a CMSListContent is not found by IndexOf, it is matched against the list by
		/// content hash instead. Any exception is logged and reported as -1.
		/// </summary>
		internal int IndexOfObject(object item)
		{
			try
			{
				if (null == Items || null == item || XY.Q<Java.Lang.Object, bool>(item, obj => Pelvedor.AndroidExtensions.Z(obj)))
					return -1;

				var value = Items.IndexOf(item);
				if ((value == -1) && (item is Pelvedor.CMSListContent))
				{
					var hash = ((Pelvedor.CMSListContent)item).GetContentHash();
					return XY.Q(Items, (object other) => (other as Pelvedor.CMSListContent).GetContentHash().Equals(hash));
				}
				return value;
			}
			catch (System.Exception e)
			{
				Pelvedor.AndroidExtensions.Debug(e, null, true, false);
				return -1;
			}
		}

		/// <summary>
		/// Maps a fragment back to a list index through the object recorded for its item Id; -1
		/// when none was recorded.
		/// </summary>
		internal override int SI(XR fragment)
		{
			var value = ObjectOfFragment(fragment);
			return value != null ? IndexOfObject(value) : -1;
		}

		object ObjectOfFragment(XR fragment)
		{
			return XY.Q<Guid, object>(ObjectsByFragment, fragment.ApplicationItem.Id);
		}

		internal object ObjectAt(int position)
		{
			// For an empty list, or when XY.Z rejects position against 0 and Count - 1, returns
			// _selectedObject instead of a list entry.
			return Count <= 0 || !XY.Z(position, 0, Count - 1) ? _selectedObject : Items[position];
		}

		/// <summary>
		/// Builds the item from the fragment at CurrentPosition, then copies XE.G from the
		/// adapter's item. Exceptions are logged and give null.
		/// </summary>
		internal DPI GenerateApplicationItem(object item)
		{
			try
			{
				var output = CreateApplicationItem(GetFragment(CurrentPosition), item);
				if (null != output)
				{
					if (null != (_applicationItem ?? CurrentApplicationItem))
					{
						output.XE.G = (_applicationItem ?? CurrentApplicationItem).XE.G; //Copy source
					}
				}
				return output;
			}
			catch (System.Exception e)
			{
				CZ.H(MBZ.I(232889), new object[] { e.ToString() });
				return null;
			}
		}

		/// <summary>
		/// With no fragment, returns the adapter's own item. A DMI builds the item itself through
		/// TIK. A fragment with RAK goes through IMI.W, which gets null content when item is not a
		/// CMSListContent. Otherwise the case is logged and null is returned.
		/// </summary>
		public DPI CreateApplicationItem(XR fragment, object item)
		{
			if (null == fragment)
				return _applicationItem;

			var source = fragment as DMI;
			if (null != source)
				return source.TIK(item);

			if (fragment.RAK != null)
				return IMI.W(fragment.ApplicationItem.Parent, fragment.RAK, item as Pelvedor.CMSListContent, fragment.ApplicationItem.ControllerType);

			CZ.QI(MBZ.I(232976), new object[0]);
			return null;
		}

		public override DPI WI(int position)
		{
			// Passes ItemList, the position, and a factory that resolves an item from
			// ObjectAt(position).
			return XY.Q<DPI>(base.ItemList, position, () => ResolveApplicationItem(ObjectAt(position)));
		}

		internal DPI ResolveApplicationItem(object item)
		{
			return DT.Q(GenerateApplicationItem(item), true);
		}

		#endregion

		#region OVERRIDES

		public override Java.Lang.Object InstantiateItem(Android.Views.View container, int position)
		{
			var item = base.InstantiateItem(container, position);
			if (!Pelvedor.AndroidExtensions.Z(item))
			{
				// With more than one page, JZK is cleared on FJ fragments.
				if (Count > 1)
				{
					FJ fragment = item as FJ;
					XY.Q<FJ, bool>(fragment, it => it.JZK = false);
				}
			}
			return item;
		}

		internal override XR XI(int position)
		{
			var fragment = base.XI(position);
			var item = ObjectAt(position);

			// Recorded before anything else so SI and UpdateSelection can find this fragment's
			// object.
			ObjectsByFragment[fragment.ApplicationItem.Id] = item;

			// Before any current fragment exists, waits for this fragment's load to trigger a
			// reload; later, creating the current page refreshes the selection.
			if (null == CurrentFragment)
			{
				fragment.QU += OnFragmentLoaded;
			}
			else if (position == CurrentPosition)
			{
				UpdateSelection();
			}

			return fragment;
		}

		private void OnFragmentLoaded(object sender, EventArgs e)
		{
			(sender as XR).QU -= OnFragmentLoaded;

			if (sender is DMI)
				OnSourceLoaded(sender as DMI);
		}

		/// <summary>
		/// Copies the current fragment's item and object into _applicationItem and _selectedObject,
		/// which later item creation and reloads read.
		/// </summary>
		void UpdateSelection()
		{
			if (Fragments.Count == 0)
				return;

			var fragment = XY.Q<int, XR>(Fragments, CurrentPosition);
			if (null != fragment)
			{
				_applicationItem = fragment.ApplicationItem;
				_selectedObject = ObjectOfFragment(fragment);
			}
		}

		void OnSourceLoaded(DMI source)
		{
			if (null != source && (object)_loadedSource != source)
				ReloadItems();
		}

		/// <summary>
		/// Needs the current fragment to be a DMI with a non-null YIK, and wb false. The source is
		/// recorded at once so a repeated load of it is skipped. The swap runs later on a posted
		/// callback under the lock on Y, which is why wb is checked again there.
		/// </summary>
		internal void ReloadItems()
		{
			var source = CurrentFragment as DMI;
			if (null == source || null == source.YIK || wb)
				return;

			_loadedSource = source;
			SF.PI(delegate
			{
				lock (Y)
				{
					if (wb) return;
					Items = source.YIK;
					// The new position comes from XY.I on the selected object's index in the new
					// list and the old CurrentPosition.
					CurrentPosition = XY.I(IndexOfObject(_selectedObject), CurrentPosition);
					// Cached items and fragments are cleared so every page is rebuilt against the
					// new list.
					ItemList.Clear();
					Fragments.Clear();
					NotifyDataSetChanged();
				}
				XY.Q(ItemsReloaded, this, (Func<EventArgs>)null);
			});
		}

		#endregion

		#region OVERRIDE IMPLEMENTATION

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Clears the shared list before base disposal, unless wb is set or the store is
				// missing.
				if (!wb && null != _store)
					Items.Clear();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Posted from the constructor when no list was given; does nothing once wb is set.
		/// </summary>
		private void AddSelectedObject()
		{
			if (wb)
				return;
			Items.Add(_selectedObject);
			NotifyDataSetChanged();
		}

		#endregion

		#endregion
	}

	/// <summary>
	/// Per-adapter DPI list and the queue of fragments kept for reuse when caching is on.
	/// </summary>
	internal sealed class ApplicationItemPagerStore<TFragment>
	{
		internal IList<DPI> Items;
		internal Queue<TFragment> RecycledFragments;
	}

	/// <summary>
	/// Both constructors pass 2000, the same value as DefaultLoadingDelay.
	/// </summary>
	internal sealed class ApplicationItemFragmentPagerAdapter : ApplicationItemPagerAdapter<Android.Support.V4.App.Fragment>
	{
		#region CONSTRUCTORS

		internal ApplicationItemFragmentPagerAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		internal ApplicationItemFragmentPagerAdapter(
			Android.Content.Context context,
			IList<DPI> items = null,
			ActivityLoader loader = null,
			FragmentManager fm = null,
			UM owner = null) :
		base(context, items, loader, fm, owner, 2000)
		{
		}

		/// <summary>
		/// Takes the context from owner.Activity.
		/// </summary>
		internal ApplicationItemFragmentPagerAdapter(UM owner, IList<DPI> items = null, ActivityLoader loader = null, FragmentManager fm = null) : base(owner.Activity, items, loader, fm, owner, 2000) { }

		#endregion
	}

	internal partial class ApplicationItemPagerAdapter<TFragment> : KXK<TFragment>, Pelvedor.ITitleProvider, EX where TFragment : Android.Support.V4.App.Fragment, new()
	{
		#region MEMBERS

		internal const int DefaultLoadingDelay = 2000;

		Android.Content.Context _context;
		bool _cacheEnabled;
		ApplicationItemPagerStore<TFragment> _store;
		/// <summary>
		/// Fragments GetItemPosition marked for removal; RI destroys them instead of recycling and
		/// then drops them from the set. Access is locked on the set itself.
		/// </summary>
		HashSet<Java.Lang.Object> _discardedFragments = new HashSet<Java.Lang.Object>();

		#endregion

		#region CONSTRUCTORS

		internal ApplicationItemPagerAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		#endregion

		#region PROPERTIES
		
		public override int Count
		{
			get { return null == _store.Items ? 0 : _store.Items.Count; }
		}

		internal Android.Content.Context Context { get { return _context; } set { _context = value; } }

		internal DPI CurrentApplicationItem { get { return ApplicationItems[CurrentPosition]; } }

		internal bool CacheEnabled { get { return _cacheEnabled; } set { _cacheEnabled = value; } }
		
		internal IList<DPI> ApplicationItems
		{
			get { return _store.Items; }
			// A null value becomes an empty list; any other value is copied by ToList, so later
			// changes to the caller's list are not seen. Both cases refresh the pager.
			set { _store.Items = value == null ? new List<DPI>() : value.ToList(); NotifyDataSetChanged(); }
		}

		protected Queue<TFragment> RecycledFragments
		{
			get { return XY.Q<ApplicationItemPagerStore<TFragment>, Queue<TFragment>>(_store, store => store.RecycledFragments); }
		}

		protected IList<DPI> ItemList
		{
			get { return XY.Q<ApplicationItemPagerStore<TFragment>, IList<DPI>>(_store, store => store.Items); }
		}

		#endregion

		#region PRIVATE METHODS

		/// <summary>
		/// Asks SF.PI for each item's type. Returns false for a null list, an empty list, or items
		/// whose types differ; otherwise returns the XY.Q check of the common type against VMI.
		/// </summary>
		private bool Requery()
		{
			if (ApplicationItems == null)
				return false;

			Type itemType = null;
			foreach (DPI entry in ApplicationItems)
			{
				DPI item = entry;
				var requestedType = SF.PI(ref item, false, true);
				if (itemType != null)
					if (itemType != requestedType)
						return false;
				itemType = requestedType;
			}
			if (itemType != null)
				return XY.Q(itemType, typeof(VMI));
			return false;
		}
		
		/// <summary>
		/// -2 is the pager's POSITION_NONE, so the fragment is removed. A null or DT.Z item at the
		/// position gives -2. A fragment showing a different item keeps its position when it is a
		/// VMI updated through MIK; any other such fragment is marked discarded and gets -2.
		/// </summary>
		public override int GetItemPosition(Java.Lang.Object @object)
		{
			int position = base.GetItemPosition(@object);
			if (position == -2) return -2;
			
			VCI view = @object as VCI;

			var applicationItem = WI(position);
			if ((applicationItem == null) || DT.Z(applicationItem))
			{
				/* applicationItem == null means that the position is invalid */
				return -2;
			}

			if (view != null && (object)view.ApplicationItem != applicationItem)
			{
				var updatable = @object as VMI;
				if (null != updatable)
					updatable.MIK(applicationItem);
				else
				{
					lock (_discardedFragments) _discardedFragments.Add(@object);
					return -2;
				}
			}
			return position;
		}

		#endregion

		#region OVERRIDE IMPLEMENTATION

		internal Android.App.Activity GetActivity(UGK controller)
		{
			return null == controller ? null : controller.BackgroundActivity?.Activity;
		}

		/// <summary>
		/// Creates the fragment from the type SF.PI gives for the item, subscribes to its TII
		/// changes, and assigns the item to it when it is a VCI.
		/// </summary>
		internal override TFragment XI(int position)
		{
			var item = WI(position);
			var fragment = EWI.O<TFragment>(SF.PI(ref item, false, true));
			XY.Q<CJ>(fragment, it => it.TII += OnApplicationItemChanged);
			XY.Q<VCI>(fragment, it => it.ApplicationItem = item);
			return fragment;
		}

		/// <summary>
		/// Ignores a null new item. The index is found now but applied on a posted callback that
		/// drops the cached fragment and swaps the item. An old item that is not in the list
		/// throws.
		/// </summary>
		private void OnApplicationItemChanged(object sender, VBK e)
		{
			if (null == e.NewApplicationItem)
				return;
			var index = _store.Items.IndexOf(e.OldApplicationItem);
			if (index != -1)
			{
				SF.PI(delegate
				{
					if (wb) return;
					Fragments.Remove(index);
					_store.Items[index] = e.NewApplicationItem;
					NotifyDataSetChanged();
				});
				return;
			}

			throw new System.Exception(MBZ.I(233146));
		}

		/// <summary>
		/// With caching on, an existing fragment at the position is returned when it shows the same
		/// item or, as a VMI, takes the new one through MIK. Without caching, or with an empty
		/// queue, the base class creates the page.
		/// </summary>
		public override Java.Lang.Object InstantiateItem(Android.Views.View container, int position)
		{
			if (CacheEnabled)
			{
				var objectFragment = XY.Q<int, TFragment>(Fragments, position) as XR;
				if (null != objectFragment)
				{
					var applicationItem = WI(position);
					if (objectFragment.ApplicationItem == applicationItem)
						return objectFragment;
					if (objectFragment is VMI)
					{
						(objectFragment as VMI).MIK(applicationItem);
						return objectFragment;
					}
				}
			}
			if (!CacheEnabled || _store.RecycledFragments.Count == 0)
				return base.InstantiateItem(container, position);

			var item = _store.RecycledFragments.Dequeue();
			item.SetMenuVisibility(false);
			item.UserVisibleHint = false;

			// With a positive delay, the position is tracked in R and T under the lock on Y, and
			// the fragment is shown only the first time its position enters T.
			if (BackgroundLoadingDelay <= 0)
			{
				CurrentTransaction.Show(item);
			}
			else
			{
				lock (Y)
				{
					R.Add(position);
					if (!T.Contains(position))
					{
						T.Add(position);
						CurrentTransaction.Show(item);

						if (!H) FinishUpdate((ViewGroup)Container);
					}
				}
			}

			base.AttachFragment(item, position);
			// A reused fragment was built for another position, so it gets the item at this one.
			XY.Q<VMI>(item, it => it.MIK(WI(position)));
			return item;
		}

		/// <summary>
		/// Exceptions from committing the transaction are logged instead of thrown.
		/// </summary>
		public override void FinishUpdate(Android.Views.View container)
		{
			try
			{
				base.FinishUpdate(container);
			}
			catch (System.Exception e)
			{
				CZ.H(MBZ.I(233201), new object[] { e });
			}
		}
		
		/// <summary>
		/// Uses the base fragment at the position when the object is not a Fragment, and detaches
		/// the item-change handler before the page goes away. A discarded fragment, or any fragment
		/// when caching is off, is destroyed by the base; otherwise it is recycled.
		/// </summary>
		protected override void RI(int position, Java.Lang.Object @object)
		{
			Android.Support.V4.App.Fragment fragment = @object as Android.Support.V4.App.Fragment;
			if (!(@object is Android.Support.V4.App.Fragment))
				fragment = base.GetFragment(position);

			if (!Pelvedor.AndroidExtensions.Z(fragment))
				XY.Q<CJ>(fragment, Unsubscribe);

			bool discarded = false;
			lock (_discardedFragments)
				discarded = _discardedFragments.Contains(@object);

			if (!CacheEnabled | discarded)
			{
				lock (_discardedFragments) _discardedFragments.Remove(@object);
				base.RI(position, @object);

				return;
			}
			Recycle(@object as TFragment, position);
		}

		/// <summary>
		/// Detaches the fragment, hides it if its position is still in T, and queues it once for
		/// reuse by InstantiateItem.
		/// </summary>
		void Recycle(TFragment fragment, int position)
		{
			DetachFragment(position, fragment);
			lock (Y)
			{
				if (T.Contains(position))
				{
					T.Remove(position);
					CurrentTransaction.Hide(fragment);
					if (!H)
						FinishUpdate((ViewGroup)Container);
				}
			}
			if (!_store.RecycledFragments.Contains(fragment))
				_store.RecycledFragments.Enqueue(fragment);
		}

		#endregion

		#region OVERRIDES

		/// <summary>
		/// Destroys every queued fragment, then empties the queue.
		/// </summary>
		private void DestroyRecycledFragments()
		{
			if (null == RecycledFragments)
				return;
			foreach (var fragment in RecycledFragments)
				Pelvedor.AndroidExtensions.Destroy(fragment, -1, -1, FragmentManager);
			RecycledFragments.Clear();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (!wb)
				{
					DestroyRecycledFragments();

					if (null != ItemList)
						XY.I<DPI>(ItemList, item => item.Arguments.Remove(MBZ.I(578333)), 0, int.MaxValue);
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		/// <summary>
		/// Uses the Caption of the item WI resolves for the position.
		/// </summary>
		public string GetTitle(int position)
		{
			return WI(position).Caption;
		}

		private void Unsubscribe(CJ item)
		{
			item.TII -= OnApplicationItemChanged;
		}
	}
}
