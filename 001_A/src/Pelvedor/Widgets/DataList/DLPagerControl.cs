/*
 * Shows a data list as a swipeable pager, where each item becomes an ItemTemplateFragment built
 * from a template string. When data changes, the grouped ActiveData is flattened into one list and
 * passed to the adapter created in OnCreateView. GetItem builds each page and dispatches
 * ItemSelected when that page's view is clicked. OnDestroyView releases the pager and the adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Pelvedor.Components.Views;
using Pelvedor.Controls;
using Pelvedor.Controls.Fragments;
using static Pelvedor.Environment;

namespace Pelvedor.Widgets.DataList
{
	class DLPagerControl : DLControl
	{
		protected override void SetupControl() { }
		internal override void CleanUp() { }

		StackedViewPager _pager;
		internal string TemplatePropertyName { get; set; }

		FragmentAdapter<CMSListContent> _adapter;
		List<CMSListContent> activeData;
		string template;

		internal override DataListView ViewType { get { return DataListView.Pager; } }

		protected override void HandleDataChanged()
		{
			UIManager.Execute(() =>
			{
				// Null data leaves the previously shown list in place.
				if (ActiveData == null) return;
				// Groups are joined in order, e.g. groups [a,b] and [c] become [a,b,c], so pager
				// positions ignore group boundaries.
				activeData = ActiveData.SelectMany(group => group.ToList()).ToList();
				UpdatePager();
			});
		}

		internal string Template
		{
			get
			{
				// The lookup is cached. An empty result is looked up again on every access. On
				// tablets, the "_Tablet" entry replaces the base entry only when it is non-empty.
				if (string.IsNullOrEmpty(template))
				{
					template = DataContainer.ApplicationItem[TemplatePropertyName];
					if (AppData.IsTablet)
					{
						var tabletTemplate = DataContainer.ApplicationItem[TemplatePropertyName + "_Tablet"];
						if (!string.IsNullOrEmpty(tabletTemplate))
						{
							template = tabletTemplate;
						}
					}
				}
				return template;
			}
		}

		public DLPagerControl(IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner) : base(ptr, owner) { }

		internal DLPagerControl() { }

		internal DLPagerControl(DLDataContainer dataContainer) : base(0, dataContainer) { }
		

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			try
			{
				if (Activity.IsDisposed()) return null;
				_pager = new StackedViewPager(Activity);
				_pager.MatchParent(true, true);

				//set adaptor
				_adapter = new FragmentAdapter<CMSListContent>(ChildFragmentManager, activeData, GetItem) { Parent = this };
				_pager.Adapter = _adapter;
				return _pager;
			}
			catch (Exception e) { Log.Error("Error creating CoverFlow: {0}", e); }
			return null;
		}

		ItemTemplateFragment GetItem(int position, IList<CMSListContent> elements)
		{
			var item = elements[position];
			var f = new ItemTemplateFragment(Style, Template, item);
			EventHandler OnSelect = (s, a) => ItemSelected.Dispatch(item);
			// The click handler is attached on show and removed on hide, so a hidden page does not
			// keep the subscription.
			f.OnFragmentShow += (s, a) => f.View.Click += OnSelect;
			f.OnFragmentHide += (s, a) => f.View.Click -= OnSelect;
			return f;
		}

		public override void OnDestroyView()
		{
			_pager.NotDestroyed(p => p.UnwireEvents());
			_adapter.NotDisposed(a => a.Destroy());
			base.OnDestroyView();
		}

		void UpdatePager()
		{
			_adapter.NotDisposed(a => a.SetData(activeData));
		}
	}
}
