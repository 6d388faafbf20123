/*
 * Supplies paged video feeds for the VideoNew widget. TVI reads the item's source link and
 * settings and picks a feed type and URL. CreateDataProvider wraps an authorized NetworkRequest in
 * a TFI provider that shares the static ResultCache. Each JSON page is deserialized by
 * ParseResponse and mapped to VQB items by ParseVideoList and ToVideo, while CheckHasNextPage and
 * CreateNextPageRequest follow the paging.next value. YVI derives a string key for the item from
 * the same fields. CmsVideo maps CMS list content onto VQB video fields, and DataResult wraps a
 * plain list.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
    [RCU("VideoNew", 2, "Vimeo")]
    [PNU(AllMembers = true)]
    sealed class VimeoVideoController : GIU<WJI>
    {
        /// <summary>
        /// Inserted into the Authorization header by CreateRequest for every request this
        /// controller sends.
        /// </summary>
        readonly String AccessToken = "YOUR_VIMEO_ACCESS_TOKEN";
        /// <summary>
        /// Prefix for every URL built here, including the next-page URL, where paging.next is
        /// combined with it.
        /// </summary>
        readonly String ApiBaseUrl = "https://api.vimeo.com";

        public VimeoVideoController()
        {
        }

        #region Cache

        /// <summary>
        /// Static, so one cache is shared by all instances and by every provider built in
        /// CreateDataProvider; its arguments include a name passed through FBI.N, WXU.N as the
        /// data-processing delegate and a 30-minute TimeSpan.
        /// </summary>
        static readonly UrlCache<String, String> ResultCache = new UrlCache<String, String>(10, FBI.N(new Byte[] { 114, 101, 115, 117, 108, 116, 67, 97, 99, 104, 101 }), String.Empty, new UrlCache<String, String>.ProcessDataDelegate(WXU.N), new TimeSpan(0, 30, 0), 8, null);

        #endregion Cache

        /// <summary>
        /// Puts the access token into the Authorization header format, names the request after the
        /// URL's hash code plus ".html", and passes "resultCache" with it; the same hash is what
        /// the cache-key methods return.
        /// </summary>
        NetworkRequest CreateRequest(String url)
        {
            System.Net.WebHeaderCollection headers = new System.Net.WebHeaderCollection();
            headers.Add(System.Net.HttpRequestHeader.Authorization, String.Format(WEB.U(576226), AccessToken));

            NetworkRequest request = new NetworkRequest(url, String.Format("{0}.html", url.GetHashCode().ToString()), "resultCache", null, headers);

            return request;
        }

        #region Helpers

        /// <summary>
        /// Resolves the item's key in three steps: if the source link contains a fixed path marker,
        /// the text after its last '/' is returned; otherwise YDI.N of two other item fields is
        /// used when non-empty; otherwise YDI.N combines a module field with the id cut from the
        /// link, or an empty id when there is no link.
        /// </summary>
        protected override String YVI(ApplicationItem item)
        {
            String videoId = String.Empty;

            if (!String.IsNullOrEmpty(item[FBI.N(new Byte[] { 118, 105, 100, 101, 111, 83, 111, 117, 114, 99, 101, 76, 105, 110, 107 })]))
            {
                // LastIndexOf gives -1 when the link has no '/', and the +1 then starts Substring
                // at 0, keeping the whole link; a link ending in "/123" yields "123".
                videoId = item[FBI.N(new Byte[] { 118, 105, 100, 101, 111, 83, 111, 117, 114, 99, 101, 76, 105, 110, 107 })].Substring(item[FBI.N(new Byte[] { 118, 105, 100, 101, 111, 83, 111, 117, 114, 99, 101, 76, 105, 110, 107 })].LastIndexOf('/') + 1);

                if (item[FBI.N(new Byte[] { 118, 105, 100, 101, 111, 83, 111, 117, 114, 99, 101, 76, 105, 110, 107 })].Contains(FBI.N(new Byte[] { 47, 118, 105, 100, 101, 111, 47 })))
                {
                    return videoId;
                }
            }

            // YDI.N is called twice with the same arguments, once for the test and once for the
            // result.
            if (!String.IsNullOrEmpty(YDI.N(item[FBI.N(new Byte[] { 105, 110, 100, 105, 99, 97, 116, 111, 114 })], item[FBI.N(new Byte[] { 98, 97, 115, 101, 80, 97, 116, 104 })])))
            {
                return YDI.N(item[FBI.N(new Byte[] { 105, 110, 100, 105, 99, 97, 116, 111, 114 })], item[FBI.N(new Byte[] { 98, 97, 115, 101, 80, 97, 116, 104 })]);
            }

            // Reached when the link lacks the marker or is empty, so videoId may still be an empty
            // string here.
            return YDI.N(item[FBI.N(new Byte[] { 118, 105, 100, 101, 111, 77, 111, 100, 117, 108, 101, 73, 100 })], videoId);
        }

        #endregion Helpers

        /// <summary>
        /// Picks the feed: a link containing the related marker gives a FromRelatedLink provider on
        /// the video URL; otherwise a non-empty type field returns null with no provider; otherwise
        /// a Standard provider on the related-videos URL built from the base path and id.
        /// </summary>
        protected override WJI TVI(ApplicationItem item)
        {
            String videoId = item[FBI.N(new Byte[] { 118, 105, 100, 101, 111, 83, 111, 117, 114, 99, 101, 76, 105, 110, 107 })];
            String basePath = YDI.N(item[FBI.N(new Byte[] { 105, 110, 100, 105, 99, 97, 116, 111, 114 })], item[FBI.N(new Byte[] { 98, 97, 115, 101, 80, 97, 116, 104 })]);
            String ammType = item[FBI.N(new Byte[] { 97, 109, 109, 84, 121, 112, 101 })];

            // The marker test uses the full link, before the next step cuts it down to the text
            // after its last '/'.
            Boolean isRelatedLink = !String.IsNullOrEmpty(videoId) && videoId.ToLowerInvariant().Contains(FBI.N(new Byte[] { 47, 114, 101, 108, 97, 116, 101, 100, 45, 118, 105, 100, 101, 111, 115 }));

            if (!String.IsNullOrEmpty(videoId))
            {
                // Same last-segment rule as in YVI; the link is read again from the item rather
                // than reusing videoId.
                videoId = item[FBI.N(new Byte[] { 118, 105, 100, 101, 111, 83, 111, 117, 114, 99, 101, 76, 105, 110, 107 })].Substring(item[FBI.N(new Byte[] { 118, 105, 100, 101, 111, 83, 111, 117, 114, 99, 101, 76, 105, 110, 107 })].LastIndexOf('/') + 1);
            }

            if (isRelatedLink)
            {
                return CreateDataProvider(BuildVideoUrl(videoId), FeedType.FromRelatedLink);
            }

            if (!String.IsNullOrEmpty(ammType))
            {
                return null;
            }

            // The base path and trimmed id go through YDI.N first, and that result is placed into
            // the related-videos URL.
            return CreateDataProvider(BuildRelatedVideosUrl(YDI.N(basePath, videoId)), FeedType.Standard);
        }

        /// <summary>
        /// Both feed types wire the same paging and parsing delegates and share ResultCache; they
        /// differ only in the cache-key method, and both key methods compute the same value. Any
        /// other FeedType value yields null.
        /// </summary>
        WJI CreateDataProvider(String url, FeedType type)
        {
            switch (type)
            {
                case FeedType.FromRelatedLink:
                    var relatedLinkProvider = new TFI<VimeoRootObject, String>(CreateRequest(url), ResultCache, null, null, GetRelatedLinkCacheKey)
                    {
                        HasNextPage = CheckHasNextPage,
                        GetNextPage = CreateNextPageRequest,
                        ParseHandler = ParseResponse,
                        ParseDataAsListHandler = ParseVideoList
                    };
                    return relatedLinkProvider;
                case FeedType.Standard:
                    var standardProvider = new TFI<VimeoRootObject, String>(CreateRequest(url), ResultCache, null, null, GetStandardCacheKey)
                    {
                        HasNextPage = CheckHasNextPage,
                        GetNextPage = CreateNextPageRequest,
                        ParseHandler = ParseResponse,
                        ParseDataAsListHandler = ParseVideoList
                    };
                    return standardProvider;
                default:
                    return null;
            }
        }

        String BuildVideoUrl(String videoId)
        {
            // Places ApiBaseUrl and the id into a format string produced by FBI.N.
            return String.Format(FBI.N(new Byte[] { 123, 48, 125, 47, 118, 105, 100, 101, 111, 115, 47, 123, 49, 125 }), ApiBaseUrl, videoId);
        }

        String BuildRelatedVideosUrl(String videoId)
        {
            // Same pattern as BuildVideoUrl with a longer format string, so the result extends the
            // video URL shape.
            return String.Format(FBI.N(new Byte[] { 123, 48, 125, 47, 118, 105, 100, 101, 111, 115, 47, 123, 49, 125, 47, 114, 101, 108, 97, 116, 101, 100, 45, 118, 105, 100, 101, 111, 115 }), ApiBaseUrl, videoId);
        }

        #region Fetch Data

        /// <summary>
        /// Paging continues only when a page was parsed, carries paging data and has a non-empty
        /// paging.next; a null root or missing paging ends paging instead of throwing.
        /// </summary>
        Boolean CheckHasNextPage(VimeoRootObject root, NetworkRequest request)
        {
            if (root == null)
            {
                return false;
            }

            if (root.paging == null)
            {
                return false;
            }

            if (String.IsNullOrEmpty(root.paging.next))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads root.paging.next without null checks, so it relies on CheckHasNextPage having
        /// returned true for the same root; ApiBaseUrl and that value fill the FBI.N format, and
        /// request.J derives the follow-up request from the result.
        /// </summary>
        NetworkRequest CreateNextPageRequest(VimeoRootObject root, NetworkRequest request)
        {
            return request.J(String.Format(FBI.N(new Byte[] { 123, 48, 125, 123, 49, 125 }), ApiBaseUrl, root.paging.next));
        }

        /// <summary>
        /// Deserialization errors are passed to ZWI.UU and become a null result, which
        /// CheckHasNextPage and ParseVideoList both treat as a last, empty page.
        /// </summary>
        VimeoRootObject ParseResponse(String json, RFI context)
        {
            try
            {
                VimeoRootObject root = Newtonsoft.Json.JsonConvert.DeserializeObject<VimeoRootObject>(json);
                return root;
            }
            catch (Exception exception)
            {
                ZWI.UU(exception);
            }

            return null;
        }

        /// <summary>
        /// A null root or data gives an empty list rather than null; otherwise each entry is mapped
        /// through ToVideo in order.
        /// </summary>
        List<VQB> ParseVideoList(Type type, VimeoRootObject root)
        {
            if (root == null || root.data == null)
            {
                return new List<VQB>();
            }

            return new List<VQB>(root.data.Select(ToVideo));
        }

        #region CacheKeys

        /// <summary>
        /// The key is the decimal form of the URL's GetHashCode, the same value CreateRequest uses
        /// in the request's file name.
        /// </summary>
        static String GetRelatedLinkCacheKey(NetworkRequest request)
        {
            return (request.Url).GetHashCode().ToString();
        }

        static String GetStandardCacheKey(NetworkRequest request)
        {
            return (request.Url).GetHashCode().ToString();
        }

        #endregion CacheKeys

        #region Mappers

        /// <summary>
        /// Each VimeoObject becomes a VMVideo, returned as its VQB base.
        /// </summary>
        static VQB ToVideo(VimeoObject video)
        {
            return new VMVideo(video);
        }

        #endregion Mappers

        #endregion Fetch Data

        /// <summary>
        /// Selects the cache-key method in CreateDataProvider.
        /// </summary>
        enum FeedType : Int32
        {
            Standard,
            FromRelatedLink,
        }
    }

    /// <summary>
    /// Video model filled from CMS list content; most members are plain stored properties, while
    /// UploadDate, PreviewImageUrl, LargeImgUri and DisLikes are computed or fixed.
    /// </summary>
    sealed class CmsVideo : VQB
    {
        public CmsVideo()
        {
        }

        /// <summary>
        /// Fields are read from list-content entries keyed by FBI.N strings and converted with ZRI
        /// helpers; UserName and Title fall back to empty strings when the source is null or not a
        /// string.
        /// </summary>
        internal CmsVideo(CMSListContent listContent)
        {
            InternalGuid = listContent.Id;

            PlayerUrl = listContent.Url;
            UserName = listContent.Name ?? String.Empty;
            ThumbUri = listContent.ImageId;
            Title = (listContent[FBI.N(new Byte[] { 104, 101, 108, 112, 84, 101, 120, 116 })] as String) ?? String.Empty;
            Description = WDI.Y(listContent.Description);
            Order = listContent.Order;
            // ZRI.anc turns the stored value into a Double of seconds before TimeSpan.FromSeconds
            // builds the duration.
            Duration = TimeSpan.FromSeconds(ZRI.anc(listContent[FBI.N(new Byte[] { 100, 117, 114, 97, 116, 105, 111, 110, 83, 101, 99, 111, 110, 100, 115 })]));
            ApplicationItemId = listContent.ApplicationItemId;
            PublishedAt = listContent.PublishDateTime;

            DateTime uploaded = ZRI.amx(listContent[FBI.N(new Byte[] { 105, 109, 97, 103, 101, 85, 114, 108 })]);
            // DateTime.MinValue stands for no date, so UploadDate then keeps its empty default.
            if (uploaded != DateTime.MinValue)
            {
                UploadDate = WDI.NU(uploaded);
            }

            Likes = ZRI.amu(listContent[FBI.N(new Byte[] { 115, 105, 100, 101, 66, 97, 114, 84, 101, 120, 116 })]);
            Double rating = ZRI.anc(listContent[WEB.U(576753)]);
            // Only positive ratings are stored: the value is divided by 5, scaled to 100 and
            // rounded by adding 0.5 before truncation, so 4.3 gives 86.5 and then 86; otherwise
            // RatingPercentage stays 0.
            if (rating > 0)
            {
                RatingPercentage = (Int32)((rating / 5) * 100 + .5);
            }

            Views = ZRI.amu(listContent[FBI.N(new Byte[] { 100, 101, 115, 99, 114, 105, 112, 116, 105, 111, 110 })]);
        }

        public Guid InternalGuid { get; set; }

        String title;

        public String Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        String playerUrl;

        public String PlayerUrl
        {
            get
            {
                return playerUrl;
            }
            set
            {
                playerUrl = value;
            }
        }

        String playListUrl;

        public String PlayListUrl
        {
            get
            {
                return playListUrl;
            }
            set
            {
                playListUrl = value;
            }
        }

        String content;

        public String Content
        {
            get
            {
                return content;
            }
            set
            {
                content = value;
            }
        }

        String thumbUri;

        public String ThumbUri
        {
            get
            {
                return thumbUri;
            }
            set
            {
                thumbUri = value;
            }
        }

        String userName;

        public String UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
            }
        }

        String description;

        public String Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        List<String> thumbnailUrls;

        public List<String> ThumnbnailUrlCollection
        {
            get
            {
                return thumbnailUrls;
            }
            private set
            {
                thumbnailUrls = value;
            }
        }

        Nullable<DateTime> publishedAt;

        public Nullable<DateTime> PublishedAt
        {
            get
            {
                return publishedAt;
            }
            set
            {
                publishedAt = value;
            }
        }

        Int32 ratingPercentage;
        public Int32 RatingPercentage
        {
            get
            {
                return ratingPercentage;
            }
            set
            {
                ratingPercentage = value;
            }
        }

        Int32 views;
        public Int32 Views
        {
            get
            {
                return views;
            }
            set
            {
                views = value;
            }
        }

        String uploadDate = String.Empty;
        public String UploadDate
        {
            get
            {
                // A set PublishedAt other than MinValue takes precedence and is formatted by
                // WDI.NU on every read; otherwise the stored value is returned, empty by default.
                return PublishedAt != null && PublishedAt.Value != DateTime.MinValue ? WDI.NU(PublishedAt.Value) : uploadDate;
            }
            set
            {
                uploadDate = value;
            }
        }

        /// <summary>
        /// Mirrors ThumbUri; the setter discards its value.
        /// </summary>
        public String PreviewImageUrl
        {
            get
            {
                return ThumbUri;
            }
            set
            {

            }
        }

        public String LargeImgUri
        {
            get
            {
                return null;
            }
        }

        Int32 likes;
        public Int32 Likes
        {
            get
            {
                return likes;
            }
            set
            {
                likes = value;
            }
        }

        Int32 order;
        public Int32 Order
        {
            get
            {
                return order;
            }
            set
            {
                order = value;
            }
        }

        Nullable<Guid> applicationItemId;
        public Nullable<Guid> ApplicationItemId
        {
            get
            {
                return applicationItemId;
            }
            set
            {
                applicationItemId = value;
            }
        }

        Int32 nrOfVideos;
        public Int32 NrOfVideos
        {
            get
            {
                return nrOfVideos;
            }
            set
            {
                nrOfVideos = value;
            }
        }

        Nullable<TimeSpan> duration;
        public Nullable<TimeSpan> Duration
        {
            get
            {
                return duration;
            }
            set
            {
                duration = value;
            }
        }

        /// <summary>
        /// Fixed at 0; there is no backing field.
        /// </summary>
        public Int32 DisLikes
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Zero views give "-"; otherwise the custom format divides by 1000 because of the comma
        /// before the point and rounds, so 12,345 views become " 12" in the current culture.
        /// </summary>
        public String LU()
        {
            if (Views == 0)
            {
                return "-";
            }

            return Views.ToString(@" 0,.", System.Globalization.CultureInfo.CurrentCulture);
        }
    }

    /// <summary>
    /// Wraps a list of T; Data stays null until assigned.
    /// </summary>
    sealed class DataResult<T>
    {

        public DataResult()
        {
        }

        List<T> data;
        internal List<T> Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }
    }
}
