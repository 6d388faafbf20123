using System;
using System.Collections.Generic;
using System.Threading;

namespace A
{
  /// <summary>
  /// A data source that parses service results into a local data object.
  /// 
  /// The raw result is parsed by the ParseHandler when one is set, otherwise as JSON- or XML document.
  /// </summary>
  internal sealed class XDB<TData, TId, TResult> : ZAB, UDB<TId>   // TData = Local data object type,  TId = Request id type,  TResult = Service result type
  {
    /// <summary>
    /// Service holding the request results.
    /// </summary>
    private readonly JR<TId, TResult> service;

    // This flag indicate whether the object was parsed to a list. this is used for optimization property (ToList() Called only once)
    private bool listParsed;

    /// <summary>
    /// Only this request's finished and failed events reach this data source; the X setter moves
    /// both handlers when the request is replaced.
    /// </summary>
    private NR<TId> currentRequest;

    /// <summary>
    /// The parsed data object.
    /// </summary>
    private object dataObject;

    /// <summary>
    /// used as cache to return data even if asked more than once for list.
    /// </summary>
    private object listCache;

		/// <summary>
		/// Default constructor.
		/// </summary>
		private XDB() {}

		/// <summary>
		/// Request constructor.
		/// </summary>
		/// <param name="service"></param>
		/// <param name="request"></param>
		internal XDB(JR<TId, TResult> service, NR<TId> request) 
    {
      THB.A(VQB.A(135598), service);
      THB.A(VQB.A(135625), request);

      this.service = service;
      // Assigning through X rather than the field subscribes OnRequestFinished and OnRequestFailed
      // to the request.
      this.X = request;
    }

    /// <summary>
    /// Raised when a data object has been parsed.
    /// </summary>
    public event DBB K;

    /// <summary>
    /// Raised when loading or parsing failed.
    /// </summary>
    public event SCB L;

    /// <summary>
    /// Raised before a raw result is parsed as document.
    /// </summary>
    public event Action M;

    /// <summary>
    /// Raised when loading starts.
    /// </summary>
    public event Action N;

    public object DataObject
    {
      get { return dataObject; }
      set
      {
        dataObject = value;
        // Reassigning the data object makes the next call to O rebuild the list instead of
        // returning the list cached for the old object.
        listParsed = false;
      }
    }

    public TData Y
    {
      get { return (TData)DataObject; }
    }

    public bool I
    {
      get { return WQB.A(30021) != 0; }
    }

    public DateTime J
    {
      get
      {
        // Without a request there is no timestamp, so MinValue is returned.
        if (X != null)
          return service.egu(X);
        return DateTime.MinValue;
      }
    }

    public NR<TId> X
    {
      get { return currentRequest; }
      set
      {
        // Removing the handlers before adding them means assigning the same request twice still
        // leaves one subscription. The value must be non-null, because its events are subscribed
        // right away.
        if (currentRequest != null)
        {
          currentRequest.A -= OnRequestFinished;
          currentRequest.B -= OnRequestFailed;
        }
        value.A += OnRequestFinished;
        value.B += OnRequestFailed;
        currentRequest = value;
      }
    }

    public VDB ParseHandler { get; set; }

    public WDB ParseDataAsListDelegate { get; set; }

    [Obsolete("This request goes along with the old cache, and should not be used in this datasource.", true)]
    public Pelvedor.NetworkRequest Request { get; set; }

    /// <summary>
    /// Loads the result of the request and parses it, when there is no data object yet or it has expired.
    /// </summary>
    public void C(bool force = false)
    {
      if (X == null)
        return;

      OnLoading();
      TResult result = service.B(X, force);
      // The returned result is parsed here only when force is false, and then only if there is no
      // data object yet or the current one has expired.
      if (!force)
      {
        if (DataObject == null || IsExpired(X))
          Parse(result);
      }
    }

    /// <summary>
    /// Tries to get the data object as a list.
    /// </summary>
    public bool O<TItem>(out IList<TItem> list)
    {
      list = listCache as IList<TItem>;
      // The cache is reused only when it holds an IList of the requested item type and the data
      // object has not changed since it was built.
      if (list == null || !listParsed)
      {
        TData data = Y;
        WDB parseAsList = ParseDataAsListDelegate;
        if (parseAsList == null || data == null)
        {
          list = null;
          return false;
        }

        list = parseAsList(typeof(TItem), data) as IList<TItem>;
        // A null conversion leaves the cache untouched and the method returns false.
        if (list != null)
        {
          listCache = list;
          listParsed = true;
          return true;
        }
      }
      return list != null;
    }

    private void Parse(TResult data)
    {
      // A ParseHandler replaces document parsing entirely: M is not raised, and a null result
      // raises no error.
      if (ParseHandler != null)
      {
        DataObject = ParseHandler(data);
        if (DataObject != null)
          OnParsed();
        return;
      }

      Action parsing = M;
      if (parsing != null)
        parsing();

      // Only string results reach the parsers. Any other result type, a null string or an empty
      // string ends in NotSupportedException through OnError.
      string text = (object)data as string ?? string.Empty;
      if (!string.IsNullOrEmpty(text))
      {
        DataObject = UFB.A<TData>(text);
        if (DataObject != null)
        {
          OnParsed();
          return;
        }

        // CIB.A is tried only when UFB.A yields null.
        DataObject = CIB.A<TData>(text);
        if (DataObject != null)
        {
          OnParsed();
          return;
        }
      }

      OnError(new NotSupportedException(VQB.A(135438)), X);
    }

    private void OnError(object error, NR<TId> request)
    {
      SCB failed = L;
      if (failed != null)
        failed(error);

      if (request != null)
        GEB.D(VQB.A(135519), new object[] { request.URL, error });
    }

    private void OnLoading()
    {
      Action loading = N;
      if (loading != null)
        loading();
    }

    private void OnParsed()
    {
      DBB parsed = K;
      if (parsed != null)
        parsed();
    }

    private bool IsExpired(NR<TId> request)
    {
      THB.A(VQB.A(66388), request);
      try
      {
        // For example, with a 5 minute Timeout and a timestamp of 12:00, the data counts as
        // expired from exactly 12:05 on.
        return DateTime.Now - service.egu(request) >= service.Timeout;
      }
      catch
      {
      }
      // Reached only when reading the timestamp or the Timeout throws.
      return WQB.A(30037) != 0;
    }

		/// <summary>
		/// This actually calls Parse(...).
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnRequestFinished(object sender, KR<TId> e)
		{
			// A failed result is only logged here. L is not raised and the current data object is
			// kept.
			Exception exception = e.Exception;
			// If the request had an exception, it is only logged here.
			if (exception != null)
			{
				GEB.C(exception.ToString());
				return;
			}

      JR<TId, TResult> results = this.service;
      NR<TId> r = e.Request;
      TId id = r.ID;
      // The result is read from the service by request ID, not taken from the event arguments.
      TResult result = results[id];

      Parse(result);
    }

    private void OnRequestFailed(object sender, KR<TId> e)
    {
      OnError(e.Exception, e.Request);
    }

    internal delegate TData VDB(TResult data);

    internal delegate object WDB(Type type, TData dataObject);
  }
}
