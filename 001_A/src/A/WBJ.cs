/*
 * A fragment that shows list content as pages in a StackedViewPager. OnCreateView builds the pager
 * and a QS adapter over items, using CreatePage as the page factory. BCA flattens ActiveData into
 * items and passes them to the adapter through UpdateAdapter. Each page uses the template from
 * bs_, and tapping a page raises ItemSelected with that page's item. OnDestroyView releases the
 * pager and the adapter before the base teardown.
 */
namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Android.OS;
    using Android.Runtime;
    using Android.Support.V4.View;
    using Android.Views;
    using Pelvedor;
    using Pelvedor.Components.Views;
    internal sealed class WBJ : BFJ
    {
        private StackedViewPager pager;

        private QS<Pelvedor.CMSListContent> adapter;

        private List<Pelvedor.CMSListContent> items;

        private string template;

        private string templatePropertyName;
        /// <summary>
        /// The Xamarin.Android runtime uses this constructor to wrap an existing Java instance.
        /// </summary>
        public WBJ(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        internal WBJ(UTA owner) : base(0, owner)
        {
        }

        internal WBJ()
        {
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                if (AndroidExtensions.V(Activity))
                {
                    return null;
                }

                this.pager = new StackedViewPager(Activity);
                AndroidExtensions.aap(this.pager, true, true);
                // items is whatever BCA last built, so it is still null if BCA has not run yet. A
                // later BCA pushes the list through UpdateAdapter.
                QS<Pelvedor.CMSListContent> pagerAdapter = new QS<Pelvedor.CMSListContent>(ChildFragmentManager, this.items, new QS<Pelvedor.CMSListContent>.BS(this.CreatePage), null);
                ((VS<Android.Support.V4.App.Fragment>)pagerAdapter).WA = this;
                this.adapter = pagerAdapter;
                this.pager.Adapter = this.adapter;
                return this.pager;
            }
            catch (Exception ex)
            {
                // The error is logged and the method falls through to return null, so no view is
                // shown.
                WDA.X(BIN.N(185463), new object[]
                {
                    ex
                });
            }

            return null;
        }

        private ES CreatePage(int position, IList<Pelvedor.CMSListContent> source)
        {
            Pelvedor.CMSListContent item = source[position];
            ES page = new ES(this.WOA, bs_, item);
            // One delegate instance is kept for each page. It is added to page.View.Click when the
            // page raises ZJ and removed when it raises UJ, and -= can only remove the same
            // instance that += added.
            EventHandler clickHandler = delegate (object sender, EventArgs e)
            {
                ENJ.N<Pelvedor.CMSListContent>(this.ItemSelected, item);
            };
            page.ZJ += delegate (object sender, EventArgs e)
            {
                page.View.Click += clickHandler;
            };
            page.UJ += delegate (object sender, EventArgs e)
            {
                page.View.Click -= clickHandler;
            };
            return page;
        }

        public override void OnDestroyView()
        {
            // Both cleanups run before base.OnDestroyView, while the pager and adapter are still
            // reachable from this fragment.
            AndroidExtensions.NotDestroyed<StackedViewPager>(this.pager, delegate (StackedViewPager view)
            {
                HMA.V(view, "");
            });
            AndroidExtensions.NotDisposed<QS<Pelvedor.CMSListContent>>(this.adapter, delegate (QS<Pelvedor.CMSListContent> pagerAdapter)
            {
                pagerAdapter.WA();
            });
            base.OnDestroyView();
        }

        private void UpdateAdapter()
        {
            AndroidExtensions.NotDisposed<QS<Pelvedor.CMSListContent>>(this.adapter, ((QS<Pelvedor.CMSListContent> pagerAdapter) => {
                pagerAdapter.KA(this.items);
            })
            );
        }

        protected override void VCA()
        {
        }

        internal override void TCA()
        {
        }

        internal string TemplatePropertyName
        {
            get
            {
                return templatePropertyName;
            }

            set
            {
                templatePropertyName = value;
            }
        }

        internal override JK.DataListView MCA
        {
            get
            {
                return JK.DataListView.Pager;
            }
        }

        protected override void BCA()
        {
            YI.XJ(delegate
            {
                if (ActiveData == null)
                {
                    return;
                }

                // The groups are flattened in order. For example, groups A:[a1,a2] and B:[b1] give
                // [a1,a2,b1]. If ActiveData is null, the earlier items stay as they were.
                this.items = ActiveData.SelectMany(delegate (IGrouping<string, Pelvedor.CMSListContent> group) {
                      return group.ToList();
                }

                  ).ToList();

                this.UpdateAdapter();
            });
        }

        internal string bs_
        {
            get
            {
                // The template is read only while it is empty, so changing TemplatePropertyName
                // after the first read has no effect. On a tablet, a non-empty value under the key
                // with the BIN.N(188470) suffix replaces the phone value. An empty tablet value
                // keeps the phone value.
                if (string.IsNullOrEmpty(this.template))
                {
                    this.template = DataContainer.ApplicationItem[TemplatePropertyName];
                    if (GTA.IsTablet)
                    {
                        string tabletTemplate = DataContainer.ApplicationItem[TemplatePropertyName + BIN.N(188470)];
                        if (!string.IsNullOrEmpty(tabletTemplate))
                        {
                            this.template = tabletTemplate;
                        }
                    }
                }

                return this.template;
            }
        }
    }
}
