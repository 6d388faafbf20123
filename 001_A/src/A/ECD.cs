/*
 * Loads a list in pages through the base OCD loader, starting from the first request and then
 * using the request each page produces. NRJ saves the items gathered so far, asks GetNextPage for
 * the following request and loads it. VRJ then parses the new data, appends it to the saved items
 * and caches the merged list. KX starts again from the first request and drops the gathered items,
 * unless a failure is being handled with a fallback request. A failed load raises HUD and stops
 * further paging until a later load clears the flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace A
{
	internal class ECD<TData, TResult> : OCD<TData, string, TResult>, FCD
	{
		public delegate Pelvedor.NetworkRequest BCD(TData DataObject, Pelvedor.NetworkRequest currentRequest);

		public delegate bool SCD(TData DataObject, Pelvedor.NetworkRequest currentRequest);

		private ECD<TData, TResult>.SCD hasNextPage;

		private ECD<TData, TResult>.BCD getNextPage;

		private Pelvedor.NetworkRequest firstRequest;

		private object previousItems;

		private object loadedItems;

		private bool forceReload;

		private bool loadFailed;

		private bool continuingWithFallback;

		public ECD<TData, TResult>.SCD HasNextPage
		{
			get
			{
				return this.hasNextPage;
			}
			set
			{
				this.hasNextPage = value;
			}
		}

		public ECD<TData, TResult>.BCD GetNextPage
		{
			get
			{
				return this.getNextPage;
			}
			set
			{
				this.getNextPage = value;
			}
		}

		public event EventHandler HUD;

		public override void KX(bool force = false)
		{
			this.forceReload = force;
			// The reset happens on a forced load or when the base FQJ check on the first request
			// returns true. While a failure is being handled, the current request is kept.
			if (!this.continuingWithFallback && (force || base.FQJ(this.firstRequest)))
			{
				this.FQJ(this.firstRequest);
				this.loadedItems = null;
				this.previousItems = null;
			}
			base.KX(force);
		}

		public ECD(Pelvedor.NetworkRequest request, YYD<string, TResult> cache, ECD<TData, TResult>.SCD hasNextPage, ECD<TData, TResult>.BCD getNextPage, OCD<TData, string, TResult>.LCD createKey = null) : base(request, cache, null)
		{
			this.firstRequest = request;
			OCD<TData, string, TResult>.LCD createKeyDelegate = createKey;
			if (createKey == null)
			{
				createKeyDelegate = new OCD<TData, string, TResult>.LCD(this.QRJ);
			}
			base.CreateKeyDelegate = createKeyDelegate;
			this.GetNextPage = getNextPage;
			this.HasNextPage = hasNextPage;
		}

		protected virtual string QRJ(Pelvedor.NetworkRequest request)
		{
			// The cache key is the decimal text of the URL's hash code.
			return request.Url.GetHashCode().ToString();
		}

		public override bool VRJ<TItem>(out IList<TItem> items)
		{
			// Once IUD is set, the cached merged list is returned without parsing again.
			if (this.IUD)
			{
				items = (this.loadedItems as IList<TItem>);
				if (items != null)
				{
					return true;
				}
			}
			// With no parser or no data, only the items from earlier pages can be returned.
			if (base.ParseDataAsListHandler == null || this.ZRJ == null)
			{
				items = (this.previousItems as IList<TItem>);
				return items != null;
			}
			{
				IList<TItem> list = base.ParseDataAsListHandler(typeof(TItem), this.ZRJ) as IList<TItem>;
				if (this.previousItems != null)
				{
					if (list != null)
					{
						// For example, 20 saved items and a 10-item page give one list of 30, with
						// the earlier pages first.
						items = new List<TItem>((this.previousItems as IList<TItem>).Count + list.Count);
						(items as List<TItem>).AddRange(this.previousItems as IList<TItem>);
						(items as List<TItem>).AddRange(list);
					}
					else
					{
						items = (this.previousItems as IList<TItem>);
					}
				}
				else
				{
					items = list;
				}
				this.loadedItems = items;
				this.IUD = true;
				return items != null;
			}
		}

		public void FQJ(Pelvedor.NetworkRequest request)
		{
			base.DataObject = default(TData);
			if (base.Request != null)
			{
				// Handlers are detached from the outgoing request before it is replaced.
				global::Pelvedor.AndroidExtensions.UnwireEvents(base.Request, KNU.D(117700));
			}
			base.Request = request;
		}

		public void NRJ()
		{
			// These items are saved before the request changes so VRJ can put them ahead of the
			// next page.
			this.previousItems = this.loadedItems;
			if (this.GetNextPage != null)
			{
				if (this.YRJ)
				{
					// Paging requires IUD, which VRJ sets after parsing the current page, because
					// GetNextPage reads that page's data.
					if (!this.IUD)
					{
						IU.W(KNU.D(117731), new object[0]);
						return;
					}
					this.FQJ(this.GetNextPage(this.ZRJ, base.Request));
					base.KX(this.forceReload);
				}
			}
		}

		protected override void RRJ()
		{
			this.loadFailed = false;
			base.RRJ();
		}

		protected override void GRJ(object sender, Pelvedor.IDataRequest request)
		{
			// This is set before the base handler runs, so YRJ reports no next page.
			this.loadFailed = true;
			global::Pelvedor.EventHandlerExtensions.SafeInvoke(this.HUD, this, EventArgs.Empty);
			// The base reloads with the fallback request, which KX then keeps.
			this.continuingWithFallback = true;
			try
			{
				base.GRJ(sender, request);
			}
			finally
			{
				// The finally block makes later KX calls reset normally even if the base handler
				// throws.
				this.continuingWithFallback = false;
			}
		}

		public bool YRJ
		{
			get
			{
				if (this.HasNextPage == null || this.loadFailed)
				{
					return false;
				}
				return this.HasNextPage(this.ZRJ, base.Request);
			}
		}

		public override System.DateTime DRJ
		{
			get
			{
				// The cache is read by the first request, so the value does not follow the page
				// currently loaded.
				return base.Cache.Z(this.firstRequest);
			}
		}
	}
}
