/*
 * Builds a request for the albums behind the node's FacebookURL field and turns the reply into CMS
 * items. The raw URL is the cache key, or an empty string when the field is missing. WPL returns
 * null instead of a request when the field is missing or empty.
 */
using System.Linq;

namespace Pelvedor
{
    [AHE(AllMembers = true)]
    [YGE("FotoFacebookAlbumDataSource", 2, "Facebook")]
    [YGE("Foto2", 2)]
    internal sealed class FacebookAlbumsAction : PLE<JFL>
    {
        public FacebookAlbumsAction() : base()
        {
        }
        protected override string BPL(BHL node)
        {
            var x = node["FacebookURL"];
            if (x == null)
            {
                x = string.Empty;
            }
            return x;
        }

        protected override JFL WPL(BHL node)
        {
            if (string.IsNullOrEmpty(node["FacebookURL"]))
                return null;

            var url = DTL.WSL.WSL(node["FacebookURL"] + "/albums", false);
            // The request id is the URL's hash code as text; DTL.WSL serves as the resolver and
            // DTL.WSL.LJ as the cache.
            var da = new FeedIdRequest<FacebookModel.RootObject<FacebookModel.Album>>(new RJE(url, url.GetHashCode().ToString(), "AccessToken", null, null), DTL.WSL.LJ, DTL.WSL);
            da.ParseDataAsListHandler = ParseAlbums;
            return da;
        }

        private static object ParseAlbums(System.Type type, FacebookModel.RootObject<FacebookModel.Album> root)
        {
            // Only albums with a count other than zero are kept, so counts 0, 4 and 0 give one
            // item. A null root or null data list yields null.
            if (root != null && root.data != null)
                return root.data.Where(HasPhotos).Select(ConvertAlbum).ToList();
            return null;
        }
        private static bool HasPhotos(FacebookModel.Album album) 
        {
            return album.count != 0;
        }

        private static Pelvedor.CMSListContent ConvertAlbum(FacebookModel.Album album)
        {
            return album.ToCmsItem();
        }

    }
}
