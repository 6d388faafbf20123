namespace A
{
    using System;
    using System.Linq;

    using Newtonsoft.Json;

    internal class CBT<TModel, TKey, TData> : Pelvedor.IUrlDataUpdated<TKey>, Pelvedor.INetworkRequest, QRT
    {
        private Func<Pelvedor.NetworkRequest> requestFactory;

        private object dataObject;

        private object cachedList;

        /// <summary>
        /// The isListObjectInitialized.
        /// </summary>
        protected bool JLJ;

        public CBT(Pelvedor.NetworkRequest request, MLJ<TKey, TData> cache, CBT<TModel, TKey, TData>.TBT createKeyDelegate)
        {
            Request = request;
            Cache = cache;
            CreateKeyDelegate = createKeyDelegate;
            DataObject = null;
        }

        public CBT(Func<Pelvedor.NetworkRequest> requestFactory, MLJ<TKey, TData> cache, CBT<TModel, TKey, TData>.TBT createKeyDelegate)
        {
            Pelvedor.Guard.NotNull(BWU.J(484831), requestFactory);
            Pelvedor.Guard.NotNull(BWU.J(484874), cache);
            Pelvedor.Guard.NotNull(BWU.J(484901), createKeyDelegate);
            Request = requestFactory();
            this.requestFactory = requestFactory;
            Cache = cache;
            CreateKeyDelegate = createKeyDelegate;
            DataObject = null;
        }

        /// <summary>
        /// Gets the list Cache.
        /// </summary>
        public MLJ<TKey, TData> Cache { get; private set; }

        public Pelvedor.NetworkRequest Request { get; set; }

        /// <summary>
        /// Gets or sets the parse Handler.
        /// </summary>
        public JBT ParseHandler { get; set; }

        /// <summary>
        /// Gets or sets the parse Data As List Handler.
        /// </summary>
        public UBT ParseDataAsListHandler { get; set; }

        /// <summary>
        /// Gets or sets the create Key Delegate.
        /// </summary>
        public TBT CreateKeyDelegate { get; set; }

        public object DataObject
        {
            get
            {
                return dataObject;
            }

            set
            {
                dataObject = value;
                // Every new data object marks the parsed list as stale, so UKT rebuilds it from
                // the new model on next access.
                JLJ = false;
            }
        }

        /// <summary>
        /// Gets the typed Data Object.
        /// </summary>
        public TModel XKT
        {
            get
            {
                return (TModel)DataObject;
            }
        }

        /// <summary>
        /// The on Initialized Data Object Event Handler.
        /// </summary>
        public event Pelvedor.DataSourceUpdateCompletedEventHandler PSJ;

        /// <summary>
        /// Occurs when a request fails.
        /// </summary>
        public event Pelvedor.DataSourceUpdateFailedEventHandler WSJ;

        public event Pelvedor.DataSourceCacheErrorHandler TLJ;

        public event Pelvedor.DataSourceParserFailedHandler ULJ;

        public event Action ZSJ;

        public event Action HSJ;

        /// <summary>
        /// Launch a server call
        /// </summary>
        /// <param name="isForcedToRefresh">if set to <c>true</c> [existing in Cache is ignored].</param>
        public virtual void EM(bool isForcedToRefresh = false)
        {
            if (Request == null && requestFactory == null)
            {
                return;
            }

            if (requestFactory != null)
            {
                // With a factory, each load builds a fresh request rather than reusing the one set
                // in the constructor or left behind by a fallback.
                Request = requestFactory();
            }

            AKT();

            TKey cacheKey = CreateKeyDelegate(Request);

            // The first lookup starts or reuses the server call and routes failures to WKT. The
            // second lookup only registers PKT for cached-data notifications and returns what is
            // cached now.
            TData result = Cache.Q(cacheKey, Request, this, isForcedToRefresh, new Pelvedor.RequestDataErrorHandler(WKT));

            TData cachedData = Cache.Q(cacheKey, new Pelvedor.GetDataErrorHandler(PKT));

            if (!isForcedToRefresh)
            {
                // Cached content is shown first only on a non-forced load, and only when no model
                // is held yet or the cache has aged past CacheTimeOut.
                if (DataObject == null || YKT(Request))
                {
                    HKT(cachedData);
                }
            }
        }

        protected virtual void AKT()
        {
            if (HSJ != null)
            {
                HSJ();
            }
        }

        /// <summary>
        /// Determines whether this instance has Cache data timeout
        /// </summary>
        /// <returns><c>true</c> if this instance has Cache data timeout; otherwise, <c>false</c>.</returns>
        protected bool YKT(Pelvedor.NetworkRequest request)
        {
            // True once the age of the cached entry, taken from the time Cache.Q returns for this
            // request, reaches CacheTimeOut. Example: stored 10 minutes ago with a 5 minute
            // timeout gives true.
            return DateTime.Now - Cache.Q(request) >= Cache.CacheTimeOut;
        }

        protected virtual void PKT(object data)
        {
            if (TLJ != null)
            {
                TLJ(data);
            }
        }

        protected virtual void WKT(object error, Pelvedor.IDataRequest request)
        {
            if (WSJ != null)
            {
                WSJ(error);
            }

            var failedRequest = request as Pelvedor.NetworkRequest;

            if (failedRequest != null)
            {
                if (failedRequest.ContinueWithOnFailed != null)
                {
                    Exception exception = error as Exception;

                    if (exception != null && exception.Message == BWU.J(113385))
                    {
                        PET.TJ(BWU.J(484529), request.Url);
                    }
                    else
                    {
                        PET.TJ(BWU.J(484636));
                    }

                    // Switches to the fallback request and reloads. The factory is held back during
                    // this reload so EM keeps the fallback request.
                    Request = failedRequest.ContinueWithOnFailed;

                    var factory = requestFactory;
                    requestFactory = null;

                    EM();

                    requestFactory = factory;
                }
            }

            // Logging must not let a failure escape from the error path, so its exceptions are
            // discarded.
            try
            {
                PET.JJ(BWU.J(484691), request.Url, error);
            }
            catch
            {
            }
        }

        protected virtual void ZKT()
        {
            if (PSJ != null)
            {
                PSJ();
            }
        }

        /// <summary>
        /// The update Data Object with.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        public virtual void HKT(TData data)
        {
            if (ParseHandler != null)
            {
                // When a custom parser is set it decides alone. A null result ends here without
                // raising the failure path below.
                DataObject = ParseHandler(data, ULJ != null ? ULJ : null);

                if (DataObject == null)
                {
                    return;
                }

                ZKT();

                return;
            }
            
            if (ZSJ != null)
            {
                ZSJ();
            }

            // Parsing first tries PVT.G, then falls back to Json.NET. Non-string, empty or
            // unparseable data falls through to the error notification and WKT.
            if (data is string)
            {
                if (string.IsNullOrEmpty(data as string))
                {
                    return;
                }

                DataObject = Pelvedor.XmlHelper.Deserialze<TModel>(data as string);

                if (DataObject != null)
                {
                    ZKT();

                    return;
                }

                try
                {
                    DataObject = JsonConvert.DeserializeObject<TModel>(data as string);
                }
                catch (Exception exception)
                {
                    PET.V(BWU.J(484738), exception.ToString());
                }

                if (DataObject != null)
                {
                    ZKT();

                    return;
                }
            }

            if (ULJ != null)
            {
                ULJ(null);
            }

            WKT(null, Request);
        }

        /// <summary>
        /// Updates the model with the Cache for the specified key.
        /// </summary>
        /// <param name="cacheKey">The Cache key.</param>
        public virtual void UrlDataUpdated(TKey cacheKey)
        {
            TData cachedData;

            if (TLJ != null)
            {
                cachedData = Cache.Q(cacheKey, new Pelvedor.GetDataErrorHandler(OnCachedDataAvailable));
            }
            else
            {
                cachedData = Cache.Q(cacheKey, null);
            }

            HKT(cachedData);
        }

        /// <summary>
        /// Gets a value indicating whether this instance can refresh.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can refresh; otherwise, <c>false</c>.
        /// </value>
        public virtual bool CanRefresh
        {
            get
            {
                return true;
            }
        }

        public virtual DateTime TKT
        {
            get
            {
                return Cache.Q(Request);
            }
        }

        public virtual bool UKT<TItem>(out System.Collections.Generic.IList<TItem> listDataObject)
        {
            // The cached list is reused only while JLJ is set and the cached list has the
            // requested item type. Otherwise it is rebuilt from XKT.
            if (!JLJ || (listDataObject = cachedList as System.Collections.Generic.IList<TItem>) == null)
            {
                if (ParseDataAsListHandler == null || XKT == null)
                {
                    listDataObject = null;

                    return false;
                }

                listDataObject = ParseDataAsListHandler(typeof(TItem), XKT) as System.Collections.Generic.IList<TItem>;

                if (listDataObject != null)
                {
                    cachedList = listDataObject;

                    JLJ = true;
                }
            }

            return !(listDataObject == null);
        }

        private void OnCachedDataAvailable(object data)
        {
            TLJ(data);
        }

        internal delegate TModel JBT(TData data, Pelvedor.DataSourceParserFailedHandler onErrorHandler = null);

        internal delegate TKey TBT(Pelvedor.NetworkRequest request);

        internal delegate object UBT(Type type, TModel DataObject);
    }

    internal class WBT<TModel, TData> : CBT<TModel, string, TData>, DBT
    {
        /// <summary>
        /// The Request for the first page.
        /// </summary>
        private Pelvedor.NetworkRequest firstPageRequest;

        /// <summary>
        /// The list of the pages loaded before the current one.
        /// </summary>
        private object previousPagesList;

        /// <summary>
        /// The combined list of all loaded pages.
        /// </summary>
        private object combinedList;

        /// <summary>
        /// Whether the refresh is forced.
        /// </summary>
        private bool isForcedRefresh;

        /// <summary>
        /// The previous request was bad.
        /// </summary>
        private bool previousRequestFailed;

        /// <summary>
        /// Set while the base error handler reloads with the fallback request, so EM keeps it.
        /// </summary>
        private bool continuingWithFallback;

        private ABT hasNextPageFunction;

        private PBT nextPageFunction;

        /// <summary>
        /// Occurs when a page request fails.
        /// </summary>
        public event EventHandler KLJ;

        public WBT(Pelvedor.NetworkRequest request, MLJ<string, TData> cache, ABT hasNextPage, PBT getNextPage, CBT<TModel, string, TData>.TBT createKeyDelegate = null)
            : base(request, cache, null)
        {
            firstPageRequest = request;
            // Without a custom key delegate, the key is the URL's hash code as text. Different
            // URLs can share a key when their hashes collide.
            CreateKeyDelegate = createKeyDelegate ?? new CBT<TModel, string, TData>.TBT(MKT);

            GetNextPage = getNextPage;
            HasNextPage = hasNextPage;
        }

        /// <summary>
        /// Gets the function determining whether or not there are more pages to be displayed.
        /// </summary>
        /// <value>
        /// The function determining whether or not there are more pages to be displayed.
        /// </value>
        public ABT HasNextPage
        {
            get
            {
                return hasNextPageFunction;
            }

            set
            {
                hasNextPageFunction = value;
            }
        }

        /// <summary>
        /// Gets the function determining the next page to be displayed.
        /// </summary>
        /// <value>
        /// The function determining the next page to be displayed.
        /// </value>
        public PBT GetNextPage
        {
            get
            {
                return nextPageFunction;
            }
            set
            {
                nextPageFunction = value;
            }
        }

        public override void EM(bool isForcedToRefresh = false)
        {
            isForcedRefresh = isForcedToRefresh;

            // A forced refresh, or a timed-out first page, restarts paging from the first page and
            // drops the pages already joined.
            if (!continuingWithFallback && (isForcedToRefresh || base.YKT(firstPageRequest)))
            {
                // Calls the new YKT(Pelvedor.NetworkRequest) defined below, not the base timeout check used in the
                // condition above.
                YKT(firstPageRequest);

                // Both lists are reset together so no stale page is joined to the restarted first
                // page.
                combinedList = previousPagesList = null;
            }

            base.EM(isForcedToRefresh);
        }

        protected virtual string MKT(Pelvedor.NetworkRequest request)
        {
            return request.Url.GetHashCode().ToString();
        }

        public override bool UKT<TItem>(out System.Collections.Generic.IList<TItem> listDataObject)
        {
            if (JLJ)
            {
                if ((listDataObject = combinedList as System.Collections.Generic.IList<TItem>) != null)
                {
                    return true;
                }
            }

            if (ParseDataAsListHandler == null || XKT == null)
            {
                listDataObject = previousPagesList as System.Collections.Generic.IList<TItem>;
                return !(listDataObject == null);
            }

            var pageList = ParseDataAsListHandler(typeof(TItem), XKT) as System.Collections.Generic.IList<TItem>;

            if (previousPagesList != null)
            {
                if (pageList != null)
                {
                    // Joins the earlier pages with the current page into a new list sized for
                    // both. Example: 20 earlier items and a 10 item page give 30. The earlier list
                    // itself is left unchanged.
                    listDataObject = new System.Collections.Generic.List<TItem>((((previousPagesList as System.Collections.Generic.IList<TItem>).Count) + (pageList.Count)));

                    (listDataObject as System.Collections.Generic.List<TItem>).AddRange(previousPagesList as System.Collections.Generic.IList<TItem>);
                    (listDataObject as System.Collections.Generic.List<TItem>).AddRange(pageList);
                }
                else
                {
                    // An unparseable current page keeps the earlier pages visible instead of
                    // returning nothing.
                    listDataObject = previousPagesList as System.Collections.Generic.IList<TItem>;
                }
            }
            else
            {
                listDataObject = pageList;
            }

            combinedList = listDataObject;

            JLJ = true;

            return !(listDataObject == null);
        }

        public new void YKT(Pelvedor.NetworkRequest request)
        {
            DataObject = null;

            if (Request != null)
            {
                Pelvedor.AndroidExtensions.UnwireEvents(Request, BWU.J(484946));
            }

            Request = request;
        }

        public void KKT()
        {
            // Snapshots the pages joined so far before the next page replaces DataObject. UKT then
            // appends the new page to this snapshot.
            previousPagesList = combinedList;

            if (GetNextPage != null && NKT)
            {
                // The current page must have been joined through UKT first. Otherwise the snapshot
                // would miss it.
                if (!JLJ)
                {
                    PET.O(BWU.J(484977));

                    return;
                }

                // Replacing the request clears DataObject. The load calls base.EM directly, so the
                // override's first-page reset is skipped.
                YKT(GetNextPage(XKT, Request));

                base.EM(isForcedRefresh);
            }
        }

        protected override void ZKT()
        {
            previousRequestFailed = false;

            base.ZKT();
        }

        protected override void WKT(object error, Pelvedor.IDataRequest request)
        {
            // Blocks further paging through NKT until a later page parses successfully and ZKT
            // clears the flag.
            previousRequestFailed = true;

            SZT.G(KLJ, this, EventArgs.Empty);

            continuingWithFallback = true;
            try
            {
                base.WKT(error, request);
            }
            finally
            {
                continuingWithFallback = false;
            }
        }

        public bool NKT
        {
            get
            {
                if (HasNextPage == null || previousRequestFailed)
                {
                    return false;
                }

                // Asks the caller's function, using the current model and request, whether another
                // page exists.
                return HasNextPage(XKT, Request);
            }
        }

        public override DateTime TKT
        {
            get
            {
                // The refresh time of a paged list is that of its first page, not of the latest
                // page loaded.
                return Cache.Q(firstPageRequest);
            }
        }

        public delegate bool ABT(TModel DataObject, Pelvedor.NetworkRequest currentRequest);

        public delegate Pelvedor.NetworkRequest PBT(TModel DataObject, Pelvedor.NetworkRequest currentRequest);
    }

    internal sealed class VBT<TItem>
    {
        /// <summary>
        ///     The private Collection
        /// </summary>
        private readonly System.Collections.Generic.List<TItem> items;

        /// <summary>
        ///     The Capacity of the collection
        /// </summary>
        public int J;

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="capacity">
        ///     The Capacity of the queue.
        /// </param>
        public VBT(int capacity = 10)
        {
            // Capacity is clamped to at least 1, so the trimming in arr always leaves room for the
            // new item.
            this.J = capacity < 1 ? 1 : capacity;

            // Create private collection with the given capacity.
            items = new System.Collections.Generic.List<TItem>(this.J);
        }

        /// <summary>
        ///     The on item added Event Handler.
        /// </summary>
        public event Action<VBT<TItem>, TItem> T;

        /// <summary>
        ///     The Collection
        /// </summary>
        public System.Collections.Generic.List<TItem> Collection
        {
            get
            {
                // The lock only covers handing out the reference. Callers reading the returned
                // list are not protected against concurrent arr, C or U calls.
                lock (this)
                {
                    return this.items;
                }
            }
        }

        /// <summary>
        ///     Raise the OnItemAdded event.
        /// </summary>
        /// <param name="item">
        ///     The item that was added to the collection
        /// </param>
        private void OnItemAdded(TItem item)
        {
            if (T == null)
            {
                return;
            }

            try
            {
                T(this, item);
            }
            catch
            {
            }
        }

        /// <summary>
        ///     Enqueue an item into the collection, removing the oldest item from the collection if the
        ///     collection is at Capacity.
        /// </summary>
        /// <param name="item">
        ///     The item to be enqueued
        /// </param>
        public VBT<TItem> arr(TItem item)
        {
            lock (this)
            {
                // If we are at Capacity, remove the first.
                if (this.items.Count >= J)
                {
                    // Trims enough leading items that the list holds J - 1 before the add, so
                    // after Add the count equals J. Example: J = 3 and 5 items gives
                    // RemoveRange(0, 3), leaving 2, then 3 after the add. Removing a fixed single
                    // item would never shrink a list that grew past J.
                    this.items.RemoveRange(0, (1 + this.items.Count) - J);
                }

                // Push the item onto the end of the collection.
                this.items.Add(item);
            }

            // Raised outside the lock so a handler that calls back into this queue runs without
            // holding the lock. Handler exceptions are swallowed in OnItemAdded and never reach
            // the caller.
            OnItemAdded(item);

            return this;
        }

        public VBT<TItem> C(TItem item)
        {
            lock (this)
            {
                if (this.items.Contains(item))
                {
                    this.items.Remove(item);
                }
            }

            // Removal and clearing also raise the item-added event, with default(TItem) as the
            // item, so subscribers treat it as a generic change signal rather than a real added
            // item.
            OnItemAdded(default(TItem));

            return this;
        }

        /// <summary>
        ///     Empties the entire queue
        /// </summary>
        public VBT<TItem> U()
        {
            lock (this)
            {
                this.items.Clear();
            }

            OnItemAdded(default(TItem));

            return this;
        }

        public System.Collections.Generic.List<TItem> U(int count = 0)
        {
            lock (this)
            {
                // A count of zero or less, or one at least as large as the queue, returns a copy
                // of every item. Otherwise the newest count items are returned, oldest first.
                // Example: 5 items and count 2 gives items 3 and 4.
                return count <= 0 || count >= this.items.Count
                    ? new System.Collections.Generic.List<TItem>(this.items)
                    : new System.Collections.Generic.List<TItem>(this.items.Skip(this.items.Count - count).Take(count));
            }
        }

        public bool U(System.Func<TItem, bool> func)
        {
            bool found;

            lock (this)
            {
                found = this.items.Any(func);
            }

            return found;
        }
    }

    internal sealed class AFT<TValue> : EventArgs
    {
        private TValue oldValue;

        private TValue newValue;

        public AFT()
        {
        }

        public TValue Old
        {
            get
            {
                return oldValue;
            }

            set
            {
                oldValue = value;
            }
        }

        public TValue New
        {
            get
            {
                return newValue;
            }

            set
            {
                newValue = value;
            }
        }
    }

    internal sealed class WFT : Exception
    {
        private string drawingNumber;

        public WFT(string message, string drawingNumber) : base(message)
        {
            DrawingNumber = drawingNumber;
        }

        internal string DrawingNumber
        {
            get
            {
                return drawingNumber;
            }

            set
            {
                drawingNumber = value;
            }
        }
    }
}
