/*
 * Shows the fragment's data as pages in a StackedViewPager. OnCreateView builds the pager and a
 * TemplateCache adapter whose pages come from CreateItemTemplate. BindDataToList later runs
 * SetData through AsyncHelper, which flattens the grouped ActiveData into _items and hands that
 * list to the adapter. Clicking a page sends its model to ItemSelected. OnDestroyView detaches the
 * adapter from the pager, then clears and disposes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;

using Pelvedor;
using Pelvedor.Components.Views;

using DataListView = Pelvedor.Environment.DataListView;

namespace Pelvedor 
{
	internal sealed class StackedPagerFragment : TemplatableListFragment 
	{
		private StackedViewPager _viewpager;
		private TemplateCache<CMSListContent> _adapter;
		private List<CMSListContent> _items;
		private string _templateId;

		public StackedPagerFragment(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership)
		{
		}

		internal StackedPagerFragment(TemplateParameters parameters) : base(0, parameters)
		{
		}

		internal StackedPagerFragment()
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
				if (Activity.IsNullOrDestroyed())
				{
					return null;
				}

				_viewpager = new StackedViewPager(Activity);
				_viewpager.FillParent(true, true);

				// _items is still unset if the view is built before SetData runs, and SetData then
				// supplies the list through SetItems.
				var adapter = new TemplateCache<CMSListContent>(ChildFragmentManager, _items, CreateItemTemplate, null);
				adapter.Owner = this;
				_adapter = adapter;

				_viewpager.Adapter = _adapter;
				return _viewpager;
			}
			catch (Exception ex)
			{
				Log.Error(Strings.Get(184866), ex);
			}
			return null;
		}

		private ItemTemplate CreateItemTemplate(int pos, IList<CMSListContent> list)
		{
			var model = list[pos];
			var template = new ItemTemplate(TemplateContext, BindedTemplate, model);
			// One delegate instance is kept so the detach handler removes the same handler it
			// added; a new lambda there would leave the click attached.
			EventHandler onClick = (sender, e) => ItemSelected.OnNext(model);
			template.OnViewAttach += (sender, e) => template.View.Click += onClick;
			template.OnViewDetach += (sender, e) => template.View.Click -= onClick;
			return template;
		}

		public override void OnDestroyView()
		{
			// The pager drops its adapter before the cache is disposed, so it holds no reference
			// to disposed pages.
			_viewpager.NotDestroyed(pager => pager.Adapter = null);
			_adapter.NotDisposed(adapter => adapter.ClearAndDispose());

			base.OnDestroyView();
		}

		void SetRecords() => _adapter.NotDisposed(SetRecords);

		protected override void BuildItemList()
		{
		}

		internal override void InternalBuildItemList()
		{
		}

		internal string TemplatePropertyName { get; set; }

		internal override DataListView TemplateType => DataListView.Pager;

		protected override void BindDataToList()
		{
			AsyncHelper.Run(SetData);
		}

		internal string BindedTemplate
		{
			get
			{
				// The id is looked up once and then cached, but an empty result is looked up again
				// on the next read.
				if (string.IsNullOrEmpty(_templateId))
				{
					_templateId = DataContainer.ApplicationItem[TemplatePropertyName];
					// mettre le template tablette au lieu du template standard en cas de tablette 
					if (App.IsTablet)
					{
						string tabletTemplateId = DataContainer.ApplicationItem[TemplatePropertyName + "_tablette"];
						if (!string.IsNullOrEmpty(tabletTemplateId))
						{
							_templateId = tabletTemplateId;
						}
					}
				};
				return _templateId;
			}
		}

		private void SetRecords(TemplateCache<CMSListContent> adapter)
		{
			adapter.SetItems(_items);
		}

		private void SetData()
		{
			// With no data, _items and the adapter are left as they are.
			if (ActiveData == null)
			{
				return;
			}

			// Groups are concatenated in order, so groups [a, b] and [c] give [a, b, c].
			_items = ActiveData.SelectMany(group => group.ToList()).ToList();
			SetRecords();
		}
	}
}
