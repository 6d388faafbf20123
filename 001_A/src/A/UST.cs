/*
 * Loads data for a request through a cache and turns the cached raw data into a typed object. RG
 * takes the current request, or builds a fresh one from the factory, and makes a key with
 * CreateKeyDelegate. It then goes to the cache, passing FDC as the failure callback, and parses
 * the cached data with DDC unless forced. DDC tries ParseHandler first, then BHT, then Json.NET.
 * It raises the load event on success and reports a failure otherwise. RLC keeps a parsed list
 * until DataObject is replaced.
 */
using System.Collections.Generic;
using System;
using Newtonsoft.Json;

namespace A {
	/// <summary>
	/// W - The type of object transferred, type returned 
	/// U- C type of cache Key
	///	Z - The type of the cached data the object is parsed from
	/// </summary>
	internal class UST<W, U, Z> : QGT<U>, UHT, NST {
		internal delegate W KST(Z data, IST onErrorHandler = null);

		internal delegate object WST(Type type, W DataObject);

		internal delegate U XST(MGT request);

		Func<MGT> requestFactory;
		private DYT<U, Z> cacheStore;
		public DYT<U, Z> Cache {
			get {
				return cacheStore;
			}

			private set {
				cacheStore = value;
			}
		}
		MGT activeRequest;

		public MGT Request {
			get {
				return activeRequest;
			}

			set {
				activeRequest = value;
			}
		}
		UST<W, U, Z>.KST parseHandler;
		UST<W, U, Z>.WST parseListHandler;
		UST<W, U, Z>.XST keyCreator;

		public KST ParseHandler {
			get {
				return parseHandler;
			}

			set {
				parseHandler = value;
			}
		}

		public WST ParseDataAsListHandler {
			get {
				return parseListHandler;
			}

			set {
				parseListHandler = value;
			}
		}

		public XST CreateKeyDelegate {
			get {
				return keyCreator;
			}

			set {
				keyCreator = value;
			}
		}
		object dataObject;
		public object DataObject {
			get {
				return dataObject;
			}

			set {
				dataObject = value;
				// Any new DataObject makes the cached list stale, so the next RLC parses again.
				JFT = false;
			}
		}

		public UST(MGT request, DYT<U, Z> cache, XST createKey) {
			Request = request;
			Cache = cache;
			CreateKeyDelegate = createKey;
			DataObject = null;
		}

		public UST(Func<MGT> getRequest, DYT<U, Z> cache, XST createKey) {
			KQT.T(nameof(getRequest), getRequest);
			KQT.T(nameof(cache), cache);
			KQT.T(nameof(createKey), createKey);
			Request = getRequest();

			requestFactory = getRequest;
			Cache = cache;
			CreateKeyDelegate = createKey;
			DataObject = null;

		}

		public virtual void RG(bool force = false) {
			// With no request and no factory there is nothing to load, so it returns. A factory,
			// if set, builds a new request on every call.
			if (Request == null) { if (requestFactory == null) { return; } }
			if (requestFactory != null) {
				Request = requestFactory();
			}

			TDC();
			var key = CreateKeyDelegate(Request);
			var pending = Cache.U(key, Request, this, force, FDC);
			var cached = Cache.U(key, CDC);
			if (!force)
			{
				// Cached data is parsed again only when nothing has been parsed yet or when the
				// request's cache time has passed its timeout.
				if (DataObject == null || ZJC(Request)) {
					DDC(cached);
				}
			}
		}
		protected virtual void TDC() { RCT?.Invoke(); }

		/// <summary>
		/// Stale means that the time since the cache's timestamp for the request is at least
		/// CacheTimeOut. For example, with a 5 minute timeout, data stored 6 minutes ago counts as
		/// stale.
		/// </summary>
		protected bool ZJC(MGT request) {
			return DateTime.Now - Cache.U(request) >= Cache.CacheTimeOut;
		}

		protected virtual void CDC(object data) {
			NFT?.Invoke(data); 
		}

		protected virtual void FDC(object error , EGT source) {
			OCT?.Invoke(error);
			var tarc = source as MGT;
			if(tarc != null && tarc.ContinueWithOnFailed != null) {
				var failure = error as Exception;
				if(failure != null && failure.Message == "Rate limit reached") {
					XF.BT("{0}Rate limit hit, ", source.Url);
				} else {
					XF.BT("Unable to parse data from specified provider, retrying, while keeping an eye out for your api limits");
				}
				// The factory is cleared during the retry so that RG loads the
				// ContinueWithOnFailed request instead of replacing it. The finally block puts the
				// factory back even if the retry throws.
				Request = tarc.ContinueWithOnFailed;
				var factory = requestFactory;
				requestFactory = null;
				try {
					RG();
				} finally {
					requestFactory = factory;
				}
			}
			// Any exception thrown while logging is caught and dropped, so it never replaces the
			// original failure.
			try {
				XF.R("Data error Class: {0}", source.Url, error);
			} catch(Exception) {

			}
		}

		protected virtual void LDC() {
			QCT?.Invoke();
		}

		public virtual void DDC(Z data) {
			if (ParseHandler != null) {
				DataObject = ParseHandler(data, KFT);
				// A null result from ParseHandler returns without raising the failure path below.
				if (DataObject == null) {
					return;
				}
				LDC();
				return;
			}
			VCT?.Invoke();
			if(data is String) {
				// An empty string returns quietly, with no failure event.
				if(string.IsNullOrEmpty(data as string)) { return; }
				DataObject = BHT.T<W>(data as string ?? string.Empty);
				if (DataObject != null) {
					LDC();
					return;
				}
				try {
					DataObject = JsonConvert.DeserializeObject<W>(data as string ?? string.Empty);
				} catch(Exception ex) {
					XF.Q("Parse fallback failure", ex.ToString());
				}
				if(DataObject != null) {
					LDC();
					return;
				}
			}
			// It gets here when the data is not a string or neither parser produced an object. KFT
			// receives null and FDC runs with the current request as the source.
			KFT?.Invoke(null);
			//some bug handling in cases where parser glitchy etc .etc, let system know 
			FDC(null, Request);
		}

		public virtual void OLC(U key) {
			Z data;
			if(NFT != null) {
				data = Cache.U(key, RaiseNFT);
			} else {
				data = Cache.U(key);
			}
			DDC(data);
		}

		private void RaiseNFT(object data) {
			NFT.Invoke(data);
		}

		public virtual bool CanRefresh {
			get {
				return true;
			}
		}

		public virtual DateTime BDC {
			get {
				return Cache.U(Request);
			}
		}

		public event GST QCT;
		public event DPT OCT;
		public event YST NFT;
		public event IST KFT;
		public event Action VCT;
		public event Action RCT;

		protected bool JFT;

		object parsedList;

		public virtual bool RLC<T>(out IList<T> list) {
			// It reuses the stored list only if it was parsed since the last DataObject change and
			// has the asked element type; otherwise it parses again through
			// ParseDataAsListHandler.
			if (!JFT || (list = parsedList as IList<T>) == null) {
				if (ParseDataAsListHandler == null || JDC == null) {
					list = null;
					return false;
				}
				list = ParseDataAsListHandler(typeof(T), JDC) as IList<T>;
				if(list != null) {
					parsedList = list;
					JFT = true;
				}
			}
			return list != null;
		}

		public W JDC => (W)DataObject;
	}
}
