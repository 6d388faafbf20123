/*
 * Downloads Facebook data through a shared cache while keeping the request URL in step with the
 * session's current access token. The first URL seen is kept as a template, and its {access_token}
 * placeholder is replaced before each download. When the token is invalid, Refresh runs the base
 * refresh if the cache holds an earlier update, or shows a loading state, then asks the session
 * for a token and downloads once it arrives. Responses fetched with a substituted token are
 * checked for Facebook errors, and a token error resets the session's token so the next Refresh
 * requests a new one.
 */
using System;

namespace Pelvedor
{
    internal sealed class FacebookDownloadConnector<T> : CachedDownloadConnector<T, string>
    {
        private const string AccessTokenPlaceholder = "{access_token}";

        private FacebookSession session;

        /// <summary>
        /// Set from Request.Url on the first call only, so later substitutions start from the
        /// placeholder rather than from an already filled URL.
        /// </summary>
        private string urlTemplate;

        public FacebookDownloadConnector(FileDownloadRequest request, FileCache<string, string> cache, FacebookSession session) : base(request, cache, null, null, null)
        {
            this.session = session;
        }

        /// <summary>
        /// Builds the request URL from the original URL with the placeholder, so every call
        /// puts the current token into the URL.
        /// </summary>
        private void applyAccessToken()
        {
            if (urlTemplate == null)
            {
                urlTemplate = Request.Url;
            }
            Request.Url = urlTemplate.Replace(AccessTokenPlaceholder, session.AccessToken);
        }

        public override void Refresh(bool force = false)
        {
            if (session.IsTokenValid)
            {
                applyAccessToken();
                base.Refresh(force);
                return;
            }

            // With force set, both the cached refresh and the loading state are skipped, and only
            // the token request below runs.
            if (!force)
            {
                if (Cache.GetLastUpdate(Request) > DateTime.MinValue)
                {
                    base.Refresh(force);
                }
                else
                {
                    ShowLoading();
                }
            }

            session.RequestToken((success, response) =>
            {
                if (success)
                {
                    applyAccessToken();
                    base.Refresh(force);
                    return;
                }
                OnDataReceived(response, Request);
            });
        }

        protected override void OnDataReceived(object response, DownloadRequest request)
        {
            base.OnDataReceived(response, request);

            if (request != null)
            {
                // A URL that still holds the placeholder never had a token applied, so its
                // response is not checked for Facebook or token errors.
                if (!request.Url.Contains(AccessTokenPlaceholder))
                {
                    string error;
                    if (FacebookSession.TryGetError(response, out error))
                    {
                        AppLog.Info("Facebook error: " + error);
                    }
                    if (session.IsTokenError(response))
                    {
                        session.ResetToken();
                    }
                }
            }
        }
    }
}
