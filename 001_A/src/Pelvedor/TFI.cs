/*
 * Loads paged data with string cache keys, taken by default from the hash of the request URL.
 * Besides the current request it remembers the first request. A forced or expired reload starts
 * again from page one, unless a fallback reload is in progress. LZI moves the combined list into
 * previousPages, swaps in the request built by GetNextPage and loads it. PKI then appends the new
 * page to the earlier ones. A failed load stops further paging until a later parse succeeds.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.Utilities;
using Pelvedor.Helpers;
using System.Collections;

namespace Pelvedor
{
    internal class TFI<TData, TRaw> : DFI<TData, string, TRaw>, KFI
    {
        public delegate NetworkRequest YFI(TData DataObject, NetworkRequest currentRequest);
        public delegate bool ZFI(TData DataObject, NetworkRequest currentRequest);

        /// <summary>
        /// The page-one request: reloads return to it, and SKI reports its cache age.
        /// </summary>
        private NetworkRequest firstRequest;
        /// <summary>
        /// Items of every page before the current one; LZI fills it from combinedPages.
        /// </summary>
        private object previousPages;
		/// <summary>
		/// The previous pages plus the current page, reused by PKI while XXU is true.
		/// </summary>
		private object combinedPages;

        /// <summary>
        /// Remembers the forceReload of the last AY call, so LZI loads the next pages in the same
        /// mode.
        /// </summary>
        private bool reloadRequested;
		private bool lastLoadFailed;
		/// <summary>
		/// True only while UZI runs, so an AY reached through the base fallback does not reset to
		/// the first page.
		/// </summary>
		private bool continuingWithFallback;

		public event EventHandler EHU;

        
        public TFI(NetworkRequest request, UrlCache<string, TRaw> cache, ZFI hasNextPage, YFI getNextPage, DFI<TData, string, TRaw>.EFI createKey = null)
            : base(request, cache, null)
        {
            firstRequest = request;
            // The base constructor received no key delegate, so one is assigned here, defaulting
            // to QZI.
            CreateKeyDelegate = createKey ?? new DFI<TData, string, TRaw>.EFI(QZI);

            GetNextPage = getNextPage;
            HasNextPage = hasNextPage;
        }
	    		
		public ZFI HasNextPage { get; set; }
		public YFI GetNextPage { get; set; }

        public override void AY(bool forceReload = false)
        {            
			reloadRequested = forceReload;

            // base.TZI is the expiry test; the TZI called next is this class's hiding method,
            // which replaces the request and clears the parsed data.
            if (!continuingWithFallback && (forceReload || base.TZI(firstRequest)))
			{
                TZI(firstRequest);
                combinedPages = null; // Delete the join of the data sets.
                previousPages = null; // Delete last results.
            }

            base.AY(forceReload);
        }


        protected virtual string QZI(NetworkRequest request)
        {
            // The key is the URL string's hash written as decimal text.
            return request.Url.GetHashCode().ToString();
		}
		
		/// <summary>
		/// When previousPages holds 20 items and the current page has 10, a new list of 30 is
		/// built. A null page returns only the earlier pages. Without a handler or parsed data,
		/// previousPages is returned as it is and nothing is stored.
		/// </summary>
		public override bool PKI<TItem>(out IList<TItem> list)
        {
            // Use existing dataset.
			if (XXU && (list = combinedPages as IList<TItem>) != null)
                return true;

            if (ParseDataAsListHandler == null || EZI == null)
			{
				list = previousPages as IList<TItem>;
                return list != null;
            }


            // Create a new dataset by combining pages
            var page = ParseDataAsListHandler(typeof(TItem), EZI) as IList<TItem>;
            if (previousPages != null)
            {
                if (page != null)
                {
                    list = new List<TItem>((previousPages as IList<TItem>).Count + page.Count);
                    (list as List<TItem>).AddRange(previousPages as IList<TItem>);
                    (list as List<TItem>).AddRange(page);
                }
                else
                    list = previousPages as IList<TItem>;
            }
            else
                list = page;


            combinedPages = list;
            XXU = true;
            return (list != null);
        }

		// Replace a Request - keep the old object.
		public new void TZI(NetworkRequest request)
		{
			// Clear cached value, since we are about to load a new request.
            DataObject = null;
            
            // The old request's events are released before it is replaced.
            if (Request != null)
                Request.UnwireEvents(WEB.U(484518));

			Request = request;
		}

		// Load more method. Downloads the next page.
		public void LZI()
		{
            // The copy is taken before any check, so previousPages moves forward even when no next
            // page is loaded.
            previousPages = combinedPages;

            if (GetNextPage == null || !RZI)
                return;

            // XXU must be true, meaning PKI has combined the current page since DataObject last
            // changed; otherwise previousPages would lack the current page, so the load is
            // refused.
            if (!XXU)
            {
                ZWI.C(WEB.U(484549));
                return;
            }

            // TZI clears DataObject, so base.AY will parse the new page as soon as the cache has
            // it.
            TZI(GetNextPage(EZI, Request));
            base.AY(reloadRequested);
		}

      
        // If we should attempt to load the next page or not.
		public bool RZI
		{
			get
			{
                // A failed load blocks paging until a successful parse resets the flag in IZI.
                return HasNextPage != null && !lastLoadFailed && HasNextPage(EZI, Request);
			}
		}

        protected override void IZI()
        {
            // A successful parse clears the failure flag, which lets RZI allow paging again.
            lastLoadFailed = false;
            base.IZI();
        }
        protected override void UZI(object error, Pelvedor.IDataRequest request)
        {
            lastLoadFailed = true;
			EHU.SafeInvoke(this, EventArgs.Empty);
            // The base reloads with the fallback request, which AY then keeps.
            continuingWithFallback = true;
            try
            {
                base.UZI(error, request);
            }
            finally
            {
                // Resetting in finally keeps the flag from staying set if the base handler throws.
                continuingWithFallback = false;
            }
        }

        public override DateTime SKI
        {
            get
            {
                // Age is taken from the first page, the same request AY checks for expiry.
                return Cache.DataAge(firstRequest);
            }
        }
    }
}
