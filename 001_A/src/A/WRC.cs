namespace A {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using global::A;
    using Pelvedor;
    using Newtonsoft.Json;
    /// <summary>
    /// Provides cached data from a model with NetworkProvider layout.
    /// 
    /// Assign ParseHandler in project-specific subclasses, and 
    /// declare T in the implementing classes definition.
    /// </summary>
    internal class WRC<Y, V, I> : BJC, PRC<V> {
        /// <summary>
        /// Explicit field for DataObject.
        /// </summary>
        private object dataObject;
        private object cachedList;
        private bool cachedListValid;
        private readonly NAQ<V, I> networkProvider;
        private VAQ<V> dataSource;



        /// <summary>
        /// Delegate for anybody who want to know when data are refreshed.
        /// </summary>
        public event VJC ZAQ {
            // Lock-free subscribe: Delegate.Combine builds a new list, and CompareExchange only
            // stores it if no other thread changed the field in the meantime. Otherwise it retries
            // with the fresh value, so concurrent subscribers are not lost.
            add {
                VJC initialHandler = this.dataRefreshed;
                VJC comparand;
                do {
                    comparand = initialHandler;
                    VJC combinedHandler = (VJC)System.Delegate.Combine(comparand, value);
                    initialHandler = System.Threading.Interlocked.CompareExchange(ref this.dataRefreshed, combinedHandler, comparand);
                } while (initialHandler != comparand);
            }
            // Same retry loop for removal. Removing a handler that was never added leaves the list
            // unchanged.
            remove {
                VJC initialHandler = this.dataRefreshed;
                VJC comparand;
                do {
                    comparand = initialHandler;
                    VJC removedHandler = (VJC)System.Delegate.Remove(comparand, value);
                    initialHandler = System.Threading.Interlocked.CompareExchange(ref this.dataRefreshed, removedHandler, comparand);
                } while (initialHandler != comparand);
            }
        }
        private VJC dataRefreshed;
        /// <summary>
        /// Delegate for when request data failed.
        /// </summary>
        public event VOC QAQ {
            // Same lock-free pattern as ZAQ, over the failure handlers.
            add {
                VOC initialHandler = this.requestFailed;
                VOC comparand;
                do {
                    comparand = initialHandler;
                    VOC combinedHandler = (VOC)System.Delegate.Combine(comparand, value);
                    initialHandler = System.Threading.Interlocked.CompareExchange(ref this.requestFailed, combinedHandler, comparand);
                } while (initialHandler != comparand);
            }
            remove {
                VOC initialHandler = this.requestFailed;
                VOC comparand;
                do {
                    comparand = initialHandler;
                    VOC removedHandler = (VOC)System.Delegate.Remove(comparand, value);
                    initialHandler = System.Threading.Interlocked.CompareExchange(ref this.requestFailed, removedHandler, comparand);
                } while (initialHandler != comparand);
            }
        }
        private VOC requestFailed;
        /// <summary>
        /// Delegate for anybody who want to know when a DataObject pops into existing.
        /// </summary>
        public event System.Action CAQ {
            // Same lock-free pattern. The handlers run only on the built-in parse path, never when
            // ParseHandler is set.
            add {
                System.Action initialHandler = this.dataParsing;
                System.Action comparand;
                do {
                    comparand = initialHandler;
                    System.Action combinedHandler = (System.Action)System.Delegate.Combine(comparand, value);
                    initialHandler = System.Threading.Interlocked.CompareExchange(ref this.dataParsing, combinedHandler, comparand);
                } while (initialHandler != comparand);
            }
            remove {
                System.Action initialHandler = this.dataParsing;
                System.Action comparand;
                do {
                    comparand = initialHandler;
                    System.Action removedHandler = (System.Action)System.Delegate.Remove(comparand, value);
                    initialHandler = System.Threading.Interlocked.CompareExchange(ref this.dataParsing, removedHandler, comparand);
                } while (initialHandler != comparand);
            }
        }
        private System.Action dataParsing;
        /// <summary>
        /// Delegate for model in initial loading state.
        /// </summary>
        public event System.Action BAQ {
            // Same lock-free pattern. The handlers run from IIC at the start of every RT call that
            // has a source.
            add {
                System.Action initialHandler = this.loading;
                System.Action comparand;
                do {
                    comparand = initialHandler;
                    System.Action combinedHandler = (System.Action)System.Delegate.Combine(comparand, value);
                    initialHandler = System.Threading.Interlocked.CompareExchange(ref this.loading, combinedHandler, comparand);
                } while (initialHandler != comparand);
            }
            remove {
                System.Action initialHandler = this.loading;
                System.Action comparand;
                do {
                    comparand = initialHandler;
                    System.Action removedHandler = (System.Action)System.Delegate.Remove(comparand, value);
                    initialHandler = System.Threading.Interlocked.CompareExchange(ref this.loading, removedHandler, comparand);
                } while (initialHandler != comparand);
            }
        }
        private System.Action loading;

        /// <summary>
        /// Empty constructor.
        /// </summary>
        private WRC() { }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="networkProvider">INetworkProvider</param>
        /// <param name="dataSource">Source for data.</param>
        internal WRC(NAQ<V, I> networkProvider, VAQ<V> dataSource) {
            // Both arguments are checked before any field is set. Assigning LIC subscribes this
            // model to the source's load and fail events.
            IAC.Z(MGB.Q(483678), networkProvider);
            IAC.Z(MGB.Q(487897), dataSource);
            this.networkProvider = networkProvider;
            LIC = dataSource;
        }

        /// <summary>
        /// Empty Constructor
        /// </summary>
        /// <param name="networkProvider">NetworkProvider to use to connect to model.</param>
        internal WRC(NAQ<V, I> networkProvider) {
            // This constructor leaves LIC null, so RT returns at once until a source is assigned.
            IAC.Z(MGB.Q(483678), networkProvider);
            this.networkProvider = networkProvider;
        }

        // Backing fields for Data.
        private bool canRefresh;
        private WRC<Y, V, I>.NRC parseHandler;
        private WRC<Y, V, I>.GRC parseDataAsListDelegate;
        private AAQ request;

        /// <summary>
        /// Property for the DataObject.
        /// </summary>
        public virtual object DataObject {
            get { return dataObject; }
            set {
                // Any new data object makes the cached list stale. SVC rebuilds it on the next
                // call.
                dataObject = value;
                cachedListValid = false;
            }
        }
        /// <summary>
        /// Property for the DataObject translated to typed object.
        /// </summary>
        public virtual Y PIC { get { return (Y)DataObject; } }
        /// <summary>
        /// Indicates whether it is ok to do refreshes against the DataSource.
        /// </summary>
        public virtual bool CanRefresh {
            get { return canRefresh; }
            set { this.canRefresh = value; }
        }
        /// <summary>
        /// Provides datetime time-stamp of cached data.
        /// </summary>
        public virtual DateTime RVC {
            get {
                // With no source there is no request time, so DateTime.MinValue is returned.
                if (LIC != null)
                    return networkProvider.ajk(LIC);
                return DateTime.MinValue;
            }
        }
        /// <summary>
        /// Source for data for the DataObject.
        /// May be a url or a file path.
        /// </summary>
        public virtual VAQ<V> LIC {
            get { return dataSource; }
            set {
                // The old source is unhooked before the new one is hooked, so one source never
                // drives two models. A null value throws at the next line.
                if (dataSource != null) {
                    dataSource.G -= this.OnSourceLoaded;
                    dataSource.W -= this.OnSourceFailed;
                }
                value.G += this.OnSourceLoaded;
                value.W += this.OnSourceFailed;
                dataSource = value;
            }

        }
        /// <summary>
        /// Delegate for parsing source data into DataObject, to be specified in the subclass.
        ///
        /// For the common case of having NetworkProvider.DataFormat as either Text or Html, 
        /// this is when the data returned will need casting to the expected type, if that can not be done automatically.
        /// For the common case when NetworkProvider.DataFormat is Json, this is when you should specify how the 
        /// Json data should be deserialized into an object.
        /// </summary>
        public virtual WRC<Y, V, I>.NRC ParseHandler { get { return this.parseHandler; } set { this.parseHandler = value; } }
        /// <summary>
        /// Experimental GenericDelegate for when we have a list data that we need to parse into a typed objects.
        /// </summary>
        /// <returns>Parsed data that is possible to cast into an expected List</returns>
        public virtual WRC<Y, V, I>.GRC ParseDataAsListDelegate { get { return this.parseDataAsListDelegate; } set { this.parseDataAsListDelegate = value; } }

        /// <summary>
        /// Refresh data from Datasource.
        /// </summary>
        /// <param name="forceRefresh">Whether to force refresh - in any case as specified against the DataSource.</param>
        public virtual void RT(bool forceRefresh = false) {
            // Without a source there is nothing to fetch, and no loading event is raised.
            if (LIC == null)
                return;
            // Loading listeners are told before the fetch, so the view can show progress even when
            // the data comes from cache.
            IIC();
            I raw = networkProvider.PQ(LIC, forceRefresh);
            // On a forced refresh nothing is parsed here. The data arrives through the source's G
            // event and OnSourceLoaded instead. Otherwise the raw value is parsed only when
            // nothing is held yet or the cache timeout has passed.
            if (!forceRefresh)
                if (DataObject == null || this.IsCacheExpired(LIC))
                    ParseData(raw);
        }
        /// <summary>
        /// Parse refreshed data.
        /// </summary>
        /// <param name="data">Raw data from datasource.</param>
        private void ParseData(I data) {
            // A custom handler replaces the built-in parsing. When it returns null, neither the
            // refreshed nor the failed event fires.
            if (ParseHandler != null) {
                DataObject = ParseHandler(data);
                if (DataObject != null)
                    OnDataRefreshed();
                return;
            }
            if (dataParsing != null)
                dataParsing();

            // Raw data that is not a string becomes empty here, so it always ends in the
            // NotSupportedException failure.
            string text = data as string ?? string.Empty;
            if (!string.IsNullOrEmpty(text)) {
                // EEC.Z is tried first. The JSON deserializer is the fallback only when it yields
                // null.
                DataObject = EEC.Z<Y>(text);
                if (DataObject != null) {
                    OnDataRefreshed();
                    return;
                }
                try {
                    DataObject = JsonConvert.DeserializeObject<Y>(text);
                } catch (Exception ex) {
                    // A JSON error is logged and swallowed. DataObject then stays null and the
                    // failure path below runs.
                    ERC.D(MGB.Q(487638), new object[] { ex.ToString() });
                }
                if (DataObject != null) {
                    // parsing of JSON goes well into datamodel
                    OnDataRefreshed();
                    return;
                }
            }
            // This is reached for empty input, and when both parsers yield null.
            OnRequestFailed(new NotSupportedException(MGB.Q(487737)), LIC);
        }
        /// <summary>
        /// Provide the view with information about failed request.
        /// </summary>
        /// <param name="error">Failed message or exception.</param>
        /// <param name="source">Sending DataSource</param>
        private void OnRequestFailed(object error, VAQ<V> source) {
            if (requestFailed != null)
                requestFailed(error);
            // The log entry needs the source. A failure without one only reaches the event
            // handlers.
            if (source != null)
                ERC.QQ(MGB.Q(487818), new object[] { source.QQ, error });
        }
        /// <summary>
        /// Called when model will be digesting new data, and views are notified(delegated).
        /// </summary>
        protected void IIC() {
            if (loading != null)
                loading();
        }
        /// <summary>
        /// Called when new data is available.
        /// </summary>
        private void OnDataRefreshed() {
            if (dataRefreshed != null)
                dataRefreshed();
        }
        /// <summary>
        /// Helper method to determine if the CacheTimeout has been passed since the last request against the datasource.
        /// </summary>
        /// <param name="source">Datasource to look for last request date for.</param>
        /// <returns>True/False</returns>
        private bool IsCacheExpired(VAQ<V> source) {
            IAC.Z(MGB.Q(217684), source);
            try {
                // Expired when at least Timeout has passed since the provider's stored time. Any
                // error while reading it counts as expired, which forces a re-parse.
                return DateTime.Now - networkProvider.ajk(source) >= networkProvider.Timeout;
            } catch { }
            return true;
        }
        /// <summary>
        /// Attempts to convert DataObject into a list of <typeparamref name="Z">type</typeparamref>
        /// Used typically for cases against collection sources, json deserialisation into list or a cast into list.
        /// </summary>
        /// <param name="list">output list IFF succeed. Otherwize null</param>
        /// <typeparam name="Z">Valid Type, typically a DataObjectItem</typeparam>
        /// <returns>True or False</returns>
        public virtual bool SVC<Z>(out IList<Z> list) {
            // The cache only matches when it was built for the same Z. A different Z gives null
            // and a rebuild.
            list = cachedList as IList<Z>;
            if (list == null || !cachedListValid) {
                Y data = PIC;
                WRC<Y, V, I>.GRC dataAsListDelegate = ParseDataAsListDelegate;
                // Without a list delegate or data, the result is false and the cache is left as it
                // is.
                if (dataAsListDelegate == null || data == null) {
                    list = null;
                    return false;
                }
                list = dataAsListDelegate(typeof(Z), data) as IList<Z>;
                if (list != null) {
                    cachedList = list;
                    cachedListValid = true;
                    return true;
                }
            }
            // This is reached either with a valid cached list or when the delegate returned a
            // non-list, which gives false.
            return (list != null);
        }



        // Private properties
        //
        /// <summary>
        /// Called when model succeeded to load data from source.
        /// </summary>
        private void OnSourceLoaded(object sender, YAQ<V> args) {
            // A load carrying an exception is only logged. QAQ listeners are not told.
            if (args.Exception != null) {
                ERC.ZQ(args.Exception.ToString());
                return;
            }
            // The raw data is looked up by request ID on the provider rather than taken from the
            // event.
            ParseData(networkProvider[args.Request.ID]);
        }
        /// <summary>
        /// Called when model failed to load data from source.
        /// </summary>
        /// <param name="sender">Sending(model)). This will be null if network were down.</param>
        /// <param name="args">Event arguments providing the source and network error message.</param>
        private void OnSourceFailed(object sender, YAQ<V> args) {
            OnRequestFailed(args.Exception, args.Request);
        }
        #region Delegate definitions

        /// <summary>
        /// Defines generic delegate for use with typed parsed data.
        /// </summary>
        /// <param name="type">Data type to parse into, if possible.Typeof</param>
        /// <param name="dataObject">Typed data object.</param>
        /// <returns>List of items evaluatable by the type of data.</returns>
        internal delegate object GRC(Type type, Y dataObject);
        /// <summary>
        /// Defines delegate for custom parsing of raw data from DataSource into a typed entity object.
        /// </summary>
        /// <param name="data">Raw data from DataSource, downcasted to object type.</param>
        /// <returns>Parsed data as a typed object.</returns>
        internal delegate Y NRC(I data);
        #endregion
        /// <summary>
        /// A cache request with a a lifetime and no expiration policy.
        /// </summary>
        [System.Obsolete("This request goes along with the old cache, and should not be used in this datasource.", true)]
        public AAQ Request {
            get { return this.request; }
            set { this.request = value; }
        }
    }
}
