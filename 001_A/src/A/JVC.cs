/*
 * A full-screen pager over a list of CMS content items, with a circle page indicator. DPB stores
 * each delivered collection. RefreshContent then binds it: on the first bind it creates the
 * adapter and picks the starting page, and on later binds it passes the new list to the existing
 * adapter. RBB saves JO.e_ and JO.d_ and FZB restores them, while orientation changes switch JO.d_
 * and other layout calls in between. Loading events show or hide the indicator, and CHB shares the
 * image of the current page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Math = Java.Lang.Math;
using System.Security.Cryptography;
using Debug = System.Diagnostics.Debug;
using System.Threading.Tasks;
using Android.Content.Res;
using Orientation = Android.Content.Res.Orientation;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using A;
using Pelvedor;
using Pelvedor.Controls;
using Pelvedor.Controls.ActionBar;

namespace A
{
    internal sealed class JVC : TA<CMSListContent>
    {
        #region - [ Fields ] -
        private CustomViewPager viewPager;
        private FN pageIndicator;
        private Int32 currentIndex;
        private List<CMSListContent> items;
        /// <summary>
        /// Values of JO.e_ and JO.d_ captured in RBB, so FZB and portrait rotation can put them
        /// back.
        /// </summary>
        private Boolean savedFlagE, savedFlagD;
        #endregion

        #region Ctor
        public JVC() : base(Resource.Layout.CMSList, 2131427447)
        {
            currentIndex = 0;
        }

        public JVC(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Events are subscribed before the pager and indicator are looked up; both views must
        /// exist before BindItems runs.
        /// </summary>
        protected override void WZB ()
        {
            base.WZB ();

            SubscribeEvents ();

            viewPager = KNB<CustomViewPager>(Resource.Id.cvpHolder);
            viewPager.EnableSwipe = true;
            pageIndicator = KNB<Pelvedor.Controls.CirclePageIndicator>(Resource.Id.Pager);
        }

        protected override void PZB ()
        {
            base.PZB ();

            PZC.abj(ApplicationItem, true);
        }

        public override void OnViewCreated (View view, Bundle savedInstanceState)
        {
            base.OnViewCreated (view, savedInstanceState);

            // Items delivered before the view existed are bound here; RefreshContent returns early
            // until the view is available.
            if (items != null)
            {
                RefreshContent();
            }
        }

        public override void OnStart()
        {
            // Not awaited, so OnStart goes on to the base call at once.
            this.PPB<object>(null, false).ConfigureAwait(false);
            base.OnStart();
        }

        public override void RBB()
        {
            base.RBB();

            AMActionBar actionBar = this.AMActionBar;
            if (actionBar != null)
            {
                actionBar.SetTitle(KAB.C(ApplicationItem));
            }

            // Saved before e_ is forced to true, so FZB can restore the values that were in place
            // before this screen.
            savedFlagE = JO.e_;
            savedFlagD = JO.d_;

            JO.e_ = true;

            GZB();
        }

        /// <summary>
        /// Expects RBB to have run first; otherwise the restore writes the fields' default false
        /// values.
        /// </summary>
        public override void FZB()
        {
            base.FZB();

            JO.e_ = savedFlagE;
            JO.d_ = savedFlagD;

            EZB();
        }

        public override void OnConfigurationChanged (Configuration newConfig)
        {
            base.OnConfigurationChanged (newConfig);

            var orientation = newConfig.Orientation;

            switch (orientation) 
            {
                // Landscape forces d_ on and calls UNB and QNB.Q(0). Every other orientation
                // restores the saved d_ and calls SNB and QNB.Q with the item's ZM.Q.
                case Orientation.Landscape:
                    JO.d_ = true;
                    
                    WZC.C<GFC>(Activity, x => x.UNB());
                    QNB.Q(0);
                    break;
                default:
                    JO.d_ = savedFlagD;

                    WZC.C<GFC>(Activity, x => x.SNB());
                    QNB.Q(ApplicationItem.ZM.Q);
                    break;
            }
        }

        /// <summary>
        /// Copies the collection into a list, so later binds work from a snapshot and not from the
        /// caller's collection.
        /// </summary>
        protected override void DPB(ICollection<CMSListContent> C)
        {
            base.DPB (C);
            items = C.ToList ();
        }

        /// <summary>
        /// Passed to the adapter as its page factory; each position builds a DL from the item at
        /// that index.
        /// </summary>
        private Android.Support.V4.App.Fragment CreateFragment (int position, IList<CMSListContent> contents)
        {
            var content = contents.Q (position);

            var fragment = new DL(content);
            return fragment;
        }

        /// <summary>
        /// When the last page is selected, for example position 4 of 5 items, and kf is a ZUB whose
        /// ZNB is true, HNB is called on it.
        /// </summary>
        private void OnPageSelected(Int32 position)
        {
            currentIndex = position;

            if (position + 1 == items.Count()) 
            {
                if (kf is ZUB)
                {
                    if ((kf as ZUB).ZNB)
                    {
                        (kf as ZUB).HNB ();
                    }
                }
            }
        }

        internal void RefreshContent ()
        {
            if (!IsViewAvailable)
            {
                return;
            }

            // A null list means nothing has been delivered yet, so there is nothing to bind.
            lock (FS)
            {
                if (items == null)
                {
                    return;
                }

                JO.WC(BindItems);
            }
        }

        private void BindItems ()
        {
            lock (TH)
            {
                // The adapter is created only once; every later refresh hands the new list to PB.
                if (viewPager.Adapter == null)
                {
                    viewPager.Adapter = new VI<CMSListContent>(ChildFragmentManager, items, CreateFragment);

                    pageIndicator.SetViewPager(viewPager);
                    pageIndicator.SetOnPageChangeListener(new AI(QNB, OnPageSelected));

                    CMSListContent selected = null;
                    // The starting page is chosen by matching ContentId against
                    // ExternalDataSourceID, ignoring case. For example, "ABC" matches an item with
                    // "abc" at index 2, so currentIndex becomes 2. If nothing matches, the item
                    // whose Id text equals DataObject's text is used, and otherwise page 0.
                    var contentId = CDB.C(ApplicationItem, "applicationItem:ContentId", String.Empty);
                    if (!String.IsNullOrEmpty(contentId))
                    {
                        selected = items.FirstOrDefault(x => contentId.Equals(x.ExternalDataSourceID, StringComparison.OrdinalIgnoreCase));
                    }

                    if (selected == null)
                    {
                        if (ApplicationItem.DataObject != null)
                        {
                            selected = items.FirstOrDefault(x => IsDataObject(x));
                        }
                    }

                    currentIndex = selected == null ? 0 : items.IndexOf(selected);

                    // With an empty list, index 0 is not below Count 0, so no page is selected.
                    if (currentIndex < items.Count)
                    {
                        OnPageSelected(currentIndex);
                        pageIndicator.SetCurrentItem(currentIndex);
                    }
                }
                else
                {
                    (viewPager.Adapter as VI<CMSListContent>).PB(items);
                }
            }
        }

        private Boolean IsDataObject (CMSListContent content)
        {
            return content.Id.ToString ().Equals (ApplicationItem.DataObject.ToString (), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Handlers are removed before the pager is destroyed, so a later loading event does not
        /// reach a torn-down view.
        /// </summary>
        public override void OnDestroyView ()
        {
            UnsubscribeEvents();

            if (kf != null)
            {
                kf = null;
            }

            viewPager.Destroy();
            

            base.OnDestroyView ();
        }

        /// <summary>
        /// Shares the current page. If the item has no Url, ImageId is the image key; both mobile
        /// and raw sizes are requested for the share intent.
        /// </summary>
        internal override void CHB()
        {
            base.CHB();

            var content = items.Q(currentIndex);
            if (content == null)
            {
                return;
            }

            var mobileImage = QM.AZ.ImageCache.UC(String.IsNullOrEmpty(content.Url) ? content.ImageId : content.Url, ImageRequestSize.Mobile);
            var rawImage = QM.AZ.ImageCache.UC(String.IsNullOrEmpty(content.Url) ? content.ImageId : content.Url, ImageRequestSize.Raw);

            StartActivity(PPC.Y(UGB.Y["Share.Title"], UGB.Y["Share.Message"], rawImage, mobileImage));
        }

        protected void OnItemsLoaded(Object sender, EventArgs e)
        {
            HideActivityIndicator ();
            RefreshContent ();
        }

        /// <summary>
        /// The indicator appears only while nothing is shown yet, so reloads over existing items do
        /// not cover them.
        /// </summary>
        protected void OnItemsLoading(Object sender, EventArgs e)
        {
            lock (FS)
            {
                if (items == null || items.Count == 0)
                {
                    ShowActivityIndicator();
                }
            }
        }

        protected void OnFirstItemsLoading(Object sender, EventArgs e)
        {
            lock (FS)
            {
                if (items == null || items.Count == 0)
                {
                    ShowActivityIndicator();
                }
            }

            // Unsubscribes itself, so only the first YS event reaches this handler.
            YS -= OnFirstItemsLoading;
        }

        protected void UnsubscribeEvents()
        {
            YS -= OnFirstItemsLoading;
            MS -= OnItemsLoading;
            HS -= OnItemsLoaded;
        }

        /// <summary>
        /// Each call adds the handlers again, so pairing it with exactly one UnsubscribeEvents
        /// avoids duplicate handler calls.
        /// </summary>
        protected void SubscribeEvents ()
        {
            YS += OnFirstItemsLoading;
            MS += OnItemsLoading;
            HS += OnItemsLoaded;
        }
        #endregion

    }
}
