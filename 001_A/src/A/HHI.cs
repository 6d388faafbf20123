/*
 * Adds paging on top of the cached loader: pages are requested one after another and their items
 * are joined into a single list. DF restarts from the first request when refreshing or when that
 * request's cache entry is stale, and clears the gathered items. EGV moves to the request built by
 * GetNextPage and loads it through base.DF, so the gathered items are kept. A failure stops
 * further paging until a later parse succeeds.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace A
{
	internal class HHI<TData, TRaw> : AHI<TData, string, TRaw>, PHI
	{
		private QFI firstRequest;

		private HHI<TData, TRaw>.QHI hasNextPage;

		private HHI<TData, TRaw>.YHI getNextPage;

		private object previousItems;

		private object allItems;

		private bool lastRefresh;

		private bool loadFailed;
		private EventHandler loadFailedHandler;

		/// <summary>
		/// Passes a null key delegate to the base and installs the given one or IGV afterwards,
		/// since an instance method cannot be referenced in a constructor initializer.
		/// </summary>
		public HHI(QFI request, SMI<string, TRaw> cache, HHI<TData, TRaw>.QHI hasNextPage, HHI<TData, TRaw>.YHI getNextPage, AHI<TData, string, TRaw>.OHI createKeyDelegate = null) : base(request, cache, (AHI<TData, string, TRaw>.OHI)null)
		{
			this.firstRequest = request;
			AHI<TData, string, TRaw>.OHI keyDelegate = createKeyDelegate;
			if (createKeyDelegate == null)
			{
				keyDelegate = new AHI<TData, string, TRaw>.OHI(this.IGV);
			}
			this.CreateKeyDelegate = keyDelegate;
			this.GetNextPage = getNextPage;
			this.HasNextPage = hasNextPage;
		}

		public HHI<TData, TRaw>.QHI HasNextPage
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

		public HHI<TData, TRaw>.YHI GetNextPage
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
		public override void DF(bool refresh = false)
		{
			// Remembered so EGV loads later pages with the same refresh flag.
			this.lastRefresh = refresh;
			if (refresh || base.OJV(this.firstRequest))
			{
				this.OJV(this.firstRequest);
				this.allItems = null;
				this.previousItems = null;
			}
			base.DF(refresh);
		}
		protected virtual string IGV(QFI request)
		{
			// Keys are the URL's string hash code; on runtimes that randomize string hashing they
			// differ between processes.
			return request.Url.GetHashCode().ToString();
		}
		public override bool USV<TItem>(out IList<TItem> items)
		{
			// Example: 20 items from earlier pages and 10 on the current page give a new 30-item
			// list, kept in allItems until DataObject changes. Without a parser or data, only the
			// earlier pages are returned.
			if (this.ABI && (items = (this.allItems as IList<TItem>)) != null)
			{
				return true;
			}
			if (this.ParseDataAsListHandler == null || this.VGV == null)
			{
				items = (this.previousItems as IList<TItem>);
				return items != null;
			}
			IList<TItem> list = this.ParseDataAsListHandler(typeof(TItem), this.VGV) as IList<TItem>;
			if (this.previousItems != null)
			{
				if (list != null)
				{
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
			this.allItems = items;
			this.ABI = true;
			return items != null;
		}
		public void OJV(QFI request)
		{
			// Clearing DataObject makes the next base.DF parse the new page; the old request is
			// handed to GQI.T before being replaced.
			this.DataObject = null;
			if (this.Request != null)
			{
				GQI.T(this.Request, YTB.V(117535));
			}
			this.Request = request;
		}
		public void EGV()
		{
			// Earlier pages come from the combined list, so USV must have run for the current
			// page; otherwise a message is logged and nothing loads.
			this.previousItems = this.allItems;
			if (this.GetNextPage != null && this.DSV)
			{
				if (!this.ABI)
				{
					WB result = WB.D(YTB.V(117566), new object[0]);
					return;
				}
				this.OJV(this.GetNextPage(this.VGV, this.Request));
				// Calls base.DF rather than the override so the gathered items are not cleared.
				base.DF(this.lastRefresh);
			}
		}
		protected override void CSV()
		{
			this.loadFailed = false;
			base.CSV();
		}
		protected override void XSV(object error, UFI request)
		{
			// Raised before the base failure path, which may go on to a fallback request.
			this.loadFailed = true;
			QPI.I(this.loadFailedHandler, this, EventArgs.Empty);
			base.XSV(error, request);
		}
		public bool DSV
		{
			get
			{
				return this.HasNextPage != null && !this.loadFailed && this.HasNextPage(this.VGV, this.Request);
			}
		}
		public override DateTime ZSV
		{
			get
			{
				// Uses the first page's timestamp, so the whole list ages from it.
				return this.Cache.R(this.firstRequest);
			}
		}

		public event EventHandler LBI
		{
			add
			{
				EventHandler eventHandler = this.loadFailedHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.loadFailedHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler eventHandler = this.loadFailedHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.loadFailedHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}
		public delegate bool QHI(TData DataObject, QFI currentRequest);

		public delegate QFI YHI(TData DataObject, QFI currentRequest);
	}
}
