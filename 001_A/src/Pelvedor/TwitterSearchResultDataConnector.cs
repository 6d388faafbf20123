/*
 * Twitter data connector for hashtag search: the item's user property serves both as the connector
 * key and as the term handed to TwitterDataHashtagManager, with 40 as the count. Its static cache
 * reads each response stream fully into a string.
 */
using System;
using System.IO;
using System.Diagnostics.Contracts;

namespace Pelvedor
{
	using MonoTouch.Foundation;

	[DataConnector("Twitter", 2, "hash"), Preserve(AllMembers = true)]
    class TwitterSearchResultDataConnector : DataConnector<ITwitterDataSource>
    {
        protected override string MakeKey(ApplicationItem properties)
        {
            return properties["user"];
        }

        protected override ITwitterDataSource MakeDataSource(ApplicationItem properties)
        {
            return new TwitterDataHashtagManager(properties["user"],40);
        }

        internal static UrlCache<string, string> cache = new UrlCache<string, string>(25, "TwitterSearchCache", string.Empty, s => { using (var sr = new StreamReader(s)) { return sr.ReadToEnd(); } }, new TimeSpan(0, 5, 0));
    }
}
