/*
 * Turns Facebook photo items into Graph API data sources. FotoToImage requests the node named in
 * an item's "fb_fotoid" and keeps the albums in the reply that contain items, while
 * Foto2ToListContent requests the photos of the album in "fb_alb" and follows the reply's paging
 * links. Both build their query through FacebookDataConnector.Instance and map each parsed record
 * to a CMS item with ToCmsItem.
 */
using System;
using System.Linq;

namespace Pelvedor
{
    /// <summary>
    /// Used to parse the albums of a Facebook photo item.
    /// </summary>
    [Pelvedor.Preserve(AllMembers = true)]
    [ON("Foto2", 2)]
    [ON("FotoFacebookAlbumDataSource", 2, "Facebook")]
    internal sealed class FotoToImage : A.YPL<IDataSource>
    {
        public FotoToImage()
        {
        }

        /// <summary>
        /// A missing "fb_fotoid" gives an empty label rather than null.
        /// </summary>
        protected override string CKN(Pelvedor.ApplicationItem Item)
        {
            var title = Item["fb_fotoid"];
            return title ?? string.Empty;
        }

        protected override IDataSource RKN(Pelvedor.ApplicationItem Item)
        {
            if (string.IsNullOrEmpty(Item["fb_fotoid"]))
                return null;

            // The reply is parsed as a list of albums and cached under the hash code of the query
            // string.
            var uy = FacebookDataConnector.Instance.GraphQuery(string.Concat(Item["fb_fotoid"], "?fields=picture"), false);
            return new FacebookDataSource<FacebookModel.RootObject<FacebookModel.Album>>(new NetworkRequest(uy, (uy).GetHashCode().ToString(), "FacebookToSyndication_a", null, null), FacebookDataConnector.Instance.cache, FacebookDataConnector.Access)
            {
                // Albums whose count is zero are dropped; a null reply parses to null instead of
                // an empty list.
                ParseDataAsListHandler = (type, result) =>
                   result != null ? result.data.Where(a => a.count != 0).Select(a => a.ToCmsItem()).ToList() : null
            };
        }
    }

    [ON("FotoFacebookAlbumDataSource", 3, "Facebook")]
    [ON("Foto2", 3, "facebook")]
    [Pelvedor.Preserve(AllMembers = true)]
    internal sealed class Foto2ToListContent : A.YPL<IDataSource>
    {
        private const int PageSize = 40;

        public Foto2ToListContent()
        {
        }

        protected override string CKN(Pelvedor.ApplicationItem Item)
        {
            return Item["fb_alb"] ?? string.Empty;
        }

        private string GetPhotos(Pelvedor.ApplicationItem Item)
        {
            // The Graph query asks only for the images, name and link fields of each photo.
            return FacebookDataConnector.Instance.GraphQuery(string.Concat(Item["fb_alb"], "/photos&fields=images,name,link"), false);
        }

        protected override IDataSource RKN(Pelvedor.ApplicationItem Item)
        {
            if(string.IsNullOrEmpty(Item["fb_alb"]))
            {
                return null;
            }

            var uy = GetPhotos(Item);
            return new FacebookDataSource<FacebookModel.RootObject<FacebookModel.Photo>>(new NetworkRequest(uy, (uy).GetHashCode().ToString(), "FacebookToSyndication_b", null, null), FacebookDataConnector.Instance.cache, FacebookDataConnector.Access)
            {
                // Another page is fetched only while the reply carries a non-empty paging.next
                // link.
                HasNextPage = (result, request) =>
                {
                    return result != null && result.paging != null && !String.IsNullOrEmpty(result.paging.next);
                },
                GetNextPage = (result, request) =>
                {
                    // The next request is made from the link itself, so it runs only after
                    // HasNextPage has confirmed that paging.next exists.
                    return request.MakeNextRequest(result.paging.next);
                },
                ParseDataAsListHandler = (type, result) =>
                {
                    return result != null ? result.data.Select(a => a.ToCmsItem()).ToList() : null;
                }
            };
        }
    }
}
