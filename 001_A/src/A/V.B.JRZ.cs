/*
 * Refreshes a cached string download once a shared lock wrapper allows it, so callers that share
 * one XDD coordinate their refreshes.
 */
namespace A
{
    using System;
    using System.Collections.Concurrent;
    using System.Diagnostics.CodeAnalysis;

    internal sealed class IRZ<T> : HOZ<T, string>
    {
        private XDD lockWrapperField;

        public IRZ(SAZ request, DCZ<string, string> identity, XDD lockWrapper)
            : base(request, identity, null, null, null)
        {
            SID = lockWrapper;
        }

        public XDD SID
        {
            get
            {
                return lockWrapperField;
            }

            set
            {
                lockWrapperField = value;
            }
        }

        private void PrepareRefresh()
        {
        }

        /// <summary>
        /// When SID.T() is true, the refresh runs at once and returns. Otherwise, unless failures
        /// are being reset, a request the cache timestamps later than DateTime.MinValue is
        /// refreshed straight away. The method then asks SID.I for the lock and refreshes again
        /// only if the lock is acquired.
        /// </summary>
        public override void RA(bool resetFailures = false)
        {
            if (SID.T())
            {
                PrepareRefresh();
                base.RA(resetFailures);
                return;
            }

            if (!resetFailures)
            {
                if (Cache.H(Request) > DateTime.MinValue)
                {
                    base.RA(resetFailures);
                }
            }

            SID.I(acquired =>
            {
                if (acquired)
                {
                    PrepareRefresh();
                    base.RA(resetFailures);
                }
            });
        }

        protected override void KBD(object sender, OAZ request)
        {
            base.KBD(sender, request);
        }
    }
}
