/*
 * Adds paging on top of CrossRestHelper. The first request is kept as the main request, and later
 * pages are fetched by swapping in the request that GetNextPage builds. GetAsList appends each
 * parsed page to the rows gathered so far. LoadData goes back to the main request and drops the
 * gathered rows when forced or when the main request's entry has expired. LoadNextPage needs
 * GetAsList to have run on the current page first, and a no-data result blocks paging until
 * OnFinished runs again.
 */
using System;

namespace A
{
    internal class CrossRefreshHelper<G, V> : CrossRestHelper<G, string, V>, ZQX
    {
        private EGX _mainRequest;
        private CrossRefreshHelper<G, V>.HasNextPageHandler _hasNextPage;
        private CrossRefreshHelper<G, V>.NextPageRequestHandler _getNextPage;
        private object _mainList;
        private object _listObject;
        private bool _forceReload;
        private bool _requestFailed;
        private System.EventHandler _onNoDataReceived;

        /// <summary>
        /// The base receives a null key delegate, which is replaced here by the caller's delegate
        /// or, when none is given, by CreateKey.
        /// </summary>
        public CrossRefreshHelper(
            EGX request
            , IVX<string, V> cache
            , CrossRefreshHelper<G, V>.HasNextPageHandler hasMorePages
            , CrossRefreshHelper<G, V>.NextPageRequestHandler moreRequest

            , CrossRestHelper<G, string, V>.CreateKeyRequestHandler createKeyDelegate = null)
            : base(request, cache, null)
        {
            _mainRequest = request;
            CreateKeyDelegate = (createKeyDelegate ?? CreateKey);

            GetNextPage = moreRequest;
            HasNextPage = hasMorePages;
        }

        public CrossRefreshHelper<G, V>.HasNextPageHandler HasNextPage
        {
            get => _hasNextPage;
            set => _hasNextPage = value;
        }

        public CrossRefreshHelper<G, V>.NextPageRequestHandler GetNextPage
        {
            get => _getNextPage;
            set => _getNextPage = value;
        }

        public override void LoadData(bool forceReload = false)
        {
            // Kept so that LoadNextPage reuses the same force flag for every following page.
            _forceReload = forceReload;

            // Restarts paging at the main request; clearing both lists makes GetAsList build its
            // result from the first page alone.
            if (forceReload || IsExpired(_mainRequest))
            {
                this.SetNextPage(_mainRequest);
                _listObject = null;
                _mainList = null;
            }

            base.LoadData(forceReload);
        }

        /// <summary>
        /// Two requests with the same Url string produce the same key.
        /// </summary>
        protected virtual string CreateKey(EGX request) =>
            request.Url.GetHashCode().ToString();

        public override bool GetAsList<T>(out System.Collections.Generic.IList<T> list)
        {
            // The combined list is reused only while DataObject is unchanged since it was built
            // and the list holds elements of type T.
            if (_dataAsListUpdated && (list = this._listObject as System.Collections.Generic.IList<T>) != null)
                return true;

            if (ParseDataAsListHandler == null || Data == null)
            {
                // With no parser or no current page, the rows gathered from earlier pages are
                // returned, or false if there are none.
                list = this._mainList as System.Collections.Generic.IList<T>;
                return list != null;
            }
 
            System.Collections.Generic.IList<T> pageList = ParseDataAsListHandler(typeof(T), this.Data) as System.Collections.Generic.IList<T>;
            list = pageList;

            // Example: 20 rows from earlier pages and a current page of 10 give a new list of 30,
            // earlier rows first. A page that fails to parse leaves the earlier rows as the
            // result.
            if (this._mainList != null)
            {
                if (pageList != null)
                {
                    list = new System.Collections.Generic.List<T>((this._mainList as System.Collections.Generic.IList<T>).Count + pageList.Count);
                    (list as System.Collections.Generic.List<T>).AddRange(this._mainList as System.Collections.Generic.IList<T>);
                    (list as System.Collections.Generic.List<T>).AddRange(pageList);
                }
                else
                {
                    list = this._mainList as System.Collections.Generic.IList<T>;
                }
            }

            this._listObject = list;
            this._dataAsListUpdated = true;
            return list != null;
        }

        /// <summary>
        /// Setting DataObject to null also marks the list view stale in the base setter. The
        /// previous request is passed to IAX.I before being replaced.
        /// </summary>
        public void SetNextPage(EGX X)
        {
            DataObject = null;

            if (Request != null)
                IAX.I(Request, "Cancelar get next page");

            Request = X;
        }

        public void LoadNextPage()
        {
            if (GetNextPage != null)
                if (HasMorePages)
                {
                    // _dataAsListUpdated is true only after GetAsList has combined the current
                    // page, so without that step the snapshot below would miss it.
                    if (!_dataAsListUpdated)
                    {
                        ZB.T("No se puede actualizar los datos, falta cargar los datos principales");
                        return;
                    }

                    _mainList = _listObject;
                    // The argument is evaluated before SetNextPage clears DataObject, so
                    // GetNextPage still sees the current page and request.
                    SetNextPage(GetNextPage(Data, Request));
                    base.LoadData(_forceReload);
                }
        }

        protected override void OnFinished()
        {
            _requestFailed = false;
            base.OnFinished();
        }

        protected override void OnNoData(object data, YGX request)
        {
            // Stops HasMorePages from reporting more pages until OnFinished runs again.
            _requestFailed = true;
            AZX.X(_onNoDataReceived, this, System.EventArgs.Empty);
            base.OnNoData(data, request);
        }

        /// <summary>
        /// Add and remove swap the handler in with a compare-exchange loop, which retries when
        /// another thread changed the field between the read and the swap.
        /// </summary>
        public event System.EventHandler NoDataReceived
        {
            add
            {
                System.EventHandler handler2;
                System.EventHandler NoData = _onNoDataReceived;
                do
                {
                    handler2 = NoData;
                    System.EventHandler value2 = (System.EventHandler)System.Delegate.Combine(handler2, value);
                    NoData = System.Threading.Interlocked.CompareExchange
                        (ref _onNoDataReceived, value2, handler2);
                }
                while ((object)NoData != handler2);
            }
            remove
            {
                System.EventHandler handler2;
                System.EventHandler NoData = _onNoDataReceived;
                do
                {
                    handler2 = NoData;
                    System.EventHandler value2 = (System.EventHandler)System.Delegate.Remove(handler2, value);
                    NoData = System.Threading.Interlocked.CompareExchange(ref _onNoDataReceived, value2, handler2);
                }
                while ((object)NoData != handler2);
            }
        }

        /// <summary>
        /// False when there is no handler, after a no-data result, or when the handler says the
        /// current page is the last.
        /// </summary>
        public bool HasMorePages =>
            HasNextPage != null && !_requestFailed && HasNextPage(Data, Request);

        /// <summary>
        /// Measured against the main request, so moving on to later pages does not change the
        /// reported time.
        /// </summary>
        public override System.DateTime LastUpdate =>
            Cache.Z(_mainRequest);

        public delegate bool HasNextPageHandler(G DataObject, EGX currentRequest);
        public delegate EGX NextPageRequestHandler(G DataObject, EGX currentRequest);
    }
}
