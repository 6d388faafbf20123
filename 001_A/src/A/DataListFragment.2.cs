/*
 * Static helpers set up an IUN data list from an RBF item's settings: a grouping key, a distinct
 * field with an optional grouping key, and sort fields. A further helper selects the first item a
 * fragment currently lists. ConfigureGrouping and ConfigureDistinct both assign GroupByExpression,
 * so when both set it, the one called last decides how items are grouped. The constants name the
 * settings properties the list widget uses.
 */
namespace A
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	internal partial class DataListFragment : DataWidgetBase<Pelvedor.CMSListContent>, IVF, TD, VP, KMF
	{
		internal const string ColumnsProperty = "Columns";
		internal const string ShowParentItemInHeaderProperty = "ShowParentItemInHeader";
		internal const string HeaderTemplateProperty = "HeaderTemplate";
		internal const string HeaderDataProviderIdProperty = "Header_DataProviderId";
		internal const string HeaderDataProviderTableIdProperty = "Header_DataProviderTableId";
		internal const string ItemTemplateProperty = "ItemTemplate";
		internal const string SortFieldsProperty = "SortFields";
		internal const string DistinctFieldProperty = "DistinctField";
		internal const string GroupAlphabeticallyProperty = "GroupAlphabetically";
		internal const string IndexFieldProperty = "IndexField";
		internal const string HeaderFieldProperty = "HeaderField";
		internal const string EmptyTextProperty = "EmptyText";
		internal const string DataTableIdProperty = "DataTableId";
		internal const string FilterExpressionProperty = "FilterExpression";
		internal const string SearchFieldsProperty = "SearchFields";
		internal const string SearchLookupFieldsProperty = "SearchLookupFields";
		internal const string IsListViewEnabledProperty = "IsListViewEnabled";
		internal const string IsMapViewEnabledProperty = "IsMapViewEnabled";
		internal const string PinFieldProperty = "PinField";
		internal const string IsCoverFlowViewEnabledProperty = "IsCoverFlowViewEnabled";
		internal const string CoverflowTitleFieldProperty = "Coverflow_TitleField";
		internal const string CoverflowImageFieldProperty = "Coverflow_ImageField";
		internal const string DefaultViewProperty = "DefaultView";
		internal const string EnableFeaturedItemsProperty = "EnableFeaturedItems";
		internal const string FeaturedItemsTemplateProperty = "FeaturedItemsTemplate";
		internal const string FeaturedItemsFilterProperty = "FeaturedItemsFilter";
		internal const string SkipListWithOneItemProperty = "SkipListWithOneItem";
		internal const string TemplateLayoutProperty = "TemplateLayout";
		internal const string DetailTemplateProperty = "DetailTemplate";

		/// <summary>
		/// Returns without touching GroupByExpression when the grouping setting is empty, so any
		/// expression set earlier stays in place.
		/// </summary>
		internal static void ConfigureGrouping(IUN dataList, RBF item)
		{
			ZCN.G("dataList", dataList);
			ZCN.G("item", item);
			string groupByField = item[XVA.G(154268)];
			if (string.IsNullOrEmpty(groupByField))
			{
				return;
			}
			dataList.GroupByExpression = (content) =>
			{
				// get value from result class
				var fieldValue = content.GetValue(groupByField);
				// Both a null and an empty key fall back to the "not-applicable" text, so every
				// item lands in some group; the key then goes through OJN.N.
				var alphabetKey = fieldValue.jvr();
				if (alphabetKey == null)
				{
					alphabetKey = MMN.G["not-applicable"];
				}
				if (string.IsNullOrEmpty(alphabetKey))
				{
					alphabetKey = MMN.G["not-applicable"];
				}

				return OJN.N(alphabetKey);
			};
		}

		internal static void ConfigureDistinct(IUN dataList, RBF item)
		{
			ZCN.G("dataList", dataList);
			ZCN.G("item", item);
			// DistinctField is assigned even when the setting is empty, and it stays assigned if
			// the method returns early below.
			dataList.DistinctField = item[XVA.G(155796)];

			bool hasDistinctConfig = GAN.N(item[XVA.G(154224)]) || !string.IsNullOrEmpty(item[XVA.G(154268)]) || !string.IsNullOrEmpty(item[XVA.G(154247)]);

			if (hasDistinctConfig)
			{
				// listField comes from EMN.G over two settings; the second is the same setting
				// ConfigureGrouping reads.
				var listField = EMN.G(item[XVA.G(154247)], item[XVA.G(154268)]);

				if (string.IsNullOrEmpty(listField))
				{
					// Logs and returns without installing a grouping expression.
					var _ = LLN.O("Missing field name for distinct config", new object[]
						{
						});
					return;
				}

				// The upper-case flag is read once here and captured by the lambda, so changing
				// the setting later does not affect an installed expression.
				bool isUpperCase = GAN.N(EMN.G(item[XVA.G(155918)], XVA.G(83629)));
				dataList.GroupByExpression = (content) =>
				{
					string key = null;

					// get value from result class
					var value = content.GetValue(listField);
					// Such items get an empty key and therefore share one group.
					if (value is List<object>) // supporting the listfield ref
					{
						key = string.Empty;
					}
					else
                    {
                        // get value from result class
						key = value.jvr();
					}

					// Check if uppercase
					if (isUpperCase == false)
					{
						return key;
					}

					return QRF.ZP(key);

				};
			}
		}

		internal static void ConfigureSorting(IUN dataList, RBF item)
		{
			ZCN.G("dataList", dataList);
			ZCN.G("item", item);

            // Splits on both "|" and "&" and drops empty pieces; for example "Name|&Date" gives
            // ["Name", "Date"].
            var dataListSortFields = EMN.G(item[XVA.G(154637)], string.Empty).Split(new[]
			{
				"|", "&", 
			}, StringSplitOptions.RemoveEmptyEntries);
			string[] sortFields = dataListSortFields;
			dataList.QZ(sortFields);
		}

		private static void SelectFirstItem(DataListFragment fragment, FUN arguments, bool animated)
		{
			// Groups are flattened in order, so the first item of the first non-empty group is
			// selected; nothing happens when no item exists.
			var firstGroup = fragment.CV.LZ();
			var firstItem = firstGroup.SelectMany(group => group.ToList()).FirstOrDefault();
			if (firstItem != null)
			{
				fragment.SelectItem(firstItem, arguments, animated);
			}
		}
	}
}
