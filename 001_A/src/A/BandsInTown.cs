/*
 * Builds Bands In Town event requests for one channel. The artist name is taken from the channel's
 * "Channel" value, with a fixed default when it is absent. The date window runs from six months
 * ago to one year ahead. Create wraps the request in a Cache object backed by a static file store,
 * so every instance shares one cache file.
 */
#region Using statements

using Pelvedor;
using Pelvedor.DataModels;
using A.J;

using System.Collections.Generic;
using System.IO;
using System;

#endregion

namespace A
{
    [Events("Events", 2, "Bands In Town")]
    sealed class BandsInTown : JsonProvider<IEvents>
    {
        /// <summary>
        /// Placeholders: {0} is the URL-escaped artist, {1} and {2} are the start and end dates of
        /// the window.
        /// </summary>
        internal const string bandsintown_format = "http://api.bandsintown.com/artists/{0}/events.json?api_version=2.0&app_id=APP_ID_PLACEHOLDER&date={1},{2}";

        #region Private members

        /// <summary>
        /// Static store shared by all instances: 10 items in memory, saved to
        /// Events\BandsInTown.cache, empty string as default, and one-hour validity. Streams are
        /// read whole into a string.
        /// </summary>
        internal static SwappableMemoryCachedFileStore<string, string> Cache = new SwappableMemoryCachedFileStore<string, string>(10, "Events\\BandsInTown.cache", string.Empty, (m) => {
            using (var sr = new StreamReader(m))
            {
                return sr.ReadToEnd();
            }
        }, new TimeSpan(1, 0, 0), 8, null);

        protected WebCommand BandsInTownRequest (HubChannel V)
        {
            var DataSource = this.ResolveLink (V);

            // AddMonths clamps to the last valid day of the target month, so a day that does not
            // exist there falls back to the month's end.
            var SnapShot = DateTime.Now;
            SnapShot = SnapShot.AddMonths (-6);
            var From = SnapShot.ToString ("yyyy-MM-dd");

            SnapShot = DateTime.Now;
            SnapShot = SnapShot.AddYears (1);
            var To = SnapShot.ToString ("yyyy-MM-dd");
                        
            // The command key is the hash of the unescaped artist name, so requests for the same
            // artist share a key within one process.
            return new WebCommand (string.Format (bandsintown_format,
                UrlHelper.SafeUri (DataSource), From, To),
                DataSource.GetHashCode ().ToString ());
        }
        #endregion


   
        protected override string ResolveLink (HubChannel Q)
        {
            // An empty string is kept as is; only a null value falls back to the default artist.
            return Q["Channel"] ?? "PetShop Boys";
        }


        protected override IEvents Create (HubChannel Q)
        {
            var WCOmmand = BandsInTownRequest (Q);
            return new Cache<List<BandsInTownRootObject>, string, string> (WCOmmand, Cache, (s) => (s.Url).GetHashCode().ToString());
        }
    }
}
