/*
 * Wraps a cache entry reached through a URL object and turns its raw Y payload into a typed V data
 * object, with an optional conversion of that object into a typed list. Refresh raises
 * DataObjectUpdated, asks the cache for the value and parses it when nothing is held yet or the
 * entry has reached the cache timeout. The URL's completion and error events also feed
 * HandleParsedData and RefreshError. Parsing uses a caller-supplied ParseHandler if set; otherwise
 * it treats the payload as a string and tries OFG.Z<V>, then Json.NET, reporting the outcome
 * through RefreshCompleted or RefreshFailed. Setting DataObject marks the cached list stale, so
 * GetDataObjectAsList rebuilds it.
 */
using A;
using System;
using System.Collections.Generic;

namespace Pelvedor
{
    internal class CachedDataSource<V, W, Y> : NCG, GSG<W>
    {
        private readonly IQX<W, Y> cache;
        private object dataObject;
        /// <summary>
        /// _DataObject caches the last list built by GetDataObjectAsList, and _ListCreated says
        /// whether that list still matches the current DataObject.
        /// </summary>
        private object _DataObject;
        private bool _ListCreated;
        private AQX<W> _CachedURL;

        private CachedDataSource(){}
        internal CachedDataSource(IQX<W, Y> cache, AQX<W> url)
        {
            VQG.Z(QRM.X(485455), (object)cache);
            VQG.Z(QRM.X(489674), (object)url);
            this.cache = cache;
            // Goes through the CachedURL setter so the completion and error handlers get attached
            // to url.
            CachedURL = url;
        }

        /// <summary>
        /// Leaves CachedURL null, so Refresh returns at once and LastUpdateDateTime reports
        /// DateTime.MinValue until a URL is assigned.
        /// </summary>
        internal CachedDataSource(IQX<W, Y> cache)
        {
            VQG.Z(QRM.X(485455), (object)cache);
            this.cache = cache;
        }
        
        public virtual object DataObject
        {
            get { return dataObject; }
            // Any assignment, even of the same object, marks the cached list stale, so the next
            // GetDataObjectAsList call converts again.
            set { this.dataObject = value; this._ListCreated = false; }
        }
        public virtual V ListValue
        {
            get { return (V)DataObject; }
        }

        public virtual bool CanRefresh
        {
            get;
            set;
        }

        public virtual DateTime LastUpdateDateTime
        {
            get
            {
                if (CachedURL != null)
                    return cache.ajm(CachedURL);
                return DateTime.MinValue;
            }
        }
        public virtual AQX<W> CachedURL
        {
            get { return _CachedURL; }
            set { 
                // Detaching from the previous URL first stops its events from still driving this
                // source; reassigning the same URL detaches and then reattaches, so its handlers
                // are not doubled.
                if (_CachedURL != null)
                {
                    _CachedURL.Z -= CacheManagerOperationComplete; _CachedURL.X -= CacheManagerOperationError;
                }
                //Hook up events
                value.Z += CacheManagerOperationComplete; value.X += CacheManagerOperationError;
                _CachedURL = value;
            }
        }
        
        public virtual ParseDataHandler ParseHandler { get;set; }

        public virtual ParseDataAsListHandler ParseDataAsListDelegate { get; set; }

        public event RTG RefreshCompleted;

        public event RBG RefreshFailed;

        public event Action DataToDataCreationBegan;

        public event Action DataObjectUpdated;

        public virtual void Refresh(bool bypassCacheLookup = false)
        {
            if (CachedURL == null)
                return;

            URLStarted();

            // The cache is queried even when bypassCacheLookup is true, but the returned value is
            // only parsed here in the non-bypass case.
            Y freshValue = cache.VX(CachedURL, bypassCacheLookup);
            // Raise the data object creation events...
            if (!bypassCacheLookup)
            {
                // Parses only when there is no data yet or the cached entry has reached its
                // timeout; otherwise the existing DataObject is kept and no completion event is
                // raised.
                if (DataObject == null || URLHasExpired(CachedURL))
                {
                    HandleParsedData(freshValue);
                }
            }
        }
        
        private void HandleParsedData(Y data)
        {
            // An external parse delegate trumps all others.
            if (ParseHandler != null)
            {
                // A null result from the handler still replaces DataObject and raises the
                // failure.
                DataObject = ParseHandler(data);
                if(DataObject != null)
                    ListDataObjectCreated();
                else
                    RefreshError(new NotSupportedException(QRM.X(489514)), CachedURL);
                return;
            }

            // let the listeners know that an attempt is going to be made at parsing the data.
            Action handler = DataToDataCreationBegan;
            // Raised only on the built-in path, because a ParseHandler returns before this point.
            handler?.Invoke();
            
            // A Y that is not a string becomes empty here and falls straight through to
            // RefreshError.
            string str = (object)data as string ?? string.Empty;

            if(!String.IsNullOrEmpty(str))
            {
                // A non-null OFG.Z<V> result wins; Json.NET is tried only after it yields null.
                DataObject = OFG.Z<V>(str);
                if (DataObject != null)
                {
                    ListDataObjectCreated();
                    return;
                }

                try
                {
                    DataObject = Newtonsoft.Json.JsonConvert.DeserializeObject<V>(str);
                }
                catch(Exception e)
                {
                    // A deserialization failure is swallowed after its text is passed to OSG.Q,
                    // leaving DataObject null, so the failure path below runs.
                    OSG o = OSG.Q(QRM.X(489415), new object[] { e.ToString() });
                }
                
                if(DataObject != null)
                {
                    ListDataObjectCreated();
                    return;
                }

            }
            
            // Give up...
            RefreshError(new NotSupportedException(QRM.X(489514)), CachedURL);
        }
        
        private void RefreshError(object error, AQX<W> url)
        {
            // Copying the event to a local before the null check avoids a race with an unsubscribe
            // on another thread.
            RBG failed = RefreshFailed;
            if (failed != null)
            {
                failed(error);
            }
            if (url != null)
            {
                // The URL's URL value and the error go to OSG.XX; this step is skipped when no URL
                // is known.
                OSG err = OSG.XX(QRM.X(489595), new object[] { url.URL, error });
            }
        }
        protected void URLStarted()
        {
            Action handler = DataObjectUpdated;
            handler?.Invoke();
        }
        
        private void ListDataObjectCreated()
        {
            RTG completed = RefreshCompleted;
            if (completed != null)
            {
                completed();
            }
        }
        
        private bool URLHasExpired(AQX<W> url)
        {
            VQG.Z(QRM.X(218134), (object)url);
            try
            {
                // Example: entry time 10:00, Timeout of 5 minutes, now 10:05 gives exactly 5
                // minutes, which counts as expired because the test is >=.
                return ((DateTime.Now - cache.ajm(url)) >= cache.Timeout);
            }
            catch
            {}
            // Any exception from the cache lookup counts as expired, so the data gets parsed
            // again.
            return true;
        }

        /// <summary>
        /// This method will get the list of Z from the DataObject if possible
        /// </summary>
        public virtual bool GetDataObjectAsList<Z>(out IList<Z> parsedObject)
        {
            parsedObject = _DataObject as IList<Z>;
            // Rebuilds when the cached list is not an IList<Z> (for example, a different Z was
            // requested before) or when DataObject has changed since the list was built.
            if (parsedObject == null || !_ListCreated)
            {
                V dataObject = (V)ListValue;
                ParseDataAsListHandler parseDelegate = ParseDataAsListDelegate;
                if (parseDelegate == null || dataObject == null)
                {
                    parsedObject = null;
                    return false;
                }
                object result = parseDelegate(typeof (Z), dataObject);
                // A delegate result that is not an IList<Z> leaves parsedObject null and returns
                // false without touching the cached list.
                parsedObject = result as IList<Z>;
                if (parsedObject != null)
                {
                    _DataObject = parsedObject;
                    _ListCreated = true;
                    return true;
                }
            }
            // Reached with the cached list when it is still valid, or with null after a failed
            // conversion.
            return parsedObject != null ? true : false;
        }

        ///////////////////////////////////////////////
        // CacheManager Events
        ///////////////////////////////////////////////

        private void CacheManagerOperationComplete(object sender, KQX<W> e)
        {
            // An exception on the completion event ends here; RefreshFailed is raised only from
            // the error event handler.
            if (e.Exception != null)
            {
                OSG error = OSG.ZX(e.Exception.ToString(), new object[0]);
                return;
            }
            // The payload is read back from the cache by the request ID and parsed the same way as
            // a Refresh result.
            Y it = this.cache[e.Request.ID];
            HandleParsedData(it);
        }

        private void CacheManagerOperationError(object sender, KQX<W> e)
        {
            RefreshError(e.Exception, e.Request);
        }
        /// <summary>
        /// Marked obsolete with error set to true, so any code that uses this property fails to
        /// compile.
        /// </summary>
        [Obsolete("This request goes along with the old cache, and should not be used in this datasource.", true)]
        public FQX Request { get; set; }

        /// <summary>
        /// Receives the requested element type and the current data object; the result only counts
        /// if it is an IList of that element type.
        /// </summary>
        internal delegate object ParseDataAsListHandler(Type type, V dataObject);

        /// <summary>
        /// When set, this replaces the built-in string parsing entirely, including the
        /// DataToDataCreationBegan event.
        /// </summary>
        internal delegate V ParseDataHandler(Y data);
    }
}
