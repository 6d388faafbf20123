/*
 * An activity that shows one item of a list as a page in a pager and lets the user move among its
 * siblings. On start it either hosts the item's own fragment, when no object is selected, or
 * builds an adapter over the sibling objects and a detail fragment whose pager shows them. The
 * action bar buttons change the pager index, and the page-selected event then updates the title
 * and the buttons. UpdateToNext and UpdateToPrevious instead build a sibling application item and
 * pass it to UpdateFromApplicationItem. Listeners added in Display, OnCollection and OnResume are
 * removed in Destroy and OnPause.
 */
namespace Pelvedor
{
	using global::Android.App;
	using global::Android.Content.PM;
	using global::Android.Runtime;
	using global::Android.Support.V4.App;
	using global::Android.Support.V4.View;
	using global::Android.Views;
	using global::Android.Widget;
	using Pelvedor.Components.Animation.Transition;
	using Pelvedor.Controls.ActionBar;
	using Pelvedor.Core.Adapters;
	using Pelvedor.Core.Base;
	using Pelvedor.Core.Fragments;
	using Pelvedor.Core.Interfaces;
	using Pelvedor.Widgets.DataList;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using SupportFragment = global::Android.Support.V4.App.Fragment;

	[Activity(WindowSoftInputMode = (SoftInput.AdjustResize | SoftInput.StateHidden), ConfigurationChanges = (ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize))]
	partial class SiblingNavigationViewController : BaseActionBarActivity, IAMNextPrevious, IAMUpdateable, ICustomNavigation
	{
		Pelvedor.Core.Fragments.DetailFragment _detailFragment;
		NextPreviousAdapter _itemsAdapter;

		#region Properties

		/// <summary>
		/// Gets the index of the current item.
		/// </summary>
		/// <value>
		/// The index of the current item.
		/// </value>
		int CurrentIndex 
		{ 
			get
			{
				// Without a detail fragment the index reads as 0.
				return _detailFragment == null ? 0 
					: _detailFragment.CurrentItem;
			}
			set 
			{
				if (_detailFragment == null)
					return;

				// Setting the same index does nothing, so scrolling and button updates are
				// skipped.
				if (value == CurrentIndex)
					return;

				// The pager scrolls smoothly only when a transition effect is configured.
				_detailFragment.SmoothScroll = TransitionEffect != TransitionEffect.None;
				_detailFragment.CurrentItem = value;
				UpdateNextPreviousControls();
			}
		}

		TransitionEffect TransitionEffect => Pelvedor.Theme.DetailTransition(ApplicationItem, "DetailPageNavigation");
		/// <summary>
		/// The gap between pages, applied only for the flip transitions in InitViewPager.
		/// </summary>
		internal readonly int PAGE_MARGIN = AndroidExtensions.Dip(20);

		#endregion

		#region Initilization

		public SiblingNavigationViewController(IntPtr ptr, JniHandleOwnership owner) : base(ptr, owner) { }

		public SiblingNavigationViewController() { }

		object _selectedObject;

		/// <summary>
		/// Gets the adapter's position for the selected object, with the adapter's CurrentIndex
		/// passed to DefaultIfNegative as the fallback.
		/// </summary>
		int ActiveIndex => _itemsAdapter.IndexOfItem(_selectedObject).DefaultIfNegative(_itemsAdapter.CurrentIndex);

		/// <summary>
		/// Set to this activity in Initialize; UpdateToNext and UpdateToPrevious hand the new item
		/// back through it.
		/// </summary>
		IAMNextPrevious currentViewController;

		/// <summary>
		/// Shows the page of another item among the same siblings (IAMUpdateable).
		/// </summary>
		public void UpdateFromApplicationItem(ApplicationItem newItem)
		{
			if (newItem == null)
				return;
			ApplicationItem = newItem;
			_selectedObject = newItem.GetSelectedObject();
			// Before Display has built the adapter, only the fields change; Display later passes
			// _selectedObject to the new adapter.
			if (_itemsAdapter != null)
				CurrentIndex = ActiveIndex;
		}

		protected override void Initialize()
		{
			base.Initialize();

			currentViewController = this;

			if (ApplicationItem != null)
				_selectedObject = ApplicationItem.GetSelectedObject();

			// An empty frame layout serves as the content view, and Display adds fragments into
			// it.
			SetContentView(new FrameLayout(this));

			if (ApplicationItem != null)
				ApplicationItem.Style.ContentTopMargin = ActionBarHeight;
		}

		void Display()
		{
			if (ApplicationItem == null || ContentView.IsDestroyed())
				return;

			// With no selected object there are no siblings to page through. The item's controller
			// type is hosted as a plain fragment if it is a support fragment, and nothing else is
			// set up.
			if (this._selectedObject == null)
			{
				var fragment = default(SupportFragment);
				if (ApplicationItem.ControllerType.Extends(typeof(SupportFragment)))
					fragment = ApplicationItem.ControllerType.CreateInstance<SupportFragment>();

				if (fragment != null)
                    ContentView.AddFragment(fragment);

				return;

			}

			if (this._itemsAdapter == null)
			{
				var objects = default(IList);
				// Siblings are taken from the parent data source only when the controller is not
				// itself a next/previous source. Its groups are flattened into one list: for
				// example, groups [a, b] and [c] give [a, b, c].
				if (!ApplicationItem.ControllerType.Extends(typeof(IAMNextPrevious)))
				{
					var parentDataSource = ApplicationItem.GetParentDataSource();
					if (parentDataSource != null)
					{
						var result = parentDataSource.GetResult();
						if (result != null)
							objects = new ReadOnlyCollection<CMSListContent>(result.ToList().SelectMany(group => group.ToList()).ToList());
					}
				}

                _itemsAdapter = new NextPreviousAdapter(this, SupportFragmentManager, ApplicationItem, _selectedObject, objects);
                // Without a ready list, the adapter raises OnCollection once it has one; with a
                // list, the handler runs at once.
                if (objects == null)
                    _itemsAdapter.OnCollection += OnCollection;
                else
                    OnCollection();
            }

			if (_detailFragment == null)
			{
				// The detail fragment starts at index 0, and its pager is configured in
				// InitViewPager once the fragment raises OnInitialized.
				this._detailFragment = new Pelvedor.Core.Fragments.DetailFragment(_itemsAdapter, 0, true)
				{
					Transition = TransitionEffect
				};

				this._detailFragment.OnInitialized += InitViewPager;
				ContentView.AddFragment(_detailFragment);
			}
		}

		void InitViewPager(object sender, EventArgs e)
		{
			// Unsubscribing first makes the pager setup run only once per fragment.
			_detailFragment.OnInitialized -= InitViewPager;
			_detailFragment.ViewPager.PageMargin = TransitionEffect.In(TransitionEffect.FlipVertical, TransitionEffect.FlipHorizontal) ? PAGE_MARGIN : 0;
            _detailFragment.ViewPager.PageSelected += (s1, a1) =>
            {
                OnPageSelected(a1.Position);
            };
		}

		void OnPageSelected(int position)
		{
			SetTitle(SharedUtil.GetDisplayTileForAppitem(_itemsAdapter.GetApplicationItem(position)));
			UpdateNextPreviousControls();
		}

		void OnCollection(object sender = null, EventArgs e = null)
		{
			var parentDataSource = ApplicationItem.GetParentDataSource();
			if (parentDataSource != null)
			{
				// Removing before adding keeps a single subscription even if OnCollection runs
				// more than once.
				parentDataSource.UpdateCompleted -= OnDataSourceUpdate;
				parentDataSource.UpdateCompleted += OnDataSourceUpdate;
			}
			// Runs on UI thread
			UIManager.Execute(() =>
			{
				SetupNextPreviousControls();
			});
		}

		void OnDataSourceUpdate()
		{
			// Notify that the underlying data has changed
			_itemsAdapter.Update();
		}


		#endregion

		#region Actions

		/// <summary>
		/// Changing CurrentIndex moves the pager; the setter ignores the change while no detail
		/// fragment exists, and the buttons stay disabled at the ends.
		/// </summary>
		internal void Next() => CurrentIndex++;
		internal void Previous() => CurrentIndex--;


		protected void UpdateNextPreviousControls()
		{
			if (AMActionBar == null)
				return;

			AMActionBar.SetEnabledNavigationButton(DWButtonType.SegmentPageUp, HasPrevious());
            AMActionBar.SetEnabledNavigationButton(DWButtonType.SegmentPageDown, HasNext());
		}

		void SetupNextPreviousControls()
		{
			// Buttons are added only for a list of more than one item, but their enabled state is
			// refreshed in either case.
			if (CurrentCollection != null && CurrentCollection.Count > 1)
			{
				var instance = AMActionBar;
				if (instance != null)
				{
					instance.AddPreviousButton(() => Previous());
					instance.AddNextButton(() => Next());
				}
			}

			UpdateNextPreviousControls();
		}

		void OnNavigationGesturesChanged(bool enabled) =>
			_detailFragment.NotDisposed(f => f.ViewPager.NotDestroyed(vp => vp.PagingEnabled = enabled));

		#endregion

		#region Destroy

		void Destroy()
		{
			// Every subscription made in Display and OnCollection is removed before the adapter is
			// destroyed and dropped.
			this._detailFragment.NotDisposed(f => f.OnInitialized -= InitViewPager);

            var parentDataSource = ApplicationItem.NotNull(a => a.GetParentDataSource());
            if (parentDataSource != null)
                parentDataSource.UpdateCompleted -= OnDataSourceUpdate;

			if (this._itemsAdapter != null)
			{
				this._itemsAdapter.OnCollection -= OnCollection;

                this._itemsAdapter.Destroy();
				this._itemsAdapter = null;
			}

		}

		#endregion

		#region Overrides

		protected override void OnStart()
		{
			base.OnStart();

			Display();
		}

		protected override void OnResume()
		{
			base.OnResume();
			UIManager.OnNavigationGesturesChanged += OnNavigationGesturesChanged;
		}

		protected override void OnPause()
		{
			base.OnPause();
			UIManager.OnNavigationGesturesChanged -= OnNavigationGesturesChanged;
			ActionsController.LeaveScope(ActionScope.Navigation);
		}

		protected override void OnDestroy()
		{
			// Cleanup errors are logged so that base.OnDestroy still runs.
			try
			{
				Destroy();
			}
			catch (Exception ex)
			{
				Log.Error("Error destroying SiblingNavigationCotrnoller: {0}", ex.ToString());
			};

			base.OnDestroy();
		}

		#endregion

		#region ICustomNavigation implementations

		public object CurrentItem
		{
			get 
			{
				// When the adapter or fragment is gone, the object recorded at start or by the
				// last update is returned instead of the pager's current object.
				return this._itemsAdapter.IsDisposed() || this._detailFragment.IsDisposed() ? this._selectedObject
					: this._itemsAdapter.GetObject(this._detailFragment.CurrentItem);
			}
		}

		public ApplicationItem MakeSiblingApplicationItem(object newCurrentItem) =>
			this._itemsAdapter.MakeSiblingApplicationItem(newCurrentItem);

		public IList CurrentCollection => this._itemsAdapter.Collection;

		public bool PopChild(ApplicationItem item, bool animated)
		{
			// Navigation is forwarded to a parent activity that implements ICustomNavigation;
			// false means it was not handled.
			if (!(Parent is ICustomNavigation))
				return false;

			return (Parent as ICustomNavigation).PopChild(item, animated);
		}

		public bool NavigateToChild(ApplicationItem item, bool animated)
		{
			if (!(Parent is ICustomNavigation))
				return false;

			return (Parent as ICustomNavigation).NavigateToChild(item, animated);
		}

		#endregion

		#region IAMNextPrevious implementation

		/// <summary>
		/// Returns _nextprevious when it is set, otherwise currentViewController, which is null
		/// before Initialize.
		/// </summary>
		protected IAMNextPrevious current => this._nextprevious == null ? (currentViewController == null ? null
			: currentViewController) : this._nextprevious;
		IAMNextPrevious _nextprevious;
		public IAMNextPrevious Current => current;

		internal bool HasPrevious()
		{
			if (this.current == null)
				return false;

			var collection = this.current.CurrentCollection;
			if (collection == null)
				return false;

			if (this.current.CurrentItem == null)
				return false;

			// IndexOf gives -1 for an item not in the list, which counts as having no previous
			// item.
			return collection.IndexOf(this.current.CurrentItem) > 0;
		}
		internal bool HasNext()
		{
			if (this.current == null)
				return false;

			var collection = this.current.CurrentCollection;
			if (collection == null)
				return false;

			if (this.current.CurrentItem == null)
				return false;

			// Example: with 4 items and the current item at index 3, 3 < 3 fails, so there is no
			// next item; -1 also fails the first test.
			var index = collection.IndexOf(this.current.CurrentItem);

			return index >= 0 && index < collection.Count - 1;
		}

		internal void UpdateToNext()
		{
			if (!HasNext())
				return;

			var collection = this.current.CurrentCollection;
			// The current source turns the neighbouring object into an application item and the
			// view controller switches to it; a null item leaves the page unchanged.
			var item = this.current.MakeSiblingApplicationItem(collection[collection.IndexOf(this.current.CurrentItem) + 1]);
			if (item != null)
				this.currentViewController.UpdateFromApplicationItem(item);
		}

		internal void UpdateToPrevious()
		{
			if(!HasPrevious())
				return;

			var collection = this.current.CurrentCollection;
			var item = this.current.MakeSiblingApplicationItem(collection[collection.IndexOf(this.current.CurrentItem) - 1]);
			if (item != null)
				this.currentViewController.UpdateFromApplicationItem(item);
		}

		#endregion
	}
}
