/*
 * Loads one request's raw data through a JIB cache and turns it into a TData object, reporting
 * progress through four events. EE raises TI and asks the cache for the data. It parses the data
 * at once when nothing is held yet or the cache stamp has reached the cache Timeout. When the
 * request raises its A event, OnRequestCompleted reads the cache by request ID and parses again.
 * Parsing uses ParseHandler when one is set; otherwise it passes string data to JGC.A and then
 * FJC.A, raising QI on success and RI on failure. UI builds a typed list from the result and keeps
 * it until DataObject is assigned again.
 */
using A;
using Pelvedor.DataModels;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml.Serialization;

namespace A
{
	internal class XDC<TData, TKey, TRaw> : KAC, UDC<TKey>
	{
		private readonly JIB<TKey, TRaw> cache;

		private object dataObject;

		private object listData;

		private bool listParsed;

		private OIB<TKey> dataRequest;

		private SAC loaded;

		private XCC failed;

		private Action parsing;

		private Action loading;

		private bool canRefresh;

		private XDC<TData, TKey, TRaw>.VDC parseHandler;

		private XDC<TData, TKey, TRaw>.WDC parseDataAsList;

		private AJB legacyRequest;

		public virtual object DataObject
		{
			get
			{
				return this.dataObject;
			}
			set
			{
				this.dataObject = value;
				// Invalidates the list cached by UI, so UI rebuilds it from the new object on its
				// next call.
				this.listParsed = false;
			}
		}

		public virtual TData GJ
		{
			get
			{
				// A plain cast: DataObject must hold a TData, or null when TData is a reference
				// type.
				return (TData)(this.DataObject);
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

		public virtual DateTime PI
		{
			get
			{
				if (this.FJ == null)
				{
					return DateTime.MinValue;
				}
				else
				{
					return this.cache.hqh(this.FJ);
				}


			}
		}

		public virtual OIB<TKey> FJ
		{
			get
			{
				return this.dataRequest;
			}
			set
			{
				// Unhooks the replaced request first so its completions no longer reach this
				// instance. The value must be non-null, or the subscription below throws.
				if (this.dataRequest != null)
				{
					this.dataRequest.A -= new EventHandler<LIB<TKey>>(this.OnRequestCompleted);
					this.dataRequest.B -= new EventHandler<LIB<TKey>>(this.OnRequestFailed);
				}
				value.A += new EventHandler<LIB<TKey>>(this.OnRequestCompleted);
				value.B += new EventHandler<LIB<TKey>>(this.OnRequestFailed);
				this.dataRequest = value;
			}
		}

		public virtual XDC<TData, TKey, TRaw>.VDC ParseHandler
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

		public virtual XDC<TData, TKey, TRaw>.WDC ParseDataAsListDelegate
		{
			get
			{
				return this.parseDataAsList;
			}
			set
			{
				this.parseDataAsList = value;
			}
		}

		/// <summary>
		/// Uses the same lock-free combine-and-retry pattern as the other three events: the swap
		/// only succeeds if no other thread has changed the delegate meanwhile.
		/// </summary>
		public event SAC QI
		{
			add
			{
				SAC sAC = this.loaded;
				SAC sAC1;
				do
				{
					sAC1 = sAC;
					SAC sAC2 = (SAC)Delegate.Combine(sAC1, value);
					sAC = Interlocked.CompareExchange<SAC>(ref this.loaded, sAC2, sAC1);
				}
				while ((object)sAC != (object)sAC1);
			}
			remove
			{
				SAC sAC = this.loaded;
				SAC sAC1;
				do
				{
					sAC1 = sAC;
					SAC sAC2 = (SAC)Delegate.Remove(sAC1, value);
					sAC = Interlocked.CompareExchange<SAC>(ref this.loaded, sAC2, sAC1);
				}
				while ((object)sAC != (object)sAC1);
			}
		}

		public event XCC RI
		{
			add
			{
				XCC xCC = this.failed;
				XCC xCC1;
				do
				{
					xCC1 = xCC;
					XCC xCC2 = (XCC)Delegate.Combine(xCC1, value);
					xCC = Interlocked.CompareExchange<XCC>(ref this.failed, xCC2, xCC1);
				}
				while ((object)xCC != (object)xCC1);
			}
			remove
			{
				XCC xCC = this.failed;
				XCC xCC1;
				do
				{
					xCC1 = xCC;
					XCC xCC2 = (XCC)Delegate.Remove(xCC1, value);
					xCC = Interlocked.CompareExchange<XCC>(ref this.failed, xCC2, xCC1);
				}
				while ((object)xCC != (object)xCC1);
			}
		}

		public event Action SI
		{
			add
			{
				Action action = this.parsing;
				Action action1;
				do
				{
					action1 = action;
					Action action2 = (Action)Delegate.Combine(action1, value);
					action = Interlocked.CompareExchange<Action>(ref this.parsing, action2, action1);
				}
				while ((object)action != (object)action1);
			}
			remove
			{
				Action action = this.parsing;
				Action action1;
				do
				{
					action1 = action;
					Action action2 = (Action)Delegate.Remove(action1, value);
					action = Interlocked.CompareExchange<Action>(ref this.parsing, action2, action1);
				}
				while ((object)action != (object)action1);
			}
		}

		public event Action TI
		{
			add
			{
				Action action = this.loading;
				Action action1;
				do
				{
					action1 = action;
					Action action2 = (Action)Delegate.Combine(action1, value);
					action = Interlocked.CompareExchange<Action>(ref this.loading, action2, action1);
				}
				while ((object)action != (object)action1);
			}
			remove
			{
				Action action = this.loading;
				Action action1;
				do
				{
					action1 = action;
					Action action2 = (Action)Delegate.Remove(action1, value);
					action = Interlocked.CompareExchange<Action>(ref this.loading, action2, action1);
				}
				while ((object)action != (object)action1);
			}
		}

		private XDC()
		{
		}

		internal XDC(JIB<TKey, TRaw> cache, OIB<TKey> request)
		{
			VIC.A(VSC.A(403632), (object)cache);
			VIC.A(VSC.A(408293), (object)request);
			this.cache = cache;
			this.FJ = request;
		}

		/// <summary>
		/// Leaves FJ null, so EE does nothing until a request is assigned.
		/// </summary>
		internal XDC(JIB<TKey, TRaw> cache)
		{
			VIC.A(VSC.A(403632), (object)cache);
			this.cache = cache;
		}

		public virtual void EE(bool refresh = false)
		{
			if (this.FJ == null)
			{
				return;
			}
			this.LJ();
			// With refresh set, nothing is parsed here, and parsing is left to OnRequestCompleted.
			TRaw raw = this.cache.B(this.FJ, refresh);
			// Without refresh, existing data is reused unless it is missing or IsExpired finds the
			// stamp too old.
			if (!refresh && (this.DataObject == null || this.IsExpired(this.FJ)))
			{
				this.ParseData(raw);
			}
		}

		private void ParseData(TRaw raw)
		{
			// A custom handler bypasses SI and the string parsers. A null result from it raises
			// neither QI nor RI.
			if (this.ParseHandler != null)
			{
				this.DataObject = this.ParseHandler(raw);
				if (this.DataObject != null)
				{
					this.OnLoaded();
				}
				return;
			}
			Action action = this.parsing;
			if (action != null)
			{
				action();
			}
			// Non-string raw data becomes an empty string and therefore ends in the failure path.
			string i = raw as string;
			if (i == null)
			{
				i = string.Empty;
			}
			string b = i;
			if (!string.IsNullOrEmpty(b))
			{
				// JGC.A is tried first, and FJC.A only runs when JGC.A yields null.
				this.DataObject = JGC.A<TData>(b);
				if (this.DataObject != null)
				{
					this.OnLoaded();
					return;
				}
				this.DataObject = FJC.A<TData>(b);
				if (this.DataObject != null)
				{
					this.OnLoaded();
					return;
				}
			}
			this.OnFailed(new NotSupportedException(VSC.A(408133)), this.FJ);
		}

		private void OnFailed(object error, OIB<TKey> request)
		{
			XCC xCC = this.failed;
			if (xCC != null)
			{
				xCC(error);
			}
			if (request != null)
			{
				IEC e = IEC.D(VSC.A(408214), new object[] { request.URL, error });
			}
		}

		protected void LJ()
		{
			Action action = this.loading;
			if (action != null)
			{
				action();
			}
		}

		private void OnLoaded()
		{
			SAC sAC = this.loaded;
			if (sAC != null)
			{
				sAC();
			}
		}

		private bool IsExpired(OIB<TKey> request)
		{
			VIC.A(VSC.A(147098), (object)request);
			bool expired;
			try
			{
				// Data counts as expired once the stamp's age reaches Timeout. With a 5-minute
				// Timeout, a stamp 3 minutes old is fresh and one 5 minutes old is expired. Any
				// exception also counts as expired.
				expired = (DateTime.Now - this.cache.hqh(request) < this.cache.Timeout ? false : true);
			}
			catch
			{
				expired = true;
			}
			return expired;
		}

		public virtual bool UI<TItem>(out IList<TItem> items)
		{
			// A list cached for a different TItem fails this cast, so it is rebuilt and replaces
			// the cache.
			items = this.listData as IList<TItem>;
			if (items == null || !this.listParsed)
			{
				TData data = this.GJ;
				XDC<TData, TKey, TRaw>.WDC wDC = this.ParseDataAsListDelegate;
				if (wDC == null || data == null)
				{
					items = null;
					return false;
				}
				// If the delegate's result is not an IList<TItem>, items stays null and the method
				// returns false.
				items = wDC(typeof(TItem), data) as IList<TItem>;
				if (items != null)
				{
					this.listData = items;
					this.listParsed = true;
					return true;
				}
			}
			return !(items == null);
		}

		private void OnRequestCompleted(object sender, LIB<TKey> e)
		{
			Exception all = e.Exception;
			// An error carried by the completion is only logged: nothing is parsed and RI is not
			// raised.
			if (all != null)
			{
				Exception exception = e.Exception;
				string str = exception.ToString();
				IEC log = IEC.C(str, new object[0]);

				return;
			}
			TRaw raw = this.cache[e.Request.ID];
			this.ParseData(raw);
		}

		private void OnRequestFailed(object sender, LIB<TKey> e)
		{
			this.OnFailed(e.Exception, e.Request);
		}

		/// <summary>
		/// Because error is true, any use of this property is a compile error.
		/// </summary>
		[Obsolete("This request goes along with the old cache, and should not be used in this datasource.", true)]
		public AJB Request
		{
			get
			{
				return this.legacyRequest;
			}
			set
			{
				this.legacyRequest = value;
			}
		}

		/// <summary>
		/// Turns cached raw data into the data object; it is supplied through ParseHandler.
		/// </summary>
		internal delegate TData VDC(TRaw data);

		/// <summary>
		/// Receives the requested item type and the parsed object, and returns a list that UI casts
		/// to IList&lt;TItem&gt;.
		/// </summary>
		internal delegate object WDC(Type type, TData dataObject);
	}
}
