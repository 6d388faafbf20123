/*
 * A paged JSON downloader that fetches only once its KeyKeeper reports authorization, and asks for
 * authorization when it is missing.
 */
using Pelvedor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;

namespace A
{
    /// <summary>
    /// JSON-Downloader, der vor dem Abruf die Anmeldung prüft
    /// </summary>
    internal sealed class AuthorizedJsonDownloader<T> : PagedJsonDownloader<T, string>
    {
        public AuthorizedJsonDownloader(JsonRequest request, CacheSpec<string, string> cacheSpec, KeyKeeper auth) : base(request, cacheSpec, null, null, null)
        {
            Auth = auth;
        }

        public KeyKeeper Auth
        {
            get;
            set;
        }

        private void OnAuthorized()
        {
        }

        public override void Download(bool force = false)
        {
            // When already authorized, the download runs once and the method returns.
            if (Auth.IsAuthorized())
            {
                OnAuthorized();
                base.Download(force);
                return;
            }

            // Unless forced, already cached data is loaded first so something can show while
            // authorization runs. After a successful authorization the download runs again; on
            // failure nothing further happens.
            if (!force)
            {
                if (Cache.GetTimestamp(Request) > DateTime.MinValue)
                {
                    base.Download(force);
                }
            }

            Auth.Authorize((success) =>
            {
                if (success)
                {
                    OnAuthorized();
                    base.Download(force);
                }
            });
        }

        protected override void OnDataReceived(object data, BaseRequest request)
        {
            base.OnDataReceived(data, request);
        }
    }

}
