/*
 * Loads one request's data through a cache, turns the raw result into a typed object, and raises
 * events at each stage. QP chooses or rebuilds the request, raises the loading event, derives a
 * key with CreateKeyDelegate and passes the request to the cache along with HFN as its failure
 * callback. It then reads the cached raw value and, when no object is held yet or the entry has
 * passed CacheTimeOut, parses it with QTN. QTN tries ParseHandler, then EZL.Q, then Json.NET;
 * success raises the loaded event through VFN, and failure goes to HFN, which may retry with a
 * fallback request. ZFN turns the parsed object into a list and reuses that list until DataObject
 * is set again.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace A
{
	internal class ICL<TResult, TKey, TRaw> : OAL<TKey>, Pelvedor.INetworkRequest, TCL where TResult : class where TRaw : class where TKey : class
	{
		/// <summary>
		/// Maps a request to the cache key used by both cache calls in QP.
		/// </summary>
		internal delegate TKey PCL(Pelvedor.NetworkRequest request);
		/// <summary>
		/// Custom parser; QTN passes the error subscribers as the optional callback, and a null
		/// return ends QTN with neither a loaded nor a failed event.
		/// </summary>
		internal delegate TResult ACL(TRaw data, A.ExceptionCallback onErrorHandler = null);
		/// <summary>
		/// Given an item type and the parsed object, returns something ZFN casts to
		/// IList&lt;TItem&gt;; a result of any other type counts as no items.
		/// </summary>
		internal delegate object JCL(Type type, TResult DataObject);

		/// <summary>
		/// When set, QP builds a fresh request on every call; HFN clears it for the length of a
		/// fallback load.
		/// </summary>
		private Func<Pelvedor.NetworkRequest> requestFactory;
		private NPL<TKey, TRaw> cache;

		private Pelvedor.NetworkRequest request;
		private ACL parseHandler;

		private JCL parseDataAsListHandler;

		private PCL createKeyDelegate;

		private object dataObject;
		private object cachedItems;
		/// <summary>
		/// True while cachedItems belongs to the current DataObject; the DataObject setter clears
		/// it so that ZFN parses the list again.
		/// </summary>
		protected bool YKL;

		public NPL<TKey, TRaw> Cache {
			get {
				return this.cache;
			}
			private set {
				this.cache = value;
			}
		}

		public Pelvedor.NetworkRequest Request {
			get {
				return this.request;
			}
			set {
				this.request = value;
			}
		}

		public ACL ParseHandler {
			get {
				return this.parseHandler;
			}
			set {
				this.parseHandler = value;
			}
		}

		public JCL ParseDataAsListHandler {
			get {
				return this.parseDataAsListHandler;
			}
			set {
				this.parseDataAsListHandler = value;
			}
		}

		public PCL CreateKeyDelegate {
			get {
				return this.createKeyDelegate;
			}
			set {
				this.createKeyDelegate = value;
			}
		}

		public object DataObject {
			get {
				return this.dataObject;
			}
			set {
				this.dataObject = value;
				this.YKL = false;
			}
		}

		/// <summary>
		/// Direct cast, so reading it throws InvalidCastException if DataObject was set to
		/// something other than a TResult.
		/// </summary>
		public TResult FTN {
			get {
				return (TResult)this.DataObject;
			}
		}

		private Pelvedor.DataSourceUpdateCompletedEventHandler loadedHandlers;

		public event Pelvedor.DataSourceUpdateCompletedEventHandler VNL {
			add {
				Pelvedor.DataSourceUpdateCompletedEventHandler previous;
				Pelvedor.DataSourceUpdateCompletedEventHandler current = this.loadedHandlers;
				// Reads the field, builds the combined list and swaps it in only if the field
				// still holds what was read; otherwise it retries with the newer value, so
				// concurrent subscribers are not lost. Every event accessor below uses the same
				// loop.
				do {
					previous = current;
					Pelvedor.DataSourceUpdateCompletedEventHandler combined = (Pelvedor.DataSourceUpdateCompletedEventHandler)Delegate.Combine (previous, value);
					current = System.Threading.Interlocked.CompareExchange<Pelvedor.DataSourceUpdateCompletedEventHandler> (ref this.loadedHandlers, combined, previous);
				} while (current != previous);
			}
			remove {
				Pelvedor.DataSourceUpdateCompletedEventHandler previous;
				Pelvedor.DataSourceUpdateCompletedEventHandler current = this.loadedHandlers;
				do {
					previous = current;
					Pelvedor.DataSourceUpdateCompletedEventHandler combined = (Pelvedor.DataSourceUpdateCompletedEventHandler)Delegate.Remove (previous, value);
					current = System.Threading.Interlocked.CompareExchange<Pelvedor.DataSourceUpdateCompletedEventHandler> (ref this.loadedHandlers, combined, previous);
				} while (current != previous);
			}
		}

		private Pelvedor.DataSourceUpdateFailedEventHandler failedHandlers;

		public event Pelvedor.DataSourceUpdateFailedEventHandler QKL {
			add {
				Pelvedor.DataSourceUpdateFailedEventHandler previous;
				Pelvedor.DataSourceUpdateFailedEventHandler current = this.failedHandlers;
				do {
					previous = current;
					Pelvedor.DataSourceUpdateFailedEventHandler combined = (Pelvedor.DataSourceUpdateFailedEventHandler)Delegate.Combine (previous, value);
					current = System.Threading.Interlocked.CompareExchange<Pelvedor.DataSourceUpdateFailedEventHandler> (ref this.failedHandlers, combined, previous);
				} while (current != previous);
			}
			remove {
				Pelvedor.DataSourceUpdateFailedEventHandler previous;
				Pelvedor.DataSourceUpdateFailedEventHandler current = this.failedHandlers;
				do {
					previous = current;
					Pelvedor.DataSourceUpdateFailedEventHandler combined = (Pelvedor.DataSourceUpdateFailedEventHandler)Delegate.Remove (previous, value);
					current = System.Threading.Interlocked.CompareExchange<Pelvedor.DataSourceUpdateFailedEventHandler> (ref this.failedHandlers, combined, previous);
				} while (current != previous);
			}
		}

		private BackgroundExceptionHandler cacheHandlers;

		public event BackgroundExceptionHandler SKL {
			add {
				BackgroundExceptionHandler previous;
				BackgroundExceptionHandler current = this.cacheHandlers;
				do {
					previous = current;
					BackgroundExceptionHandler combined = (BackgroundExceptionHandler)Delegate.Combine (previous, value);
					current = System.Threading.Interlocked.CompareExchange<BackgroundExceptionHandler> (ref this.cacheHandlers, combined, previous);
				} while (current != previous);
			}
			remove {
				BackgroundExceptionHandler previous;
				BackgroundExceptionHandler current = this.cacheHandlers;
				do {
					previous = current;
					BackgroundExceptionHandler combined = (BackgroundExceptionHandler)Delegate.Remove (previous, value);
					current = System.Threading.Interlocked.CompareExchange<BackgroundExceptionHandler> (ref this.cacheHandlers, combined, previous);
				} while (current != previous);
			}
		}

		private A.ExceptionCallback errorHandlers;

		public event A.ExceptionCallback DKL {
			add {
				A.ExceptionCallback previous;
				A.ExceptionCallback current = this.errorHandlers;
				do {
					previous = current;
					A.ExceptionCallback combined = (A.ExceptionCallback)Delegate.Combine (previous, value);
					current = System.Threading.Interlocked.CompareExchange<A.ExceptionCallback> (ref this.errorHandlers, combined, previous);
				} while (current != previous);
			}
			remove {
				A.ExceptionCallback previous;
				A.ExceptionCallback current = this.errorHandlers;
				do {
					previous = current;
					A.ExceptionCallback combined = (A.ExceptionCallback)Delegate.Remove (previous, value);
					current = System.Threading.Interlocked.CompareExchange<A.ExceptionCallback> (ref this.errorHandlers, combined, previous);
				} while (current != previous);
			}
		}

		private Action parsingHandlers;

		public event Action LKL {
			add {
				Action previous;
				Action current = this.parsingHandlers;
				do {
					previous = current;
					Action combined = (Action)Delegate.Combine (previous, value);
					current = System.Threading.Interlocked.CompareExchange<Action> (ref this.parsingHandlers, combined, previous);
				} while (current != previous);
			}
			remove {
				Action previous;
				Action current = this.parsingHandlers;
				do {
					previous = current;
					Action combined = (Action)Delegate.Remove (previous, value);
					current = System.Threading.Interlocked.CompareExchange<Action> (ref this.parsingHandlers, combined, previous);
				} while (current != previous);
			}
		}

		private Action loadingHandlers;

		public event Action NKL {
			add {
				Action previous;
				Action current = this.loadingHandlers;
				do {
					previous = current;
					Action combined = (Action)Delegate.Combine (previous, value);
					current = System.Threading.Interlocked.CompareExchange<Action> (ref this.loadingHandlers, combined, previous);
				} while (current != previous);
			}
			remove {
				Action previous;
				Action current = this.loadingHandlers;
				do {
					previous = current;
					Action combined = (Action)Delegate.Remove (previous, value);
					current = System.Threading.Interlocked.CompareExchange<Action> (ref this.loadingHandlers, combined, previous);
				} while (current != previous);
			}
		}

		/// <summary>
		/// Does no null checks and keeps no factory, so QP reuses this request; setting DataObject
		/// to null also clears YKL.
		/// </summary>
		public ICL (Pelvedor.NetworkRequest request, NPL<TKey, TRaw> cache, PCL createKey)
		{
			this.Request = request;
			this.Cache = cache;
			this.CreateKeyDelegate = createKey;

			this.DataObject = null;
		}

		public ICL (Func<Pelvedor.NetworkRequest> requestFactory, NPL<TKey, TRaw> cache, PCL createKey)
		{
			Pelvedor.Guard.NotNull (OJK.N (116766), requestFactory);
			Pelvedor.Guard.NotNull (OJK.N (116809), cache);
			Pelvedor.Guard.NotNull (OJK.N (116836), createKey);

			// Called once here so that Request is not null before the first QP, which calls the
			// factory again.
			this.Request = requestFactory ();
			this.requestFactory = requestFactory;
			this.Cache = cache;
			this.CreateKeyDelegate = createKey;

			this.DataObject = null;
		}

		public virtual void QP (bool forceRefresh = false)
		{
			// Returns silently only when there is neither a request nor a factory to build one.
			if (this.Request == null) {
				if (this.requestFactory == null) {
					return;
				}
			}

			// A factory replaces Request on every call, so the fallback set by HFN survives only
			// because HFN nulls the factory around its QP call.
			if (this.requestFactory != null) {
				this.Request = this.requestFactory ();
			}

			this.EFN ();

			// The key is derived after any replacement, so it always matches the request being
			// loaded.
			TKey key = this.CreateKeyDelegate (this.Request);
			this.Cache.W (key, this.Request, this, forceRefresh, new A.RequestFailedHandler (this.HFN));
			// Reads the cached raw value for the same key; UFN receives any read error and
			// forwards it to SKL subscribers.
			TRaw cached = this.Cache.W (key, new Pelvedor.GetDataErrorHandler (this.UFN));

			// Example: with forceRefresh false and DataObject already set, the cached value is
			// parsed only when expired; forceRefresh true skips parsing here entirely.
			if (!forceRefresh && (this.DataObject == null || this.YIN (this.Request))) {
				this.QTN (cached);
			}
		}

		protected virtual void EFN ()
		{
			if (this.loadingHandlers != null) {
				this.loadingHandlers ();
			}
		}

		protected bool YIN (Pelvedor.NetworkRequest request)
		{
			bool expired;
			// Example: entry time 10:00, now 10:06, CacheTimeOut 5 minutes gives an age of 6
			// minutes, which is at least 5, so the entry is expired; an age exactly equal to the
			// timeout also counts. DateTime.Now is local, so the cache's timestamp must be local
			// for the difference to mean anything.
			var age = DateTime.Now - this.Cache.W (request);
			expired = age >= this.Cache.CacheTimeOut;
			return expired;
		}

		protected virtual void UFN (object value)
		{
			if (this.cacheHandlers != null) {
				this.cacheHandlers (value);
			}
		}

		protected virtual void HFN (object error, A.IDownloadRequest failedRequest)
		{
			// Failed subscribers are told before any fallback load starts.
			if (this.failedHandlers != null) {
				this.failedHandlers (error);
			}
			Pelvedor.NetworkRequest o = failedRequest as Pelvedor.NetworkRequest;
			if (o != null) {
				if (o.ContinueWithOnFailed != null) {
					// Only the log message depends on whether the error is an exception carrying
					// one fixed message; both branches then switch to the fallback request.
					if ((error as Exception) != null && (error as Exception).Message == OJK.N (27117)) {
						YK.QL (OJK.N (116464), new object[] { failedRequest.Url });
					} else {
						YK.QL (OJK.N (116571), System.Array.Empty<object> ());
					}
					this.Request = o.ContinueWithOnFailed;
					// The factory is saved and nulled so that QP loads the fallback instead of
					// building a new request, then restored so that later QP calls use it again.
					var factory = this.requestFactory;
					this.requestFactory = null;
					this.QP (false);
					this.requestFactory = factory;
				}
			}
			// Logging is wrapped so that an exception while formatting or writing the entry does
			// not escape the failure path.
			try {
				YK.V (OJK.N (116626), new object[] { failedRequest.Url, error });
			} catch {
			}
		}

		protected virtual void VFN ()
		{
			if (this.loadedHandlers != null) {
				this.loadedHandlers ();
			}
		}

		public virtual void QTN (TRaw raw)
		{
			// A ParseHandler takes full control; the built-in string parsing below never runs when
			// one is set.
			if (this.ParseHandler != null) {
				this.DataObject = this.ParseHandler (raw, this.errorHandlers == null ? null : this.errorHandlers);
				if (this.DataObject == null) {
					return;
				}
				this.VFN ();
				return;
			}
			// Parsing subscribers are raised only on the built-in path.
			if (this.parsingHandlers != null) {
				this.parsingHandlers ();
			}
			// A raw value that is not a string skips straight to the failure path at the end.
			if (raw as string != null) {
				// An empty string returns without raising either a loaded or a failed event.
				if (string.IsNullOrEmpty (raw as string)) {
					return;
				}

				// EZL.Q is tried first; Json.NET runs only when it yields null.
				this.DataObject = EZL.Q<TResult> (raw as string ?? string.Empty);
				if (this.DataObject != null) {
					this.VFN ();
					return;
				}

				// Json.NET exceptions are logged and swallowed, leaving DataObject null so that
				// the failure path below runs.
				try {
					this.DataObject = JsonConvert.DeserializeObject<TResult> (raw as string ?? string.Empty);
				} catch (Exception ex) {
					YK.G (OJK.N (116673), new object[] { ex.ToString () });
				}
				if (this.DataObject != null) {
					this.VFN ();
					return;
				}
			}
			// The error subscribers receive null, then HFN runs with the current request, which
			// may start a fallback load.
			if (this.errorHandlers != null) {
				this.errorHandlers (null);
			}
			this.HFN (null, this.Request);
		}

		/// <summary>
		/// Parses the cached raw value for a given key without issuing a request; the read-error
		/// callback is passed only when SKL has subscribers.
		/// </summary>
		public virtual void WFN (TKey key)
		{
			TRaw cached;
			if (this.cacheHandlers != null) {
				cached = this.Cache.W (key, new Pelvedor.GetDataErrorHandler (this.InvokeCacheHandlers));
			} else {
				cached = this.Cache.W (key, null);
			}
			this.QTN (cached);
		}

		public virtual bool CanRefresh {
			get {
				return true;
			}
		}

		public virtual DateTime GFN {
			get {
				return this.Cache.W (this.Request);
			}
		}

		/// <summary>
		/// Example: the first call for TItem parses and keeps the list, and the next call with the
		/// same TItem reuses it; a call with a different TItem fails the cast, parses again and
		/// replaces cachedItems.
		/// </summary>
		public virtual bool ZFN<TItem> (out IList<TItem> items)
		{
			if (!this.YKL || (items = (this.cachedItems as IList<TItem>)) == null) {
				// Gives null when there is no list handler or no parsed object, leaving YKL false
				// so that the next call tries again.
				if (this.ParseDataAsListHandler == null || this.FTN == null) {
					items = null;
				} else {
					items = (this.ParseDataAsListHandler (typeof(TItem), this.FTN) as IList<TItem>);
					if (items != null) {
						this.cachedItems = items;
						this.YKL = true;
					}
				}
			}
			return items != null;
		}

		private void InvokeCacheHandlers (object value)
		{
			this.cacheHandlers (value);
		}
	}
}
