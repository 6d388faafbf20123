/*
 * Loads data for a REST request through a cache, parses it into a typed object and reports each
 * stage through events, with a subclass that chains page requests and joins the lists parsed from
 * each page. Execute builds a cache key from the request, registers the service with the cache as
 * the consumer for that key, and may process whatever entry the cache already holds. When the
 * cache later delivers data, OnDataReceived reads the entry and ProcessData turns it into
 * DataObject, either with a custom ParseHandler or by trying DeserializeBson and then JSON.
 * Failures raise RequestFailed and may continue with a follow-up request. MoveNextData converts
 * the parsed object into a list that is kept until DataObject is replaced.
 */
using Pelvedor;
using A;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using StringTable = Pelvedor.StringTable;

namespace BelbeLio.Services
{
    /// <summary>
    /// Generic over the parsed data type T, the cache key type H and the cache entry type N; the
    /// service is itself the ICacheConsumer the cache calls back when an entry for a key is ready.
    /// </summary>
    internal class RestService<T, H, N> : ICacheConsumer<H>, IExecutable, IRefreshable {
        /// <summary>
        /// Set only by the factory constructor; when present, Execute calls it to build a fresh
        /// Request on every run.
        /// </summary>
        private Func<RestRequest> requestFactory;
        private ICache<H, N> cache;
        private RestRequest request;
        /// <summary>
        /// When ParseHandler is set it replaces the built-in string deserialization entirely.
        /// </summary>
        private RestService<T, H, N>.ParseDelegate parseHandler;
        private RestService<T, H, N>.ParseListDelegate parseDataAsListHandler;
        private RestService<T, H, N>.CreateKeyHandler createKeyDelegate;
        /// <summary>
        /// Kept as object so Data can cast it to T on each read; every assignment through
        /// DataObject clears isListParsed.
        /// </summary>
        private object dataObject;
        /// <summary>
        /// List built by ParseDataAsListHandler from the current DataObject, returned again by
        /// MoveNextData while isListParsed is true.
        /// </summary>
        private object parsedList;
        protected bool isListParsed;
        /// <summary>
        /// Backing delegates for the events below; each is null while nothing is subscribed, and
        /// the On... methods check for that before invoking.
        /// </summary>
        private DataLoadedHandler dataLoaded;
        private RequestFailedHandler requestFailed;
        private CacheErrorHandler cacheError;
        private ParseErrorHandler parseFailed;
        private Action parsing;
        private Action executing;

        /// <summary>
        /// Stores the arguments without null checks and leaves requestFactory null, so Execute
        /// reuses Request as given. PagedRestService passes a null key delegate here and sets it
        /// afterwards.
        /// </summary>
        public RestService(RestRequest request, ICache<H, N> cache, CreateKeyHandler createKeyDelegate)
        {
            this.Request = request;
            this.Cache = cache;
            this.CreateKeyDelegate = createKeyDelegate;
            this.DataObject = null;
        }

        /// <summary>
        /// Rejects null arguments before storing anything, then calls the factory once so Request
        /// is usable before the first Execute, and keeps the factory so Execute can rebuild the
        /// request each time.
        /// </summary>
        public RestService(Func<RestRequest> GetRequestDelegate, ICache<H, N> cache, CreateKeyHandler createKeyDelegate)
        {
            Guard.ArgumentNotNull(StringTable.Get(117908), GetRequestDelegate);
            Guard.ArgumentNotNull(StringTable.Get(117951), cache);
            Guard.ArgumentNotNull(StringTable.Get(117978), createKeyDelegate);
            this.Request = GetRequestDelegate();
            this.requestFactory = GetRequestDelegate;
            this.Cache = cache;
            this.CreateKeyDelegate = createKeyDelegate;
            this.DataObject = null;
        }

        public ICache<H, N> Cache
        {
            get
            {
                return this.cache;
            }
            private set
            {
                this.cache = value;
            }
        }

        public RestRequest Request
        {
            get
            {
                return this.request;
            }
            set
            {
                this.request = value;
            }
        }

        public RestService<T, H, N>.ParseDelegate ParseHandler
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

        public RestService<T, H, N>.ParseListDelegate ParseDataAsListHandler
        {
            get
            {
                return this.parseDataAsListHandler;
            }
            set
            {
                this.parseDataAsListHandler = value;
            }
        }

        public RestService<T, H, N>.CreateKeyHandler CreateKeyDelegate
        {
            get
            {
                return this.createKeyDelegate;
            }
            set
            {
                this.createKeyDelegate = value;
            }
        }

        public object DataObject
        {
            get
            {
                return this.dataObject;
            }
            set
            {
                this.dataObject = value;
                // A new parsed object makes the list cached by MoveNextData out of date, so the
                // next MoveNextData call parses again.
                this.isListParsed = false;
            }
        }

        /// <summary>
        /// Casts on every read; while DataObject is null a reference type T yields null.
        /// </summary>
        public T Data
        {
            get
            {
                return (T)DataObject;
            }
        }

        /// <summary>
        /// Subscribing reads the delegate, builds the combined one and swaps it in only if the
        /// field still holds what was read; if another thread changed it meanwhile the loop retries
        /// with the newer value, so no subscription is lost. Removal and the other events below use
        /// the same loop.
        /// </summary>
        public event DataLoadedHandler DataLoaded {
            add {
                DataLoadedHandler current = this.dataLoaded;
                DataLoadedHandler previous;
                do {
                    previous = current;
                    DataLoadedHandler combined = (DataLoadedHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<DataLoadedHandler>(ref this.dataLoaded, combined, previous);
                } while (current != previous);
            }
            remove {
                DataLoadedHandler current = this.dataLoaded;
                DataLoadedHandler previous;
                do {
                    previous = current;
                    DataLoadedHandler combined = (DataLoadedHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<DataLoadedHandler>(ref this.dataLoaded, combined, previous);
                } while (current != previous);
            }
        }

        public event RequestFailedHandler RequestFailed {
            add {
                RequestFailedHandler current = this.requestFailed;
                RequestFailedHandler previous;
                do {
                    previous = current;
                    RequestFailedHandler combined = (RequestFailedHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<RequestFailedHandler>(ref this.requestFailed, combined, previous);
                } while (current != previous);
            }
            remove {
                RequestFailedHandler current = this.requestFailed;
                RequestFailedHandler previous;
                do {
                    previous = current;
                    RequestFailedHandler combined = (RequestFailedHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<RequestFailedHandler>(ref this.requestFailed, combined, previous);
                } while (current != previous);
            }
        }

        public event CacheErrorHandler CacheError {
            add {
                CacheErrorHandler current = this.cacheError;
                CacheErrorHandler previous;
                do {
                    previous = current;
                    CacheErrorHandler combined = (CacheErrorHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<CacheErrorHandler>(ref this.cacheError, combined, previous);
                } while (current != previous);
            }
            remove {
                CacheErrorHandler current = this.cacheError;
                CacheErrorHandler previous;
                do {
                    previous = current;
                    CacheErrorHandler combined = (CacheErrorHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<CacheErrorHandler>(ref this.cacheError, combined, previous);
                } while (current != previous);
            }
        }

        public event ParseErrorHandler ParseFailed {
            add {
                ParseErrorHandler current = this.parseFailed;
                ParseErrorHandler previous;
                do {
                    previous = current;
                    ParseErrorHandler combined = (ParseErrorHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<ParseErrorHandler>(ref this.parseFailed, combined, previous);
                } while (current != previous);
            }
            remove {
                ParseErrorHandler current = this.parseFailed;
                ParseErrorHandler previous;
                do {
                    previous = current;
                    ParseErrorHandler combined = (ParseErrorHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<ParseErrorHandler>(ref this.parseFailed, combined, previous);
                } while (current != previous);
            }
        }

        public event Action Parsing {
            add {
                Action current = this.parsing;
                Action previous;
                do {
                    previous = current;
                    Action combined = (Action)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<Action>(ref this.parsing, combined, previous);
                } while (current != previous);
            }
            remove {
                Action current = this.parsing;
                Action previous;
                do {
                    previous = current;
                    Action combined = (Action)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<Action>(ref this.parsing, combined, previous);
                } while (current != previous);
            }
        }

        public event Action Executing {
            add {
                Action current = this.executing;
                Action previous;
                do {
                    previous = current;
                    Action combined = (Action)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<Action>(ref this.executing, combined, previous);
                } while (current != previous);
            }
            remove {
                Action current = this.executing;
                Action previous;
                do {
                    previous = current;
                    Action combined = (Action)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<Action>(ref this.executing, combined, previous);
                } while (current != previous);
            }
        }

        /// <summary>
        /// Returns at once only when there is neither a Request nor a factory. The first GetById
        /// call hands the request to the cache with this service as consumer, OnRequestFailed as
        /// the failure callback and forceRequest passed on; the second GetById reads whatever entry
        /// the cache holds for the key right now.
        /// </summary>
        public virtual void Execute(bool forceRequest = false)
        {
            if (this.Request == null)
            {
                if (this.requestFactory == null)
                {
                    return;
                }
            }
            // A factory always wins over the stored Request, so a Request assigned from outside is
            // replaced here.
            if (this.requestFactory != null)
            {
                this.Request = this.requestFactory();
            }
            this.OnExecuting();
            // The key is computed from the Request just chosen, so a factory that returns a
            // different request per run also gives a different key.
            H key = this.CreateKeyDelegate(this.Request);
            this.Cache.GetById(key, this.Request, this, forceRequest, new RequestFailedCallback(this.OnRequestFailed));
            N cachedData = this.Cache.GetById(key, new CacheErrorCallback(this.OnCacheError));
            // With forceRequest the current entry is not processed here and the result is expected
            // through OnDataReceived. Otherwise the entry is processed when nothing has been
            // parsed yet or when ShouldRequestData finds it at least CacheTimeOut old.
            if (!forceRequest)
            {
                if (this.DataObject == null || this.ShouldRequestData(this.Request))
                {
                    this.ProcessData(cachedData);
                }
            }
        }

        protected virtual void OnExecuting()
        {
            if (this.executing != null)
            {
                this.executing();
            }
        }

        /// <summary>
        /// Compares now with the time the cache reports for the request: with a 5-minute
        /// CacheTimeOut, a time 5 minutes back gives true and one 4 minutes back gives false.
        /// </summary>
        protected bool ShouldRequestData(RestRequest request)
        {
            return DateTime.Now - this.Cache.GetById((CacheRequest)request) >= this.Cache.CacheTimeOut;
        }

        protected virtual void OnCacheError(object error)
        {
            if (this.cacheError != null)
            {
                this.cacheError(error);
            }
        }

        /// <summary>
        /// Raises RequestFailed first. When the failed request is a RestRequest with a
        /// ContinueWithOnFailed follow-up, logs a warning, makes the follow-up the current Request
        /// and calls Execute(false); a failure of that run is passed to this same method, since
        /// Execute hands it to the cache as the failure callback.
        /// </summary>
        protected virtual void OnRequestFailed(object error, CacheRequest request)
        {
            if (this.requestFailed != null)
            {
                this.requestFailed(error);
            }
            RestRequest restRequest = request as RestRequest;
            if (restRequest != null)
            {
                if (restRequest.ContinueWithOnFailed != null)
                {
                    // This comparison only picks which warning is logged; both branches go on to
                    // the follow-up request.
                    Exception exception = error as Exception;
                    if (exception != null && exception.Message == StringTable.Get(27100))
                    {
                        Log.Warn(StringTable.Get(117606), request.Url);
                    }
                    else
                    {
                        Log.Warn(StringTable.Get(117713));
                    }
                    this.Request = restRequest.ContinueWithOnFailed;
                    this.Execute(false);
                }
            }
            // The empty catch keeps an exception thrown while logging from escaping the failure
            // path.
            try
            {
                Log.Info(StringTable.Get(117768), request.Url, error);
            }
            catch
            {
            }
        }

        protected virtual void OnDataLoaded()
        {
            if (this.dataLoaded != null)
            {
                this.dataLoaded();
            }
        }

        /// <summary>
        /// A custom ParseHandler takes over completely: its result becomes DataObject, DataLoaded
        /// fires only when that result is non-null, and a null result ends quietly, leaving error
        /// reporting to the handler, which receives the ParseFailed subscribers.
        /// </summary>
        public virtual void ProcessData(N resultString)
        {
            if (this.ParseHandler != null)
            {
                this.DataObject = this.ParseHandler(resultString, (this.parseFailed != null) ? this.parseFailed : null);
                if (this.DataObject == null)
                {
                    return;
                }
                this.OnDataLoaded();
                return;
            }
            // Parsing is raised only on the built-in path, before any deserialization is tried.
            if (this.parsing != null)
            {
                this.parsing();
            }
            // Only string entries can be parsed here; any other N falls straight through to the
            // failure reporting at the end.
            if (resultString is string)
            {
                // A null or empty string returns without raising ParseFailed or RequestFailed and
                // leaves DataObject as it was.
                if (string.IsNullOrEmpty(resultString as string))
                {
                    return;
                }
                string json = resultString as string;
                // DeserializeBson is tried first; a non-null result counts as success and JSON is
                // not attempted.
                this.DataObject = json.DeserializeBson<T>();
                if (this.DataObject != null)
                {
                    this.OnDataLoaded();
                    return;
                }
                // JSON exceptions are logged and swallowed, so a malformed string reaches the
                // failure reporting below instead of throwing to the caller.
                try
                {
                    string json2 = resultString as string;
                    this.DataObject = JsonConvert.DeserializeObject<T>(json2);
                }
                catch (Exception e)
                {
                    Log.Error(StringTable.Get(117815), e.ToString());
                }
                if (this.DataObject != null)
                {
                    this.OnDataLoaded();
                    return;
                }
            }
            // Reached when both deserializers give null or the entry is not a string: ParseFailed
            // receives null as its error, and the failure is then reported as a failed request,
            // which can start a ContinueWithOnFailed follow-up.
            if (this.parseFailed != null)
            {
                this.parseFailed(null);
            }
            this.OnRequestFailed(null, this.Request);
        }

        /// <summary>
        /// Called by the cache when the entry for key is ready. RaiseCacheError invokes cacheError
        /// without a null check, so it is passed as the callback only while CacheError has
        /// subscribers; otherwise the read gets a null callback.
        /// </summary>
        public virtual void OnDataReceived(H key)
        {
            N httpResponse;
            if (this.cacheError != null)
            {
                httpResponse = this.Cache.GetById(key, new CacheErrorCallback(this.RaiseCacheError));
            }
            else
            {
                httpResponse = this.Cache.GetById(key, (CacheErrorCallback)null);
            }
            this.ProcessData(httpResponse);
        }

        /// <summary>
        /// Always true in this class.
        /// </summary>
        public virtual bool CanRefresh
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The time the cache reports for the current Request, the same value ShouldRequestData
        /// measures against.
        /// </summary>
        public virtual DateTime RequestCacheTime
        {
            get
            {
                return this.Cache.GetById((CacheRequest)this.Request);
            }
        }

        /// <summary>
        /// Returns the list cached for the current DataObject when one exists and is an
        /// IList&lt;E&gt;; otherwise asks ParseDataAsListHandler to build one from Data. A
        /// successful build is kept in parsedList; if the handler or Data is null, or the result is
        /// not an IList&lt;E&gt;, resultList is null, false is returned and a later call tries
        /// again.
        /// </summary>
        public virtual bool MoveNextData<E>(out IList<E> resultList)
        {
            // When isListParsed is false the right-hand side is skipped, so resultList is set only
            // by the code below.
            if (!this.isListParsed || (resultList = (this.parsedList as IList<E>)) == null)
            {
                if (this.ParseDataAsListHandler == null || (object)this.Data == null)
                {
                    resultList = null;
                    return false;
                }
                resultList = (this.ParseDataAsListHandler(typeof(E), this.Data) as IList<E>);
                if (resultList != null)
                {
                    this.parsedList = resultList;
                    this.isListParsed = true;
                }
            }
            return resultList != null;
        }

        /// <summary>
        /// Passed as the cache error callback by OnDataReceived, which does so only while
        /// cacheError is non-null.
        /// </summary>
        private void RaiseCacheError(object error)
        {
            this.cacheError(error);
        }

        /// <summary>
        /// Receives the raw cache entry and the ParseFailed handlers; a null return means parsing
        /// failed and no DataLoaded is raised.
        /// </summary>
        internal delegate T ParseDelegate(N data, ParseErrorHandler onErrorHandler = null);

        /// <summary>
        /// Returns object; callers keep the result only when it casts to an IList of the element
        /// type they asked for.
        /// </summary>
        internal delegate object ParseListDelegate(Type type, T DataObject);

        /// <summary>
        /// Maps a request to its cache key; Execute calls it on every run with the current Request.
        /// </summary>
        internal delegate H CreateKeyHandler(RestRequest request);
    }

    /// <summary>
    /// REST service for get request that support paging
    /// </summary>
    /// <typeparam name="Q">The type of the downloaded object</typeparam>
    /// <typeparam name="R">The type of the cache entry associated with each entry</typeparam>
    internal class PagedRestService<Q, R> : RestService<Q, string, R>, IHasNextPage
    {
        /// <summary>
        /// Request for the first page; Execute returns to it when forced or stale, and
        /// RequestCacheTime is measured against it.
        /// </summary>
        private RestRequest initialRequest;
        private PagedRestService<Q, R>.HasNextPageDelegate hasNextPage;
        private PagedRestService<Q, R>.GetNextPageDelegate getNextPage;
        /// <summary>
        /// previousList holds the joined items of all pages before the current one; currentList
        /// holds those plus the current page once MoveNextData has parsed it.
        /// </summary>
        private object previousList;
        private object currentList;
        /// <summary>
        /// Value of the last Execute call, reused when GoToNextPage loads later pages.
        /// </summary>
        private bool fromRemote;
        /// <summary>
        /// Set by a failure and cleared by a successful load; while set, CanLoadNextPage is false.
        /// </summary>
        private bool lastRequestFailed;
        private EventHandler hasNextPageChanged;

        /// <summary>
        /// The base constructor receives a null key delegate because an instance method cannot be
        /// named in the base call; the delegate is set right after, falling back to CreateKey on
        /// the URL.
        /// </summary>
        public PagedRestService(RestRequest request, ICache<string, R> cache, HasNextPageDelegate hasNextPageDelegate, GetNextPageDelegate getNextPageDelegate, CreateKeyHandler createKeyDelegate = null)
            : base(request, cache, null)
        {
            this.initialRequest = request;
            CreateKeyHandler base_createKeyDelegate = createKeyDelegate;
            if (createKeyDelegate == null)
            {
                base_createKeyDelegate = new CreateKeyHandler(this.CreateKey);
            }
            this.CreateKeyDelegate = base_createKeyDelegate;
            this.GetNextPage = getNextPageDelegate;
            HasNextPage = hasNextPageDelegate;
        }
        
        public PagedRestService<Q, R>.HasNextPageDelegate HasNextPage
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

        public PagedRestService<Q, R>.GetNextPageDelegate GetNextPage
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

        /// <summary>
        /// Goes back to the first page when forced or when the first page's cache time is
        /// CacheTimeOut or more old: RequestData clears DataObject and swaps in initialRequest, and
        /// both accumulated lists are dropped so older pages are not joined on. Otherwise the
        /// current Request, possibly a later page, runs as it is.
        /// </summary>
        public override void Execute(bool fromRemote = false)
        {
            this.fromRemote = fromRemote;
            if (fromRemote || this.ShouldRequestData(this.initialRequest))
            {
                this.RequestData(this.initialRequest);
                this.currentList = null;
                previousList = null;
            }
            base.Execute(fromRemote);
        }

        /// <summary>
        /// Uses the decimal text of the URL's hash code, so equal URLs map to the same cache entry.
        /// </summary>
        protected virtual string CreateKey(RestRequest request)
        {
            return request.Url.GetHashCode().ToString();
        }

        /// <summary>
        /// Returns currentList when the current page is already parsed. Otherwise parses Data and
        /// appends it to previousList: with 20 earlier items and a page of 10, a new list of
        /// capacity 30 holds the 20 followed by the 10. If the page does not parse, previousList
        /// alone is used; with no earlier pages, the page's own list is used.
        /// </summary>
        public override bool MoveNextData<E>(out IList<E> resultList)
        {
            if (isListParsed)
            {
                if ((object)(resultList = (currentList as IList<E>)) != null)
                {
                    return true;
                }
            }
            if (ParseDataAsListHandler != null)
            {
                if ((object)Data != null)
                {
                    IList<E> whateverList = ParseDataAsListHandler(typeof(E), Data) as IList<E>;
                    if (previousList != null)
                    {
                        if ((object)whateverList != null)
                        {
                            resultList = new List<E>((previousList as IList<E>).Count + whateverList.Count);
                            (resultList as List<E>).AddRange(previousList as IList<E>);
                            (resultList as List<E>).AddRange(whateverList);
                        }
                        else
                        {
                            resultList = previousList as IList<E>;
                        }
                    }
                    else
                    {
                        resultList = whateverList;
                    }
                    // The result is stored and isListParsed set even when it is null; a null
                    // currentList fails the check at the top, so the next call parses again.
                    currentList = resultList;
                    isListParsed = true;
                    return (object)resultList != null;
                }
            }
            // With no handler or no Data, the earlier pages are all that can be returned.
            resultList = previousList as IList<E>;
            return (object)resultList != null;
        }

        /// <summary>
        /// Clearing DataObject also clears isListParsed, so the next load and MoveNextData start
        /// from the new page. The old Request is passed to ObjectTracker.Release before it is
        /// replaced.
        /// </summary>
        public void RequestData(RestRequest requestString)
        {
            DataObject = null;
            if (Request != null)
            {
                ObjectTracker.Release(Request, StringTable.Get(118023));
            }
            Request = requestString;
        }

        /// <summary>
        /// previousList is captured just before the request changes, so the page now shown becomes
        /// the prefix of the next combined list, and a reparse of the current page is never joined
        /// onto itself.
        /// </summary>
        public void GoToNextPage()
        {
            if (GetNextPage != null)
            {
                if (CanLoadNextPage)
                {
                    // Without a parsed current page, currentList would not contain it and the page
                    // would be dropped from the joined list, so the call is logged and ignored.
                    if (!isListParsed)
                    {
                        Log.Info(StringTable.Get(118054));
                        return;
                    }
                    previousList = currentList;
                    // The next request is built from the parsed data and the current request.
                    // base.Execute is called instead of the override, so the override's return to
                    // initialRequest cannot discard the pages loaded so far.
                    RequestData(GetNextPage(Data, Request));
                    base.Execute(this.fromRemote);
                }
            }
        }

        /// <summary>
        /// A successful load allows paging again before DataLoaded subscribers run.
        /// </summary>
        protected override void OnDataLoaded()
        {
            this.lastRequestFailed = false;
            base.OnDataLoaded();
        }

        /// <summary>
        /// Marks the failure before notifying, so OnHasNextPageChanged handlers already see
        /// CanLoadNextPage as false; the base handling, including any follow-up request, runs
        /// afterwards.
        /// </summary>
        protected override void OnRequestFailed(object error, CacheRequest request)
        {
            this.lastRequestFailed = true;
            if (hasNextPageChanged != null)
            {
                hasNextPageChanged(this, EventArgs.Empty);
            }
            base.OnRequestFailed(error, request);
        }

        /// <summary>
        /// False when no HasNextPage delegate is set or the last load failed; otherwise the
        /// delegate decides from the current Data and Request.
        /// </summary>
        public bool CanLoadNextPage
        {
            get
            {
                if (HasNextPage == null)
                {
                    return false;
                }
                if (!this.lastRequestFailed)
                {
                    return HasNextPage.Invoke(Data, Request);
                }
                return false;
            }
        }

        /// <summary>
        /// Reports the first page's cache time whichever page is current.
        /// </summary>
        public override DateTime RequestCacheTime
        {
            get
            {
                return Cache.GetById((CacheRequest)initialRequest);
            }
        }
        
        /// <summary>
        /// Raised only from OnRequestFailed in this class, using the same lock-free subscription
        /// loop as the base events.
        /// </summary>
        public event EventHandler OnHasNextPageChanged
        {
            add
            {
                EventHandler current = this.hasNextPageChanged;
                EventHandler previous;
                do {
                    previous = current;
                    EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.hasNextPageChanged, combined, previous);
                } while (current != previous);
            }
            remove
            {
                EventHandler current = this.hasNextPageChanged;
                EventHandler previous;
                do {
                    previous = current;
                    EventHandler combined = (EventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.hasNextPageChanged, combined, previous);
                } while (current != previous);
            }
        }

        /// <summary>
        /// Decides from the current page's data and request whether another page exists.
        /// </summary>
        public delegate bool HasNextPageDelegate(Q DataObject, RestRequest currentRequest);

        /// <summary>
        /// Builds the request for the page after the current one from that page's data and request.
        /// </summary>
        public delegate RestRequest GetNextPageDelegate(Q DataObject, RestRequest currentRequest);
    }
}
