/*
 * Decides from a node's feedurl field whether a Flickr source is a URL, a user or a search phrase,
 * and builds a FlickrManager for it. BPL computes both the key and FlickrSearchOption, and WPL
 * depends on that side effect. A static cache is created once for all instances, and it reads
 * stream bodies as strings.
 */
using System.Linq;
using System.IO;
using System.Web;
using System;
using System.Text.RegularExpressions;

namespace Pelvedor
{
    [Pelvedor.DataConnector("Foto", 1, "Flickr")]
    [Pelvedor.Preserve(AllMembers = true)]
    internal sealed class FlickrAction : PLE<A.FlickrManager>
    {
        internal static UrlCache<string, string> ResponseCache;

        static FlickrAction()
        {
            // Cached responses live for one hour (TimeSpan 1,0,0). The other arguments are as UrlCache
            // defines them.
            FlickrAction.ResponseCache = new UrlCache<string, string>(5, "flickr", string.Empty, FlickrAction.ReadStreamToString, new System.TimeSpan(1, 0, 0), 8, null);
        }

        private Pelvedor.FlickrSearchOption FlickrSearchOption
        {
            get;
            set;
        }

        protected override string BPL(Pelvedor.ApplicationItem node)
        {
            string googleMapsCoords = node["feedurl"];

            var split = node["feedurl"].Split(new char[] { ',' });

            var groups = Regex.Match(googleMapsCoords, @"(http(s)?:\/\/)(\w+(-\w+)*\.)+\w{2,7}((\/\w+)*\/?(\?\w+=\w+(&\w+=\w+)*)?)?", (RegexOptions.IgnoreCase | RegexOptions.Multiline)).Groups;

            // Example: "someuser" has one comma part, no URL match and no slash, so it becomes
            // User and is returned raw. "flickr.com/photos/x" has a slash, so it is a Url,
            // returned raw because the scheme-based regex found nothing.
            if (split.Count() < 2)
            {
                if (IsFlickrUrl(node["feedurl"]) || groups[0].Success)
                {
                    FlickrSearchOption = Pelvedor.FlickrSearchOption.Url;
                    return groups[0].Success ? groups[0].Value : node["feedurl"];
                }
            }

            // Any input with a comma lands here as SearchPhrase; for example, "paris,eiffel" is
            // returned URL-encoded as "paris%2ceiffel".
            FlickrSearchOption = ((split.Length != 1) ? FlickrSearchOption.SearchPhrase : FlickrSearchOption.User);

            if (FlickrSearchOption != FlickrSearchOption.User)
            {
                return HttpUtility.UrlEncode(node["feedurl"]);
            }

            return node["feedurl"];
        }

        protected override A.FlickrManager WPL(Pelvedor.ApplicationItem node)
        {
            FlickrSearchOption = Pelvedor.FlickrSearchOption.Url;
            // Arguments are evaluated left to right, so BPL runs and overwrites the option set
            // just above before FlickrSearchOption is read.
            return new A.FlickrManager("FLICKR_API_KEY", this.BPL(node), FlickrSearchOption);
        }

        /// <summary>
        /// True when the text holds an http(s) URL anywhere or contains at least one slash.
        /// </summary>
        private bool IsFlickrUrl(string url)
        {
            var rx = new Regex(@"(http(s)?:\/\/)(\w+(-\w+)*\.)+\w{2,7}((\/\w+)*\/?(\?\w+=\w+(&\w+=\w+)*)?)?", (RegexOptions.IgnoreCase | RegexOptions.Multiline));

            var matches = rx.Matches(url);

            if (matches.Count > 0)
            {
                return true;
            }

            var strs = url.Split(new string[] { @"/" }, StringSplitOptions.None);
            return strs.Count() > 1;
        }

        private static string ReadStreamToString(MemoryStream stream)
        {
            using (var sr = new StreamReader(stream))
            {
                return sr.ReadToEnd();
            }
        }
    }
}
