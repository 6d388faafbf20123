/*
 * Shows account history as a list grouped by the calendar day of each item's "createdon" value,
 * with the groups ordered newest day first. Initialize sets the title, reuse key, grouping and
 * sort, and OnResume refreshes the adapter each time the fragment resumes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Views.Animations;

using Android.Support.V7.Widget;
using Android.Widget;
using Pelvedor.Controls;
using Pelvedor.DataModel;
using Pelvedor.StaticResources;


namespace Pelvedor
{
	[WidgetType("InternalCCAccountHistory")]
	internal sealed class CCHistoryFragment : ListViewTemplate<CMSListContent>
	{
		public CCHistoryFragment()
		{
		}

		protected CCHistoryFragment(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		private const string FragmentReuseKey = "{3af1dbbf-4507-48be-8c34-2fd33124ecb9}";
		protected override void Initialize()
		{
			base.Initialize();

			SetTitle(Text.AccountHistoryTitle);

			ReuseKey = FragmentReuseKey;

			RemoteQueryParameters();
			
			SetItemsSelector<object>((items) => (items as List<CMSListContent>), true);
		}

		public override void OnResume()
		{
			base.OnResume();
			listAdapter?.Refresh(false);
		}

		private void RemoteQueryParameters()
		{
			// An item whose "createdon" parses to a date falls under that day's display string,
			// with the time of day dropped; any other item falls under the shared Text.NoDate
			// group.
			GroupByExpression = (item) =>
			{
				var date = item["createdon"].ParseNullableDateTime();
				if (date.HasValue)
				{
					return Formatting.ToDisplayString(date.Value.Date);
				}
				return Text.NoDate;
			};

			var l = ((IGroupedListTemplate<CMSListContent>)this).SortBy(new SortCondition<CMSListContent>(SortDirection.Descending, (item) => item["createdon"].ParseNullableDateTime()));
		}

		protected override IEnumerable<IGrouping<String, CMSListContent>> OrderByExtension(IList<CMSListContent> list)
		{
			var unorderedList = base.OrderByExtension(list);

			// Reorders the base grouping so the group whose first item has the latest "createdon"
			// day comes first.
			return unorderedList.OrderByDescending( x => x.First()["createdon"].ParseDateTime().Date);
		}
	}
}
