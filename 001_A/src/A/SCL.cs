/*
 * Pages through a chain of requests on top of ICL: GetNextPage builds each page's request, and the
 * items of each page are joined onto those of earlier pages. QP restarts at firstRequest when a
 * refresh is forced or the first page's entry has expired, clearing the joined lists; NTN moves to
 * the next page. lastLoadFailed, set by HFN and cleared by VFN, stops LTN from offering further
 * pages after a failure, and GFN reports the first page's cache timestamp.
 */
using System;
using System.Collections.Generic;

namespace A
{
	internal class SCL<TResult, TRaw> : ICL<TResult, string, TRaw>, MCL where TResult : class where TRaw : class
	{
		/// <summary>
		/// Decides from the current object and request whether another page exists; only LTN calls
		/// it.
		/// </summary>
		public delegate bool XCL (TResult DataObject, Pelvedor.NetworkRequest currentRequest);
		public delegate Pelvedor.NetworkRequest YCL (TResult DataObject, Pelvedor.NetworkRequest currentRequest);

		private Pelvedor.NetworkRequest firstRequest;
		private XCL hasNextPage;
		private YCL getNextPage;
		/// <summary>
		/// Joined list of all pages loaded so far, reusable while YKL holds.
		/// </summary>
		private object mergedItems;
		/// <summary>
		/// Items of the earlier pages, the base that ZFN joins the newly loaded page onto.
		/// </summary>
		private object previousItems;
		/// <summary>
		/// Kept so that NTN loads later pages with the same refresh flag as the last QP.
		/// </summary>
		private bool refreshForced;
		private bool lastLoadFailed;

		public XCL HasNextPage {
			get {
				return this.hasNextPage;
			}
			set {
				this.hasNextPage = value;
			}
		}

		public YCL GetNextPage {
			get {
				return this.getNextPage;
			}
			set {
				this.getNextPage = value;
			}
		}

		private EventHandler failedHandlers;

		public event EventHandler GKL {
			add {
				EventHandler previous;
				EventHandler current = this.failedHandlers;
				do {
					previous = current;
					EventHandler combined = (EventHandler)Delegate.Combine (previous, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler> (ref this.failedHandlers, combined, previous);
				} while (current != previous);
			}
			remove {
				EventHandler previous;
				EventHandler current = this.failedHandlers;
				do {
					previous = current;
					EventHandler combined = (EventHandler)Delegate.Remove (previous, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler> (ref this.failedHandlers, combined, previous);
				} while (current != previous);
			}
		}

		public SCL (Pelvedor.NetworkRequest firstRequest, NPL<string, TRaw> cache, XCL hasNextPage, YCL getNextPage, PCL createKey = null) : base (firstRequest, cache, null)
		{
			this.firstRequest = firstRequest;
			// The base constructor received a null key delegate; when none is given, KTN supplies
			// one here.
			base.CreateKeyDelegate = ((createKey == null) ? new PCL (this.KTN) : createKey);
			this.GetNextPage = getNextPage;
			this.HasNextPage = hasNextPage;
		}

		public override void QP (bool forceRefresh = false)
		{
			this.refreshForced = forceRefresh;
			// base.YIN is the expiry check, while this.YIN swaps the request; they are different
			// methods sharing a name.
			if (forceRefresh || base.YIN (this.firstRequest)) {
				this.YIN (this.firstRequest);
				this.mergedItems = null;
				this.previousItems = null;
			}
			base.QP (forceRefresh);
		}

		protected virtual string KTN (Pelvedor.NetworkRequest request)
		{
			// The key depends only on the URL's hash code, written as decimal text.
			return request.Url.GetHashCode ().ToString ();
		}

		public override bool ZFN<TItem> (out IList<TItem> items)
		{
			bool result;
			// Reuses the joined list while YKL holds and the cast to the requested item type
			// succeeds.
			if (this.YKL && (items = (this.mergedItems as IList<TItem>)) != null) {
				result = true;
			} else if (base.ParseDataAsListHandler == null || base.FTN == null) {
				// With nothing to parse, the earlier pages' items are still returned.
				items = (this.previousItems as IList<TItem>);
				result = (items != null);
			} else {
				IList<TItem> parsed = base.ParseDataAsListHandler (typeof(TItem), base.FTN) as IList<TItem>;
				if (this.previousItems != null) {
					if (parsed != null) {
						// Example: 20 earlier items and 10 parsed items give a new list of
						// capacity 30, holding the 20 followed by the 10.
						items = new List<TItem> ((this.previousItems as IList<TItem>).Count + parsed.Count);
						((List<TItem>)items).AddRange (this.previousItems as IList<TItem>);
						((List<TItem>)items).AddRange (parsed);
					} else {
						// A page that parses to no list leaves the earlier items unchanged.
						items = this.previousItems as IList<TItem>;
					}
				} else {
					items = parsed;
				}
				this.mergedItems = items;
				this.YKL = true;
				result = (items != null);
			}
			return result;
		}

		public void YIN (Pelvedor.NetworkRequest nextRequest)
		{
			// Clearing DataObject also clears YKL; the old request's events are unwired before it
			// is replaced.
			base.DataObject = null;
			if (this.Request != null) {
				Pelvedor.AndroidExtensions.UnwireEvents (this.Request, OJK.N (116881));
			}
			this.Request = nextRequest;
		}

		/// <summary>
		/// Loads the next page only when a next page exists and the current page's items are
		/// already joined; previousItems is captured just before the request changes, so the
		/// joining step in ZFN adds the new page to it, and a reload of the current page is
		/// never joined onto itself.
		/// </summary>
		public void NTN ()
		{
			if (this.GetNextPage != null && this.LTN) {
				if (!this.YKL) {
					YK.V (OJK.N (116912), System.Array.Empty<object> ());
					return;
				}
				this.previousItems = this.mergedItems;
				this.YIN (this.GetNextPage (base.FTN, this.Request));
				base.QP (this.refreshForced);
			}
		}

		protected override void VFN ()
		{
			// A successful load lets LTN offer further pages again.
			this.lastLoadFailed = false;
			base.VFN ();
		}

		protected override void HFN (object error, A.IDownloadRequest failedRequest)
		{
			this.lastLoadFailed = true;
			// The GKL subscribers are raised through XSL.Q before the base failure handling and
			// any fallback load.
			XSL.Q<EventHandler> (this.failedHandlers, this, EventArgs.Empty);
			base.HFN (error, failedRequest);
		}

		public bool LTN {
			get {
				// False when there is no HasNextPage delegate or the last load failed; otherwise
				// the delegate decides from the current object and request.
				return this.HasNextPage != null && (!this.lastLoadFailed && this.HasNextPage (base.FTN, this.Request));
			}
		}

		public override DateTime GFN {
			get {
				// Measured on firstRequest, so the whole paged list ages from when its first page
				// was cached.
				return this.Cache.W (this.firstRequest);
			}
		}
	}
}
