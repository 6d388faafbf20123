/*
 * Wraps an application item that describes a web service call and turns its stored settings into
 * requests. Parameter and data-model XML held on the item are parsed lazily into lists guarded by
 * _syncRoot. BuildUrl, BuildHeaders and BuildBody turn the current parameter values into a URL,
 * headers and a body, and GetRequestHash folds all three into one number. Fetch and Execute hand
 * the service to a resolved loader and read the stored records back through the application
 * service, and Enqueue queues it through CEI.WEI.O. The On… methods raise the matching events, and
 * TryGetNextPage advances paging by page number, next link or continuation token.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.Linq;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Scripting;
using Newtonsoft.Json.Linq;

namespace A;

[DebuggerDisplay("{Name} ({HttpMethod} {BodyContentType} {Url})")]
internal sealed class WBI : IDisposable, IScriptableProperties
{
    internal const string UpdateAfterParameter = "UpdateAfter";

    internal const string RetryOnFailureParameter = "RetryOnFailure";

    /// <summary>
    /// Resolved once in the constructor. Its QJ application holds the cached records, data tables
    /// and data fields that this class reads and registers into.
    /// </summary>
    readonly PRI _applicationService;

    /// <summary>
    /// Guards the lazy creation of _children, _dataTables, _dataFields, _namespaces and
    /// _parameters. Monitor is reentrant, so LoadDataModel and LoadParameters can lock again while
    /// a property getter already holds the lock.
    /// </summary>
    readonly object _syncRoot;

    bool _disposed;

    ReadOnlyCollection<ApplicationItem> _children;

    List<EJI> _dataTables;

    List<YJI> _dataFields;

    List<OJI> _namespaces;

    List<WSInputParameter> _parameters;

    private WBI()
    {
        _applicationService = Pelvedor.IoC.ServiceLocator.Default.Resolve<PRI>();
        _syncRoot = new object();
        // Result is created with this instance, so it exists before ApplicationItem is assigned by
        // the public constructor.
        Result = new QJI(this);
    }

    public WBI(ApplicationItem applicationItem) : this()
    {
        OQI.J(UXG.I(153652), applicationItem);
        OQI.I(UXG.I(229231), applicationItem.WidgetId);
        // Only the two widget ids are accepted: the first is compared ignoring case and the second
        // ordinally. Any other widget id makes construction throw after the null checks above.
        if (!applicationItem.WidgetId.Equals(UXG.I(24751), StringComparison.OrdinalIgnoreCase)
            && !applicationItem.WidgetId.Equals(UXG.I(25189)))
        {
            throw new ArgumentException(UXG.I(229280));
        }

        ApplicationItem = applicationItem;
    }

    internal event EventHandler<OPJ> Completed;

    internal event EventHandler<KPJ> PageLoaded;

    internal event EventHandler<QPJ> Failed;

    internal event EventHandler<QPJ> PageFailed;

    internal event EventHandler Started;

    internal event EventHandler Unauthorized;

    internal event EventHandler Cancelled;

    internal event EventHandler ValidationFailed;

    internal event EventHandler<SPJ> ProgressChanged;

    internal ApplicationItem ApplicationItem
    {
        get
        {
            return _applicationItem;
        }

        set
        {
            _applicationItem = value;
        }
    }

    ApplicationItem _applicationItem;

    internal BR.ContentTypeBody BodyContentType
    {
        get
        {
            return _bodyContentType;
        }
        set
        {
            _bodyContentType = value;
        }
    }

    BR.ContentTypeBody _bodyContentType;

    /// <summary>
    /// Returns the data tables of the data model of this service.
    /// </summary>
    internal List<EJI> DataTables
    {
        get
        {
            // gotLock lets the finally block release only a lock that was actually taken, so an
            // interrupted Enter never leads to an unmatched Exit.
            bool gotLock = false;
            try
            {
                System.Threading.Monitor.Enter(_syncRoot, ref gotLock);
                if (_dataTables == null)
                {
                    // LoadDataModel fills tables, fields and namespaces together. If the
                    // application is ApplicationInfo.Empty it returns before creating them, and
                    // this getter then returns null.
                    LoadDataModel();
                }

                return _dataTables;
            }
            finally
            {
                if (gotLock)
                {
                    System.Threading.Monitor.Exit(_syncRoot);
                }
            }
        }
    }

    /// <summary>
    /// Returns the data fields of the data model of this service.
    /// </summary>
    internal List<YJI> DataFields
    {
        get
        {
            bool gotLock = false;
            try
            {
                System.Threading.Monitor.Enter(_syncRoot, ref gotLock);
                if (_dataFields == null)
                {
                    LoadDataModel();
                }

                return _dataFields;
            }
            finally
            {
                if (gotLock)
                {
                    System.Threading.Monitor.Exit(_syncRoot);
                }
            }
        }
    }

    internal bool IsTransient => VVI.U(this[UXG.I(225226)]);

    internal bool CacheEnabled
    {
        get
        {
            // A missing setting means caching is on; only a value that is present is converted.
            if (this[UXG.I(225255)] == null)
            {
                return true;
            }

            return VVI.U(this[UXG.I(225255)]);
        }
    }

    /// <summary>
    /// Returns the xml namespaces of the data model of this service.
    /// </summary>
    internal List<OJI> Namespaces
    {
        get
        {
            lock (_syncRoot)
            {
                if (_namespaces == null)
                {
                    LoadDataModel();
                }

                return _namespaces;
            }
        }
    }

    /// <summary>
    /// Returns the cache timeout. If the configured value is 0 or less, this property returns null.
    /// </summary>
    internal TimeSpan? CacheTimeout
    {
        get
        {
            // For example, a stored 30 gives a 30-second TimeSpan, while 0, a negative number or a
            // value that converts to 0 gives null.
            int timeout = VVI.amt(this[UXG.I(225288)]);
            if (timeout > 0)
            {
                return TimeSpan.FromSeconds(timeout);
            }
            return null;
        }
    }

    internal bool RequiresContentType => VVI.U(RCI.J(this[UXG.I(225311)], UXG.I(82658)));

    internal ReadOnlyCollection<ApplicationItem> ChildItems
    {
        get
        {
            bool gotLock = false;
            try
            {
                System.Threading.Monitor.Enter(_syncRoot, ref gotLock);
                if (_children == null)
                {
                    // The filter runs once and the result is frozen, so children added to
                    // ApplicationItem later are not seen through this property.
                    _children = new ReadOnlyCollection<ApplicationItem>(ApplicationItem.Children.Where(IsChildItem).ToList());
                }

                return _children;
            }
            finally
            {
                if (gotLock)
                {
                    System.Threading.Monitor.Exit(_syncRoot);
                }
            }
        }
    }

    /// <summary>
    /// Gets the Id of the underlying ApplicationItem.
    /// </summary>
    internal Guid Id => ApplicationItem.Id;

    /// <summary>
    /// Returns a list of input parameters for this webservice consumer item.
    /// </summary>
    internal List<WSInputParameter> Parameters
    {
        get
        {
            bool gotLock = false;
            try
            {
                System.Threading.Monitor.Enter(_syncRoot, ref gotLock);
                if (_parameters == null)
                {
                    // The list is created on the first read. Later reads return the same instance,
                    // so callers that change parameter values change shared state.
                    LoadParameters();
                }

                return _parameters;
            }
            finally
            {
                if (gotLock)
                {
                    System.Threading.Monitor.Exit(_syncRoot);
                }
            }
        }
    }

    internal bool OfflineSupport
    {
        get
        {
            return VVI.U(this[UXG.I(225340)]);
        }
        set
        {
            // Stored as bool.ToString text, so the setting reads back as True or False.
            this[UXG.I(225340)] = value.ToString();
        }
    }

    internal bool IsJsonCapable => VVI.U(this[UXG.I(225438)]);

    internal bool IsDynamic => VVI.U(this[UXG.I(225463)]);

    /// <summary>
    /// Returns the display name of this service provider.
    /// </summary>
    internal string Name => ApplicationItem.Caption;

    /// <summary>
    /// Returns the method as enum type for this service provider.
    /// </summary>
    internal BR.DataProviderMethod HttpMethod => (BR.DataProviderMethod)Enum.ToObject(typeof(BR.DataProviderMethod), VVI.amt(RCI.J(ApplicationItem[UXG.I(225476)], UXG.I(331))));

    [QSJ("Result")]
    internal QJI Result { get; private set; }

    /// <summary>
    /// Returns true if this WS consumer item contains any authorization paramters in the ServiceProvider.
    /// </summary>
    [QSJ("HasAuthorization")]
    internal bool HasAuthorization
    {
        get
        {
            if (ServiceProvider != null)
            {
                // Authorization exists when the provider has at least one entry in Q.
                return ServiceProvider.Q.Count > 0;
            }

            return false;
        }
    }

    [QSJ("IsAuthorized")]
    internal bool IsAuthorized
    {
        get
        {
            if (this.HasAuthorization)
            {
                // Authorized only when every entry has a value that differs from its default. For
                // example, entries {Value "abc", Default null} pass, but one entry still equal to
                // its default, or one with a null value, makes this false.
                return !ServiceProvider.Q.Any(p => p.Value == null || (p.DefaultValue != null && p.DefaultValue.Equals(p.Value)));
            }

            return false;
        }
    }

    internal TRI ServiceProvider
    {
        get
        {
            return _serviceProvider;
        }

        set
        {
            _serviceProvider = value;
        }
    }

    TRI _serviceProvider;

    /// <summary>
    /// Returns the base url for this webservice consumer item.
    /// </summary>
    internal string Url => this[UXG.I(193237)];

    internal WebHeaderCollection WebHeaderCollection
    {
        get
        {
            return this._webHeaderCollection;
        }
        set
        {
            this._webHeaderCollection = value;
        }
    }

    WebHeaderCollection _webHeaderCollection;

    internal bool SupportsPaging
    {
        get
        {
            // Checks the same three paging kinds, in the same order, that TryGetNextPage uses: a
            // page-number parameter (KI), a next-link field (QI) and a token field (SI). Only
            // dynamic services page.
            if (!IsDynamic)
            {
                return false;
            }

            if (Parameters.Any(x => x.DataTypeId.HasValue && x.DataTypeId.Value == BR.II.KI))
            {
                return true;
            }

            if (DataFields.Any(x => x.DataTypeId == BR.II.QI))
            {
                return true;
            }

            if (DataFields.Any(x => x.DataTypeId == BR.II.SI))
            {
                return true;
            }

            return false;
        }
    }

    internal string this[string key]
    {
        get
        {
            // All settings live on the application item; this indexer only forwards reads and
            // writes.
            return ApplicationItem[key];
        }
        set
        {
            ApplicationItem[key] = value;
        }
    }

    [ScriptMethod("Flush")]
    internal void ClearCache(bool keepAuthentication = false)
    {
        // Drops this service's entries through the application-level cache before the
        // authentication state is touched.
        IVI.amo(CEI.WEI.O.YJ(this));
        if (ServiceProvider != null && !keepAuthentication)
        {
            // Authentication values on the provider are reset unless the caller asks to keep them.
            ServiceProvider.Q();
        }
    }

    [ScriptMethod("Execute")]
    internal ReadOnlyCollection<VJI> Execute()
    {
        // Only dynamic services validate. A failure is logged, ValidationFailed is raised with
        // null arguments, and null is returned without any request.
        if (IsDynamic && !ValidateParameters())
        {
            GMI.BJ(UXG.I(225489), new object[0]);
            ValidationFailed?.Invoke(this, null);
            return null;
        }

        // Execute always forces a refresh. Fetch(false) is the path that may use cached data.
        return Fetch(true);
    }

    internal ReadOnlyCollection<VJI> Fetch(bool forceRefresh)
    {
        if (!IsDynamic)
        {
            List<VJI> cached = _applicationService.QJ.ake(Id);
            // The cache shortcut applies only to non-dynamic services. For example, with 2 data
            // tables and 2 cached records all flagged WJ, those records are returned without
            // loading; a single record, or any record without the flag, falls through to the
            // loader.
            if (cached != null && cached.Count > 0 && cached.Count >= DataTables.Count && cached.All(x => x.WJ))
            {
                return new ReadOnlyCollection<VJI>(cached);
            }
        }

        LPI loader = Pelvedor.IoC.ServiceLocator.Default.Resolve<LPI>();
        // A transient dynamic service keeps nothing. Its cache entries and its CMS records are
        // removed first, and a refresh is forced regardless of the argument.
        if (IsDynamic && IsTransient)
        {
            IVI.amo(CEI.WEI.O.YJ(this));
            List<VJI> existing = _applicationService.QJ.ake(Id);
            if (existing != null && existing.Count > 0)
            {
                existing.ForEach(RemoveCmsData);
            }

            forceRefresh = true;
        }

        DataSet dataSet = loader.FJ(this, forceRefresh);
        if (dataSet != null)
        {
            // Transient results are loaded but never stored or returned, so callers receive null
            // even when the load succeeded.
            if (IsDynamic && IsTransient)
            {
                return null;
            }

            // The loaded set is stored through the loader with true, the same flag OnCompleted
            // uses for a full result; OnPageLoaded passes false.
            loader.XJ(dataSet, this, true);
        }

        // For a dynamic service, a null data set means nothing new was loaded, so older stored
        // records are not returned.
        if (!IsDynamic || dataSet != null)
        {
            List<VJI> data = _applicationService.QJ.ake(Id);
            if (data != null)
            {
                return new ReadOnlyCollection<VJI>(data);
            }
        }

        return null;
    }

    internal void ResetPageParameters()
    {
        // Page-number parameters go back to their defaults so the next request starts from the
        // first page again.
        List<WSInputParameter> pageParameters = Parameters.Where(x => x.DataTypeId.HasValue && x.DataTypeId.Value == BR.II.KI).ToList();
        foreach (WSInputParameter parameter in pageParameters)
        {
            parameter.R(parameter.DefaultValue, true);
        }
    }

    internal void Enqueue()
    {
        CEI.WEI.O.NJ(this);
    }

    /// <summary>
    /// Tries the paging kinds in priority order and reports which one was used through pagingType.
    /// Both out values start empty, so a false result leaves them as string.Empty and Guid.Empty.
    /// </summary>
    internal bool TryGetNextPage(out string nextValue, out Guid pagingType)
    {
        nextValue = string.Empty;
        pagingType = Guid.Empty;

        WSInputParameter pageParameter = Parameters.FirstOrDefault(x => x.DataTypeId.HasValue && x.DataTypeId.Value == BR.II.KI);
        if (pageParameter != null)
        {
            // The page parameter's current value is converted to a number. A value of 0 or more is
            // advanced in place, so page 2 becomes 3 and true is returned. A negative value falls
            // through to the next-link check.
            int page = VVI.amt(pageParameter.aku());
            if (page >= 0)
            {
                pageParameter.R(page + 1, false);
                pagingType = BR.II.KI;
                return true;
            }
        }

        YJI nextLinkField = DataFields.FirstOrDefault(x => x.DataTypeId == BR.II.QI);
        if (nextLinkField != null)
        {
            VJI record = CEI.WEI.O.QJ.ake(Id).FirstOrDefault(x => x.DataTableId.HasValue && x.DataTableId.Value == nextLinkField.DataTableId);
            if (record != null && record.Last != null)
            {
                // The next link is read from the last record of the field's table. This branch
                // returns immediately, and an empty link means no further page even if a token
                // field also exists.
                nextValue = VVI.amu(TDI.U<CMSListContent>(record.Last, nextLinkField));
                pagingType = BR.II.QI;
                return !string.IsNullOrEmpty(nextValue);
            }
        }

        YJI tokenField = DataFields.FirstOrDefault(x => x.DataTypeId == BR.II.SI);
        if (tokenField != null)
        {
            VJI record = CEI.WEI.O.QJ.ake(Id).FirstOrDefault(x => x.DataTableId.HasValue && x.DataTableId.Value == tokenField.DataTableId);
            if (record != null && record.Last != null)
            {
                // An empty token from the last record means the server sent no further pages.
                string token = VVI.amu(TDI.U<CMSListContent>(record.Last, tokenField));
                if (string.IsNullOrEmpty(token))
                {
                    return false;
                }

                // The token is only usable when a matching token parameter exists. Writing the
                // token into that parameter makes the next BuildUrl or BuildBody send it.
                WSInputParameter tokenParameter = Parameters.FirstOrDefault(x => x.DataTypeId.HasValue && x.DataTypeId.Value == BR.II.SI);
                if (tokenParameter != null)
                {
                    nextValue = token;
                    tokenParameter.R(token, false);
                    pagingType = BR.II.SI;
                    return true;
                }
            }
        }

        return false;
    }

    internal void OnCompleted(DataSet dataSet)
    {
        // A GET that produced no data set counts as a failure: OnFailed runs and Completed is not
        // raised.
        if (HttpMethod == BR.DataProviderMethod.GET && dataSet == null)
        {
            OnFailed(null);
            return;
        }

        if (dataSet != null)
        {
            // The data set is stored with true, the same flag Fetch uses. OnPageLoaded passes
            // false for each page.
            CEI.WEI.O.XJ(dataSet, this, true);
        }

        Completed?.Invoke(this, new OPJ(dataSet));
    }

    internal void OnPageLoaded(DataSet dataSet)
    {
        if (dataSet != null)
        {
            CEI.WEI.O.XJ(dataSet, this, false);
        }

        // hasMore starts as true and only becomes false when a token field exists and the last
        // record of its table has an empty token. Services without a token field always report
        // more pages.
        bool hasMore = true;
        YJI tokenField = DataFields.FirstOrDefault(x => x.DataTypeId == BR.II.SI);
        if (tokenField != null)
        {
            VJI record = CEI.WEI.O.QJ.ake(Id).FirstOrDefault(x => x.DataTableId.HasValue && x.DataTableId.Value == tokenField.DataTableId);
            if (record != null && record.Last != null)
            {
                string token = VVI.amu(TDI.U<CMSListContent>(record.Last, tokenField));
                hasMore = !string.IsNullOrEmpty(token);
            }
        }

        PageLoaded?.Invoke(this, new KPJ(dataSet, hasMore));
    }

    internal void OnPageFailed(Exception exception = null)
    {
        PageFailed?.Invoke(this, new QPJ(exception));
    }

    internal void OnCancelled()
    {
        OZI.J(Cancelled, this, EventArgs.Empty);
    }

    internal void OnFailed(Exception exception = null)
    {
        try
        {
            // Unauthorized can be raised from three sources: an HttpRequestException whose status
            // code AQJ.ajl reads as 401, a WebException whose response is HTTP 401, or a response
            // body starting with a configured prefix.
            if (exception is HttpRequestException httpException && AQJ.ajl(httpException) == 401)
            {
                OZI.J(Unauthorized, this, EventArgs.Empty);
            }

            if (exception is WebException webException && webException.Response != null)
            {
                bool unauthorizedRaised = false;
                if (webException.Response is HttpWebResponse httpResponse && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    OZI.J(Unauthorized, this, EventArgs.Empty);
                    // The flag stops the body-prefix check below from raising Unauthorized a
                    // second time for the same failure.
                    unauthorizedRaised = true;
                }

                // The error body is read in full so it can be checked and logged together with the
                // URL that BuildUrl rebuilds from the current parameters.
                Stream stream = webException.Response.GetResponseStream();
                using (StreamReader reader = new StreamReader(stream))
                {
                    string responseText = reader.ReadToEnd();
                    if (!unauthorizedRaised && (responseText ?? string.Empty).StartsWith(UXG.I(225614)))
                    {
                        GMI.IJ(UXG.I(225631), new object[0]);
                        OZI.J(Unauthorized, this, EventArgs.Empty);
                    }

                    GMI.BJ(UXG.I(225730), new object[] { BuildUrl(), responseText });
                }
            }

            // Failed is raised after any Unauthorized event. The exception may be null, as when
            // OnCompleted reports an empty GET.
            Failed?.Invoke(this, new QPJ(exception));
        }
        catch (Exception ex)
        {
            // Any exception thrown while reading the response or running handlers is logged and
            // not rethrown, so callers of OnFailed never see it.
            GMI.IJ(UXG.I(225888), new object[] { ex.ToString() });
        }
    }

    internal void OnStarted()
    {
        Started?.Invoke(this, EventArgs.Empty);
    }

    internal void ReportProgress(int progress)
    {
        ReportProgress(progress, string.Empty);
    }

    internal void ReportProgress(int progress, string message)
    {
        // progress is passed to OQI.W and OQI.I together with the bounds 0 and 100 before
        // ProgressChanged is raised.
        OQI.W(UXG.I(225961), progress, 0);
        OQI.I(UXG.I(225961), progress, 100);
        ProgressChanged?.Invoke(this, new SPJ(progress, message));
    }

    /// <summary>
    /// Reads _dataFields directly, so the data model must already be loaded. Because Where is
    /// deferred, the filtering happens when the caller enumerates, after the lock has been
    /// released.
    /// </summary>
    internal IEnumerable<YJI> GetDataFields(EJI dataTable)
    {
        OQI.J(UXG.I(225982), dataTable);
        lock (_syncRoot)
        {
            return _dataFields.Where(x => x.DataTableId == dataTable.Id);
        }
    }

    private void LoadParameters()
    {
        OQI.J(UXG.I(226001), _applicationService.QJ);
        // Without a loaded application nothing is parsed, and _parameters stays null for the next
        // attempt.
        if (_applicationService.QJ == ApplicationInfo.Empty)
        {
            GMI.Q(UXG.I(226076), new object[0]);
            return;
        }

        lock (_syncRoot)
        {
            // A second call after the parameters exist only logs and leaves the list unchanged.
            if (_parameters != null)
            {
                GMI.BJ(UXG.I(226222), new object[0]);
                return;
            }

            // The list is created before the content checks, so missing or unusable XML leaves an
            // empty list and the XML is not parsed again.
            _parameters = new List<WSInputParameter>();
            string xml = this[UXG.I(226341)];
            if (string.IsNullOrEmpty(xml))
            {
                GMI.BJ(UXG.I(226372), new object[0]);
                return;
            }

            // XDocument.Parse throws on malformed XML, and that exception reaches whoever first
            // read Parameters.
            XDocument document = XDocument.Parse(xml);
            if (document == null)
            {
                GMI.Q(UXG.I(226449), new object[] { Name });
                return;
            }

            XElement root = document.Element(UXG.I(85654));
            if (root == null)
            {
                GMI.Q(UXG.I(226564), new object[] { Name });
                return;
            }

            foreach (XElement element in root.Elements(UXG.I(226766)))
            {
                ParseParameter(element);
            }

            // Read only when the root element exists, so the early returns leave BodyContentType
            // unchanged. The ignore-case flag is true, but an unknown name still makes Enum.Parse
            // throw.
            BodyContentType = (BR.ContentTypeBody)Enum.Parse(typeof(BR.ContentTypeBody), NCI.N(root, UXG.I(226777), UXG.I(331), true));
        }
    }

    private void LoadDataModel()
    {
        OQI.J(UXG.I(226001), _applicationService.QJ);
        if (_applicationService.QJ == ApplicationInfo.Empty)
        {
            GMI.Q(UXG.I(226808), new object[0]);
            return;
        }

        lock (_syncRoot)
        {
            // If any of the three lists exists, the model counts as loaded and nothing is
            // reparsed.
            if (_dataFields != null || _dataTables != null || _namespaces != null)
            {
                GMI.BJ(UXG.I(226933), new object[0]);
                return;
            }

            // All three lists are created before the XML checks, so empty or unusable XML gives
            // empty lists and stops later reloads.
            _dataFields = new List<YJI>();
            _dataTables = new List<EJI>();
            _namespaces = new List<OJI>();
            string xml = this[UXG.I(227024)];
            if (string.IsNullOrEmpty(xml))
            {
                GMI.BJ(UXG.I(227057), new object[0]);
                return;
            }

            XDocument document = XDocument.Parse(xml);
            if (document == null)
            {
                GMI.BJ(UXG.I(227136), new object[0]);
                return;
            }

            XElement root = document.Element(UXG.I(85654));
            if (root == null)
            {
                GMI.BJ(UXG.I(227211), new object[0]);
                return;
            }

            // Only direct table children of the root are passed here; nested tables are reached
            // through ParseDataTable's own recursion.
            foreach (XElement element in root.Elements(UXG.I(227353)))
            {
                ParseDataTable(element);
            }

            foreach (XElement element in root.Elements(UXG.I(227372)))
            {
                ParseNamespace(element);
            }

            // Reading DataTables and DataFields here re-enters _syncRoot, which is allowed because
            // Monitor is reentrant. The lists are already non-null, so LoadDataModel is not called
            // again.
            DataTables.ForEach(RegisterDataTable);
            DataFields.ForEach(RegisterDataField);
        }
    }

    /// <summary>
    /// Flattens nested table elements into _dataTables. Each field element is attached to the table
    /// element that directly contains it.
    /// </summary>
    private void ParseDataTable(XElement element)
    {
        OQI.J(UXG.I(227391), element);
        if (!element.Name.LocalName.Equals(UXG.I(227353), StringComparison.OrdinalIgnoreCase))
        {
            throw new ArgumentException(UXG.I(227424));
        }

        EJI dataTable = new EJI
        {
            Id = VVI.amr(NCI.N(element, UXG.I(106637), "", false)),
            Name = VVI.amu(NCI.N(element, UXG.I(85645), "", false)),
            Path = VVI.amu(NCI.N(element, UXG.I(227531), "", false)),
            DisplayName = VVI.amu(NCI.N(element, UXG.I(227540), "", true)),
            IsArray = VVI.U(NCI.N(element, UXG.I(227563), UXG.I(331), true))
        };
        // A table is added before its children are parsed, so the list is in document order with
        // each parent ahead of its nested tables.
        _dataTables.Add(dataTable);
        if (!element.HasElements)
        {
            return;
        }

        foreach (XElement child in element.Elements())
        {
            if (child.Name.LocalName.Equals(UXG.I(227578), StringComparison.OrdinalIgnoreCase))
            {
                ParseDataField(child, dataTable);
            }
            else if (child.Name.LocalName.Equals(UXG.I(227353), StringComparison.OrdinalIgnoreCase))
            {
                ParseDataTable(child);
            }
        }
    }

    /// <summary>
    /// Builds one field for the given table and appends it to _dataFields. Every field starts
    /// visible with Order 0.
    /// </summary>
    private void ParseDataField(XElement element, EPJ dataTable)
    {
        OQI.J(UXG.I(227597), element);
        OQI.J(UXG.I(225982), dataTable);
        if (!element.Name.LocalName.Equals(UXG.I(227578), StringComparison.OrdinalIgnoreCase))
        {
            throw new ArgumentException(UXG.I(227630));
        }

        YJI dataField = new YJI
        {
            Id = VVI.amr(NCI.N(element, UXG.I(106637), "", false)),
            Name = VVI.amu(NCI.N(element, UXG.I(85645), "", false)),
            Path = VVI.amu(NCI.N(element, UXG.I(227531), "", false)),
            DisplayName = VVI.amu(NCI.N(element, UXG.I(227540), Name, true)),
            IsForeign = VVI.U(NCI.N(element, UXG.I(227737), UXG.I(120248), true)),
            DataTypeId = VVI.amr(NCI.N(element, UXG.I(82667), "", false)),
            DataTableId = dataTable.Id,
            IsVisible = true,
            IsMultilingual = VVI.U(NCI.N(element, UXG.I(227756), UXG.I(120248), true)),
            Order = 0
        };

        // The foreign table and field ids are set only when their attributes convert to a Guid;
        // otherwise the properties keep their defaults.
        Guid? foreignDataTableId = VVI.ams(NCI.N(element, UXG.I(227785), "", true));
        if (foreignDataTableId.HasValue)
        {
            dataField.ForeignDataTableId = foreignDataTableId.Value;
        }

        Guid? foreignDataFieldId = VVI.ams(NCI.N(element, UXG.I(227814), "", true));
        if (foreignDataFieldId.HasValue)
        {
            dataField.ForeignDataFieldId = foreignDataFieldId.Value;
        }

        try
        {
            if (element.HasElements)
            {
                foreach (XElement group in element.Elements())
                {
                    List<NMI> items = new List<NMI>();
                    foreach (XElement item in group.Elements())
                    {
                        // Each child element of the field is a group. For example, a group with
                        // two item elements gives ExtraProperties[groupName] a list of two NMI,
                        // each built from that item's attribute names and values.
                        items.Add(new NMI(item.Attributes().ToDictionary(x => x.Name.LocalName, x => x.Value)));
                    }

                    dataField.ExtraProperties[group.Name.LocalName] = items;
                }
            }
        }
        catch (Exception)
        {
        }

        _dataFields.Add(dataField);
    }

    private void ParseParameter(XElement element)
    {
        OQI.J(UXG.I(227843), element);
        if (!element.Name.LocalName.Equals(UXG.I(226766), StringComparison.OrdinalIgnoreCase))
        {
            throw new ArgumentException(UXG.I(227886));
        }

        // WSInputParameter.R builds the parameter from the element and links it to this service.
        WSInputParameter parameter = WSInputParameter.R(element, this);
        lock (_syncRoot)
        {
            _parameters.Add(parameter);
        }
    }

    private void ParseNamespace(XElement element)
    {
        OQI.J(UXG.I(228005), element);
        if (!element.Name.LocalName.Equals(UXG.I(227372), StringComparison.OrdinalIgnoreCase))
        {
            throw new ArgumentException(UXG.I(227630));
        }

        // Prefix and Uri are both optional attributes. Each namespace element yields one entry,
        // and duplicates are kept.
        OJI xmlNamespace = new OJI
        {
            Prefix = VVI.amu(NCI.N(element, UXG.I(228038), "", true)),
            Uri = VVI.amu(NCI.N(element, UXG.I(228051), "", true))
        };
        _namespaces.Add(xmlNamespace);
    }

    [ScriptMethod("SetParameterValue")]
    internal void SetParameterValue(string parameterName, object parameterValue)
    {
        SetParameterValue(parameterName, parameterValue, false);
    }

    internal void SetParameterValue(string parameterName, object parameterValue, bool clearDefault)
    {
        OQI.I(UXG.I(228056), parameterName);
        lock (_syncRoot)
        {
            // Lookup ignores case. An unknown name is logged and ignored without an error.
            WSInputParameter parameter = Parameters.FirstOrDefault(p => string.Equals(p.Name, parameterName, StringComparison.OrdinalIgnoreCase));
            if (parameter == null)
            {
                GMI.Q(UXG.I(228083), new object[] { parameterName });
                return;
            }

            // R is called with false, unlike the page reset that passes true.
            parameter.R(parameterValue, false);
            if (clearDefault)
            {
                // Clearing the default also affects IsMissingRequiredValue and reset behaviour
                // that rely on DefaultValue.
                parameter.DefaultValue = null;
            }
        }
    }

    /// <summary>
    /// Reads the parameters from the Parameters collection and creates a Uri string.
    /// </summary>
    /// <returns>A string representing the url</returns>
    internal string BuildUrl()
    {
        // When UriBuilder rejects Url, a URL that starts with a template prefix is rebuilt by
        // substituting a template parameter's value. Any other failure returns the raw Url.
        // Missing required values are only logged, and the URL is still built.
        OQI.I(UXG.I(228176), Url);
        try
        {
            List<WSInputParameter> parameters = null;
            UriBuilder builder = null;
            try
            {
                builder = new UriBuilder(Url);
            }
            catch
            {
            }

            if (builder == null)
            {
                GMI.Q(UXG.I(228183), new object[0]);
                // For this template form, the text before the separator with a leading '{' removed
                // names a Template parameter. Everything up to and including the separator is
                // replaced by that parameter's string value.
                if (Url.StartsWith(UXG.I(228284)))
                {
                    string url = Url;
                    parameters = Parameters.ToList();
                    string templateName = url.Substring(0, url.IndexOf(UXG.I(228287))).TrimStart('{');
                    WSInputParameter templateParameter = parameters.FirstOrDefault(p => p.Name == templateName && p.ParameterType == TJI.Template);
                    string templateValue = templateParameter.aku() as string;
                    url = url.Replace(url.Substring(0, url.IndexOf(UXG.I(228287)) + 1), templateValue);
                    builder = new UriBuilder(url);
                }

                if (builder == null)
                {
                    return Url;
                }
            }

            lock (_syncRoot)
            {
                // When the template fallback did not run, the shared Parameters list is used
                // directly; its reads happen inside the lock.
                if (parameters == null)
                {
                    parameters = Parameters;
                }

                if (parameters.Any(IsMissingRequiredValue))
                {
                    GMI.BJ(UXG.I(228345), new object[0]);
                    foreach (WSInputParameter missing in parameters.Where(IsMissingRequiredValue))
                    {
                        GMI.BJ(UXG.I(228951), new object[] { missing.Name });
                    }
                }

                // Query parameters are merged first. Template substitution then works on the
                // decoded full URL, including the query just written.
                ApplyQueryParameters(builder, parameters);
                builder = ApplyTemplateParameters(builder, parameters);
            }

            return builder.ToString();
        }
        catch (Exception ex)
        {
            // Any failure, including one in the template path, is logged, and the unmodified Url
            // is returned instead of throwing.
            GMI.BJ(ex);
            return Url;
        }
    }

    /// <summary>
    /// Returns only Header parameters. An empty collection is returned when there are none.
    /// </summary>
    internal WebHeaderCollection BuildHeaders()
    {
        OQI.I(UXG.I(228176), Url);
        List<WSInputParameter> parameters = Parameters.ToList();
        if (_parameters.Count == 0)
        {
            return new WebHeaderCollection();
        }

        List<WSInputParameter> headerParameters = parameters.Where(p => p.ParameterType == TJI.Header).ToList();
        if (headerParameters.Count == 0)
        {
            return new WebHeaderCollection();
        }

        // An assigned WebHeaderCollection property is filled in place rather than copied.
        // WebHeaderCollection.Add appends to an existing header of the same name instead of
        // replacing it.
        WebHeaderCollection headers = WebHeaderCollection ?? new WebHeaderCollection();
        foreach (WSInputParameter parameter in headerParameters)
        {
            headers.Add(parameter.Name, VVI.amu(parameter.aku()));
        }

        return headers;
    }

    /// <summary>
    /// Only Body parameters contribute. Json and FormUrlEncoded are built, and any other content
    /// type yields an empty string.
    /// </summary>
    internal string BuildBody()
    {
        OQI.I(UXG.I(228176), Url);
        List<WSInputParameter> parameters = Parameters.ToList();
        if (parameters.Count == 0)
        {
            return string.Empty;
        }

        List<WSInputParameter> bodyParameters = parameters.Where(p => p.ParameterType == TJI.Body).ToList();
        if (bodyParameters.Count == 0)
        {
            return string.Empty;
        }

        if (BodyContentType == BR.ContentTypeBody.Json)
        {
            JObject body = new JObject();
            foreach (WSInputParameter parameter in bodyParameters)
            {
                // JObject.Add throws when a property name is already present, so two body
                // parameters with the same name fail here.
                body.Add(new JProperty(parameter.Name, parameter.aku()));
            }

            return body.ToString();
        }

        if (BodyContentType == BR.ContentTypeBody.FormUrlEncoded)
        {
            // Each value is URL-encoded before formatting. The pairs are joined with the
            // configured separator, and the names are used as they stand.
            return string.Join(UXG.I(135304), bodyParameters.Select(p => string.Format(UXG.I(153341), p.Name, HttpUtility.UrlEncode(VVI.amu(p.aku())))));
        }

        return string.Empty;
    }

    /// <summary>
    /// Merges Query parameters into the URL's existing query string. Parameter values override
    /// existing keys, and keys are compared ignoring case.
    /// </summary>
    private void ApplyQueryParameters(UriBuilder builder, List<WSInputParameter> parameters)
    {
        OQI.J(UXG.I(228475), builder);
        OQI.J(UXG.I(228496), parameters);
        List<WSInputParameter> queryParameters = parameters.Where(p => p.ParameterType == TJI.Query).ToList();
        if (queryParameters.Count > 0)
        {
            // For example, Url ending in a=1&b=2 with a query parameter A set to 5 gives a=5&b=2.
            // The dictionary keeps the first spelling of a key, so a stays lower case.
            Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            NameValueCollection query = HttpUtility.ParseQueryString(builder.Query);
            if (query != null)
            {
                foreach (string key in query.AllKeys)
                {
                    values[key] = query[key];
                }
            }

            foreach (WSInputParameter parameter in queryParameters)
            {
                values[parameter.Name] = VVI.amu(parameter.aku());
            }

            if (query != null)
            {
                // The parsed collection is cleared and refilled, so its ToString re-encodes the
                // whole query from the merged values.
                query.Clear();
            }

            foreach (KeyValuePair<string, object> pair in values)
            {
                query.Add(pair.Key, VVI.amu(pair.Value));
            }

            builder.Query = query.ToString();
        }
    }

    /// <summary>
    /// Replaces placeholders in the decoded URL with Template parameter values. Names are matched
    /// ignoring case, because both sides are lowered before comparison.
    /// </summary>
    private UriBuilder ApplyTemplateParameters(UriBuilder builder, List<WSInputParameter> parameters)
    {
        OQI.J(UXG.I(228475), builder);
        OQI.J(UXG.I(228525), parameters);
        List<WSInputParameter> templateParameters = parameters.ToList().Where(p => p.ParameterType == TJI.Template).ToList();
        if (templateParameters.Count > 0)
        {
            string url = HttpUtility.UrlDecode(builder.ToString());
            MatchCollection matches = Regex.Matches(url, UXG.I(228556), RegexOptions.Compiled);
            if (matches.Count == 0)
            {
                return builder;
            }

            // Each placeholder is keyed by its lower-cased formatted name and keeps its original
            // spelling for replacement. A placeholder that appears twice makes ToDictionary throw,
            // and BuildUrl then returns the raw Url.
            Dictionary<string, string> placeholders = matches.Cast<Match>()
                .Select(match => new { match, parameterName = match.Groups[UXG.I(229070)].Value })
                .Where(x => !string.IsNullOrEmpty(x.parameterName))
                .Select(x => new { Key = string.Format(UXG.I(316), x.parameterName).ToLower(), Original = string.Format(UXG.I(316), x.parameterName) })
                .ToDictionary(x => x.Key, x => x.Original);

            foreach (WSInputParameter parameter in templateParameters)
            {
                string key = string.Format(UXG.I(316), parameter.Name).ToLower();
                if (placeholders.ContainsKey(key))
                {
                    url = url.Replace(placeholders[key], VVI.amu(parameter.aku()));
                }
            }

            // A new builder is made only when something was substituted, so an unchanged URL keeps
            // its original builder.
            if (url != HttpUtility.UrlDecode(builder.ToString()))
            {
                builder = new UriBuilder(url);
            }
        }

        return builder;
    }

    /// <summary>
    /// Combines the URL and body hash codes, then folds in each header name and value in AllKeys
    /// order. This changes whenever any parameter value changes the built request.
    /// </summary>
    public int GetRequestHash()
    {
        int hash = PQI.J(new int[] { BuildUrl().GetHashCode(), BuildBody().GetHashCode() });
        if (Parameters.Any(p => p.ParameterType == TJI.Header))
        {
            WebHeaderCollection headers = BuildHeaders();
            if (headers != null)
            {
                foreach (string key in headers.AllKeys)
                {
                    hash = PQI.J(new int[] { hash, key.GetHashCode(), ICI.J(headers[key]) });
                }
            }
        }

        return hash;
    }

    internal bool ValidateParameters()
    {
        if (Parameters == null || Parameters.Count == 0)
        {
            return true;
        }

        // Every parameter must pass CEI.WEI.O.V. Each failing parameter is logged by
        // IsParameterValid, and All stops at the first failure.
        return Parameters.All(IsParameterValid);
    }

    internal void ResetParameters()
    {
        if (Parameters == null || Parameters.Count == 0)
        {
            return;
        }

        // Calls the parameterless R on each parameter.
        Parameters.ForEach(p => p.R());
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Runs once, guarded by _disposed. Only the data-field and data-table lists are cleared and
    /// set to null here.
    /// </summary>
    protected void Dispose(bool isDisposing)
    {
        if (!_disposed)
        {
            if (isDisposing)
            {
                NCI.C(this, "");
                if (_dataFields != null)
                {
                    _dataFields.Clear();
                    _dataFields = null;
                }

                if (_dataTables != null)
                {
                    _dataTables.Clear();
                    _dataTables = null;
                }
            }

            _disposed = true;
        }
    }

    /// <summary>
    /// Returns a single property value by name.
    /// </summary>
    /// <param name="name">The name of a parameter or data field.</param>
    /// <returns>The value of the property or NULL.</returns>
    public object GetProperty(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }

        lock (_syncRoot)
        {
            // Input parameters take precedence. Only when no parameter has the name is a data
            // field searched, and its value comes from the last record of the field's table.
            var parameter = this.Parameters.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
            if (parameter is null)
            {
                GMI.IJ(UXG.I(228083), new object[] { name });

                var fieldParam = this.DataFields.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
                if (fieldParam != null)
                {
                    var record = CEI.WEI.O.QJ.ake(Id).FirstOrDefault(x => x.DataTableId.HasValue && x.DataTableId.Value == fieldParam.DataTableId);
                    if (record != null && record.Last != null)
                    {
                        var readValue = VVI.amu(TDI.U<CMSListContent>(record.Last, fieldParam));
                        // An empty field value is treated like a missing one, so the lookup falls
                        // through to the log entry and returns null.
                        if (!string.IsNullOrEmpty(readValue))
                        {
                            return readValue;
                        }
                    }
                }

                GMI.IJ(UXG.I(228625), new object[] { name });
                return null;
            }

            return parameter.Value;
        }
    }

    /// <summary>
    /// Only input parameters have a type here, always string. Data-field names that GetProperty can
    /// read still return null.
    /// </summary>
    public Type GetPropertyType(string name)
    {
        lock (this._syncRoot)
        {
            var parameter = Parameters.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
            if (parameter is null)
            {
                return null;
            }

            return typeof(string);
        }
    }

    /// <summary>
    /// Scripts write through the same path as SetParameterValue without clearing defaults, so
    /// unknown names are only logged.
    /// </summary>
    public void SetProperty(string name, object value)
    {
        SetParameterValue(parameterName: name, parameterValue: value);
    }

    public MethodInfo GetMethod(string name, List<Type> types)
    {
        return null;
    }

    /// <summary>
    /// Text with no '&lt;' is taken to be in encoded form and is decoded by IVI.aml before use.
    /// Null returns false, so it is left as null.
    /// </summary>
    private static bool IsEncoded(string value)
    {
        if (value != null)
        {
            return !value.Contains('<');
        }

        return false;
    }

    /// <summary>
    /// Builds a standalone item with a new Guid and the widget id the constructor accepts. The item
    /// is not added to any application.
    /// </summary>
    internal static WBI CreateWebService(string name, string url, string parametersXml, string dataModelXml, BR.DataProviderMethod method = BR.DataProviderMethod.GET)
    {
        OQI.I(UXG.I(102010), url);
        OQI.I(UXG.I(228738), dataModelXml);
        ApplicationItem item = new ApplicationItem(Guid.NewGuid(), name, null)
        {
            Widget = UXG.I(228771),
            WidgetId = UXG.I(24751)
        };

        if (IsEncoded(parametersXml))
        {
            GMI.IJ(UXG.I(228796), new object[0]);
            parametersXml = IVI.aml(parametersXml);
        }

        if (IsEncoded(dataModelXml))
        {
            GMI.IJ(UXG.I(228796), new object[0]);
            dataModelXml = IVI.aml(dataModelXml);
        }

        // The nested calls run innermost first. They set the same setting keys that the parameter
        // XML, data model, IsDynamic, Url, HttpMethod and OfflineSupport read, so the new service
        // is dynamic and offline-capable.
        BCI.I(
            BCI.I(
                BCI.I(
                    BCI.I(
                        BCI.I(
                            BCI.I(item, UXG.I(226341), parametersXml),
                            UXG.I(227024), dataModelXml),
                        UXG.I(225463), true),
                    UXG.I(193237), url),
                UXG.I(225476), (int)method),
            UXG.I(225340), true);

        return new WBI(item);
    }

    /// <summary>
    /// Creates the service as above, then adds it to the current application's Webservices and
    /// records the service id and targetId on owner. Returns null when no application is loaded.
    /// </summary>
    internal static WBI CreateWebService(ApplicationItem owner, string name, string url, string parametersXml, string dataModelXml, Guid targetId, BR.DataProviderMethod method = BR.DataProviderMethod.GET)
    {
        OQI.J(UXG.I(228861), owner);
        OQI.J(UXG.I(228920), targetId);
        OQI.I(UXG.I(102010), url);
        OQI.I(UXG.I(228738), dataModelXml);

        // Decoding happens here and again inside the other overload. Text decoded here contains
        // '<', so the second IsEncoded check passes it through unchanged.
        if (IsEncoded(parametersXml))
        {
            GMI.IJ(UXG.I(228796), new object[0]);
            parametersXml = IVI.aml(parametersXml);
        }

        if (IsEncoded(dataModelXml))
        {
            GMI.IJ(UXG.I(228796), new object[0]);
            dataModelXml = IVI.aml(dataModelXml);
        }

        ApplicationInfo application = CEI.WEI.O.QJ;
        if (application == null)
        {
            return null;
        }

        WBI service = CreateWebService(name, url, parametersXml, dataModelXml, method);
        if (service != null)
        {
            application.Webservices.Add(service);
            // The owner receives two settings: the new service's Id and the target id.
            BCI.I(BCI.I(owner, UXG.I(157381), service.Id), UXG.I(161968), targetId);
            return service;
        }

        return null;
    }

    /// <summary>
    /// A child counts only when its widget id matches ignoring case; a null or empty widget id is
    /// excluded.
    /// </summary>
    private static bool IsChildItem(ApplicationItem item)
    {
        if (!string.IsNullOrEmpty(item.WidgetId))
        {
            return item.WidgetId.Equals(UXG.I(24240), StringComparison.OrdinalIgnoreCase);
        }

        return false;
    }

    /// <summary>
    /// Removes the record from the application's CMS data by its Id. Used to discard records of
    /// transient services before reloading.
    /// </summary>
    private void RemoveCmsData(VJI data)
    {
        _applicationService.QJ.CmsData.Remove(data.Id);
    }

    /// <summary>
    /// The Contains check keeps repeated model loads from registering the same table twice in the
    /// application.
    /// </summary>
    private void RegisterDataTable(EJI dataTable)
    {
        if (!_applicationService.QJ.DataTables.Contains(dataTable))
        {
            _applicationService.QJ.DataTables.Add(dataTable);
        }
    }

    private void RegisterDataField(YJI dataField)
    {
        if (!_applicationService.QJ.DataFields.Contains(dataField))
        {
            _applicationService.QJ.DataFields.Add(dataField);
        }
    }

    /// <summary>
    /// Only required parameters can be missing. For example, a required parameter with value null
    /// or "" is missing, while "0" is not.
    /// </summary>
    private static bool IsMissingRequiredValue(WSInputParameter parameter)
    {
        if (parameter.IsRequired)
        {
            if (parameter.aku() != null)
            {
                return string.IsNullOrEmpty(VVI.amu(parameter.aku()));
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Validation is delegated to CEI.WEI.O.V. Failures are logged with the name, required flag,
    /// value and default for diagnosis.
    /// </summary>
    private static bool IsParameterValid(WSInputParameter parameter)
    {
        bool valid = CEI.WEI.O.V(parameter);
        if (!valid)
        {
            GMI.BJ(UXG.I(229089), new object[] { parameter.Name, parameter.IsRequired, parameter.Value, parameter.DefaultValue });
        }

        return valid;
    }
}
