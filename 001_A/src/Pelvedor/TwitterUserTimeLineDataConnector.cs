/*
 * Twitter data connector for a single user's timeline: the User property keys the connector and
 * names the user for TwitterDataUserManager, with 40 as the count. The static cache reads each
 * response stream into a string and is given a five-minute TimeSpan.
 */
using System;
using System.IO;

namespace Pelvedor
{
	using MonoTouch.Foundation;

	#region user

	[DataConnector("Twitter", 1, "timeline"), Preserve(AllMembers = true)]
    class TwitterUserTimeLineDataConnector : DataConnector<TwitterDataUserManager>
    {
        protected override string MakeKey(ApplicationItem properties)
        {
            return properties["User"];
        }

		protected override TwitterDataUserManager MakeDataSource(ApplicationItem properties)
        {
            return new TwitterDataUserManager(properties["User"],40);
        }

        internal static UrlCache<string, string> cache = new UrlCache<string, string>(25, "TwitterSearchCache", string.Empty, s => { using (var sr = new StreamReader(s)) { return sr.ReadToEnd(); } }, new TimeSpan(0, 5, 0));
    }

    #endregion
}
