/*
 * Exposes XML templates embedded under a Templates folder as string properties, with each property
 * naming one file. Every getter calls GetResource, which returns cached text or loads it through
 * ResourceLoader and then stores it. After the first successful load of a file, later reads come
 * from the cache. A file that cannot be found throws on every access, because nothing is stored
 * for it.
 */
using System;
using System.Collections.Generic;

namespace Pelvedor.Resources
{
    public static class TemplateResources
    {
        /// <summary>
        /// Keys are file names such as "MenuCard.xml", compared ignoring case like the loader's own
        /// lookup. Values are the full template text. The cache is shared by all properties and is
        /// never cleared.
        /// </summary>
        private static readonly Dictionary<string, string> _resources =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public static string AlbumListItem { get { return GetResource("AlbumListItem.xml"); } }

        public static string AppInfoController { get { return GetResource("AppInfoController.xml"); } }

        public static string PelveDorCMSMusicListItem { get { return GetResource("PelveDorCMSMusicListItem.xml"); } }
        public static string PelveDorCMSFeaturedItems { get { return GetResource("PelveDorCMSFeaturedItems.xml"); } }

        public static string ContactController { get { return GetResource("ContactController.xml"); } }

        /// <summary>
        /// The property name and the file name differ here, so renaming the file means changing
        /// this string, not the property.
        /// </summary>
        public static string CallMailContact { get { return GetResource("CallMailContactTemplate.xml"); } }

        public static string DefaultDetailItem { get { return GetResource("DefaultDetailItem.xml"); } }

        public static string DefaultListItem { get { return GetResource("DefaultListItem.xml"); } }

        public static string DiscographyListItem { get { return GetResource("DiscographyListItem.xml"); } }

        public static string DiscographyTrackListItem { get { return GetResource("DiscographyTrackListItem.xml"); } }

        public static string EventsDetail { get { return GetResource("EventsDetail.xml"); } }

        public static string EventsListItem { get { return GetResource("EventsListItem.xml"); } }

        public static string FAQDetailItem { get { return GetResource("FAQDetailItem.xml"); } }

        public static string FAQListItem { get { return GetResource("FAQListItem.xml"); } }

        public static string FlickrListItem { get { return GetResource("FlickrListItem.xml"); } }

        public static string FlickrDetailItem { get { return GetResource("FlickrDetailItem.xml"); } }

        public static string InformationController { get { return GetResource("InformationController.xml"); } }

        public static string ContentController { get { return GetResource("ContentController.xml"); } }

        public static string MediaRSSListItem { get { return GetResource("MediaRSSListItem.xml"); } }

        public static string MessagesListItem { get { return GetResource("MessagesListItem.xml"); } }

        public static string PeopleDetailItem { get { return GetResource("PeopleDetailItem.xml"); } }

        public static string PeopleListItem { get { return GetResource("PeopleListItem.xml"); } }

        public static string PdfListItem { get { return GetResource("PdfListItem.xml"); } }

        public static string PhotoDetail { get { return GetResource("PhotoDetail.xml"); } }

        public static string PhotoListItem { get { return GetResource("PhotoListItem.xml"); } }

        public static string PoiDetail { get { return GetResource("PoiDetail.xml"); } }

        public static string PoiListItem { get { return GetResource("PoiListItem.xml"); } }

        public static string ProductsDetailItem { get { return GetResource("ProductsDetailItem.xml"); } }

        public static string ProductsListItem { get { return GetResource("ProductsListItem.xml"); } }

        public static string RadioController { get { return GetResource("RadioController.xml"); } }

        public static string RssDetailItem { get { return GetResource("RssDetailItem.xml"); } }

        public static string RssListItem { get { return GetResource("RssListItem.xml"); } }

        public static string SoundCloudListItem { get { return GetResource("SoundCloudListItem.xml"); } }

        public static string TwitterDetail { get { return GetResource("TwitterDetail.xml"); } }

        public static string UrlDetail { get { return GetResource("UrlDetail.xml"); } }

        public static string VideoDetail { get { return GetResource("VideoDetail.xml"); } }

        public static string VideoListItem { get { return GetResource("VideoListItem.xml"); } }

        public static string NewsletterController { get { return GetResource("NewsletterController.xml"); } }

        public static string SpotifyAlbumListItem { get { return GetResource("SpotifyAlbumListItem.xml"); } }

        public static string SpotifyTrackListItem { get { return GetResource("SpotifyTrackListItem.xml"); } }

        public static string GooglePlusListItem { get { return GetResource("GooglePlusListItem.xml"); } }
        /// <summary>
        /// Header templates are separate files from their list-item templates, and each loads and
        /// caches on its own.
        /// </summary>
        public static string GooglePlusHeaderTemplate { get { return GetResource("GooglePlusHeaderTemplate.xml"); } }

        public static string GooglePlusCommentsListItem { get { return GetResource("GooglePlusCommentsListItem.xml"); } }
        public static string GooglePlusCommentsHeaderTemplate { get { return GetResource("GooglePlusCommentsHeaderTemplate.xml"); } }

        public static string LoyaltyCardRewardListItem { get { return GetResource("LoyaltyCardRewardListItem.xml"); } }

        /// <summary>
        /// For example, the first read of MenuCard requests "Templates.MenuCard.xml" and caches the
        /// text under "MenuCard.xml". A second read returns that stored string without touching the
        /// assembly.
        /// </summary>
        public static string MenuCard { get { return GetResource("MenuCard.xml"); } }

        private static string GetResource(string resourceName)
        {
            // This check comes before loading because each load scans and rewrites every manifest
            // name in the assembly.
            if (_resources.ContainsKey(resourceName))
            {
                return _resources[resourceName];
            }
            // ResourceLoader throws ResourceNotFoundException when nothing matches and a plain
            // Exception when several names match. Neither is caught here, so nothing is stored and
            // the next access tries the load again.
            var resource = ResourceLoader.GetEmbeddedResourceAsString(string.Format("Templates.{0}", resourceName));
            // Only non-null text is stored. A null result is returned to the caller but never
            // cached.
            if (resource != null)
            {
                _resources[resourceName] = resource;
            }
            return resource;
        }
    }
}
