/*
 * Runs a request whose URL may hold a {FEEDID} placeholder that has to be filled from a resolver
 * before the fetch. When feedIdResolver.U is true, the placeholder is filled and the base request
 * runs at once. Otherwise feedIdResolver.U is called with a callback: on success it fills the
 * placeholder and runs the base request, and on failure it passes the error to GWL.
 */
using A;
using System;

namespace Pelvedor
{
    internal sealed class FeedIdRequest<T> : YQL<T, string>
    {
        private DLE feedIdResolver;

        public FeedIdRequest(RJE request, VGE<string, string> cache, DLE resolver)
            : base(request, cache, null, null, null)
        {
            feedIdResolver = resolver;
        }

        private void ApplyFeedId()
        {
            Request.Url = Request.Url.Replace("{FEEDID}", feedIdResolver.R);
        }

        public override void RN(bool refresh = false)
        {
            if (feedIdResolver.U)
            {
                ApplyFeedId();
                base.RN(refresh);
                return;
            }
            else if (!refresh)
            {
                if (Cache.U(Request) > System.DateTime.MinValue)
                {
                    base.RN(refresh);
                }
                else
                {
                    TWL();
                }
            }
            //continue with attempt to query for information
            feedIdResolver.U((resolved, error) =>
            {
                if (resolved)
                {
                    ApplyFeedId();
                    RunRequest(refresh);
                }
                else
                    GWL(error, Request);
            });
        }

        protected override void GWL(object error, XJE request)
        {
            base.GWL(error, request);
            if (request != null)
            {
                // The resolver checks run only after the placeholder has been replaced; while the
                // URL still holds {FEEDID}, handling stops after the base step.
                if (!request.Url.Contains("{FEEDID}"))
                {
                    string videoCode;
                    if (DLE.U(error, out videoCode))
                    {
                        QXL.LE("Error resolving youtube id for url: " + videoCode, new object[0]);
                    }
                    if (feedIdResolver.X(error))
                    {
                        feedIdResolver.R();
                    }
                }
            }
        }

        private void RunRequest(bool refresh)
        {
            base.RN(refresh);
        }
    }
}
