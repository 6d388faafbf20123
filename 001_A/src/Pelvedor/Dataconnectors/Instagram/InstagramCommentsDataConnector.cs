/*
 * Connector, registered as InstagramComments, that builds a data source for the comments of one
 * Instagram post. It is keyed by the post id and fetches a single page using the shared Instagram
 * access token.
 */
using System;
using System.Collections.Generic;
using Pelvedor.DataModels;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Animation;
using Foundation;


namespace Pelvedor.Dataconnectors.Instagram
{
    [DataConnector("InstagramComments", 0, "Instagram comments")]
    [Preserve(AllMembers = true)]
    class InstagramCommentsDataConnector : DataConnector<IDataSource>
    {
        protected override string MakeKey(ApplicationItem properties)
        {
            return properties["post"] ?? string.Empty;
        }

        protected override IDataSource MakeDataSource(ApplicationItem properties)
        {
            // Without a post value, no data source is made and null is returned.
            if (string.IsNullOrEmpty(properties["post"]))
                return null;

            var url = String.Format("https://api.instagram.com/v1/media/{0}/comments?access_token={1}", properties["post"], Pelvedor.InstagramDataConnector.Access.Token);
            var network = new NetworkRequest(url, url.GetHashCode().ToString(), "Instagram/comments", null, null);
            // The source never reports a next page, so only the first page of comments is fetched,
            // and a reply without data yields an empty list instead of null.
            return new InstagramDataSource<InstagramCommentRootObject<Caption>>(network, Pelvedor.InstagramDataConnector.Instance.cache, Pelvedor.InstagramDataConnector.Access)
            {
                HasNextPage = (rootObject, request) => { return false; },
                ParseDataAsListHandler = (Type type, InstagramCommentRootObject<Caption> x) => {
                    return x.data ?? new List<Caption>();
                }
            };
        }
    }
}
