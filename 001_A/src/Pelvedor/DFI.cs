/*
 * Loads raw data through a URL cache, turns it into a typed object and raises events around
 * loading, parsing, completion and errors. AY builds or reuses the request, derives a cache key
 * from it with CreateKeyDelegate and asks the cache to fetch. It then parses what the cache holds
 * now, but only when nothing is parsed yet or the cached copy has reached the timeout age. BZI
 * tries ParseHandler first, then two string deserializers, and on failure hands off to UZI, which
 * can restart AY with the request's ContinueWithOnFailed fallback. PKI keeps a list form of the
 * parsed object until DataObject is assigned again.
 */
using A;
using Pelvedor.Helpers;
using System;
using System.Collections.Generic;
using Pelvedor.Utilities;
using System.Collections;
using System.Collections.Concurrent;
using Newtonsoft.Json;

namespace Pelvedor 
{
    internal class DFI<TData, TKey, TRaw> : PSU<TKey>, INetworkRequest, WJI
    {
        public event Pelvedor.DataSourceUpdateCompletedEventHandler BXU;
        public event IAI RXU;
        public event DataSourceCacheErrorHandler HXU;
        public event RFI CXU;        

        public event Action LXU;
        public event Action QXU;


        /// <summary>
        /// When set, AY builds a fresh Request from this factory on every call; UZI clears it for
        /// the length of a fallback reload so that the fallback request is not overwritten.
        /// </summary>
        private Func<NetworkRequest> requestFactory;

        private object dataObject;
        private object parsedList;

        /// <summary>
        /// True while parsedList, or a subclass's combined list, belongs to the current DataObject;
        /// the DataObject setter sets it back to false.
        /// </summary>
        protected bool XXU;

        public virtual void AY(bool forceReload = false)
        {
            // With neither a request nor a factory there is nothing to load, so the call does
            // nothing.
            if (Request == null && requestFactory == null)
                return;

            if (requestFactory != null)
                Request = requestFactory();

            CKI();

            TKey bvHashKey = CreateKeyDelegate(Request);
            // UZI is passed as the error callback, so fetch failures can lead into the
            // fallback-request path.
            TRaw cached = Cache.RequestData(bvHashKey, Request, this, forceReload, UZI);
            TRaw tempCache = Cache.GetData(bvHashKey, new Pelvedor.GetDataErrorHandler(NZI));


            // A forced reload leaves the current DataObject as it is and does not parse the copy
            // the cache holds now.
            if (forceReload)
                return;

            // Parsing runs when nothing has been parsed yet or when TZI reports the cached copy as
            // expired.
            if ((DataObject == null || TZI(Request)))
                BZI(tempCache);
        }

        protected virtual void CKI()
        {
            if (QXU != null)
                QXU();
        }


        /// <summary>
        /// DataAge gives the moment the cached data was stored, so the difference is its age;
        /// because the test is &gt;=, data stored exactly 300 seconds ago with a 300-second timeout
        /// already counts as expired.
        /// </summary>
        protected bool TZI(NetworkRequest request)
        {
            return (DateTime.Now - Cache.DataAge(request) >= Cache.CacheTimeOut);
        }

        protected virtual void NZI(object state)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            var cacheHandler = HXU;

            if (cacheHandler != null)
                cacheHandler(state);
        }


        /// <summary>
        /// RXU is raised first. If the request carries a fallback, Request is swapped to it and AY
        /// runs again with the factory cleared, so AY keeps the fallback instead of building a new
        /// request; the factory is restored afterwards.
        /// </summary>
        protected virtual void UZI(object error, Pelvedor.IDataRequest request)
        {
            var startError = RXU;
            if (startError != null)
                startError(error);


            // On error, continue with another request.
            var failedRequest = request as NetworkRequest;            
            if (failedRequest != null && failedRequest.ContinueWithOnFailed != null)
            {
                var exception = error as Exception;
                // The log message differs only by whether the exception message matches one
                // particular text.
                if (exception != null && exception.Message == WEB.U(113106))
                    ZWI.IU(WEB.U(484101), request.Url);
                else
                    ZWI.IU(WEB.U(484208));

                Request = failedRequest.ContinueWithOnFailed;
                var factory = requestFactory;
                requestFactory = null;
                AY(false);
                requestFactory = factory;
            }

            // Logging is wrapped so that a failure while writing the log cannot escape the error
            // handler.
            try
            {
                ZWI.UU(WEB.U(484263), request.Url, error);
            }
            catch { }
        }


        protected virtual void IZI()
        {
            var bComplete = BXU;

            if (bComplete != null)
                bComplete();
        }
        /// <summary>
        /// Parse delegate: it receives the raw data and an optional error handler, and BZI passes
        /// CXU to it.
        /// </summary>
        internal delegate TData VFI(TRaw data, RFI onErrorHandler = null);
        /// <summary>
        /// Builds the cache key from a request, so requests that yield the same key share one cache
        /// entry.
        /// </summary>
        internal delegate TKey EFI(NetworkRequest request);
        /// <summary>
        /// Turns the parsed object into a list of the given element type; PKI stores the result.
        /// </summary>
        internal delegate object GFI(Type type, TData DataObject);

        private VFI parseHandler;
        private GFI parseDataAsListHandler;
        private EFI createKeyDelegate;

        private NetworkRequest request;
        private UrlCache<TKey, TRaw> cache;


        /// <summary>
        /// No arguments are checked here, and a null request makes AY do nothing until Request is
        /// set.
        /// </summary>
        public DFI(NetworkRequest request, UrlCache<TKey, TRaw> cache, EFI createKey)
        {
            Request = request;
            Cache = cache;
            CreateKeyDelegate = createKey;

            DataObject = null;
        }

        public DFI(Func<NetworkRequest> requestFactory, UrlCache<TKey, TRaw> cache, EFI createKey)
        {
            Guard.NotNull(WEB.U(484403), requestFactory);
            Guard.NotNull(WEB.U(484446), cache);
            Guard.NotNull(WEB.U(484473), createKey);

            // The first request is built at once, so Request is usable before the first AY call;
            // AY rebuilds it from the factory.
            Request = requestFactory();
            this.requestFactory = requestFactory;

            Cache = cache;
            CreateKeyDelegate = createKey;

            DataObject = null;
        }


        /// <summary>
        /// If ParseHandler returns null, this returns without raising CXU or calling UZI. On the
        /// fallback path an empty string also returns silently, while non-string data, or a string
        /// that neither deserializer can read, reaches CXU(null) and UZI.
        /// </summary>
        public virtual void BZI(TRaw data)
        {
            if (ParseHandler != null)
            {
                DataObject = ParseHandler(data, CXU);
                if (DataObject == null)
                    return;

                IZI();
                return;
            }

            // OnParse
            if (LXU != null)
                LXU();


            if (data is string)
            {
                // Empty string?
                if (string.IsNullOrEmpty(data as string))
                    return;


                // Generic Item serialization
                DataObject = ZPI.N<TData>(data as string);
                if (DataObject != null)
                {
                    IZI();
                    return;
                }


                // Newtonsoft serialization as last resort.
                try
                {
                    DataObject = JsonConvert.DeserializeObject<TData>(data as string);
                }
                catch (Exception e)
                {
                    // Deserializer exceptions are only logged, so control falls through to the
                    // failure path below.
                    ZWI.H(WEB.U(484310), e.ToString());
                }


                if (DataObject != null)
                {
                    IZI();
                    return;
                }
            }

            if (CXU != null)
                CXU(null);

            // A null error still goes through UZI, so a parse failure can also switch to the
            // fallback request.
            UZI(null, Request);
        }

        
        /// <summary>
        /// Reads the cache entry for the given key directly and parses it. ForwardCacheEvent is
        /// passed only when HXU has subscribers, because it calls HXU without a null check.
        /// </summary>
        public virtual void AKI(TKey key)
        {
            TRaw priv;
            if (HXU != null)
                priv = Cache.GetData(key, new Pelvedor.GetDataErrorHandler(ForwardCacheEvent));
            else
                priv = Cache.GetData(key, null);
            BZI(priv);
        }

        public virtual bool CanRefresh { get { return true; } }
        public virtual DateTime SKI
        {
            get
            {
                return Cache.DataAge(Request);
            }
        }




        /// <summary>
        /// The list is reused only while XXU is true and the stored list has the requested element
        /// type. Asking for a different TItem rebuilds the list and replaces the stored one.
        /// </summary>
        public virtual bool PKI<TItem>(out IList<TItem> list)
        {
            if (!XXU || (list = parsedList as IList<TItem>) == null)
            {
                if (ParseDataAsListHandler == null || EZI == null)
                {
                    list = null;
                    return false;
                }

                list = ParseDataAsListHandler(typeof(TItem), EZI) as IList<TItem>;

                // A null result is not stored, so the next call tries the conversion again.
                if (list != null)
                {
                    parsedList = list;
                    XXU = true;
                }
            }

            return list != null;
        }


        public TData EZI { get { return (TData) DataObject; } }
        public object DataObject
        {
            get { return dataObject; }
            // Assigning any value, null included, invalidates the list cache kept for PKI.
            set { dataObject = value; XXU = false; }
        }
        
		
        private void ForwardCacheEvent(object state)
        {
            HXU(state);
        }

        public NetworkRequest Request
        {
            get { return request; }
            set { request = value; }
        }

        public UrlCache<TKey, TRaw> Cache
        {
            get { return cache; }
            private set { cache = value; }
        }


        public VFI ParseHandler
		{
			get { return parseHandler; }
			set { parseHandler = value; }
		}

        public GFI ParseDataAsListHandler
        {
            get { return parseDataAsListHandler; }
            set { parseDataAsListHandler = value; }
        }

        public EFI CreateKeyDelegate
        {
            get { return createKeyDelegate; }
            set { createKeyDelegate = value; }
        }
    }
}
