/*
 * A network data source that loads N through a string cache but first makes sure the KNN has an
 * access token. With a token, QP loads at once. Without one, it loads from the cache first only
 * when not forcing a refresh and the cache reports a time later than DateTime.MinValue for the
 * request. It then asks for a token asynchronously and loads again only if that request succeeds.
 */
using System;

namespace A
{
    internal sealed class YVL<N> : SCL<N, string> where N : class
    {
        private KNN authenticator;

        public YVL(Pelvedor.NetworkRequest dmrequest, NPL<string, string> cache, KNN instagram)
            : base(dmrequest, cache, null, null)
        {
            Authenticator = instagram;
        }

        public KNN Authenticator
        {
            get
            {
                return authenticator;
            }
            set
            {
                authenticator = value;
            }
        }
        private void OnAuthenticated()
        {
        }
        public override void QP(bool forceRefresh = false)
        {
            if (Authenticator.HasAccessToken())
            {
                OnAuthenticated();
                base.QP(forceRefresh);
                return;
            }
            if (!forceRefresh)
            {
                // Cache.W(Request) returning a time later than DateTime.MinValue lets the cached
                // data be shown while the token is fetched.
                if (Cache.W(Request) > DateTime.MinValue)
                {
                    base.QP(forceRefresh);
                }
            }
            // The token is requested even after a cached load. On success, base.QP runs again with
            // the same forceRefresh value; on failure, nothing further happens.
            Authenticator.GetAccessTokenAsync(delegate(bool su)
            {
                if (su)
                {
                    this.OnAuthenticated();
                    base.QP(forceRefresh);
                }
            });
        }
        protected override void HFN(object data, A.IDownloadRequest dmrequest)
        {
            // Forwards the received data unchanged to the base handling.
            base.HFN(data, dmrequest);
        }
    }
}
