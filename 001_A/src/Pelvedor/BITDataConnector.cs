/*
 * Builds Bands In Town event feed requests for an artist taken from the item's search phrase, and
 * serves the JSON through one cache shared by every instance of this connector. MakeKey picks the
 * artist, and CreateRequest turns it into a URL with a date range. MakeDataSource wraps that
 * request and the shared cache in a BaseDataSource that yields a list of BandsInTownRootObject.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Pelvedor.DataModels;
using Android.OS;

namespace Pelvedor
{
    [DataConnector("Events", 2, "Bands In Town")]
    class BITDataConnector : DataConnector<IDataSource>
    {
        /// <summary>
        /// Static, so all connectors of this type share one cache; its reader turns each response
        /// stream into the whole body as one string.
        /// </summary>
        internal static UrlCache<string, string> cache = new UrlCache<string, string>(
                                                                    10,
                                                                    "BandsInTownCache",
                                                                    string.Empty,
                                                                    s =>
                                                                    {
                                                                        using (StreamReader reader = new StreamReader(s))
                                                                        {
                                                                            return reader.ReadToEnd();
                                                                        }
                                                                    });

        internal const string GetArtistFeedAPI_2 = "http://api.bandsintown.com/artists/{0}/events.json?api_version=2.0&app_id=YOUR_APP_ID&date={1},{2}";

        protected NetworkRequest CreateRequest(ApplicationItem properties)
        {
            string key              = MakeKey(properties);
            // The query window runs from six months before now to one year after, both as
            // yyyy-MM-dd, so the feed also returns recent past events.
            var dateFrom            = DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd");
            var dateTo              = DateTime.Now.AddYears(1).ToString("yyyy-MM-dd");
            // The artist is HTML-decoded before insertion, so an entity such as &amp; in the
            // phrase becomes a literal ampersand in the URL.
            return new NetworkRequest(string.Format(
                                                     GetArtistFeedAPI_2, 
                                                     key.HtmlDecode(),
                                                     dateFrom,
                                                     dateTo),
                                        key.GetHashCode().ToString());
        }

        protected override string MakeKey(ApplicationItem properties)
        {
            // A missing SearchPhrase falls back to a fixed default artist rather than to an empty
            // query.
            return properties["SearchPhrase"] ?? "sollevan";
        }
        protected override IDataSource MakeDataSource(ApplicationItem properties)
        {
            return new BaseDataSource<List<BandsInTownRootObject>, string, string>(
                                                            CreateRequest(properties),
                                                            cache,
                                                            request =>
                                                            {
                                                                return request.Url.GetHashCode().ToString();
                                                            });
        }
    }
}
