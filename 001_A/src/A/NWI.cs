/*
 * Keeps a parsed object of type G in step with data held in a Cache<D, Z> for one
 * ICacheRequest<D>. AY starts a refresh by raising QXU and asking the cache for data; an unforced
 * call parses the returned data at once when nothing is parsed yet or the cached copy is expired,
 * and the request's RequestCompleted event feeds cache[request ID] into the same parsing.
 * ParseData tries ParseHandler, then ZPI.N<G>, then Json.NET, raising BXU on success and RXU on
 * failure. PKI maps the parsed object into a typed list through ParseDataAsListDelegate and caches
 * it until DataObject changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelvedor;
using System.Threading;
using Newtonsoft.Json;

namespace A
{
    internal class NWI<G, D, Z> : WJI, XAI<D>
    {
        /// <summary>
        /// Source of the raw data, its timestamp and the expiry timeout; every data read in this
        /// class goes through it.
        /// </summary>
        readonly Cache<D, Z> cache;
        NWI() { }

        /// <summary>
        /// Assigning through VZI rather than the field subscribes to the request's completion and
        /// failure events.
        /// </summary>
        internal NWI(Cache<D, Z> cache, ICacheRequest<D> request)
        {
            Guard.NotNull(WEB.U(484446), cache); Guard.NotNull(WEB.U(488665), request);
            this.cache = cache;
            VZI = request;
        }
        /// <summary>
        /// Without a request, AY returns at once and SKI reports DateTime.MinValue until VZI is
        /// set.
        /// </summary>
        internal NWI(Cache<D, Z> cache)
        {
            Guard.NotNull(WEB.U(484446), cache);
            this.cache = cache;
        }

        object dataObject;
        public virtual object DataObject
        {
            get { return dataObject; }
            set
            {
                dataObject = value;
                // Any new object, including one produced by parsing, marks the list built by PKI
                // as stale.
                cachedListValid = false;
            }
        }
        /// <summary>
        /// Unchecked cast of DataObject; a stored object of another type makes this throw
        /// InvalidCastException.
        /// </summary>
        public virtual G EZI { get { return (G)DataObject; } }

        bool canRefresh;
        public virtual bool CanRefresh { get { return canRefresh; } set { canRefresh = value; } }

        public virtual DateTime SKI { get { if (VZI != null) return cache.GetDataAge(VZI); else return DateTime.MinValue; } }
        ICacheRequest<D> dataRequest;
        public virtual ICacheRequest<D> VZI
        {
            get { return dataRequest; }
            set
            {
                // Detaching from the previous request first means only the current request's
                // events reach ParseData and RaiseFailed.
                if (dataRequest != null)
                {
                    dataRequest.RequestCompleted -= OnRequestCompleted;
                    dataRequest.RequestFailed -= OnRequestFailed;
                }
                value.RequestCompleted += OnRequestCompleted;
                value.RequestFailed += OnRequestFailed;
                dataRequest = value;
            }
        }

        NWI<G, D, Z>.HAI parseHandler;
        /// <summary>
        /// Allows handling the raw data received from the network instead of the default parsing into the "DataObject".
        /// </summary>
        public virtual NWI<G, D, Z>.HAI ParseHandler
        {
            get { return parseHandler; }
            set { parseHandler = value; }
        }

        internal delegate object CAI(Type type, G dataObject);
        NWI<G, D, Z>.CAI parseDataAsListDelegate;
        /// <summary>
        /// Allow mapping the entity class to another object, like an ObservableCollection of the entity class
        /// </summary>
        public virtual NWI<G, D, Z>.CAI ParseDataAsListDelegate
        {
            get { return parseDataAsListDelegate; }
            set { parseDataAsListDelegate = value; }
        }

        Pelvedor.DataSourceUpdateCompletedEventHandler parsed;
        public event Pelvedor.DataSourceUpdateCompletedEventHandler BXU
        {
            // Each accessor retries Combine or Remove until CompareExchange confirms no other
            // thread changed the field in between, so concurrent subscriptions are not lost.
            add { Pelvedor.DataSourceUpdateCompletedEventHandler previous, combined; do { previous = parsed; combined = (Pelvedor.DataSourceUpdateCompletedEventHandler)System.Delegate.Combine(previous, value); } while (Interlocked.CompareExchange<Pelvedor.DataSourceUpdateCompletedEventHandler>(ref parsed, combined, previous) != previous); }
            remove { Pelvedor.DataSourceUpdateCompletedEventHandler previous, combined; do { previous = parsed; combined = (Pelvedor.DataSourceUpdateCompletedEventHandler)System.Delegate.Remove(previous, value); } while (Interlocked.CompareExchange<Pelvedor.DataSourceUpdateCompletedEventHandler>(ref parsed, combined, previous) != previous); }
        }
        IAI failed;
        public event IAI RXU
        {
            add { IAI previous, combined; do { previous = failed; combined = (IAI)System.Delegate.Combine(previous, value); } while (Interlocked.CompareExchange<IAI>(ref failed, combined, previous) != previous); }
            remove { IAI previous, combined; do { previous = failed; combined = (IAI)System.Delegate.Remove(previous, value); } while (Interlocked.CompareExchange<IAI>(ref failed, combined, previous) != previous); }
        }
        Action parsing;
        public event Action LXU
        {
            add { Action previous, combined; do { previous = parsing; combined = (Action)System.Delegate.Combine(previous, value); } while (Interlocked.CompareExchange<Action>(ref parsing, combined, previous) != previous); }
            remove { Action previous, combined; do { previous = parsing; combined = (Action)System.Delegate.Remove(previous, value); } while (Interlocked.CompareExchange<Action>(ref parsing, combined, previous) != previous); }
        }
        Action refreshing;
        /// <summary>
        /// When a refresh starts
        /// </summary>
        public event Action QXU
        {
            add { Action previous, combined; do { previous = refreshing; combined = (Action)System.Delegate.Combine(previous, value); } while (Interlocked.CompareExchange<Action>(ref refreshing, combined, previous) != previous); }
            remove { Action previous, combined; do { previous = refreshing; combined = (Action)System.Delegate.Remove(previous, value); } while (Interlocked.CompareExchange<Action>(ref refreshing, combined, previous) != previous); }
        }

        public virtual void AY(bool force = false)
        {
            // force is passed on to RequestData and skips the immediate parse, leaving parsing to
            // OnRequestCompleted; unforced, already parsed and unexpired data is left alone.
            if (VZI == null) return;

            TZI();
            var data = cache.RequestData(VZI, force);
            if (!force)
            {
                if (DataObject == null || IsExpired(VZI)) ParseData(data);
            }
        }

        void ParseData(Z data)
        {
            if (ParseHandler != null)
            {
                // A custom handler replaces all built-in parsing; if it returns null, neither BXU
                // nor RXU is raised.
                DataObject = ParseHandler(data);
                if (DataObject != null) RaiseParsed();
                return;
            }

            // Copying the delegate to a local before the null check keeps a concurrent unsubscribe
            // from nulling it between check and call; each Raise method here uses the same
            // pattern.
            var parsing = this.parsing;
            if (parsing != null) parsing();

            string text = data as string;
            // Non-string data is handled as empty text, which skips both parsers and ends in RXU.
            if (text == null) text = string.Empty;
            if (!string.IsNullOrEmpty(text))
            {
                DataObject = ZPI.N<G>(text);
                if (DataObject != null)
                {
                    RaiseParsed();
                    return;
                }

                // Json.NET errors are only logged; DataObject then stays null from the ZPI
                // attempt, so the failure path below runs.
                try { DataObject = JsonConvert.DeserializeObject<G>(text); }
                catch (Exception exception) { var log = ZWI.H(WEB.U(488406), exception.ToString()); }
                if (DataObject != null)
                {
                    RaiseParsed();
                    return;
                }
            }

            // Reached for empty or non-string data and when neither parser produced an object.
            RaiseFailed(new NotSupportedException(WEB.U(488505)), VZI);
        }

        void RaiseFailed(object error, ICacheRequest<D> request)
        {
            var failed = this.failed;
            if (failed != null) failed(error);
            // Subscribers get the error first; the log entry with the request URL is written only
            // when a request is known.
            if (request != null)
            {
                var log = ZWI.UU(WEB.U(488586), request.URL, error);
            }
        }

        protected void TZI()
        {
            var refreshing = this.refreshing;
            if (refreshing != null) refreshing();
        }

        void RaiseParsed()
        {
            var parsed = this.parsed;
            if (parsed != null) parsed();
        }

        bool IsExpired(ICacheRequest<D> request)
        {
            Guard.NotNull(WEB.U(218284), request);
            // Expired once the time since the cache timestamp reaches Timeout: timestamp 10:00
            // with a five minute timeout counts as expired at 10:05. Any exception from the cache
            // also counts as expired, so the data is parsed again.
            try { return DateTime.Now - cache.GetDataAge(request) >= cache.Timeout; }
            catch { }

            return true;
        }

        object cachedList;
        bool cachedListValid;
        public virtual bool PKI<TItem>(out IList<TItem> list)
        {
            // A cached list of another item type fails this cast, so it is rebuilt and replaces
            // the cache for the new type.
            list = cachedList as IList<TItem>;
            if (list == null || !cachedListValid)
            {
                var data = EZI;
                var mapper = ParseDataAsListDelegate;
                // Without a mapper or parsed data there is no list, and the existing cache is left
                // as it was.
                if (mapper == null || data == null)
                {
                    list = null;
                    return false;
                }

                // A mapper result that is not an IList<TItem> is neither cached nor reported as
                // success.
                list = mapper(typeof(TItem), data) as IList<TItem>;
                if (list != null)
                {
                    cachedList = list;
                    cachedListValid = true;
                    return true;
                }
            }
            // Reached with the valid cached list, giving true, or after the mapper returned no
            // usable list, giving false.
            return list != null;
        }
        void OnRequestCompleted(object sender, CacheRequestCompletedEventArgs<D> args)
        {
            // A completion carrying an exception is only logged here and raises no RXU.
            if (args.Exception != null)
            {
                var log = ZWI.NU(args.Exception.ToString());
                return;
            }

            // The data is read back from the cache by request ID rather than taken from the event
            // arguments.
            ParseData(cache[args.Request.ID]);
        }
        void OnRequestFailed(object sender, CacheRequestCompletedEventArgs<D> args) { RaiseFailed(args.Exception, args.Request); }
        NetworkRequest request;
        [Obsolete("This request goes along with the old cache, and should not be used in this datasource.", true)]
        public NetworkRequest Request { get { return request; } set { request = value; } }
        internal delegate G HAI(Z data);
    }
}
