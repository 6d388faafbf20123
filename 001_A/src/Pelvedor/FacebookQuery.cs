/*
 * Fetches through the base HTTP query, swapping a placeholder in the request URL for the
 * connector's access token when one exists; otherwise it serves cached data or signals loading,
 * then asks the connector for a token. Responses to token-bearing URLs are checked for errors, and
 * an access-token error clears the stored token.
 */
namespace Pelvedor
{
    using System;

    /// <summary>
    /// A query against the Facebook graph that inserts the access token when one is available.
    /// </summary>
    internal sealed partial class FacebookQuery<T> : HttpQuery<T, string>
    {
        private ApiConnector connector;

        public FacebookQuery(Request request, RequestSettings<string, string> settings, ApiConnector connector)
            : base(request, settings, null, null, null)
        {
            this.connector = connector;
        }

        private void InsertAccessToken()
        {
            Request.Url = Request.Url.Replace(StringResources.Get(492667), this.connector.AccessToken);
        }

        /// <summary>
        /// Without a token, a non-forced call returns cached data only if the cache was updated
        /// before, else notifies loading; a token request always follows, and OnAccessTokenReceived
        /// gets the original forceRefresh flag.
        /// </summary>
        public override void Get(bool forceRefresh = false)
        {
            if (this.connector.HasAccessToken)
            {
                this.InsertAccessToken();
                base.Get(forceRefresh);
                return;
            }

            if (!forceRefresh)
            {
                if (Cache.GetLastUpdated(Request) > DateTime.MinValue)
                {
                    base.Get(forceRefresh);
                }
                else
                {
                    this.NotifyLoading();
                }
            }

            this.connector.RequestAccessToken((success, result) => this.OnAccessTokenReceived(success, result, forceRefresh));
        }

        protected override void OnResponseReceived(object response, RequestBase request)
        {
            base.OnResponseReceived(response, request);

            // Only URLs whose placeholder was already replaced, meaning they were sent with a
            // token, are checked for errors here.
            if (request != null && !request.Url.Contains(StringResources.Get(492667)))
            {
                string message;
                if (ApiConnector.TryGetError(response, out message))
                {
                    Logger.Log(StringResources.Get(492696) + message, new object[0]);
                }

                if (this.connector.IsAccessTokenError(response))
                {
                    this.connector.ClearAccessToken();
                }
            }
        }
    }
}
