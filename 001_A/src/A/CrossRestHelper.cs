/*
 * Loads one request's data through a keyed cache and turns the cached value into a typed object.
 * LoadData can rebuild the request from a factory, derives the key with CreateKeyDelegate, and
 * hands the request and callbacks to the cache. It then runs ProcessData on the cached value when
 * no data is held yet or the entry has expired. ProcessData parses with ParseHandler or, for
 * string values, through UWX.X and then JSON, and reports the outcome through Finished or through
 * ErrorObject and NoData. GetAsList converts the parsed object into a list once and keeps that
 * list until DataObject changes.
 */
using System;

namespace A
{
    internal class CrossRestHelper<O, Z, Q> : TGX<Z>, LMX, NQX
    {
        private System.Func<EGX> _requestMethod;
        private EGX _request;
        private CrossRestHelper<O, Z, Q>.ParseDataHandler _parseHandler;
        private CrossRestHelper<O, Z, Q>.ParseListHandler _parseListHandler;
        private CrossRestHelper<O, Z, Q>.CreateKeyRequestHandler _createKeyDelegate;
        private object _dataObject;
        private object _dataAsListObject;
        protected bool _dataAsListUpdated;
        private CQX _onFinished;
        private BPX _onNoData;
        private IQX _onNewDataObject;
        private GQX _onErrorObject;
        private Action _onRequestStarted;
        private Action _onStartRequest;

        /// <summary>
        /// Takes a fixed request and checks none of its arguments; a null request makes LoadData
        /// return without work.
        /// </summary>
        public CrossRestHelper(
            EGX request
            , IVX<Z, Q> cache
            , CrossRestHelper<O, Z, Q>.CreateKeyRequestHandler createKeyDelegate)
        {
            _request = request;
            DataObject = null;
            Cache = cache;
            CreateKeyDelegate = createKeyDelegate;
        }

        /// <summary>
        /// The factory is called once here to seed Request and again on every LoadData, so each
        /// load may use a fresh request.
        /// </summary>
        public CrossRestHelper(
            System.Func<EGX> request
            , IVX<Z, Q> cache
            , CrossRestHelper<O, Z, Q>.CreateKeyRequestHandler createKeyDelegate)
        {
            // Each argument is passed with its name to NTX.X before it is stored.
            NTX.X("request", request);
            NTX.X("cache", cache);
            NTX.X("createKeyDelegate", createKeyDelegate);

            _request = request();
            _requestMethod = request;
            Cache = cache;
            CreateKeyDelegate = createKeyDelegate;
            DataObject = null;
        }

        public IVX<Z, Q> Cache { get; private set; }

        public EGX Request
        {
            get => _request;
            set => _request = value;
        }

        public CrossRestHelper<O, Z, Q>.ParseDataHandler ParseHandler
        {
            get => _parseHandler;
            set => _parseHandler = value;
        }

        public CrossRestHelper<O, Z, Q>.ParseListHandler ParseDataAsListHandler
        {
            get => _parseListHandler;
            set => _parseListHandler = value;
        }

        public CrossRestHelper<O, Z, Q>.CreateKeyRequestHandler CreateKeyDelegate
        {
            get => _createKeyDelegate;
            set => _createKeyDelegate = value;
        }

        /// <summary>
        /// Any assignment, null included, marks the cached list view stale so that GetAsList
        /// rebuilds it.
        /// </summary>
        public object DataObject
        {
            get { return _dataObject; }
            set
            {
                _dataObject = value;
                _dataAsListUpdated = false;
            }
        }

        /// <summary>
        /// Casts on each read. A DataObject of another type throws, and when O is a non-nullable
        /// value type a null DataObject throws as well.
        /// </summary>
        public O Data =>
            ((O)DataObject);

        /// <summary>
        /// All six events below use the same lock-free pattern: the handler is combined or removed,
        /// the result is compare-exchanged into the field, and the step is retried if another
        /// thread changed the field meanwhile.
        /// </summary>
        public event CQX Finished
        {
            add
            {
                CQX Finished = _onFinished;
                CQX Finished2;
                do
                {
                    Finished2 = Finished;
                    CQX Finished3 = (CQX)Delegate.Combine(Finished2, value);
                    Finished = System.Threading.Interlocked.CompareExchange<CQX>(ref _onFinished, Finished3, Finished2);
                }
                while ((object)Finished != (object)Finished2);
            }
            remove
            {
                CQX Finished = _onFinished;
                CQX Finished2;
                do
                {
                    Finished2 = Finished;
                    CQX Finished3 = (CQX)Delegate.Remove(Finished2, value);
                    Finished = System.Threading.Interlocked.CompareExchange<CQX>(ref _onFinished, Finished3, Finished2);
                }
                while ((object)Finished != (object)Finished2);
            }
        }

        public event BPX NoData
        {
            add
            {
                BPX NoData = _onNoData;
                BPX NoData2;
                do
                {
                    NoData2 = NoData;
                    BPX value2 = (BPX)Delegate.Combine(NoData2, value);
                    NoData = System.Threading.Interlocked.CompareExchange<BPX>(ref _onNoData, value2, NoData2);
                }
                while ((object)NoData != (object)NoData2);
            }
            remove
            {
                BPX NoData = _onNoData;
                BPX NoData2;
                do
                {
                    NoData2 = NoData;
                    BPX value2 = (BPX)Delegate.Remove(NoData2, value);
                    NoData = System.Threading.Interlocked.CompareExchange<BPX>(ref _onNoData, value2, NoData2);
                }
                while ((object)NoData != (object)NoData2);
            }
        }

        public event IQX NewDataObject
        {
            add
            {
                IQX HasDataObject = _onNewDataObject;
                IQX HasDataObject2;
                do
                {
                    HasDataObject2 = HasDataObject;
                    IQX value2 = (IQX)Delegate.Combine(HasDataObject2, value);
                    HasDataObject = System.Threading.Interlocked.CompareExchange<IQX>(ref _onNewDataObject, value2, HasDataObject2);
                }
                while ((object)HasDataObject != (object)HasDataObject2);
            }
            remove
            {
                IQX HasDataObject = _onNewDataObject;
                IQX HasDataObject2;
                do
                {
                    HasDataObject2 = HasDataObject;
                    IQX value2 = (IQX)Delegate.Remove(HasDataObject2, value);
                    HasDataObject = System.Threading.Interlocked.CompareExchange<IQX>(ref _onNewDataObject, value2, HasDataObject2);
                }
                while ((object)HasDataObject != (object)HasDataObject2);
            }
        }

        public event GQX ErrorObject
        {
            add
            {
                GQX HasDataObject = _onErrorObject;
                GQX HasDataObject2;
                do
                {
                    HasDataObject2 = HasDataObject;
                    GQX value2 = (GQX)Delegate.Combine(HasDataObject2, value);
                    HasDataObject = System.Threading.Interlocked.CompareExchange<GQX>(ref _onErrorObject, value2, HasDataObject2);
                }
                while ((object)HasDataObject != (object)HasDataObject2);
            }
            remove
            {
                GQX HasDataObject = _onErrorObject;
                GQX HasDataObject2;
                do
                {
                    HasDataObject2 = HasDataObject;
                    GQX value2 = (GQX)Delegate.Remove(HasDataObject2, value);
                    HasDataObject = System.Threading.Interlocked.CompareExchange<GQX>(ref _onErrorObject, value2, HasDataObject2);
                }
                while ((object)HasDataObject != (object)HasDataObject2);
            }
        }

        public event Action RequestStarted
        {
            add
            {
                Action RequestStarted = _onRequestStarted;
                Action RequestStarted2;
                do
                {
                    RequestStarted2 = RequestStarted;
                    Action value2 = (Action)Delegate.Combine(RequestStarted2, value);
                    RequestStarted = System.Threading.Interlocked.CompareExchange<Action>(ref _onRequestStarted, value2, RequestStarted2);
                }
                while ((object)RequestStarted != (object)RequestStarted2);
            }
            remove
            {
                Action RequestStarted = _onRequestStarted;
                Action RequestStarted2;
                do
                {
                    RequestStarted2 = RequestStarted;
                    Action value2 = (Action)Delegate.Remove(RequestStarted2, value);
                    RequestStarted = System.Threading.Interlocked.CompareExchange<Action>(ref _onRequestStarted, value2, RequestStarted2);
                }
                while ((object)RequestStarted != (object)RequestStarted2);
            }
        }

        public event Action StartRequest
        {
            add
            {
                Action onRequestStarted = _onStartRequest;
                Action onRequestStarted2;
                do
                {
                    onRequestStarted2 = onRequestStarted;
                    Action value2 = (Action)Delegate.Combine(onRequestStarted2, value);
                    onRequestStarted = System.Threading.Interlocked.CompareExchange<Action>(ref _onStartRequest, value2, onRequestStarted2);
                }
                while ((object)onRequestStarted != (object)onRequestStarted2);
            }
            remove
            {
                Action RequestStarted = _onStartRequest;
                Action RequestStarted2;
                do
                {
                    RequestStarted2 = RequestStarted;
                    Action value2 = (Action)Delegate.Remove(RequestStarted2, value);
                    RequestStarted = System.Threading.Interlocked.CompareExchange<Action>(ref _onStartRequest, value2, RequestStarted2);
                }
                while ((object)RequestStarted != (object)RequestStarted2);
            }
        }

        public virtual void LoadData(bool forceReload = false)
        {
            // Nothing is loaded without a request or a way to build one.
            if (_request == null && _requestMethod == null)
                return;

            // The factory takes precedence over the stored request; OnNoData clears it briefly so
            // that a fallback is loaded instead.
            if (_requestMethod != null)
                _request = _requestMethod();

            // Raised on every load that has a request, before the key is computed or the cache is
            // touched.
            OnStartRequest();

            var hash = CreateKeyDelegate(_request);

            // The first call hands the cache the request, this helper, the force flag and
            // OnNoData. The second passes OnCacheUpdated, and its result is the value parsed
            // below.
            Q storeData = Cache.Z(hash, _request, this, forceReload, OnNoData);
            Q chachedData = Cache.Z(hash, OnCacheUpdated);

            // With forceReload set, nothing is parsed here. Otherwise the cached value is parsed
            // only when no data is held yet or the request's entry has expired.
            if (!forceReload)
            {
                if (DataObject == null || IsExpired(_request))
                    ProcessData(chachedData);
            }
        }

        protected virtual void OnStartRequest()
        {
            if (_onStartRequest != null)
                _onStartRequest();
        }

        /// <summary>
        /// Example: with a CacheTimeOut of five minutes and a time from Cache.Z six minutes ago,
        /// six minutes is at least five, so the entry counts as expired. An age of exactly five
        /// minutes also counts.
        /// </summary>
        protected bool IsExpired(EGX X) =>
           System.DateTime.Now - Cache.Z(X) >= Cache.CacheTimeOut;

        protected virtual void OnCacheUpdated(object data)
        {
            if (_onNewDataObject != null)
                _onNewDataObject(data);
        }

        /// <summary>
        /// NoData listeners get only the failure object; the request is used for the fallback and
        /// for logging.
        /// </summary>
        protected virtual void OnNoData(object ex, YGX request)
        {
            if (_onNoData != null)
                _onNoData(ex);
            
            var serviceRequest = request as EGX;
            if (serviceRequest != null)
            {
                // A fallback request is loaded in place of the failed one. The two log calls
                // differ by whether the exception message matches the receive-failure text given.
                if (serviceRequest.ContinueWithOnFailed != null)
                {
                    var exception = ex as System.Exception;
                    if (exception != null && exception.Message == "Error getting response stream (Write: An exception occurred during a WebClient request.): ReceiveFailure")
                    {
                        ZB.FX("No se etiene respuesta de la ruta {0}", new object[] { request.Url });
                    }
                    else
                    {
                        ZB.FX("Error en la settings", new object[0]);
                    }
                    // The factory is cleared for the nested LoadData, which would otherwise
                    // rebuild the failed request, and restored afterwards. Request stays pointed
                    // at the fallback.
                    var requestMethod = _requestMethod;
                    _requestMethod = null;
                    Request = serviceRequest.ContinueWithOnFailed;
                    LoadData();
                    _requestMethod = requestMethod;
                }
            }
            
            // Any exception thrown while logging is swallowed, so the no-data path still
            // completes.
            try
            {
                ZB.H("No se puede actualizar los datos por {1}", new object[] { request.Url, ex });
            }
            catch
            {
            }

        }

        protected virtual void OnFinished()
        {
            if (_onFinished != null)
                _onFinished();
        }

        /// <summary>
        /// Finished is raised only after a non-null DataObject is stored. A null result from
        /// ParseHandler returns silently, without NoData.
        /// </summary>
        public virtual void ProcessData(Q cachedData)
        {
            if (ParseHandler != null)
            {
                DataObject = ParseHandler(cachedData, _onErrorObject);
                if (DataObject == null)
                    return;
                OnFinished();
            }
            else
            {
                // RequestStarted is raised only on the built-in parsing path, not when
                // ParseHandler is set.
                if (_onRequestStarted != null)
                    _onRequestStarted();

                if (cachedData is string)
                {
                    // A null or empty string returns without raising any event.
                    if (string.IsNullOrEmpty(cachedData as string))
                        return;

                    // UWX.X is tried first; the text is deserialized as JSON only when UWX.X
                    // yields null.
                    if ((DataObject = UWX.X<O>(cachedData as string)) != null)
                    {
                        OnFinished();
                        return;
                    }


                    // A JSON failure is logged and swallowed, leaving DataObject null so that the
                    // error path below runs.
                    try
                    {
                        DataObject = Newtonsoft.Json.JsonConvert.DeserializeObject<O>(cachedData as string);
                    }
                    catch (System.Exception ex)
                    {
                        ZB.W("Error al parsear la respuesta {0}", new object[] { ex.ToString() });
                    }

                    if (DataObject != null)
                    {
                        OnFinished();
                        return;
                    }
                }

                // Reached for a non-string value or when both parsers fail: ErrorObject gets null,
                // and the current request is reported as no data.
                if (_onErrorObject != null)
                    _onErrorObject(null);

                OnNoData(null, _request);
            }
        }

        /// <summary>
        /// Parses the value already stored under the given key, without building a request or
        /// checking expiry.
        /// </summary>
        public virtual void LoadFromCache(Z hash)
        {
            Q dataFormatted;

            // The cache callback is registered only when someone listens to NewDataObject.
            if (_onNewDataObject != null)
                dataFormatted = Cache.Z(hash, NotifyNewDataObject);
            else
                dataFormatted = Cache.Z(hash, (MGX)null);

            ProcessData(dataFormatted);
        }

        /// <summary>
        /// Always true here; subclasses may override it.
        /// </summary>
        public virtual bool CanRefresh => true;

        /// <summary>
        /// Reports the time that Cache.Z returns for the current request.
        /// </summary>
        public virtual System.DateTime LastUpdate => Cache.Z(_request);

        public virtual bool GetAsList<X>(out System.Collections.Generic.IList<X> list)
        {
            // The cached list is reused only while it is still valid and holds elements of type X.
            // A call with a different X rebuilds it.
            if ((!_dataAsListUpdated) || (list = _dataAsListObject as System.Collections.Generic.IList<X>) == null)
            {
                if (ParseDataAsListHandler == null || Data == null)
                {
                    list = null;
                    return false;
                }

                list = ParseDataAsListHandler(typeof(X), Data) as System.Collections.Generic.IList<X>;
                // A null conversion is not stored, so the next call runs the handler again.
                if (list != null)
                {
                    _dataAsListObject = list;
                    _dataAsListUpdated = true;
                }
            }
            return list != null;
        }

        /// <summary>
        /// Has the same effect as OnCacheUpdated but is not virtual, so overriding OnCacheUpdated
        /// does not change the callback that LoadFromCache registers.
        /// </summary>
        private void NotifyNewDataObject(object data) =>
            _onNewDataObject?.Invoke(data);

        /// <summary>
        /// Maps a request to the key of type Z used for cache lookups.
        /// </summary>
        internal delegate Z CreateKeyRequestHandler(EGX request);
        internal delegate object ParseListHandler(System.Type type, O DataObject);
        /// <summary>
        /// Receives the raw cached value and the ErrorObject handlers, which are null when nothing
        /// is subscribed.
        /// </summary>
        internal delegate O ParseDataHandler(Q data, GQX onErrorHandler = null);
    }
}
