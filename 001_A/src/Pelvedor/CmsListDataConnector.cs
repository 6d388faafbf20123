/*
 * Fetches the CMS list for an application item through DataManager.GetCMSList, keyed by the
 * nearest ancestor item that is not client-only.
 */
namespace Pelvedor
{
	using System.Runtime;

    using Foundation;

    using Linq = System.Linq;

	#pragma warning disable

	[DataConnector("ADEBlog")]
	[Preserve(AllMembers = true)]
	internal class CmsListDataConnector : DataConnector<CMSList>
	{
		internal static ApplicationItem FindNoneCliendSideAppItem(ApplicationItem item)
		{
			// Walks up Parent links past client-only items; a null item ends the walk and is
			// returned.
			return item != null && item.IsClientOnly ? FindNoneCliendSideAppItem(item.Parent) : item;
		}

		protected override string MakeKey(ApplicationItem appitem)
		{
            return string.Format("cms{0}", CmsListDataConnector.FindNoneCliendSideAppItem(appitem).Id);
		}

		protected override CMSList MakeDataSource(ApplicationItem properties)
		{
			return DataManager.GetCMSList(properties);
		}
	}
}
