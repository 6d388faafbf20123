/*
 * Fetches content for a network request through a keyed cache, parses it into a typed object and
 * reports each stage through events. LBB.C derives a key from Request, asks the cache to fetch
 * with OnContentFetched as completion, then reads the cached copy and hands it to T. T parses with
 * ParseHandler or two string parsers, raising K on success or onParsingFailed on failure.
 * OnContentFetched can swap Request for a fallback request and run C again. PBB adds paging: it
 * keeps the first request, returns to it when its cache entry times out, and lets caller-supplied
 * delegates decide whether and how to load the next page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using A;

namespace A
{
    /// <summary>
    /// Content manager supporting download, cache and display of content
    /// </summary>
    internal class LBB<DataType, KeyType, RequestDataType>
        : ZP<KeyType>, HBB, ZAB
    {

        #region Fields and Properties

        /// <summary>
        /// Performs the fetch and stores results; C, H, IsTimeOut and J all go through it.
        /// </summary>
        public MS<KeyType, RequestDataType> Cache { get; private set; }

        public Pelvedor.NetworkRequest Request { get; set; }

        public IBB ParseHandler { get; set; }

        public KBB ParseDataAsListHandler { get; set; }

        public JBB CreateKeyDelegate { get; set; }

        public object DataObject
        {
            get
            {
                return dataObject;
            }
            set
            {
                dataObject = value;
                // A new object invalidates the list O cached from the old one, so the next O call
                // parses again.
                IsDataObjectParsedList = false;
            }
        }

        public DataType Y
        {
            get
            {
                return (DataType)DataObject;
            }
        }

        protected bool IsDataObjectParsedList = false;

        private object dataObject = null;

        /// <summary>
        /// List last built by O, reused while IsDataObjectParsedList is set and its element type
        /// matches the requested one.
        /// </summary>
        private object parsedList = null;

        #endregion

        #region Events

        public event DBB K;

        public event SCB L;

        public event EBB onContentFetchedFromCache;

        public event FBB onParsingFailed;

        public event Action M;

        public event Action N;

        #endregion

        public LBB(Pelvedor.NetworkRequest request, MS<KeyType, RequestDataType> content, JBB createKeyDelegate)
        {
            this.Request = request;
            this.Cache = content;
            this.CreateKeyDelegate = createKeyDelegate;
            this.DataObject = null;
        }




        #region Public Methods

        /// <summary>
        /// Starts the fetch with OnContentFetched as completion, then reads the cached copy under
        /// the same key; without useIscRequestHandler that copy is parsed at once when nothing is
        /// parsed yet or the entry has passed CacheTimeOut.
        /// </summary>
        public virtual void C(bool useIscRequestHandler = false)
        {
            if (Request == null)
                return;

            OnContentFetchStarted();
            KeyType hashKey = CreateKeyDelegate(Request);
            RequestDataType requestDataType = Cache.A(hashKey, Request, this, useIscRequestHandler, OnContentFetched);
            RequestDataType cachedObject = Cache.A(hashKey, new ES(OnContentFetchedFromCache));
            


            if (!useIscRequestHandler)
            {
                if(DataObject == null || IsTimeOut(Request))
                T(cachedObject);   
            }
        }

        protected virtual void OnContentFetchStarted()
        {


            if (N != null)
                N();
        }


        /// <summary>
        /// With a five-minute CacheTimeOut, an entry the cache dates six minutes back counts as
        /// timed out, and so does one dated exactly five minutes back.
        /// </summary>
        protected bool IsTimeOut(Pelvedor.NetworkRequest request)
        {
            return DateTime.Now - Cache.A(request) >= Cache.CacheTimeOut;
        }

        /// <summary>
        /// Raised when data is fetched from the cache
        /// </summary>
        protected virtual void OnContentFetchedFromCache(object data)
        {


            if (onContentFetchedFromCache!= null)
                onContentFetchedFromCache(data);
        }



        /// <summary>
        /// If the request carries a ContinueWithOnFailed request, it becomes Request and C runs
        /// again, so chained fallbacks are tried in turn; errors from the logging call are
        /// swallowed.
        /// </summary>
        protected virtual void OnContentFetched(object data, Pelvedor.IDataRequest request)
        {
            if (L != null)
                L(data);

            Pelvedor.NetworkRequest zRequest = request as Pelvedor.NetworkRequest;
            if(zRequest != null)
            {
                if(zRequest.ContinueWithOnFailed != null)
                {
                    GEB.B("FALLBACK SERIALIZED");
                    Request = zRequest.ContinueWithOnFailed;
                    this.C(false);
                }
            }
            try
            {
                GEB.D("Data Received", request.Url, data);
            }
            catch
            {

            }
        }

        protected virtual void OnContentFetchViewComplete()
        {


            if (K != null)
                K();
        }

        /// <summary>
        /// A set ParseHandler decides alone, and a null result from it ends quietly. Otherwise a
        /// non-empty string is tried with UFB.A, then CIB.A, and the first non-null result raises
        /// K. Empty strings return silently; other content or rejected text raises onParsingFailed
        /// and goes through OnContentFetched with null data, which can start a fallback.
        /// </summary>
        public virtual void T(RequestDataType content)
        {
            

            if (ParseHandler != null)
            {
                DataObject = ParseHandler(content, this.onParsingFailed);
                if (DataObject == null)
                    return;
                OnContentFetchViewComplete();
                return;
            }

            if (M != null)
                M();

            if (content is string)
            {
                if (string.IsNullOrEmpty(content as string)) return;
                DataObject = UFB.A<DataType>(content as string);
                if (DataObject != null)
                {
                    OnContentFetchViewComplete();
                    return;
                }
                DataObject = CIB.A<DataType>(content as string);
                if (DataObject != null)
                {
                    OnContentFetchViewComplete();
                    return;
                }
            }

            if (onParsingFailed != null)
                onParsingFailed(null);

            OnContentFetched(null, Request);
        }

        /// <summary>
        /// Get Content from cache using key represented by hash of URL by default.
        /// </summary>
        public virtual void H(KeyType key)
        {
            // Forwards only when someone listens, because RaiseContentFetchedFromCache calls the
            // event without a null check.
            RequestDataType requestInfo;
            if (onContentFetchedFromCache != null)
                requestInfo = Cache.A(key, new ES(RaiseContentFetchedFromCache));
            else
                requestInfo = Cache.A(key, (ES)null);

            this.T(requestInfo);
        }

        #endregion


      
        public virtual bool I
        {
            get
            {
                return false;
            }
        }

        public virtual DateTime J
        {
            get
            {
                return Cache.A(Request);
            }
        }

        /// <summary>
        /// O&lt;X&gt; parses and stores a list; a second O&lt;X&gt; returns the stored one;
        /// O&lt;Y&gt; sees the stored list is not IList&lt;Y&gt;, parses again and replaces it.
        /// Returns false when there is no handler or parsed object, or the handler's result is not
        /// IList&lt;D&gt;.
        /// </summary>
        public virtual bool O<D>(out IList<D> dataList)
        {
            if (!IsDataObjectParsedList || (dataList = parsedList as IList<D>) == null)
            {
                if ((this.ParseDataAsListHandler == null) || (this.Y == null))
                {
                    dataList = null;
                    return false;
                }

                dataList = ParseDataAsListHandler(typeof(D), Y) as IList<D>;

                if (dataList != null)
                {
                    parsedList = dataList;
                    IsDataObjectParsedList = true;
                }
            }

            return dataList != null;
        }

        private void RaiseContentFetchedFromCache(object data)
        {
            onContentFetchedFromCache(data);
        }

        internal delegate DataType IBB(RequestDataType data, FBB onErrorHandler = null);
        internal delegate KeyType JBB(Pelvedor.NetworkRequest request);
        internal delegate object KBB(Type type, DataType DataObject);
    }

    /// <summary>
    /// Content manager supporting paged requests
    /// </summary>
    internal class PBB<DataType, RequestDataType>
        : LBB<DataType, string, RequestDataType>, MBB
    {
        private Pelvedor.NetworkRequest initialRequest;
        private object pageData;
        private object pageList;
        private bool useIscRequestHandler;
        private bool lastFetchFailed;
        private bool continuingWithFallback;

        public PBB(Pelvedor.NetworkRequest request, MS<string, RequestDataType> content, NBB hasNextPage, OBB getNextPage, JBB createKeyDelegate = null)
            : base(request, content, null)
        {
            this.initialRequest = request;
            CreateKeyDelegate = createKeyDelegate ?? new JBB(CreateKey);
            GetNextPage = getNextPage;
            HasNextPage = hasNextPage;
        }

        public NBB HasNextPage { get; set; }

        public OBB GetNextPage { get; set; }

        /// <summary>
        /// Returns to the first page when the handler flag is set or its cache entry has timed out.
        /// The reset is skipped while a fallback starts: the base class has just put the fallback
        /// in Request and re-entered through C(false), and a reset would overwrite it.
        /// </summary>
        public override void C(bool useIscRequestHandler = false)
        {
            this.useIscRequestHandler = useIscRequestHandler;
            if (!continuingWithFallback && (useIscRequestHandler || IsTimeOut(initialRequest)))
            {
                AB(initialRequest);
                pageList = null;
                pageData = null;
            }
            base.C(useIscRequestHandler);
        }

        /// <summary>
        /// Requests with equal URL strings share a cache entry; distinct URLs can still collide on
        /// hash code.
        /// </summary>
        protected virtual string CreateKey(Pelvedor.NetworkRequest request)
        {
            return request.Url.GetHashCode().ToString();
        }

        /// <summary>
        /// Clears the parsed object and hands the outgoing request to ODB.A with a reason before
        /// replacing it.
        /// </summary>
        public void AB(Pelvedor.NetworkRequest request)
        {
            DataObject = null;
            if (Request != null)
                ODB.A(Request, "request replaced");
            Request = request;
        }

        protected override void OnContentFetchViewComplete()
        {
            lastFetchFailed = false;
            base.OnContentFetchViewComplete();
        }

        /// <summary>
        /// Each fetch callback marks failure, and only a successful parse in
        /// OnContentFetchViewComplete clears it, so U offers no next page until fetched content is
        /// parsed. The fallback flag lasts only for the base call and is cleared in finally.
        /// </summary>
        protected override void OnContentFetched(object data, Pelvedor.IDataRequest request)
        {
            lastFetchFailed = true;
            Pelvedor.NetworkRequest zRequest = request as Pelvedor.NetworkRequest;
            continuingWithFallback = zRequest != null && zRequest.ContinueWithOnFailed != null;
            try
            {
                base.OnContentFetched(data, request);
            }
            finally
            {
                continuingWithFallback = false;
            }
        }

        /// <summary>
        /// False without a HasNextPage delegate or after a failed fetch; otherwise the delegate
        /// judges from the parsed object and the current page request.
        /// </summary>
        public bool U
        {
            get
            {
                if (HasNextPage == null || lastFetchFailed)
                    return false;

                return HasNextPage(Y, Request);
            }
        }

        /// <summary>
        /// Reports the first page's cache time, so loading later pages does not change it.
        /// </summary>
        public override DateTime J
        {
            get
            {
                return Cache.A(initialRequest);
            }
        }

        public delegate bool NBB(DataType DataObject, Pelvedor.NetworkRequest currentRequest);
        public delegate Pelvedor.NetworkRequest OBB(DataType DataObject, Pelvedor.NetworkRequest currentRequest);
    }
}
