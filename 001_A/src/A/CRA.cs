namespace A;

#pragma warning disable CS1591

using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Datasource which provides access to a request response and handles caching.
/// </summary>
/// <typeparam name="U">The raw response type.</typeparam>
/// <typeparam name="Z">The data object type.</typeparam>
internal class CRA<Z, O, U> : XEA, NRA<O>
{
    #region instance members
    private readonly VKQ<O, U> MK;
    private object FKQ;
    private object PDQ;
    private bool CDQ;
    private OKQ<O> ZDQ;
    private bool ODQ;
    private VRA JKQ;
    private PRA UDQ;
    private KKQ YRQ;
    #endregion instance members

    /// <summary>
    /// Instantiates a new instance of the <see cref="CRA{U,Z,O}"/> class.
    /// </summary>
    private CRA() { }

    /// <summary>
    /// Instantiates a new instance of the <see cref="CRA{U,Z,O}"/> class.
    /// </summary>
    /// <param name="requestManager">A reference to a RequestManager implentation.</param>
    /// <param name="request">A reference to a request.</param>
    internal CRA(VKQ<O, U> requestManager, OKQ<O> request)
    {
        UKA.Q("requestManager", requestManager);
        UKA.Q("request", request);

        this.MK = requestManager;
        // This goes through the FOA setter, so the datasource subscribes to the request's events.
        this.FOA = request;
    }

    /// <summary>
    /// Instantiates a new instance of the <see cref="CRA{U,Z,O}"/> class.
    /// </summary>
    /// <param name="requestManager">A reference to a RequestManager implentation.</param>
    internal CRA(VKQ<O, U> requestManager)
    {
        UKA.Q("requestManager", requestManager);

        // FOA stays null here, so SU returns without doing anything until a request is assigned.
        this.MK = requestManager;
    }

    /// <summary>
    /// Gets or sets the <see cref="object"/> that contains the request response.
    /// </summary>
    public virtual object DataObject
    {
        get
        {
            return this.FKQ;
        }
        set
        {
            this.FKQ = value;
            // Any new DataObject invalidates the list cached by WZA, so the next call rebuilds it
            // from the new value.
            this.CDQ = false;
        }
    }

    /// <summary>
    /// Gets the request response, cast as Z.
    /// </summary>
    public virtual Z NOA
    {
        get
        {
            // Throws InvalidCastException when DataObject holds something other than Z. For a
            // value-type Z, a null DataObject also throws.
            return (Z)this.DataObject;
        }
    }

    /// <summary>
    /// Gets or sets the value indicating whether this datasouce should be fetched
    /// when the application is rehydrated from pause instead of resume.
    /// 
    /// <para>The datasource is always fetched on application Resume.</para>
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance can refresh; otherwise, <c>false</c>.
    /// </value>
    public virtual bool CanRefresh
    {
        get { return this.ODQ; }
        set { this.ODQ = value; }
    }

    /// <summary>
    /// Gets the timestamp the request manager holds for the request of this datasource.
    /// </summary>
    /// <value>The timestamp, or <see cref="DateTime.MinValue"/> when there is no request.</value>
    public virtual DateTime YZA
    {
        get
        {
            return this.FOA != null ? MK.ajk(this.FOA) : DateTime.MinValue;
        }
    }

    /// <summary>
    /// Gets or sets a reference to the request for this datasource.
    /// </summary>
    /// <value>The request.</value>
    /// <remarks>When setting this value this datasource will be registered as an observer of the request.</remarks>
    public virtual OKQ<O> FOA
    {
        get
        {
            return this.ZDQ;
        }
        set
        {
            // The old request is unsubscribed first so its events stop reaching this datasource.
            // Setting the same request twice still leaves exactly one handler of each kind.
            if (this.ZDQ != null)
            {
                // de-register as observer of the request
                this.ZDQ.V -= new EventHandler<ZKQ<O>>(this.UOA);
                this.ZDQ.C -= new EventHandler<ZKQ<O>>(this.HOA);
            }

            // register as observer of the request
            value.V += new EventHandler<ZKQ<O>>(this.UOA);
            value.C += new EventHandler<ZKQ<O>>(this.HOA);

            this.ZDQ = value;
        }
    }

    /// <summary>
    /// Gets or sets the <strong>optional</strong> delegate that parses the raw request data into a usable data object.
    /// </summary>
    /// <value>The delegate.</value>
    /// <remarks>
    /// <p>If this property is set the result of this delegate is used as the DataObject and the DataObject is not
    /// automatically parsed.</p>
    /// </remarks>
    public virtual VRA ParseHandler
    {
        get
        {
            return this.JKQ;
        }
        set
        {
            this.JKQ = value;
        }
    }

    /// <summary>
    /// Delegate for parsing a request to a list of objects.
    /// </summary>
    internal delegate object PRA(Type type, Z dataObject);

    /// <summary>
    /// Gets or sets the parse data as list delegate.
    /// </summary>
    /// <value>
    /// The parse data as list delegate.
    /// </value>
    public virtual PRA ParseDataAsListDelegate
    {
        get
        {
            return this.UDQ;
        }
        set
        {
            this.UDQ = value;
        }
    }

    /// <summary>
    /// Called when the datasource has finish preparing the data object.
    /// </summary>
    /// <remarks>When this event has been raised you can read/set/modify the DataObject.</remarks>
    public event OEA QKQ;

    /// <summary>
    /// Called when the datasource encountered a parse error.
    /// </summary>
    public event OSA AKQ;

    /// <summary>
    /// Called when the datasource starts parsing the raw response.
    /// </summary>
    public event Action IKQ;

    /// <summary>
    /// Called when the datasource starts fetching.
    /// </summary>
    public event Action XKQ;

    /// <summary>
    /// Handles the cache.
    /// </summary>
    /// <param name="ignoreInvalidation">
    /// Indicates whether the request should read from the cache regardless of invalidation.
    /// </param>
    public virtual void SU(bool ignoreInvalidation = false)
    {
        // don't handle the cache when there's no request
        if (this.FOA == null)
        {
            return;
        }

        // notify we're going to fetch the datasource
        this.UOA();

        U data = MK.FQ(FOA, ignoreInvalidation);

        // if we should handle the cache
        if (ignoreInvalidation || this.DataObject == null || this.UOA(this.FOA))
        {
            this.AOA(data);
        }
    }

    #region internals
    private void AOA(U Q)
    {
        // If the ParseHandled has been set then we'll use that
        if (this.ParseHandler != null)
        {
            // The handler result replaces automatic parsing. A null result raises neither the
            // success event nor the parse error event, and the parsing event is never raised on
            // this path.
            this.DataObject = this.ParseHandler(Q);

            if (this.DataObject != null)
            {
                this.HOA();
            }
            return;
        }

        // Copying the delegate first means a subscriber removed between the check and the call
        // cannot cause a NullReferenceException.
        Action j = IKQ;

        if (j != null)
            j();

        // A response that is not a string becomes empty and ends in the NotSupportedException
        // below.
        var s = Q as string ?? string.Empty;

        // data is a string, let's parse it
        if (!string.IsNullOrEmpty(s))
        {
            // first, check if the object is serialized.
            // if it is use the result.
            this.DataObject = TWA.Q<Z>(s);

            if (this.DataObject != null)
            {
                this.HOA();
                return;
            }

            // if it wasn't serialized, attempt to deserialize it
            try
            {
                // Exceptions are swallowed and logged. The failure surfaces only as the
                // NotSupportedException raised below.
                this.DataObject = JsonConvert.DeserializeObject<Z>(s);
            }
            catch (Exception e)
            {
                TRA u = TRA.D("An error occured while parsing a request:{0}", e.ToString());
            }

            // if we have data, notify of success
            if (this.DataObject != null)
            {
                this.HOA();
                return;
            }
        }

        // at this point, we failed to cache the result because
        // the result wasn't parsable to type Z, so notify of exception.
        this.UOA(new NotSupportedException("The result could not be parsed to the data object type."), this.FOA);
    }

    private void UOA(object ex, OKQ<O> request)
    {
        OSA g = AKQ;
        if (g != null)
            g(ex);

        // Parse error subscribers are notified either way; only the log entry needs the request.
        if (request != null)
        {
            TRA h = TRA.QQ("Error fetching request for \"{0}\":\n{1}", request.QQ, ex);
        }
    }

    /// <summary>
    /// Raises the fetching event.
    /// </summary>
    protected void UOA()
    {
        Action i = XKQ;
        if (i != null)
            i();
    }

    private void HOA()
    {
        OEA n = QKQ;
        if (n != null)
            n();
    }

    private bool UOA(OKQ<O> request)
    {
        UKA.Q("request", request);

        try
        {
            // Example: with a Timeout of 5 minutes, a timestamp of 10:00 and a current time of
            // 10:06, the difference is 6 minutes, so the request counts as expired. A MinValue
            // timestamp always counts as expired.
            return DateTime.Now - MK.ajk(request) >= MK.Timeout;
        }
        catch { }
        // Any failure while reading the timestamp counts as expired, which forces a re-parse.
        return true;
    }
    #endregion internals

    /// <summary>
    /// Gets a value indicating whether the request response can be represented as an <see cref="IList{Q}" />.
    /// </summary>
    /// <typeparam name="Q">The generic type of the list type to outputted.</typeparam>
    /// <param name="a">The value of the response as a list of Q or <c>null</c>.</param>
    /// <returns><c>true</c> if the value can be represented as an list, <c>false</c> otherwise.</returns>
    public virtual bool WZA<Q>(out IList<Q> a)
    {
        // A cached list is reused only while CDQ is true and it was built for the same Q. Asking
        // for a different Q rebuilds the list and overwrites the cache.
        a = PDQ as IList<Q>;

        if (a == null || !CDQ)
        {
            var def = NOA;
            var del = ParseDataAsListDelegate;

            if (del == null || def == null)
            {
                a = null;
                return false;
            }

            // A null result, or one that is not an IList<Q>, returns false and is not cached, so
            // the delegate runs again on the next call.
            a = del(typeof(Q), def) as IList<Q>;
            if (a != null)
            {
                PDQ = a;
                CDQ = true;
                return true;
            }
        }
        return a != null;
    }

    #region request event handlers
    private void UOA(object sender, ZKQ<O> e)
    {
        // if there's an error, notify
        if (e.Exception != null)
        {
            // A failed fetch is only logged here. Raising the parse error event is left to the C
            // handler.
            TRA d = TRA.MQ(e.Exception.ToString());
            return;
        }

        // notify of success
        this.AOA(this.MK[e.Request.ID]);
    }

    private void HOA(object sender, ZKQ<O> e)
    {
        // Forwards the request failure to the parse error subscribers and logs it together with
        // the request's QQ.
        this.UOA(e.Exception, e.Request);
    }
    #endregion

    /// <summary>
    /// Represents a delegate for parsing JSON into an object.
    /// </summary>
    /// <param name="data">The request response.</param>
    /// <returns>The parsed data object.</returns>
    internal delegate Z VRA(U data);
    #region client cache
    /// <summary>
    /// Because the obsolete attribute has error set, any compiled use of this property is a build
    /// error.
    /// </summary>
    [Obsolete("This request goes along with the old cache, and should not be used in this datasource.", true)]
    public KKQ Request
    {
        get { return YRQ; }
        set { YRQ = value; }
    }
    #endregion client cache
}
