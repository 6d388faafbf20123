using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.CMS.View.Innerviews;
using Pelvedor.Components.Views;

namespace A {
    internal sealed class EHN : PUN {
        StackedViewPager PagerView;
        PagerContentFragmentAdapter<CMSListContent> FragmentAdapter;

        /// <summary>
        /// List that holds the items that make up the pager.
        /// </summary>
        List<CMSListContent> Items;

        /// <summary>
        /// This is used to cache the pager innerview name
        /// </summary>
        string _templateName;

        /// <summary>
        /// This is the name of the template to use.
        /// </summary>
        internal string TemplatePropertyName { get; set; }

        public EHN(IntPtr Q, JniHandleOwnership N) : base(Q, N) {
        }

        internal EHN(XVN Q) : base(0, Q) {
        }

        internal EHN() {
        }

        public override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            try {
                // With no live activity there is nothing to host the pager, so no view is
                // returned.
                if(this.Activity.IsNullOrDestroyed()) {
                    return null;
                }

                PagerView = new StackedViewPager(Activity);
                PagerView.ClipToPadding(true, true);
                FragmentAdapter = new PagerContentFragmentAdapter<CMSListContent>(this.ChildFragmentManager, Items, CreateFragment, null);
                FragmentAdapter.ParentFragment = this;
                PagerView.Adapter = FragmentAdapter;

                return PagerView;
            }
            catch(Exception Ex) {
                YK.G("PagerFragment/OnCreateView", Ex);
            }

            return null;
        }

        CMSBaseInnerView CreateFragment(int Index, IList<CMSListContent> In) {
            var item = In[Index];

            var innerView = new CMSPagerInnerView(AppContext, TemplateName, item);
            // Captures this page's item so a tap reports the item it was built for, not whatever
            // index is current later.
            EventHandler clickHandler = delegate { WG.N(ItemSelected, item); };
            // The click handler is attached each time the inner view's view is created and removed
            // when it is destroyed, so a recycled page never holds a stale or duplicate
            // subscription.
            innerView.ViewCreated += delegate { innerView.View.Click += clickHandler; };
            innerView.ViewDestroyed += delegate { innerView.View.Click -= clickHandler; };
            return innerView;
        }

        public override void OnDestroyView() {
            // Listeners are cleared before the adapter is disposed so no page change fires into a
            // disposed adapter.
            PagerView.NotDestroyed(X => X.ClearOnPageChangedListeners());
            FragmentAdapter.NotDisposed(X => X.Dispose());
            base.OnDestroyView();
        }

        protected override void ConfigureDataView() {
        }

        internal override void BuildData() {
        }

        protected override void SetItems() {
            BX.IL(BuildItems);
        }

        /// <summary>
        /// Gets the pager's content and creates a single list
        /// that will be passed to the fragment adapter.
        /// We have to do this because the ViewPager works
        /// with adapters and not the content list directly like
        /// a ListView
        /// </summary>
        void BuildItems() {
            if (this.ActiveData == null)
                return;

            // Groups are flattened in order, so page index N is the Nth item across all groups.
            this.Items = this.ActiveData.SelectMany(X => X.ToList()).ToList(); //<-Set all items to a single list
            ConfigurePager();
        }

        void ConfigurePager() {
            // The adapter may not exist yet if items arrive before the view is created; it then
            // picks up Items when OnCreateView builds it.
            this.FragmentAdapter.NotDisposed(X => X.Clear(Items));
        }

        /// <summary>
        /// Gets the name of the template to use.
        /// </summary>
        internal string TemplateName {
            get {
                // Caches the resolved name; an empty or missing setting is looked up again on
                // every access instead of being cached.
                if(String.IsNullOrEmpty(_templateName)) {
                    _templateName = DataContainer.ApplicationItem[TemplatePropertyName];

                    // On tablets the "_Tablet" setting wins only when it is non-empty, otherwise
                    // the phone template stays in use.
                    if(UBL.IsTablet) {
                        var templateName = DataContainer.ApplicationItem[TemplatePropertyName + "_Tablet"];

                        if(!String.IsNullOrEmpty(templateName)) {
                            _templateName = templateName;
                        }
                    }
                }

                return _templateName;
            }
        }

        internal override Pelvedor.Environment.DataListView ViewType {
            get {
                return Pelvedor.Environment.DataListView.Pager;
            }
        }
    }
}
