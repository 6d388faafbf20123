/*
 * Shows content items as a swipeable pager, with one templated child fragment per item. When the
 * active data changes, its groups are flattened into a single list and pushed into the adapter
 * through Rebuild. Clicking a page's view raises ItemSelected with that page's item. The item
 * template name is read from the application settings, with a tablet variant preferred when one
 * exists, and is then cached. OnCreateView creates the pager and adapter, and OnDestroyView
 * releases the pager and destroys the adapter's fragments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Pelvedor.Components.Views;

namespace Pelvedor
{
	internal sealed class ContainerPagerFragment : DataFragmentBase
	{
		private StackedViewPager viewpager;
		private FragmentPagerAdapter<CMSListContent> pageradapter;
		private List<CMSListContent> somefadeincontainers;
		private string templatepropertyname;
		private string sometemplateresourcename;

		public ContainerPagerFragment(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		internal ContainerPagerFragment(FragmentBase owner)
			: base(0, owner)
		{
		}

		internal ContainerPagerFragment()
		{
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
		}


		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			try
			{
				if (AndroidExtensions.IsDestroyed(Activity))
				{
					return null;
				}
				viewpager = new StackedViewPager(Activity);
				viewpager.SetAndApplyClipChildren(true, true);
				// The adapter gets the list as it stands now, which is still null if ChangedData
				// has not run yet; later data reaches it through SetItems in Rebuild.
				pageradapter = new FragmentPagerAdapter<CMSListContent>(ChildFragmentManager, somefadeincontainers, FragmentProvider, null) { Owner = this };
				viewpager.Adapter = pageradapter;
				return viewpager;
			}
			catch (Exception ex)
			{
				var logger = I18NLogger.Get("ERROR_CONTENT_NOT_AVAILABLE", ex);
			}
			return null;
		}

		TemplateItemFragment FragmentProvider(int position, IList<CMSListContent> items)
		{
			var item = items[position];
			var fragment = new TemplateItemFragment(ContentContext, ItemTemplateName, item);
			// The handler is added when the page's view is created and removed when it is
			// destroyed, so a recreated view gets exactly one click handler.
			EventHandler onclick = (sender, e) => EventHelper.Raise(ItemSelected, item);
			((IContentFragment)fragment).ViewCreated += (sender, e) => fragment.View.Click += onclick;
			fragment.ViewDestroyed += (sender, e) => fragment.View.Click -= onclick;
			return fragment;
		}

		public override void OnDestroyView()
		{
			AndroidExtensions.NotDestroyed(viewpager, pager => ObjectTracker.Release(pager, ""));
			AndroidExtensions.NotDisposed(pageradapter, adapter => adapter.DestroyAll());
			base.OnDestroyView();
		}

		void Rebuild()
		{
			AndroidExtensions.NotDisposed(pageradapter, adapter => adapter.SetItems(somefadeincontainers));
		}

		protected override void OnLanguageChanged()
		{
		}

		internal override void RebuildData()
		{
		}

		internal string TemplatePropertyName
		{
			get { return templatepropertyname; }
			set { templatepropertyname = value; }
		}

		internal override TemplateSettings.DataListView TemplateStyle
		{
			get { return TemplateSettings.DataListView.Pager; }
		}

		internal string ItemTemplateName
		{
			get
			{
				// Only a non-empty name stays cached; an empty lookup is repeated on the next
				// access.
				if (string.IsNullOrEmpty(sometemplateresourcename))
				{
					sometemplateresourcename = DataContainer.ApplicationItem[TemplatePropertyName];
					if (Device.IsTablet)
					{
						// For a property name "ListItem", the key "ListItem_tablet" is tried, and
						// its value replaces the base one only if it is non-empty.
						var templateresourcenametablet = DataContainer.ApplicationItem[TemplatePropertyName + "_tablet"];
						if (!string.IsNullOrEmpty(templateresourcenametablet))
						{
							sometemplateresourcename = templateresourcenametablet;
						}
					}
				}
				return sometemplateresourcename;
			}
		}

		protected override void RebuildOnUiThread()
		{
			UIThread.NiceInvoke(ChangedData);
		}

		void ChangedData()
		{
			// With no active data, the current pages are left as they are.
			if (ActiveData == null)
			{
				return;
			}
			// Groups [[a,b],[c]] become the pages a, b, c, in that order.
			somefadeincontainers = ActiveData.SelectMany(group => group.ToList()).ToList();
			Rebuild();
		}


	}

}
