/*
 * Hosts a list of content objects as swipeable pages inside an Android activity. On each start it
 * builds, once, a ContentListFragment over the data source with a StackedPagerFragment on top;
 * with no owner content object it shows the controller fragment alone. Page changes from the pager
 * update the selected content object and the action bar's previous and next buttons. Button
 * presses change CurrentPage, which scrolls the pager. Changes to the data source's collection
 * remove the current list item. The subscriptions are undone in OnDestroy. As a content renderer
 * it reports the selection and items from the fragments and forwards selection actions to its
 * parent.
 */
using IList = System.Collections.IList;
using A;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Android.App;
using Android.Support.V4.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.OS;
using Android.Widget;
using Android.Runtime;
using Pelvedor.Controls.ActionBar;
using Pelvedor.Components.Animation.Transition;
using Pelvedor.Components.Views;
using Pelvedor.Widgets.DataList;
using Android.Support.V4.App;
using Android.Support.V4.View;

namespace Pelvedor
{
    [Activity(ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = global::Android.Views.SoftInput.AdjustResize | global::Android.Views.SoftInput.StateHidden)]
    sealed partial class ContentActivity : MitaDexActivity, IContentRenderer, IContentRendererActions, IContentListRenderer
    {
        private StackedPagerFragment m_StackedPager;
        private ContentListFragment m_ListFragment;
        private object m_OwnerContentObject;
        private IContentRenderer m_Render;
        private IContentRenderer m_ParentRenderer;

        /// <summary>
        /// A margin of 20 density-independent pixels, converted to pixels once per instance. It is
        /// used between pages only when no transition effect runs.
        /// </summary>
        internal readonly int PageMargin = 20.Dip();

        public ContentActivity(IntPtr ptr, JniHandleOwnership owner)
            : base(ptr, owner)
        {
        }

        public ContentActivity()
        {

        }

        /// <summary>
        /// Without a pager the page always reads as 0 and writes are ignored. Setting the same
        /// value again is also ignored, so no scroll happens and the buttons are not refreshed
        /// twice.
        /// </summary>
        private int CurrentPage
        {
            get
            {
                if (this.m_StackedPager != null)
                    return this.m_StackedPager.CurrentItem;

                return 0;
            }
            set
            {
                if (this.m_StackedPager == null || value == this.CurrentPage)
                    return;

                // Smooth scrolling is turned on only when a transition effect is set; with
                // TransitionEffect.None the pager jumps straight to the page.
                this.m_StackedPager.SmoothScroll = this.PageTransition != TransitionEffect.None;
                this.m_StackedPager.CurrentItem = value;
                this.LoadActionbarItems();
            }
        }

        /// <summary>
        /// Read again from the application item on every access, not cached.
        /// </summary>
        private TransitionEffect PageTransition
        {
            get
            {
                return HN.D(this.ApplicationItem, MGB.Q(120118));
            }
        }

        /// <summary>
        /// Reads m_ListFragment directly, so it throws before SetRootFragment has created the list
        /// fragment.
        /// </summary>
        private int StartPosition
        {
            get
            {
                return EBQ.Q(this.m_ListFragment.IndexOf(this.m_OwnerContentObject), this.m_ListFragment.MC);
            }
        }

        /// <summary>
        /// m_Render is set to the activity itself, so CurrentRendererContent falls back to this
        /// instance when no parent renderer is set. The owner object is captured here, before any
        /// fragment exists; SetRootFragment later uses it to choose between the single-fragment
        /// layout and the paged layout.
        /// </summary>
        protected override void BeginCreateInstance()
        {
            base.BeginCreateInstance();

            this.m_Render = this;

            if (this.ApplicationItem != null)
                this.m_OwnerContentObject = this.ApplicationItem.LastSelectedContentObject();

            SetContentView(new FrameLayout(this));

            if (this.ApplicationItem != null)
                this.ApplicationItem.AKHistoryItem.Position = this.CurrentPosition;
        }

        /// <summary>
        /// Called from every OnStart, so the guards below keep a restart from building the
        /// fragments again.
        /// </summary>
        void SetRootFragment()
        {
            if (this.ApplicationItem == null)
            {
                ERC.D("View is no longer valid (Error: 24BC2C76-EA61-409D-B671-84B16600A17A)");
                return;
            }

            //set the root fragment only if there is no current fragment and no stacked pager
            if (this.ContentView.NotDestroyedHasCurrent())
            {
                ERC.D("Content view was already initialized (Error: 7576E735-6D3B-4253-AD24-CBC4E4B1CFE2)");
                return;
            }

            if (this.m_OwnerContentObject == null)
            {
                // No owner object means nothing to page through. The controller type is shown as a
                // plain fragment if it is one; otherwise the view stays empty.
                global::Android.Support.V4.App.Fragment @internal = null;

                if (this.ApplicationItem.ControllerType.IsA(typeof(global::Android.Support.V4.App.Fragment)))
                    @internal = this.ApplicationItem.ControllerType.I<global::Android.Support.V4.App.Fragment>();

                if (@internal != null)
                    this.ContentView.SetFragment(@internal);

                return;
            }

            //create the list fragment and the stacked pager as root elements...
            if (this.m_ListFragment == null)
            {
                IList list = null;

                // A list is prepared here only when the controller type is not itself an
                // IContentRenderer. In that case the data source's groups are flattened in group
                // order into one read-only list: groups A:[x,y] and B:[z] give [x,y,z].
                if (!this.ApplicationItem.ControllerType.IsA(typeof(IContentRenderer)))
                {
                    var wv = this.ApplicationItem.DataSource();

                    if (wv != null)
                    {
                        IEnumerable<IGrouping<string, CMSListContent>> groups = wv.DVC();
                        if (groups != null)
                        {
                            List<IGrouping<string, CMSListContent>> groupingList = groups.ToList();
                            list = new ReadOnlyCollection<CMSListContent>(groupingList.SelectMany((IGrouping<string, CMSListContent> g1) => g1.ToList()).ToList());
                        }
                    }
                }

                this.m_ListFragment = new ContentListFragment(this, this.SupportFragmentManager, this.ApplicationItem, this.m_OwnerContentObject, list);

                // Without a prepared list the fragment loads its own items, so OnLoaded waits for
                // its event. With a list, the items are already known and OnLoaded runs at once.
                if (list == null)
                    this.m_ListFragment.OnLoaded += OnLoaded;

                else
                    this.OnLoaded(null, null);
            }

            if (this.m_StackedPager == null)
            {
                // The pager is created over the list fragment starting at position 0. Its first
                // page selection triggers the one-time PageMarginRegister.
                this.m_StackedPager = new StackedPagerFragment(this.m_ListFragment, 0, true) { TransitionEffect = this.PageTransition };

                this.m_StackedPager.PageSelectedEvent += this.PageMarginRegister;
                this.ContentView.SetFragment<StackedPagerFragment>(this.m_StackedPager);
            }
        }

        /// <summary>
        /// Unsubscribes itself first so it runs only for the first page selection. Later selections
        /// go through OnCurrent. The margin is applied only when the transition IsIn None, and
        /// otherwise set to 0.
        /// </summary>
        private void PageMarginRegister(object sender, EventArgs e)
        {
            this.m_StackedPager.PageSelectedEvent -= this.PageMarginRegister;
            this.m_StackedPager.Pager.PageMargin = this.PageTransition.IsIn(TransitionEffect.None) ? PageMargin : 0;
            this.m_StackedPager.Pager.PageSelected += OnCurrent;
        }

        /// <summary>
        /// Occurs when the current fragment (stackedpager) changes
        /// </summary>
        /// <param name="position"></param>
        void OnPageSelected(int position)
        {
            //update the selected item
            this.SelectCurrentContentObject(m_ListFragment.GetContentItem(position).EverNull());
            this.LoadActionbarItems();
        }

        void OnCurrent(object sender, ViewPager.PageSelectedEventArgs e)
        {
            OnPageSelected(e.Position);
        }

        /// <summary>
        /// Removing the handler before adding it keeps a single subscription even if OnLoaded runs
        /// more than once. Button registration is handed to OG.XQ as an Action rather than called
        /// directly.
        /// </summary>
        void OnLoaded(object sender = null, EventArgs e = null)
        {
            var owner = this.ApplicationItem.DataSource();

            if (owner != null)
            {
                owner.CollectionChanged -= new OnCMSCollectionChanged(this.ItemRemoved);
                owner.CollectionChanged += new OnCMSCollectionChanged(this.ItemRemoved);
            }
            OG.XQ(new Action(this.RegisterActionBarButtons));
        }

        /// <summary>
        /// Runs on any collection change of the data source, not only on removals, and removes the
        /// list fragment's current item.
        /// </summary>
        void ItemRemoved()
        {
            this.m_ListFragment.RemoveCurrent();
        }

        /// <summary>
        /// Goes through the CurrentPage setter, so it does nothing without a pager and refreshes
        /// the buttons after scrolling.
        /// </summary>
        internal void SetNextPage()
        {
             this.CurrentPage += 1;
        }

        internal void SetPreviousPage()
        {
            this.CurrentPage -= 1;
        }

        protected void LoadActionbarItems()
        {
            if (this.AMActionBar == null)
                return;

            this.AMActionBar.SetEnabledNavigationButton(DWButtonType.SegmentPageUp, PreviousButtonVisible());
            this.AMActionBar.SetEnabledNavigationButton(DWButtonType.SegmentPageDown, NextButtonVisible());
        }

        /// <summary>
        /// Buttons are added only when there is more than one item. Their enabled state is
        /// refreshed in every case.
        /// </summary>
        void RegisterActionBarButtons()
        {
            IList items = this.Items;

            if (items != null && items.Count > 1 && this.AMActionBar != null)
            {
                this.AMActionBar.AddPreviousButton(() => this.SetPreviousPage());
                this.AMActionBar.AddNextButton(() => this.SetNextPage());
            }

            this.LoadActionbarItems();
        }
        
        /// <summary>
        /// Subscribed to OG.R only between OnResume and OnPause. It switches pager paging on or
        /// off, but only while the fragment is not disposed and its pager is not destroyed.
        /// </summary>
        void SwipeValidation(bool exposed)
        {
            this.m_StackedPager.NotDisposed(fragment => fragment.Pager.NotDestroyed(pager => pager.PagingEnabled = exposed));
        }

        void UnregisterEvents()
        {
            // The one-time PageMarginRegister is detached here in case no page was ever selected.
            this.m_StackedPager.NotDisposed(fragment => fragment.PageSelectedEvent -= this.PageMarginRegister);

            var wv = this.ApplicationItem.NotNull(item => item.DataSource());

            if (wv != null)
                wv.CollectionChanged -= ItemRemoved;

            // The list fragment is destroyed and cleared, so a later SetRootFragment would build a
            // new one.
            if (this.m_ListFragment != null)
            {
                this.m_ListFragment.OnLoaded -= OnLoaded;
                this.m_ListFragment.Destroy();
                this.m_ListFragment = null;
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            this.SetRootFragment();
        }

        protected override void OnResume()
        {
            base.OnResume();
            OG.R += SwipeValidation;
        }

        protected override void OnPause()
        {
            base.OnPause();
            OG.R -= SwipeValidation;
            QT.W(RI.C);
        }

        protected override void OnDestroy()
        {
            // A failure while unsubscribing is logged and swallowed, so base.OnDestroy still runs.
            try
            {
                this.UnregisterEvents();
            }
            catch (Exception ex)
            {
                ERC.D("Can't unregister from event - activity will leak. ({0})", ex.ToString());
            }
            base.OnDestroy();
        }

        #region IContentRenderer Members

        public object SelectedItem
        {
            get
            {
                // Once either fragment is destroyed, the owner object captured at creation stands
                // in for the selection. Otherwise the selection is the list item at the pager's
                // current index.
                if (this.m_ListFragment.IsDestroyed() || this.m_StackedPager.IsDestroyed())
                    return this.m_OwnerContentObject;

                return this.m_ListFragment.GetItem(this.m_StackedPager.CurrentItem);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="selectedObject"></param>
        /// <returns></returns>
        public object FindCurrentContentObject(object selectedObject)
        {
            return this.m_ListFragment.FindContentObject(selectedObject);
        }

        /// <summary>
        /// Return all available content items in the root list...
        /// </summary>
        public IList Items
        {
            get
            {
                return this.m_ListFragment.MC;
            }
        }

        #region IContentRendererActions Members

        /// <summary>
        /// Answers false when the parent does not implement IContentRendererActions; otherwise the
        /// parent's answer is returned.
        /// </summary>
        public bool SelectCurrentContentObject(object contentObject, bool selectOnlyPublic)
        {
            if (!(base.Parent is IContentRendererActions))
                return false;

            return (base.Parent as IContentRendererActions).SelectCurrentContentObject(contentObject, selectOnlyPublic);
        }

        public bool ItemExposed(object contentObject, bool selectOnlyPublic)
        {
            if (!(base.Parent is IContentRendererActions))
                return false;

            return(base.Parent as IContentRendererActions).ItemExposed(contentObject, selectOnlyPublic);
        }

        #endregion

        /// <summary>
        /// the current renderer
        /// </summary>
        protected IContentRenderer CurrentRendererContent
        {
            // A set m_ParentRenderer takes priority over the activity's own renderer.
            get
            {
                if (this.m_ParentRenderer != null)
                    return this.m_ParentRenderer;

                if (this.m_Render == null)
                    return null;

                return this.m_Render;
            }
        }

        public IContentRenderer TopMostRenderer
        {
            get 
            {
                return this.CurrentRendererContent;
            }
        }

        #endregion

        #region AMRenderActionView implementation extension

        /// <summary>
        /// Checks the current renderer rather than the pager. Examples: selection at index 0 gives
        /// false; at index 2 gives true; a selection missing from Items gives -1 and so false.
        /// </summary>
        internal bool PreviousButtonVisible()
        {
            var actions = this.CurrentRendererContent;

            if (actions == null)
                return false;

            IList list = actions.Items;
            if (list == null)
                return false;

            if (actions.SelectedItem == null)
                return false;

            return list.IndexOf(actions.SelectedItem) > 0;
        }

        internal bool NextButtonVisible()
        {
            var actions = this.CurrentRendererContent;

            if (actions == null)
                return false;

            IList list = actions.Items;
            if (list == null)
                return false;

            if (actions.SelectedItem == null)
                return false;

           // With 4 items, index 3 gives 3 < 3, which is false, so the last item has no next page.
           int index = list.IndexOf(actions.SelectedItem);

            if (index < 0)
                return false;

            return index < list.Count - 1;
        }

        internal void GoToNextPage()
        {
            // The visibility check guarantees that IndexOf + 1 below is a valid index into list.
            if (!NextButtonVisible())
                return;

            IList list = this.CurrentRendererContent.Items;
            var contentObject = this.CurrentRendererContent.FindCurrentContentObject(list[list.IndexOf(this.CurrentRendererContent.SelectedItem) + 1]);

            // The lookup goes through CurrentRendererContent, but scrolling is always asked of
            // m_Render. Nothing happens when the lookup returns null.
            if (contentObject != null)
                this.m_Render.BringIntoView(contentObject);
        }

        internal void GoToPreviousPage()
        {
            if (!PreviousButtonVisible())
                return;

            IList list = this.CurrentRendererContent.Items;
            // PreviousButtonVisible ensured the index is at least 1, so IndexOf - 1 is valid.
            var contentObject = this.CurrentRendererContent.FindCurrentContentObject(list[list.IndexOf(this.CurrentRendererContent.SelectedItem) - 1]);

            if (contentObject != null)
                this.m_Render.BringIntoView(contentObject);
        }

        #endregion
    }
}
