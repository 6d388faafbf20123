/*
 * Pages through a collection of content objects, giving each page a sibling ApplicationItem made
 * from the item that opened the adapter. When no collection is supplied, only the active object is
 * posted into an empty list. Once the first fragment's view exists and it implements
 * IAMNextPrevious, Update swaps in that child's CurrentCollection, locates the active object again
 * and clears the cached app items and fragments so every page is rebuilt. The Items map, keyed by
 * each fragment's ApplicationItem Id, links fragments back to the objects they show.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Android.Support.V4.App;
using Android.Content;
using Android.Support.V4.View;
using Android.App;
using Android.Runtime;
using Pelvedor.Core.Navigation;
using Android.Views;
using Android.OS;
using Pelvedor.Services;
using Pelvedor.Components.Interfaces;
using Pelvedor.Core.Fragments;
using Java.Lang;


namespace Pelvedor.Core.Adapters
{
	/// <summary>
	/// Collection and Items are reached through a null check on _data, which stays null under the
	/// pointer constructor.
	/// </summary>
	internal class NextPreviousAdapterData
	{
		internal IList Collection;
		internal Dictionary<Guid, object>Items = new Dictionary<Guid, object>();
	}

	internal class NextPreviousAdapter : WidgetsAdapter<WidgetBase>
	{
		private NextPreviousAdapterData _data;

		public Dictionary<Guid, object> Items => _data.NotNull (d => d.Items);
		internal IList Collection {
			get { return _data.NotNull (d => d.Collection); }
			set { _data.NotNull (d => d.Collection = value); }
		}

		public override int Count => Collection == null ? 0 : Collection.Count;
		private ApplicationItem _activeAppItem;
		private object _activeObject;
		internal object CurrentObject => GetObject (CurrentIndex);

		public event EventHandler OnCollection;
		internal NextPreviousAdapter(IntPtr ptr, JniHandleOwnership owner) : base(ptr, owner) {}

		internal NextPreviousAdapter (Context context, global::Android.Support.V4.App.FragmentManager fm, ApplicationItem appItem, object activeObject, IList collection = null) 
			: base (context, null, null, fm, null, 0) 
		{
			_data = new NextPreviousAdapterData ();
			// Caching starts on and is turned off below when the controller type cannot be updated
			// in place.
			CacheEnabled = true;

			_activeAppItem = appItem.CreateSibling ();
			_activeObject = activeObject;

			//don't cache views that don't support AMUpdateable
			if (!_activeAppItem.ControllerType.Extends (typeof(IAMUpdateable)))
				CacheEnabled = false;

			if (collection == null) {
				Collection = new List<object> ();
				LoadFirstItemAsync ();
			} else {
				Collection = collection;
				// IList.IndexOf gives -1 when the active object is absent from the supplied
				// collection.
				CurrentIndex = collection.IndexOf (_activeObject);
			}
		}

		private void LoadFirstItemAsync()
		{
			// The disposed check covers an adapter that is disposed before the posted action runs.
			UIManager.Post (() => {
				if(IsDisposed)
					return;
				
				Collection.Add(_activeObject);
				NotifyDataSetChanged();
			});
		}

		/// <summary>
		/// Returns -1 for a null collection, a null item, a disposed Java object or any exception.
		/// When plain equality misses and the item is CMSListContent, content hashes are compared
		/// instead, so an equal copy of the content still finds its position.
		/// </summary>
		internal int IndexOfItem(object item) {
			try {
				if (Collection == null || item == null || item.Is<Java.Lang.Object>(j => j.IsDisposed()))
					return -1;

				int index = Collection.IndexOf(item);
				if(index == -1 && item is CMSListContent){
					var itemHash = (item as CMSListContent).GetContentHash();
					return Collection.IndexOf(o => (o as CMSListContent).GetContentHash().Equals(itemHash));
				}
				return index;
			} catch (System.Exception e) {
				e.Debug ();
				return -1;
			}
		}

		internal override int IndexOf (WidgetBase fragment)
		{
			var item = GetItem (fragment);

			if (item != null)
				return IndexOfItem (item);
			return -1;
		}

		private object GetItem (WidgetBase fragment)
		{
			return Items.GetOrDefault (fragment.ApplicationItem.Id);
		}

		//used from NextPreviousAdapter subclasses
		internal virtual object GetObject(int index) {
			// An empty collection or an index outside 0..Count-1 yields the active object. For
			// example, with Count 3, index 5 returns _activeObject.
			if(Count<=0 || !index.IsWithin(0, Count -1))
				return _activeObject;
			
			return Collection[index];
		}

		/// <summary>
		/// Builds the sibling from the fragment at CurrentIndex and copies ContentTopMargin from
		/// the active item, or from CurrentItem, onto it. Errors are logged and give null.
		/// </summary>
		internal ApplicationItem MakeSiblingApplicationItem(object content){
			try{
				var v = MakeSiblingApplicationItem (GetFragment (CurrentIndex), content);
				//make sure a cachedview / cell view is synonomous with the containing app item
				if(v != null){
					var app = _activeAppItem ?? CurrentItem;
					if (app != null)
						v.Style.ContentTopMargin = app.Style.ContentTopMargin;
				}
				return v;
			}catch(System.Exception ex){
				Log.Error("Error creating sibling ApplicationItem: {0}", ex);
				return null;
			}
		}

		/// <summary>
		/// With no child, the active app item is reused. IAMNextPrevious children build their own
		/// sibling. Otherwise a CMS sibling is created from the child's parent and active list, and
		/// null is returned when that list is missing.
		/// </summary>
		public ApplicationItem MakeSiblingApplicationItem (WidgetBase child, object content) {
			if (child == null) 
				return _activeAppItem;
			//the AMNextPrevious implementor will take care of making their own sibling
			if(child is IAMNextPrevious)
				return (child as IAMNextPrevious).MakeSiblingApplicationItem(content);

			if (child.ActiveCMSList != null) {
				return DataManager.CreateCmsSiblingView (child.ApplicationItem.Parent, child.ActiveCMSList, content as CMSListContent, child.ApplicationItem.ControllerType); // should use the same fragment type as the parent
			}else{
				Log.Info("NextPreviousAdapter: Could not create ApplicationItem -> child.ActiveCMSList is NULL");
			}
			return null;
		}

		public override ApplicationItem GetApplicationItem (int position)
		{
			// Looked up by position in AppItems and created only when absent. Update clears this
			// cache, so siblings are rebuilt for the new collection.
			return AppItems.GetOrCreate (position, () => GetAppItem (GetObject (position)));
		}

		internal ApplicationItem GetAppItem(object obj){
			//mark sibling
			return MakeSiblingApplicationItem (obj).SetSibling ();
		}

		public override Java.Lang.Object InstantiateItem (View container, int position)
		{
			var obj = base.InstantiateItem(container, position);

			// When there is more than one page, a page implementing IPaging has its own paging
			// switched off.
			if (!obj.IsDisposed() && Count > 1)
				(obj as IPaging).NotNull (pager => pager.PagingEnabled = false);

			return obj;
			
		}

		internal override WidgetBase CreateFragment (int position)
		{
			var f = base.CreateFragment (position);
			var obj = GetObject (position);

			// Links this fragment's ApplicationItem Id to its object so IndexOf and
			// UpdateCurrentChild can map the fragment back to its object.
			Items [f.ApplicationItem.Id] = obj;

			//this fragment is the first to be initialized, lets wait for it to load before we update
			if (CurrentChild == null)
				f.OnFragmentViewCreated += OnFirstCollection;
            //initial configure is done, silently update current items
            else if (position == CurrentIndex)
                UpdateCurrentChild();
            
            return f;
		}

		void OnFirstCollection (object sender, EventArgs e)
		{
			(sender as WidgetBase).OnFragmentViewCreated -= OnFirstCollection;

			if (sender is IAMNextPrevious)
				UpdateCollection (sender as IAMNextPrevious);
		}

        void UpdateCurrentChild() {
            if (Fragments.Count == 0)
                return;

            // Keeps the active item and object in step with the fragment now shown at
            // CurrentIndex.
            var child = Fragments.GetOrDefault (CurrentIndex);
            if (child != null) {
                _activeAppItem = child.ApplicationItem;
                _activeObject = GetItem (child);
            }
        }

		void UpdateCollection(IAMNextPrevious child){
			// _updatedChild skips a repeated update for a child whose collection was already
			// taken.
			if (child != null && _updatedChild != child)
				Update ();
		}

		IAMNextPrevious _updatedChild;
		internal void Update(){
			var child = CurrentChild as IAMNextPrevious;

			if (child == null || child.CurrentCollection == null || IsDisposed)
				return;
			_updatedChild = child;
            // Under _updateLock, the collection is replaced and CurrentIndex becomes the active
            // object's new position. A negative result keeps the old index through
            // DefaultIfNegative. For example, an object found at 4 sets CurrentIndex to 4.
            // AppItems and Fragments are cleared so no page keeps an item built for the old
            // collection. OnCollection is raised after the lock is released.
            UIManager.Post(() => {
                lock (_updateLock) {
                    if (IsDisposed)
                        return;
                    Collection = child.CurrentCollection;

                    CurrentIndex = IndexOfItem(_activeObject).DefaultIfNegative(CurrentIndex);

                    AppItems.Clear();
                    Fragments.Clear();
                    NotifyDataSetChanged();
                }

                OnCollection.Dispatch(this);
            });
		}

		protected override void Dispose(bool disposing){
			// Items is cleared only when _data exists and the adapter is not already disposed.
			if (disposing && !IsDisposed && _data != null ) {
				Items.Clear ();
			}
			base.Dispose (disposing);
		}
	}
}
