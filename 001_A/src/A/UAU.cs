/*
 * Paged video connector over an HTTP API. MakeKey derives a cache key from the item's URL or id
 * fields, MakeDataSource picks an album or videos endpoint, and CreateDataSource wraps it in a WBT
 * source. Each source shares the static Cache, sends an Authorization header built from token, and
 * pages while the response carries a next link. Responses are deserialized as JSON into
 * VimeoRootObject, and its data is mapped to VMVideo items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Pelvedor;
using Newtonsoft.Json;

namespace A
{
    [Pelvedor.DataConnector("VideoNew", 2, "Vimeo")]
    [Pelvedor.Preserve(AllMembers = true)]
    internal sealed class UAU : Pelvedor.DataConnector<Pelvedor.IDataSource>
    {
        /// <summary>
        /// Per-instance values from resources: token feeds the Authorization header, and baseUri is
        /// passed into every URL format.
        /// </summary>
        private readonly string
          token = BWU.J(577122);

        private readonly string
          baseUri = BWU.J(577187);

        /// <summary>
        /// Chooses the source variant: LTRIM for album URLs and APPEND for everything else. In the
        /// shown code the two variants differ only in their cache key delegate.
        /// </summary>
        private enum NewPagingDataParamEnum
        {
            APPEND,
            LTRIM,
        }

        /// <summary>
        /// Static, so every instance and both source variants share this cache; a 30 minute
        /// TimeSpan is among its settings.
        /// </summary>
        private static readonly MLJ<string, string> Cache =
          new MLJ<string, string>(10,
                                   BWU.J(576750),
                                   string.Empty,
                                   new MLJ<string, string>.DLJ(Pelvedor.CacheProcessHandler.Default),
                                   new TimeSpan(0,
                                                30,
                                                0),
                                   8,
                                   null);

        #region ArtistAlbumDataSection

        /// <summary>
        /// Every request carries the Authorization header formatted from token. The request's name
        /// is the URL's hash code plus a resource suffix.
        /// </summary>
        internal NetworkRequest BaseUrlDataSource(string url)
        {
            var webheaderDataCollection = new WebHeaderCollection();
            webheaderDataCollection.Add(HttpRequestHeader.Authorization,
                                        String.Format(BWU.J(576729), token));
            NetworkRequest data = new NetworkRequest(
              url,
              string.Format(url.GetHashCode().ToString() +
                            BWU.J(252370),
                            new object[] { }),
              BWU.J(576750),
              null,
              webheaderDataCollection);
            return data;
        }

        #endregion

        /// <summary>
        /// Keys are tried in order. The first is the last path segment of the URL value, when the
        /// URL contains a resource marker. Next is the OrWhenNullOrEmpty result of two id fields,
        /// when that is non-empty. Last is a third field combined with the segment. For a/b/123 the
        /// segment is 123; with no '/', LastIndexOf gives -1, so the whole value is kept.
        /// </summary>
        protected override string MakeKey(Pelvedor.ApplicationItem applicationItem)
        {
            string vimeoId = string.Empty;
            if (!string.IsNullOrEmpty(applicationItem[BWU.J(102289)]))
            {
                vimeoId = applicationItem[BWU.J(102289)]
                  .Substring(applicationItem[BWU.J(102289)].LastIndexOf('/') + 1);
                if (applicationItem[BWU.J(102289)].Contains(BWU.J(576775)))
                {
                    return vimeoId;
                }
            }
            if (
              !string.IsNullOrEmpty(
                BasicExtensions.OrWhenNullOrEmpty(applicationItem[BWU.J(135929)], applicationItem[BWU.J(203747)])))
            {
                return BasicExtensions.OrWhenNullOrEmpty(applicationItem[BWU.J(135929)],
                             applicationItem[BWU.J(203747)]);
            }

            return BasicExtensions.OrWhenNullOrEmpty(
              applicationItem[BWU.J(192467)],
              vimeoId);
        }

        protected override Pelvedor.IDataSource MakeDataSource(Pelvedor.ApplicationItem applicationItem)
        {
            string playerUrl = applicationItem[BWU.J(102289)];
            string nid = BasicExtensions.OrWhenNullOrEmpty(applicationItem[BWU.J(135929)], applicationItem[BWU.J(203747)]);
            string primaryVideoId = applicationItem[BWU.J(576820)];
            // The album test runs on the full URL, before it is cut down to its last segment,
            // since the match can lie in an earlier part.
            bool isAlbumAlias = !string.IsNullOrEmpty(playerUrl) && playerUrl.ToLowerInvariant().Contains(BWU.J(576845));
            if (!string.IsNullOrEmpty(playerUrl))
            {
                playerUrl = applicationItem[BWU.J(102289)].Substring(applicationItem[BWU.J(102289)].LastIndexOf('/') + 1);
            }
            if (isAlbumAlias)
            {
                return CreateDataSource(AlbumUrl(playerUrl), NewPagingDataParamEnum.LTRIM);
            }
            // A primary video id means no list source: the method returns null.
            if (!string.IsNullOrEmpty(primaryVideoId))
                return null;
            return CreateDataSource(VideosUrl(BasicExtensions.OrWhenNullOrEmpty(nid, playerUrl)),
                         NewPagingDataParamEnum.APPEND);
        }

        /// <summary>
        /// Both cases build the same request and hooks; only GetAlbumCacheKey versus
        /// GetVideosCacheKey differs. The default branch is reached only by values outside the two
        /// enum members.
        /// </summary>
        private QRT CreateDataSource(string url, NewPagingDataParamEnum type)
        {
            switch (type)
            {
                case NewPagingDataParamEnum.LTRIM:
                {
                    NetworkRequest baseUrlData =
                      BaseUrlDataSource(url);
                    MLJ<string, string> dataProvider = Cache;
                    return new
                      WBT<VimeoRootObject, string>(baseUrlData,
                                                   dataProvider,
                                                   null,
                                                   null,
                                                   new CBT<VimeoRootObject, string, string>.TBT(GetAlbumCacheKey))
                      {
                          HasNextPage =
                            (data, request) =>
                            HasMorePages(data,
                                       request),
                          GetNextPage =
                            (data, request) =>
                            NextPageRequest(data,
                                       request),
                          ParseHandler =
                            (json, request) =>
                            ParseResponse(json, request),
                          ParseDataAsListHandler =
                            ParseVideos
                      };
                }

                case NewPagingDataParamEnum.APPEND:
                {
                    NetworkRequest baseUrlData =
                      BaseUrlDataSource(url);
                    MLJ<string, string> dataProvider = Cache;
                    return new
                     WBT<VimeoRootObject, string>(baseUrlData,
                                                  dataProvider,
                                                  null,
                                                  null,
                                                  new CBT<VimeoRootObject, string, string>.TBT(GetVideosCacheKey))
                     {
                         HasNextPage =
                           (data, request) =>
                           HasMorePages(data,
                                      request),
                         GetNextPage =
                           (data, request) =>
                           NextPageRequest(data,
                                      request),
                         ParseHandler =
                           (json, request) =>
                           ParseResponse(json, request),
                         ParseDataAsListHandler =
                           ParseVideos
                     };
                }

                default:
                    return null;
            }
        }

        #region UrlBuilders/PagingDataParams

        /// <summary>
        /// Album and videos URLs put baseUri and the item segment into different resource formats.
        /// </summary>
        private string AlbumUrl(string uriPart)
        {
            return string.Format(BWU.J(576884), baseUri, uriPart);
        }

        private string VideosUrl(string uriPart)
        {
            return string.Format(BWU.J(577007), baseUri, uriPart);
        }

        /// <summary>
        /// False on a null response, null paging or an empty next link, so no next page is
        /// reported.
        /// </summary>
        private bool HasMorePages(VimeoRootObject foundData, NetworkRequest request)
        {
            if (foundData == null)
                return false;
            if (foundData.paging == null)
                return false;
            if (string.IsNullOrEmpty(foundData.paging.next))
                return false;
            return true;
        }

        /// <summary>
        /// Expects non-null paging with a next link, the condition HasMorePages tests; the link is
        /// combined with baseUri through a resource format.
        /// </summary>
        private NetworkRequest NextPageRequest(VimeoRootObject foundData, NetworkRequest dataObj)
        {
            return
              dataObj.MakeNextRequest(
                string.Format(BWU.J(110357),
                              baseUri,
                              foundData.paging.next));
        }

        #endregion

        #region ParseData

        /// <summary>
        /// Any deserialization exception is passed to PET.JJ and turns into a null result, which
        /// ParseVideos maps to an empty list.
        /// </summary>
        private VimeoRootObject ParseResponse(string fullJson, Pelvedor.DataSourceParserFailedHandler request)
        {
            try
            {
                VimeoRootObject rippedcontent =
                  JsonConvert.DeserializeObject<VimeoRootObject>(fullJson);
                return rippedcontent;
            }
            catch (Exception x)
            {
                PET h = PET.JJ(x);
            }
            return null;
        }

        /// <summary>
        /// Each entry in data becomes one VMVideo in the same order; a null root or null data gives
        /// an empty list rather than null.
        /// </summary>
        private List<CAU> ParseVideos(Type type,
                                         VimeoRootObject rootObject)
        {
            if (rootObject == null || rootObject.data == null)
                return new List<CAU>();

            List<VimeoObject> videos = rootObject.data;

            return
              new List
                <CAU>(videos.Select<VimeoObject, CAU>(
                  video =>
                  new VMVideo(video)));
        }

        #endregion

        #region GetCacheKey

        /// <summary>
        /// The key is the decimal hash code of the full URL, so equal URLs, including any query,
        /// give equal keys; distinct URLs may still collide.
        /// </summary>
        private static string GetAlbumCacheKey(NetworkRequest request)
        {
            return request.Url.GetHashCode().
                                          ToString();
        }

        private static string GetVideosCacheKey(NetworkRequest request)
        {
            return request.Url.GetHashCode().
                                          ToString();
        }

        #endregion
    }
}
