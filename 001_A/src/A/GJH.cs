/*
 * Loads a typed result G for a request through a cache keyed by W that holds raw data Z, then
 * parses that raw data and raises an event at each stage. OA builds the request (from the factory
 * if one was given), derives the key and asks the cache for the data. Unless told to skip, it
 * hands the data to FY when nothing is loaded yet or the cached entry has outlived the cache
 * timeout. FY parses with ParseHandler if one is set, otherwise it tries ZTH.D and then Json.NET
 * on string data, and sends failures to VY, which may reload with the request's fallback. WY keeps
 * a list view of the parsed object until DataObject changes.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
namespace A
{
    internal class GJH<G, W, Z> : ETI<W>, EJH, DJH
    {
        /// <summary>
        /// When set, OA rebuilds Request from this factory on every load, so each load works with a
        /// fresh request.
        /// </summary>
        private Func<PVI> requestFactory;
        private object dataObject;
        private object cachedList;
        /// <summary>
        /// The DataObject setter resets this, so WY rebuilds its list after new data arrives.
        /// </summary>
        protected bool listCached;
        private XJH dataLoadedHandler;
        private XWH failedHandler;
        private QJH cacheErrorHandler;
        private YJH parseErrorHandler;
        private System.Action parsingHandler;
        private System.Action loadingHandler;

        public GJH(PVI request, EUI<W, Z> cache, BJH createKeyDelegate)
        {
            Request = request;
            Cache = cache;
            CreateKeyDelegate = createKeyDelegate;
            DataObject = null;
        }
        /// <summary>
        /// The factory is called once here so that Request is set before the first OA call, and it
        /// is kept for later loads.
        /// </summary>
        public GJH(Func<PVI> getRequest, EUI<W, Z> cache, BJH createKeyDelegate)
        {
            QVH.D(ZCM.D(481845), getRequest);
            QVH.D(ZCM.D(481888), cache);
            QVH.D(ZCM.D(481915), createKeyDelegate);
            Request = getRequest();
            requestFactory = getRequest;
            Cache = cache;
            CreateKeyDelegate = createKeyDelegate;
            DataObject = null;
        }
        public EUI<W, Z> Cache { get; private set; }
        public PVI Request { get; set; }
        public LJH ParseHandler { get; set; }
        public JJH ParseDataAsListHandler { get; set; }
        public BJH CreateKeyDelegate { get; set; }
        public object DataObject
        {
            get { return dataObject; }
            set
            {
                dataObject = value;
                listCached = false;
            }
        }
        public event XJH LY
        {
            add { dataLoadedHandler += value; }
            remove { dataLoadedHandler -= value; }
        }
        public event XWH BY
        {
            add { failedHandler += value; }
            remove { failedHandler -= value; }
        }
        public event QJH CacheError
        {
            add { cacheErrorHandler += value; }
            remove { cacheErrorHandler -= value; }
        }
        public event YJH ParseError
        {
            add { parseErrorHandler += value; }
            remove { parseErrorHandler -= value; }
        }
        public event System.Action JY
        {
            add { parsingHandler += value; }
            remove { parsingHandler -= value; }
        }
        public event System.Action GY
        {
            add { loadingHandler += value; }
            remove { loadingHandler -= value; }
        }
        public G AR { get { return (G)DataObject; } }
        
        /// <summary>
        /// With isNoCache true the cache is still queried and told to bypass, but nothing is passed
        /// to FY here.
        /// </summary>
        public virtual void OA(bool isNoCache = false)
        {
            if (Request == null && requestFactory == null)
            {
                return;
            }
            if (requestFactory != null)
            {
                Request = requestFactory.Invoke();
            }
            TY();
            // The key comes from the current request, so a factory that builds a different request
            // each time maps to a different cache entry.
            var key = CreateKeyDelegate(Request);
            var cachePresent = Cache.D(key, Request, this, isNoCache, new MUI(VY));
            var cacheUpdated = Cache.D(key, new AUI(NY));
            // Parsing runs only when nothing is loaded yet or YR reports the cached entry as
            // stale; otherwise the existing DataObject stays.
            if (!isNoCache)
            {
                if (DataObject == null || YR(Request))
                {
                    FY(cacheUpdated);
                }
            }
        }

        protected virtual void TY()
        {
            if (loadingHandler != null)
            {
                loadingHandler.Invoke();
            }
        }

        protected bool YR(PVI request)
        {
            // An entry is stale once the time since the cache's timestamp for this request reaches
            // CacheTimeOut; with a 5-minute timeout, an entry stamped exactly 5 minutes ago
            // already counts as stale.
            return DateTime.Now - Cache.D(request) >= Cache.CacheTimeOut;
        }

        protected virtual void NY(object HGL)
        {
            if (cacheErrorHandler != null)
            {
                cacheErrorHandler(HGL);
            }
        }

        protected virtual void VY(object HGL, UVI url)
        {
            if (failedHandler != null)
            {
                failedHandler(HGL);
            }

            var prj = url as PVI;
            if (prj != null)
            {
                if (prj.ContinueWithOnFailed != null)
                {
                    var exc = HGL as Exception;
                    if (exc != null && exc.Message == ZCM.D(116956))
                    {
                        ZZH.X(ZCM.D(481543), url.Url);
                    }
                    else
                    {
                        ZZH.X(ZCM.D(481650));
                    }

                    // requestFactory is cleared so the nested OA uses the fallback request as set
                    // instead of rebuilding the original one. It is restored afterwards for later
                    // loads.
                    var factory = requestFactory;
                    requestFactory = null;
                    Request = prj.ContinueWithOnFailed;
                    OA();
                    requestFactory = factory;
                }
            }
            // Errors thrown while logging are swallowed so they do not escape the failure handler.
            try
            {
                ZZH.C(ZCM.D(481705), url.Url, HGL);
            }
            catch
            {
            }
        }

        protected virtual void UY()
        {
            if (dataLoadedHandler != null)
            {
                dataLoadedHandler();
            }
        }
        
        public virtual void FY(Z data)
        {
            // A custom parser takes precedence. If it returns null, the method stops without
            // raising a failure and leaves error reporting to the parser through the handler
            // passed to it.
            if (ParseHandler != null)
            {
                DataObject = ParseHandler(data, parseErrorHandler);
                if (DataObject == null)
                {
                    return;
                }
                UY();
                return;
            }

            if (parsingHandler != null)
            {
                parsingHandler();
            }


            if (data is string)
            {
                // An empty string returns quietly, with no loaded or failure event.
                if (string.IsNullOrEmpty(data as string))
                    return;

                var toParse = data as string;
                if (toParse == null)
                {
                    toParse = string.Empty;
                }
                // ZTH.D is tried first; Json.NET gets a turn only if it yields null, and Json.NET
                // exceptions are logged rather than thrown.
                DataObject = ZTH.D<G>(toParse);

                if (DataObject != null)
                {
                    UY();
                    return;
                }
                try
                {
                    var toDeseriablize = data as string;
                    if (toDeseriablize == null)
                    {
                        toDeseriablize = string.Empty;
                    }
                    DataObject = JsonConvert.DeserializeObject<G>(toDeseriablize);
                }
                catch (Exception ex)
                {
                    ZZH.D(ZCM.D(481752), ex.ToString());
                }
                if (DataObject != null)
                {
                    UY();
                    return;
                }
            }
            // This is reached for non-string data or when both parsers yield null. The parse error
            // is raised with null, then the failure path runs with the current Request, which may
            // trigger its fallback.
            if (parseErrorHandler != null)
            {
                parseErrorHandler(null);
            }

            VY(null, Request);
        }

        /// <summary>
        /// Reads raw data for a known key straight from the cache and then parses it like a fresh
        /// load. An error callback is attached only when something subscribed to CacheError.
        /// </summary>
        public virtual void YY(W key)
        {
            Z data;
            if (cacheErrorHandler != null)
            {
                data = Cache.D(key, new AUI(RaiseCacheError));
            }
            else
            {
                data = Cache.D(key, (AUI)null);
            }
            FY(data);
        }
        public virtual bool CanRefresh { get { return true; } }
        public virtual DateTime EY { get { return Cache.D(Request); } }
        
        public virtual bool WY<D>(out IList<D> list)
        {
            // The list is rebuilt when nothing is cached or the cached list has another element
            // type; a cached IList<string> requested as IList<int> is rebuilt and replaces the
            // cached one.
            if (listCached == false || (list = cachedList as IList<D>) == null)
            {
                if (ParseDataAsListHandler == null || AR == null)
                {
                    list = null;
                    return false;
                }
                list = ParseDataAsListHandler(typeof(D), AR) as IList<D>;
                // Only a non-null result is cached, so a failed conversion is tried again on the
                // next call.
                if (list != null)
                {
                    cachedList = list;
                    listCached = true;
                }
            }
            return list != null;
        }

        private void RaiseCacheError(object obj)
        {
            cacheErrorHandler(obj);
        }

        /// <summary>
        /// Parses raw cached data into the result type, with an optional handler for parse errors.
        /// </summary>
        internal delegate G LJH(Z data, YJH onErrorHandler = null);
        /// <summary>
        /// Derives the cache key from a request.
        /// </summary>
        internal delegate W BJH(PVI request);
        /// <summary>
        /// Converts the parsed object into a list for the requested element type.
        /// </summary>
        internal delegate object JJH(Type type, G DataObject);

    }
}
