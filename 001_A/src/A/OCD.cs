/*
 * Fetches a network request through a cache, turns the cached value into a typed data object, and
 * raises events at each stage. KX is the entry point: it takes a fresh request from the factory
 * when there is one and raises the start event. It then registers the request with the cache under
 * a key from the key delegate, reads the value back, and parses it through XRJ. XRJ uses the parse
 * handler, or else tries XML then JSON on string values, and sends failures to GRJ, which can
 * rerun KX with a fallback request. VRJ keeps a list projection of the data until DataObject is
 * set again.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace A
{
    internal class OCD<TData, TKey, TCacheValue> : WXD<TKey>, Pelvedor.INetworkRequest, ACD
    {
        private Func<Pelvedor.NetworkRequest> requestFactory;
        /// <summary>
        /// Keeps the given request and no factory, so every KX reuses this same request object;
        /// nothing here is null-checked.
        /// </summary>
        public OCD(Pelvedor.NetworkRequest request, YYD<TKey, TCacheValue> cache, LCD createKeyDelegate)
        {
            this.Request = request;
            this.Cache = cache;
            this.CreateKeyDelegate = createKeyDelegate;
            this.DataObject = null;
        }

        /// <summary>
        /// Invokes the factory once so Request is usable at once, and stores it so each KX builds a
        /// fresh request.
        /// </summary>
        public OCD(Func<Pelvedor.NetworkRequest> request, YYD<TKey, TCacheValue> cache, LCD createKeyDelegate)
        {
            Pelvedor.Guard.NotNull(KNU.D(117585), request);
            Pelvedor.Guard.NotNull(KNU.D(117628), cache);
            Pelvedor.Guard.NotNull(KNU.D(117655), createKeyDelegate);
            this.Request = request.Invoke();
            this.requestFactory = request;
            this.Cache = cache;
            this.CreateKeyDelegate = createKeyDelegate;
            this.DataObject = null;
        }

        public YYD<TKey, TCacheValue> Cache { get; private set; }
        public Pelvedor.NetworkRequest Request { get; set; }
        public TCD ParseHandler { get; set; }
        public CCD ParseDataAsListHandler { get; set; }
        public LCD CreateKeyDelegate { get; set; }
        /// <summary>
        /// The setter clears IUD, so the list cached by VRJ is rebuilt from the new data on next
        /// use.
        /// </summary>
        public object DataObject
        {
            get
            {
                return this.dataObject;
            }

            set
            {
                this.dataObject = value;
                this.IUD = false;
            }
        }

        /// <summary>
        /// A direct cast, so it throws when DataObject holds something that is not a TData.
        /// </summary>
        public TData ZRJ
        {
            get
            {
                return (TData)this.DataObject;
            }
        }

        public event Pelvedor.DataSourceUpdateCompletedEventHandler PJD;

        public event Pelvedor.DataSourceUpdateFailedEventHandler VUD;

        public event Action<object> TUD;

        public event Pelvedor.DataSourceCacheErrorHandler LUD;

        public event Action DUD;

        public event Action JUD;

        /// <summary>
        /// Returns with no events when there is neither a request nor a factory. With readOnlyCache
        /// true the flag goes to the cache and no parsing happens.
        /// </summary>
        public virtual void KX(bool readOnlyCache = false)
        {
            if (this.Request == null)
            {
                if (this.requestFactory == null)
                {
                    return;
                }
            }

            if (this.requestFactory != null)
            {
                this.Request = this.requestFactory.Invoke();
            }

            this.JRJ();
            TKey key = this.CreateKeyDelegate.Invoke(this.Request);
            // The request is handed to the cache before the value is read back; request failures
            // come back through GRJ.
            this.Cache.Z(key, this.Request, this, readOnlyCache, new global::Pelvedor.RequestDataErrorHandler(this.GRJ));
            TCacheValue cacheValue = this.Cache.Z(key, new Pelvedor.GetDataErrorHandler(this.URJ));
            if (!readOnlyCache)
            {
                // Parses when no data exists yet or the entry is stale: with a 10-minute timeout,
                // an entry 12 minutes old is reparsed, but one 5 minutes old keeps the current
                // DataObject.
                if (this.DataObject == null || this.FQJ(this.Request))
                {
                    this.XRJ(cacheValue);
                }
            }
        }

        protected virtual void JRJ()
        {
            if (this.JUD != null)
            {
                this.JUD();
            }
        }

        protected bool FQJ(Pelvedor.NetworkRequest request)
        {
            // Stale means the time since the cache's timestamp for this request is at least
            // CacheTimeOut, measured in local time.
            return DateTime.Now - this.Cache.Z(request) >= this.Cache.CacheTimeOut;
        }

        protected virtual void URJ(object cacheValue)
        {
            if (this.TUD != null)
            {
                this.TUD(cacheValue);
            }
        }

        /// <summary>
        /// Raises the failure event first, then, if the failed request names a ContinueWithOnFailed
        /// request, switches to it and runs KX again.
        /// </summary>
        protected virtual void GRJ(object errorTag, Pelvedor.IDataRequest request)
        {
            if (this.VUD != null)
            {
                this.VUD(errorTag);
            }

            Pelvedor.NetworkRequest failedRequest = request as Pelvedor.NetworkRequest;
            if (failedRequest != null)
            {
                if (failedRequest.ContinueWithOnFailed != null)
                {
                    Exception ex = errorTag as Exception;
                    if (ex != null && ex.Message == KNU.D(27100))
                    {
                        IU.VD(KNU.D(117283), request.Url);
                    }
                    else
                    {
                        IU.VD(KNU.D(117390));
                    }

                    this.Request = failedRequest.ContinueWithOnFailed;
                    // The factory is cleared during the nested KX so that KX uses the fallback
                    // request rather than rebuilding the original, and it is restored afterwards;
                    // chained fallbacks recurse the same way.
                    var factory = this.requestFactory;
                    this.requestFactory = null;
                    this.KX();
                    this.requestFactory = factory;
                }
            }

            // Any exception thrown while logging the failure is discarded.
            try
            {
                IU.W(KNU.D(117445), request.Url, errorTag);
            }
            catch
            {
            }
        }

        protected virtual void RRJ()
        {
            if (this.PJD != null)
            {
                this.PJD();
            }
        }

        /// <summary>
        /// A set parse handler takes over entirely: a null result returns with no error events;
        /// otherwise the completed event fires.
        /// </summary>
        public virtual void XRJ(TCacheValue cacheValue)
        {
            if (this.ParseHandler != null)
            {
                this.DataObject = this.ParseHandler(cacheValue, this.LUD);
                if (this.DataObject == null)
                {
                    return;
                }

                this.RRJ();
                return;
            }

            if (this.DUD != null)
            {
                this.DUD();
            }

            if (cacheValue is string)
            {
                string text = (object)cacheValue as string;
                // An empty or null string returns without raising any error.
                if (string.IsNullOrEmpty(text))
                {
                    return;
                }

                // XML is tried first; JSON is tried only when XML yields null, and a JSON
                // exception is logged, not rethrown.
                this.DataObject = global::Pelvedor.XmlHelper.Deserialze<TData>(text);
                if (this.DataObject != null)
                {
                    this.RRJ();
                    return;
                }

                try
                {
                    this.DataObject = JsonConvert.DeserializeObject<TData>(text);
                }
                catch (Exception ex)
                {
                    IU.C(KNU.D(117492), ex.ToString());
                }

                if (this.DataObject != null)
                {
                    this.RRJ();
                    return;
                }
            }

            // Reached for non-string values or when both formats fail: the cache error event gets
            // null, then the normal failure path runs with the current request.
            if (this.LUD != null)
            {
                this.LUD(null);
            }

            this.GRJ(null, this.Request);
        }

        /// <summary>
        /// Re-parses the value stored under a key. The value callback is passed only when TUD has
        /// subscribers, because RaiseCacheValue calls TUD without a null check.
        /// </summary>
        public virtual void WGJ(TKey key)
        {
            TCacheValue cacheValue = (this.TUD != null) ? this.Cache.Z(key, new Pelvedor.GetDataErrorHandler(this.RaiseCacheValue)) : this.Cache.Z(key, null);
            this.XRJ(cacheValue);
        }

        public virtual bool CanRefresh
        {
            get
            {
                return true;
            }
        }

        public virtual DateTime DRJ
        {
            get
            {
                return this.Cache.Z(this.Request);
            }
        }

        /// <summary>
        /// Returns the cached list when IUD is set and it matches the requested item type;
        /// otherwise it builds one with the list handler and caches it. A type mismatch replaces
        /// the cached list.
        /// </summary>
        public virtual bool VRJ<TItem>(out IList<TItem> list)
        {
            if (this.IUD)
            {
                list = this.cachedList as IList<TItem>;
                if (list != null)
                {
                    return true;
                }
            }

            if (this.ParseDataAsListHandler == null || this.ZRJ == null)
            {
                list = null;
                return false;
            }

            list = this.ParseDataAsListHandler(typeof(TItem), this.ZRJ) as IList<TItem>;
            if (list != null)
            {
                this.cachedList = list;
                this.IUD = true;
            }

            return list != null;
        }

        private void RaiseCacheValue(object cacheValue)
        {
            this.TUD(cacheValue);
        }

        /// <summary>
        /// True while cachedList was built from the current DataObject.
        /// </summary>
        protected bool IUD;

        private object dataObject;
        private object cachedList;

        internal delegate object CCD(Type type, TData DataObject);

        internal delegate TKey LCD(Pelvedor.NetworkRequest request);

        internal delegate TData TCD(TCacheValue data, Pelvedor.DataSourceCacheErrorHandler onErrorHandler = null);
    }
}
