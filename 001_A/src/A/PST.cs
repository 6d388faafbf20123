/*
 * Loads a paged feed and joins its pages into one growing list. Each page goes through the base
 * loader with a string cache key, by default the URL hash from IDC. RG restarts from the first
 * request when forced or when that request's cache is stale, and it drops any joined pages. YDC
 * keeps the joined list, gets the next request from GetNextPage and loads it without resetting.
 * RLC then appends the new page to the kept ones. A failed page raises PFT and stops further
 * paging until a later page succeeds.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace A {
	internal class PST<Y, I> : UST<Y, string, I>,MST {
		public delegate bool SST(Y DataObject, MGT currentRequest);

		public delegate MGT ZST(Y DataObject, MGT currentRequest);

		MGT firstRequest;
		public SST HasNextPage {
			get;
			set; 
		}

		public ZST GetNextPage {
			get;
			set;
		}
		/// <summary>
		/// The base is given a null key delegate; it is replaced here with createKey or, if none is
		/// given, with IDC.
		/// </summary>
		public PST(MGT request, DYT<string, I> cache, SST hasNextPage, ZST getNextPage, UST<Y, string, I>.XST createKey = null) : base(request, cache, null){
			firstRequest = request;
			CreateKeyDelegate = createKey ?? new UST<Y, string, I>.XST(IDC);
			GetNextPage = getNextPage;
			HasNextPage = hasNextPage;
		}
		bool forceRefresh;
		public override void RG(bool force = false) {
			forceRefresh = force;
			// base.ZJC is the staleness check, while the unqualified ZJC is this class's request
			// switch; together they reset paging back to the first page.
			if(force || base.ZJC(firstRequest)) {
				ZJC(firstRequest);
				allPages = null;
				loadedPages = null;
			}
			base.RG(force);
		}

		protected virtual string IDC(MGT request) {
			return request.Url.GetHashCode().ToString(); 
		}

		object loadedPages;
		object allPages;


		public override bool RLC<T> (out IList<T> list) {
			//if were a simple parse via cache, we can try the concatanted list, just in case it's cached...
			if(JFT && (list = allPages as IList<T>) != null) {
				return true;
			}
			if(ParseDataAsListHandler == null || JDC == null) {
				list = loadedPages as IList<T>;
				return list != null;
			}
			var page = ParseDataAsListHandler(typeof(T), JDC) as IList<T>;
			// Pages kept by YDC come first and the new page is appended after them, for example 20
			// kept items plus a 10 item page give one list of 30.
			if(loadedPages != null) {
				if(page != null) {						
					list = new List<T>(((IList<T>)loadedPages).Count+page.Count);
					(list as List<T>).AddRange(loadedPages as IList<T>);
					(list as List<T>).AddRange(page);
				} else {
					//Else just use the old one - no new page, no need to recreate the list...
					list = loadedPages as IList<T>;
				}

			} else {
				list = page;
			}
			allPages = list;
			JFT = true;
			return list != null;
		}

		public void ZJC(MGT request) {
			DataObject = null;
			if(Request != null) {
				GUT.G(Request,"Changing Page for request type");
			}
			Request = request;
		}

		public void  YDC() {
			loadedPages = allPages;
			// GDC is false once a page has failed or when no HasNextPage delegate is set, so
			// paging stops there.
			if(GetNextPage != null && GDC) {
				if(!JFT) {
					XF.O("cannot load next page, current page not loaded yet");
					return;
				}
				ZJC(GetNextPage(JDC, Request));
				// This calls base.RG so that this class's RG does not reset the request back to
				// the first page.
				base.RG(forceRefresh); 
			}
		}

		protected override void LDC() {
			pageFailed = false;
			base.LDC();
		}

		/// <summary>
		/// Marks the page as failed before the base handling runs, so GDC already reports no next
		/// page while PFT handlers run.
		/// </summary>
		protected override void FDC(object error , EGT source) {
			pageFailed = true;
			MWT.T(PFT, this, EventArgs.Empty);
			base.FDC(error, source);
		}

		bool pageFailed;

		public bool GDC {
			get {
				if(HasNextPage == null || pageFailed) {
					return false;
				}
				return HasNextPage(JDC, Request);
			}
		}

		public event EventHandler PFT;

		public override DateTime BDC {
			get {
				return Cache.U(firstRequest);
			}
		}
	}
}
