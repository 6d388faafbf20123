/*
 * Shows CMS list items as pages of a stacked view pager. OnCreateView builds the pager and an
 * adapter that creates one bound view model per page through CreateContentView. When active data
 * changes, RefreshContent runs on the UI thread, flattens the grouped data into one list and hands
 * it to the adapter through NotDisposed. Each page uses a template name looked up lazily from
 * application settings, with a tablet-specific name taking precedence. OnDestroyView releases the
 * pager and the adapter.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Pelvedor.Bindings;
using Pelvedor.Components.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using DataListView = Pelvedor.Environment.DataListView;

namespace Pelvedor
{
    internal sealed class GalleryFragment : PagerFragment
    {
        private StackedViewPager _viewPager;
        private ContentPagerAdapter<CMSListContent> _contentAdapter;
        private List<CMSListContent> _contentItems;
        private string _templateName;
        private string _templatePropertyName;

        public GalleryFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal GalleryFragment(FeatureData feature) : base(0, feature)
        {
        }

        internal GalleryFragment()
        {
        }

        internal string TemplatePropertyName
        {
            get => _templatePropertyName;
            set => _templatePropertyName = value;
        }


        internal override DataListView DataListViewType => DataListView.Pager;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                // When the activity is ending, no view is built and the fragment has no content
                // view.
                if (Activity.IsDestroyedOrFinishing())
                    return null;

                _viewPager = new StackedViewPager(Activity);
                _viewPager.CreateDefaultLayoutParams(true, true);
                // The adapter receives whatever list _contentItems holds at this moment, which may
                // still be unset if no data change has happened yet; later lists arrive through
                // UpdateAll.
                _contentAdapter = new ContentPagerAdapter<CMSListContent>(ChildFragmentManager, _contentItems, CreateContentView, null);
                _contentAdapter.Host = this;
                _viewPager.Adapter = _contentAdapter;
                return _viewPager;
            }
            catch (System.Exception ex)
            {
                Log.Info($"Exception at {nameof(GalleryFragment)}:\n{ex}");
            }

            return null;
        }

        /// <summary>
        /// The adapter calls this factory with a page position. The item is captured once, so a
        /// click raises ItemSelected with that page's item.
        /// </summary>
        UIElementBindingViewModel CreateContentView (int position, IList<CMSListContent> content)
        {
            var cmsContent = content[position];
            //Bind content element with UIElementBindingViewModel
            var galleryElement = new UIElementBindingViewModel(ParentActivity, TemplateName, cmsContent);
            System.EventHandler clickCallback = (s, e) => {
                ItemSelected.Raise(cmsContent);
            };
            // The same delegate instance is added on creation and removed before destruction, so
            // the removal matches the handler that was attached.
            galleryElement.ViewCreated += (object sender, EventArgs e) => 
            {
                galleryElement.View.Click += clickCallback;
            };

            galleryElement.ViewDestorying += (object sender, EventArgs e) => 
            {
                galleryElement.View.Click -= clickCallback;
            };
            return galleryElement;
        }

        public override void OnDestroyView()
        {
            // The pager is disposed before the adapter is released, and both happen before the
            // base teardown.
            _viewPager.NotDestroyed(pager => JavaObjectHelper.Dispose(pager, ""));
            _contentAdapter.NotDisposed(adapter => adapter.Release());
            base.OnDestroyView();
        }

        protected override void RegisterHandlers()
        {
        }

        internal override void UnregisterHandlers()
        {
        }

        protected override void OnActiveDataChanged()
        {
            // RefreshContent touches the adapter, so it is posted to the UI thread.
            UiThread.Invoke(RefreshContent);
        }

        internal string TemplateName
        {
            get
            {
                // A non-empty result is cached. An empty result is looked up again on the next
                // access. For example, with "Gallery" on a tablet, the value of "GalleryTablet"
                // replaces the value of "Gallery" if it is non-empty.
                if (string.IsNullOrEmpty(_templateName))
                {
                    _templateName = DataContainer.ApplicationItem[TemplatePropertyName];

                    if (DeviceInfo.IsTablet)
                    {
                        var tabletTemplateName = DataContainer.ApplicationItem[$"{TemplatePropertyName}Tablet"];

                        if (!string.IsNullOrEmpty(tabletTemplateName))
                            _templateName = tabletTemplateName;
                    }
                }

                return _templateName;
            }
        }

        private void UpdateAll()
        {
            // Passes the private overload below as the action to run on the adapter.
            _contentAdapter.NotDisposed(UpdateAll);
        }

        private void RefreshContent()
        {
            // With no active data, the previous list stays in place.
            if (ActiveData == null)
                return;

            _contentItems = ActiveData.SelectMany(x => x.ToList()).ToList();

            UpdateAll();
        }

        private void UpdateAll(ContentPagerAdapter<CMSListContent> obj)
        {
            obj.UpdateAll(_contentItems);
        }
    }
}
