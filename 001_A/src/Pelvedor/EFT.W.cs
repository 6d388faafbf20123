/*
 * Loads a W value through a cache for one cache request and reports the outcome through events. EM
 * raises HSJ, asks the cache for data, and parses the payload at once unless the call was forced
 * or the current object is still fresh. The request's completed event feeds the cached entry,
 * looked up by request ID, into the same ParseData path. ParseData prefers ParseHandler; otherwise
 * it tries PVT.G and then JSON on string payloads, raising PSJ on success and WSJ on failure.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Pelvedor.Common;
using Pelvedor.Utilities;
using A;
namespace Pelvedor
{
	internal class EFT<W, Z, H> : QRT, BFT<Z>
	{
		readonly HSJ<Z, H> cache;
		object dataObject;
		object parsedList;
		bool isListParsed;
		ICacheRequest<Z> request;
		bool canRefresh;
		EFT<W, Z, H>.IFT parseHandler;
		internal delegate W IFT(H data);
		EFT<W, Z, H>.FFT parseDataAsListDelegate;
		internal delegate object FFT(Type type, W dataObject);

		EFT()
		{
		}
		internal EFT(HSJ<Z, H> G, ICacheRequest<Z> J)
		{
			LST.G(BWU.J(484874), G);
			LST.G(BWU.J(489093), J);
			this.cache = G;
			// Assigning through the property rather than the field subscribes this instance to the
			// request's completion and failure events.
			this.QKT = J;
		}
		internal EFT(HSJ<Z, H> G)
		{
			LST.G(BWU.J(484874), G);
			this.cache = G;
		}
		[Obsolete("This request goes along with the old cache, and should not be used in this datasource.", true)]
		public NetworkRequest Request
		{
			get;
			set;
		}
		public virtual object DataObject
		{
			get
			{
				return this.dataObject;
			}
			set
			{
				this.dataObject = value;
				// A new data object invalidates any list built from the old one, so UKT must
				// rebuild it.
				this.isListParsed = false;
			}
		}
		public virtual W XKT
		{
			get
			{
				return (W)((object)this.DataObject);
			}
		}
		public virtual bool CanRefresh
		{
			get
			{
				return this.canRefresh;
			}
			set
			{
				this.canRefresh = value;
			}
		}
		public virtual DateTime TKT
		{
			get
			{
				if (this.QKT != null)
				{
					return this.cache.GetDataAge(this.QKT);
				}
				return DateTime.MinValue;
			}
		}
		public virtual ICacheRequest<Z> QKT
		{
			get
			{
				return this.request;
			}
			set
			{
				// Detaching from the old request first stops a replaced request from triggering
				// parsing here. The new value must be non-null, since its events are attached
				// unconditionally.
				if (this.request != null)
				{
					this.request.RequestCompleted -= new EventHandler<CacheRequestCompletedEventArgs<Z>>(this.OnRequestCompleted);
					this.request.RequestFailed -= new EventHandler<CacheRequestCompletedEventArgs<Z>>(this.OnRequestFailed);
				}
				value.RequestCompleted += new EventHandler<CacheRequestCompletedEventArgs<Z>>(this.OnRequestCompleted);
				value.RequestFailed += new EventHandler<CacheRequestCompletedEventArgs<Z>>(this.OnRequestFailed);
				this.request = value;
			}
		}
		public virtual EFT<W, Z, H>.IFT ParseHandler
		{
			get
			{
				return this.parseHandler;
			}
			set
			{
				this.parseHandler = value;
			}
		}
		public virtual EFT<W, Z, H>.FFT ParseDataAsListDelegate
		{
			get
			{
				return this.parseDataAsListDelegate;
			}
			set
			{
				this.parseDataAsListDelegate = value;
			}
		}
		public event VRT PSJ;
		public event VIT WSJ;
		public event Action ZSJ;
		public event Action HSJ;
		/// <summary>
		/// With G true, the payload from RequestData is not used and only a later completed event
		/// can update DataObject. With G false, it is parsed when no object exists yet or IsExpired
		/// reports aged data.
		/// </summary>
		public virtual void EM(bool G = false)
		{
			if (this.QKT == null)
			{
				return;
			}
			this.YKT();
			H h = this.cache.RequestData(this.QKT, G);
			if (!G)
			{
				if (this.DataObject == null || this.IsExpired(this.QKT))
				{
					this.ParseData(h);
				}
			}
		}
		void ParseData(H G)
		{
			// A custom handler takes priority. If it returns null, the error event is raised.
			if (this.ParseHandler != null)
			{
				this.DataObject = this.ParseHandler(G);
				if (this.DataObject != null)
				{
					this.RaiseLoaded();
				}
				else
				{
					this.RaiseError(new NotSupportedException(BWU.J(488933)), this.QKT);
				}
				return;
			}
			// ZSJ is raised only on the built-in parsing path, not when a custom handler is set.
			Action action = this.ZSJ;
			if (action != null)
			{
				action();
			}
			// Payloads that are not strings become empty and go straight to the final error.
			string text = G as string;
			if (text == null)
			{
				text = string.Empty;
			}
			if (!string.IsNullOrEmpty(text))
			{
				this.DataObject = PVT.G<W>(text);
				if (this.DataObject != null)
				{
					this.RaiseLoaded();
					return;
				}
				// JSON runs only when PVT.G gave null. A thrown exception is logged and also ends
				// in the error.
				try
				{
					this.DataObject = JsonConvert.DeserializeObject<W>(text);
				}
				catch (Exception ex)
				{
					PET.V(BWU.J(488834), new object[]
					{
						ex.ToString()
					});
				}
				if (this.DataObject != null)
				{
					this.RaiseLoaded();
					return;
				}
			}
			this.RaiseError(new NotSupportedException(BWU.J(488933)), this.QKT);
		}
		void RaiseError(object G, ICacheRequest<Z> J)
		{
			VIT vIT = this.WSJ;
			if (vIT != null)
			{
				vIT(G);
			}
			if (J != null)
			{
				PET pET = PET.JJ(BWU.J(489014), new object[]
				{
					J.JJ,
					G
				});
			}
		}
		protected void YKT()
		{
			Action action = this.HSJ;
			if (action != null)
			{
				action();
			}
		}
		void RaiseLoaded()
		{
			VRT vRT = this.PSJ;
			if (vRT != null)
			{
				vRT();
			}
		}
		bool IsExpired(ICacheRequest<Z> G)
		{
			LST.G(BWU.J(218753), G);
			try
			{
				// Data counts as expired once the time since its stored age reaches Timeout. An
				// age of 10:00 checked at 10:05 with a 5 minute Timeout counts as expired. Any
				// exception from the cache counts as expired too.
				return DateTime.Now - this.cache.GetDataAge(G) >= this.cache.Timeout;
			}
			catch
			{
			}
			return true;
		}
		public virtual bool UKT<G>(out IList<G> a)
		{
			// The cache is reused only when the flag is set and the element type matches G.
			// Otherwise the delegate is asked again with typeof(G) and a non-null result replaces
			// the cache. A null or differently typed result returns false.
			a = this.parsedList as IList<G>;
			if (a == null || !this.isListParsed)
			{
				W xKT = this.XKT;
				EFT<W, Z, H>.FFT parseAsList = this.ParseDataAsListDelegate;
				if (parseAsList == null || xKT == null)
				{
					a = null;
					return false;
				}
				a = (parseAsList(typeof(G), xKT) as IList<G>);
				if (a != null)
				{
					this.parsedList = a;
					this.isListParsed = true;
					return true;
				}
			}
			return a != null;
		}

		void OnRequestCompleted(object G, CacheRequestCompletedEventArgs<Z> J)
		{
			if (J.Exception != null)
			{
				// An exception carried by a completed request is only logged: no parse and no WSJ
				// event follow.
				PET pET = PET.GJ(J.Exception.ToString(), new object[0]);
				return;
			}
			this.ParseData(this.cache[J.Request.ID]);
		}

		void OnRequestFailed(object G, CacheRequestCompletedEventArgs<Z> J)
		{
			this.RaiseError(J.Exception, J.Request);
		}
	}
}
