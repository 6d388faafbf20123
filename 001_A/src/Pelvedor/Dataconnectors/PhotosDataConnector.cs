/*
 * Registered under several photo widget names, it picks a photo data source for an application
 * item. The Facebook album widget gets a Facebook album connector; every other widget gets a
 * PhotoDataManager over a CMS list. Items marked client-only are skipped by climbing to their
 * parent, both for the cache key and when choosing the list and the filter.
 */
using System;
using System.Linq;
using Pelvedor.CMS;
using Foundation;

namespace Pelvedor.Dataconnectors
{
	[DataConnector("FotoFlickrDataSource", 0)]
	[DataConnector("FotoPicasaDataSource", 0)]
	[DataConnector("FotoUploadDataSource", 0)]
	[DataConnector("FotoInstagramDataSource", 0)]
	[DataConnector("FotoFacebookAlbumDataSource", 0, "Facebook")]
	[DataConnector("foto2")]
    [Preserve(AllMembers = true)]
	class PhotosDataConnector : DataConnector<IDataSource>
	{
        protected override string MakeKey(ApplicationItem appitem)
    	{
    		return string.Format("cms{0:D}",FindFirstValidParent(appitem).Id);
		}

        protected override IDataSource MakeDataSource(ApplicationItem properties)
        {

            // An item that is not itself a data source but has exactly one data source is replaced
            // by that data source.
            if (!properties.IsDataSource && properties.DataSources != null && properties.DataSources.Count == 1)
            {
                properties = properties.DataSources.First();
            }
            var foto = FindFirstValidParent(properties);
            var multipleFotos = FindFirstValidParent(Util.FindValidParent(properties));

            if (properties.Widget.Equals("FotoFacebookAlbumDataSource", StringComparison.CurrentCultureIgnoreCase))
            {
                return new Facebook.FacebookAlbumDataConnector().GetDataSource(properties);
            }
            return new Photos.PhotoDataManager(DataManager.GetCMSList(multipleFotos), foto.IsDataSource ? foto : null);
        }

        private ApplicationItem FindFirstValidParent(ApplicationItem item)
        {
            if (item.IsClientOnly && item.Parent != null)
            {
                return FindFirstValidParent(item.Parent);
            }
            // Climbing stops at the first item that is not client-only or has no parent, and a
            // parentless item yields null.
            return item.Parent == null ? null : item;
        }
	}
}
