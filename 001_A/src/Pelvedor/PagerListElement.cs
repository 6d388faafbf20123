/*
 * Shows the items of all active data sets together in one paged view, with each page a template
 * fragment made for one item. LoadData passes GetItemsPager to app.UI. GetItemsPager flattens the
 * data into the items field and hands it to the adapter through NotDisposed. OnCreateView builds
 * the pager and adapter from that same field. Clicking a page raises ItemSelected with that page's
 * item.
 */
using System;
using Android.Content;
using System.Collections.Generic;
using Android.Runtime;
using Android.Support.V4.App;
using System.Linq;
using Pelvedor.Components.Views;
using Android.OS;
using Android.Views;
using Pelvedor.Components.Pager;
using DataListView = Pelvedor.Environment.DataListView;

namespace Pelvedor
{
	internal sealed class PagerListElement : DataListElement
	{
		#region local variables
		private StackedViewPager _pager;
		private PagerAdapter<CMSListContent> _adapter;
		List<CMSListContent> items;
		string pagerTemplate;
		#endregion
		#region constructor

		public PagerListElement(IntPtr a, JniHandleOwnership b) : base(a, b) { }

		internal PagerListElement(APP_App app) : base(app) { }

		internal PagerListElement() : base() { }

		#endregion

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			try
			{
				if (Activity.Destroyed())
				{
					return null;
				}

				_pager = new StackedViewPager(Activity);

				_pager.SetHW(true, true);
				// Passes whatever list GetItemsPager has stored so far. Later loads reach the
				// adapter through SetItems instead.
				_adapter = new PagerAdapter<CMSListContent>(ChildFragmentManager, items, CreateFragment);
				_adapter.Owner = this;
				_pager.Adapter = _adapter;

				return _pager;
			}
			catch (Exception e)
			{
				L.O("PagerList.OnCreateView failed", e);
			}
			return null;
		}

		private TemplateElement CreateFragment(int position, IList<CMSListContent> item)
		{
			var uri = item[position];
			var fragment = new TemplateElement(app, MainTemplate, uri);
			// One delegate instance is kept so that Unloaded removes exactly the handler that
			// Loaded added. A fresh lambda in either place would never match, so the removal would
			// not detach anything.
			EventHandler temp = (o, e) => ItemSelected.SafeInvoke(uri);
			fragment.Loaded += (o, e) => fragment.View.Click += temp;
			fragment.Unloaded += (o, e) => fragment.View.Click -= temp;
			return fragment;
		}

		public override void OnDestroyView()
		{
			_pager.NotDestroyed(p =>
			{
				p.RemoveAllViews();
				p.DestroyDrawingCache();
			});
			_adapter.NotDisposed(a => a.RemoveAll());
			base.OnDestroyView();
		}

		protected override void Update()
		{
		}

		internal override void RebuildMainTemplate()
		{
		}

		internal string TemplatePropertyName { get; set; }

		internal override DataListView LoadElementType => DataListView.Pager;

		protected override void LoadData()
		{
			app.UI(GetItemsPager);
		}

		internal string MainTemplate
		{
			get
			{
				// The result is cached once it is non-empty, so an empty lookup is retried on
				// every access.
				if (string.IsNullOrEmpty(pagerTemplate))
				{
					pagerTemplate = DataContainer.ApplicationItem[TemplatePropertyName];
					// On tablets a non-empty value under the same key plus ".tablet" wins. For
					// example, "news" is overridden by "news.tablet".
					if (ERH.IsTablet)
					{
						string tabletPagerOverride = DataContainer.ApplicationItem[TemplatePropertyName + ".tablet"];
						if (!string.IsNullOrEmpty(tabletPagerOverride))
						{
							pagerTemplate = tabletPagerOverride;
						}
					}
				}
				return pagerTemplate;
			}
		}

		private void ShowItems()
		{
			// Hands the adapter to the overload below through NotDisposed.
			_adapter.NotDisposed(ShowItems);
		}

		/// <summary>
		/// Extract all items from each data set, concat and show them in one Pager
		/// </summary>
		void GetItemsPager()
		{
			// With no data, the items field and the adapter stay as they were.
			if (ActiveData == null)
			{
				return;
			}

			// Data sets of 3 and 2 items become one list of 5 pages, kept in data-set order.
			items = ActiveData.SelectMany(i => i.ToList()).ToList();
			ShowItems();
		}

		private void ShowItems(PagerAdapter<CMSListContent> apt)
		{
			apt.SetItems(items);
		}
	}
}
