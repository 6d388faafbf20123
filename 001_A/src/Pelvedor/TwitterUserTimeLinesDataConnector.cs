/*
 * Twitter data connector that follows several users with optional filters, both given as
 * comma-separated item properties.
 */
using System;
using System.Diagnostics.Contracts;

namespace Pelvedor
{
	using MonoTouch.Foundation;

	[DataConnector("Twitter", 3, "multiple users"), Preserve(AllMembers = true)]
    class TwitterUserTimeLinesDataConnector : DataConnector<ITwitterDataSource>
    {


        /// <summary>
        /// Concatenates the raw properties, so users "a,b" with filter "x" give the key "a,bx".
        /// </summary>
        protected override string MakeKey(ApplicationItem properties)
        {
            return properties["user"] + properties["filter"];
        }

        protected override ITwitterDataSource MakeDataSource(ApplicationItem properties)
        {
            // Empty entries are dropped, so "a,,b," yields two users; a missing or empty filter
            // leaves an empty filter array, and the manager receives 25 as its count.
            var users = properties["user"].Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            var filters = new string[0];
            if (!string.IsNullOrEmpty(properties["filter"]))
                filters = properties["filter"].Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            return new TwitterDataUseUsersAsFilterManager(users, filters, 25);
        }
    }
}
