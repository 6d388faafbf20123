/*
 * Supplies the Facebook events widget with a connector that downloads the events the token's owner
 * attends. GetCacheKey and CreateOnlineConnector read the same token property. A widget without a
 * token gets the empty string as its cache key and no connector at all.
 */
using System;

namespace Pelvedor
{
    [KwcWidget("Events", 4, "Facebook")]
    [Preserve(AllMembers = true)]
    sealed class EventsKwcDataSource : OnlineKwcDataSource<OnlineConnector>
    {
        protected override string GetCacheKey(KwcDataSource kwc)
        {
            string accessToken = kwc[KwcPropertyCollection.KEY_FB_ACCESS_TOKEN];
            if (accessToken == null)
                accessToken = string.Empty;

            return accessToken;
        }

        protected override OnlineConnector CreateOnlineConnector(KwcDataSource kwc)
        {
            string accessToken = kwc[KwcPropertyCollection.KEY_FB_ACCESS_TOKEN];

            // Date from 6 month in the past till 6 month from now.
            if (string.IsNullOrEmpty(accessToken))
            {
                return null; // WIDGET_EVENTS_FACEBOOK without valid token
            }

            // The window runs six months either side of now, each bound converted to Unix seconds
            // and truncated to int. The token value forms the first path segment.
            string ulr = FacebookService.Session.CreateUrl($@"{accessToken}/events/attending?since={(int)Utils.DateTimeToUnix(DateTime.Now.AddMonths(-6))}&until={(int)Utils.DateTimeToUnix(DateTime.Now.AddMonths(6))}", false);

            return new FacebookDownloadConnector<FacebookModel.RootObject<FacebookModel.Event>>(new FileDownloadRequest(ulr, ulr.GetHashCode().ToString(), KwcPropertyCollection.WIDGET_EVENTS_FACEBOOK, null, null), FacebookService.Session.Cache, FacebookService.Session);
        }

    }
}
