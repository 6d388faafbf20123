using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace A
{
    internal sealed partial class SBI
    {
        #region "Constructor, Fields & Properties"
        public const string WizardInState = "WizardIn";
        public const string WizardOutState = "WizardOut";
        /// <summary>
        /// Same text as the default message of the framework's NullReferenceException.
        /// </summary>
        internal const string UnknownReferenceMessage = "Object reference not set to an instance of an object.";

        internal static string ConstCurrentWizard = WEB.U(243889);
        internal static string ConstCurrentClosure = WEB.U(243914);
        /// <summary>
        /// Static, so it is shared by every SBI: only the first RegisterMasterViewers call in the
        /// process walks the viewer attributes, and later calls, including those from later
        /// instances, skip that loop.
        /// </summary>
        private static bool CheckedIfSharedViewersHaveBeenCleared = false;

        private TLI _LocalServiceClient;
        private UVI _Server;
        private IQI _ServerProviderClient;
        private VQI _Application;
        private QVI _Runtime;
        /// <summary>
        /// Starts at construction time and is moved to now plus NextUpdateCheckInterval at the end
        /// of every current-application change, whichever case that change falls into.
        /// </summary>
        private DateTime _NextUpdateCheck;
        /// <summary>
        /// Tasks started by AddLoadTask stay here until their completion handler removes them;
        /// StopTasks replaces the whole list rather than emptying it in place.
        /// </summary>
        private List<YCU> _LongRunningTasks;
        private long lastRequest;
        private PWI loggedItems;
        private Pelvedor.RuntimeInfo _runtimeInfo;
        /// <summary>
        /// Timestamp of the newest log item in the last upload UploadLogs completed; items at or
        /// below it are filtered out of later uploads.
        /// </summary>
        private long lastLog;
        private XHU _UpdateClient;
        /// <summary>
        /// The one content-download thread that may keep working. HaveContentDownloaded compares
        /// the running thread against this field and stops once it has been replaced by a newer
        /// thread or set to null by StopTasks.
        /// </summary>
        private Thread _contentDownloadThread;
        internal readonly static string RT_ID = WEB.U(243947);
        internal readonly static string Status_Finished = WEB.U(243982);

        /// <summary>
        /// Order matters here. RegisterArguments must run first because the clients are given
        /// ServiceUrl and UsageServiceUrl, which it computes. Both clients are registered in the
        /// ServiceLocator before InitializeServices, which resolves services from it.
        /// </summary>
        public SBI(XHU webClient, CHU usageClient, string arguments)
        {
            _NextUpdateCheck = DateTime.Now;
            _LongRunningTasks = new List<YCU>();

            DRI.T();
            RegisterArguments(arguments);
            
            _UpdateClient = webClient;
            _UpdateClient.U(ServiceUrl);
            _UsageClient = usageClient;
            _UsageClient.V(UsageServiceUrl);

            Pelvedor.IoC.ServiceLocator.Default.RegisterInstance<XHU>(webClient, null);
            Pelvedor.IoC.ServiceLocator.Default.RegisterInstance<CHU>(usageClient, null);

            InitializeServices();

            // The interval is static, so constructing any SBI resets it to one second for every
            // instance.
            NextUpdateCheckInterval = new TimeSpan(0, 0, 1);
        }

        /// <summary>
        /// Each of the four EnvironmentFileName properties is recomputed on every read through
        /// AddEnvironmentPrefix, so once EnvironmentChanged sets AJI.EU the returned names follow
        /// the new environment.
        /// </summary>
        internal static string EnvironmentFileName
        {
            get { return AddEnvironmentPrefix(WEB.U(237493)); }
        }

        internal static string EnvironmentFileName2
        {
            get { return AddEnvironmentPrefix(WEB.U(237510)); }
        }

        internal static string EnvironmentFileName3
        {
            get { return AddEnvironmentPrefix(WEB.U(237523)); }
        }

        internal static string EnvironmentFileName4
        {
            get { return AddEnvironmentPrefix(WEB.U(237544)); }
        }

        public Pelvedor.ApplicationInfo CurrentApplication
        {
            // Falls back to ApplicationInfo.Empty when the application service holds none.
            // _Application is only assigned in InitializeServices, so neither accessor can be used
            // before the constructor reaches that point.
            get { return _Application.XU ?? Pelvedor.ApplicationInfo.Empty; }
            set { _Application.KI(value); }
        }

        /// <summary>
        /// Read through CVI.D on each access, so after EnvironmentChanged replaces CVI.D this
        /// refers to the new instance.
        /// </summary>
        private IBI BackStage { get { return CVI.D.D; } }

        internal string BaseUrl { get; set; }
        private static readonly string AppFile = WEB.U(88217);
        private static readonly string RuntimeTableName = WEB.U(244001);
        private static readonly string RuntimeDetailsTableName = WEB.U(244018);
        internal string ServiceUrl { get; set; }
        internal string ServerType { get; set; }
        private static readonly string ClosureTableName = WEB.U(236206);
        internal string UsageServiceUrl { get; set; }
        internal static TimeSpan NextUpdateCheckInterval { get; set; }
        internal string UpdateUrl { get; set; }
        internal string UsageUrl { get; set; }
        internal string WebDesignerUrl { get; set; }
        internal string ImageUrl { get; set; }
        internal string DocumentsUrl { get; set; }
        internal string OAuthUrl { get; set; }
        internal string AppDownloadUrl { get; set; }
        /// <summary>
        /// Normally AppDownloadUrl plus the application's AppSiteName, or CDI.V of its Name when
        /// AppSiteName is empty; a download URL D/ and site name shop give D/shop. Both parts come
        /// from AJI.MitaDex, not from this instance. When the resolved application service reports
        /// a white-labeled application, that result is replaced by the WEB.U(156300) value of the
        /// first item whose WidgetId matches WEB.U(19057) ignoring case, or by an empty string when
        /// no such item or value exists.
        /// </summary>
        internal string DynamicAppSite
        {
            get
            {
                string url = AJI.MitaDex.AppDownloadUrl + (string.IsNullOrEmpty(AJI.MitaDex.CurrentApplication.AppSiteName) ? CDI.V(AJI.MitaDex.CurrentApplication.Name) : AJI.MitaDex.CurrentApplication.AppSiteName);

                if (Pelvedor.IoC.ServiceLocator.Default.Resolve<VQI>().XU.IsWhiteLabeled)
                {
                    var widgetId = WEB.U(19057);
                    var whiteLabelItem = AJI.MitaDex.CurrentApplication.Items.FirstOrDefault(item => !string.IsNullOrEmpty(item.WidgetId) && item.WidgetId.Equals(widgetId, StringComparison.OrdinalIgnoreCase));
                    url = whiteLabelItem != null && !string.IsNullOrEmpty(whiteLabelItem[WEB.U(156300)]) ? whiteLabelItem[WEB.U(156300)] : string.Empty;
                }

                return url;
            }
        }
        /// <summary>
        /// Uses the same case-insensitive WidgetId lookup as DynamicAppSite but reads the
        /// WEB.U(237565) value, has no white-label check, and returns null rather than an empty
        /// string when the item or value is missing.
        /// </summary>
        internal string CompanyLogoImageUrl
        {
            get
            {
                var widgetId = WEB.U(19057);
                var whiteLabelItem = AJI.MitaDex.CurrentApplication.Items.FirstOrDefault(item => !string.IsNullOrEmpty(item.WidgetId) && item.WidgetId.Equals(widgetId, StringComparison.OrdinalIgnoreCase));
                return whiteLabelItem != null && !string.IsNullOrEmpty(whiteLabelItem[WEB.U(237565)]) ? whiteLabelItem[WEB.U(237565)] : null;
            }
        }
        internal string LiveViewUrl { get; set; }
        internal string ServiceProviderUrl { get; set; }
        internal string LiveServiceUrl { get; set; }
        internal string ApiUrl { get; set; }

        internal CHU UsageClient { get { return _UsageClient; } }
        private CHU _UsageClient;

        internal TLI LocalServiceClient { get { return _LocalServiceClient; } }
        /// <summary>
        /// The setter ignores null, passing WEB.U(237598) to ZWI.IU and keeping the old value, and
        /// saves only when a different object is assigned. Changing fields on the current
        /// RuntimeInfo and assigning the same reference back writes nothing; call SaveRuntime for
        /// that.
        /// </summary>
        internal Pelvedor.RuntimeInfo RuntimeInfo
        {
            get { return _runtimeInfo; }
            set
            {
                if (value == null)
                {
                    ZWI.IU(WEB.U(237598));
                    return;
                }
                if (!ReferenceEquals(_runtimeInfo, value))
                {
                    _runtimeInfo = value;
                    SaveRuntime();
                }
            }
        }

        /// <summary>
        /// AMUser.Current is set and master viewers are registered before the services are
        /// resolved, and both event handlers are attached before _Application.QI runs, so any
        /// change event raised during QI is already handled. The local service client and _Server
        /// share the update client passed to the constructor.
        /// </summary>
        private void InitializeServices()
        {
            Pelvedor.DataModel.AMUser.Current = Pelvedor.DataModel.AMUser.ajs();

            RegisterMasterViewers();
            _Application = Pelvedor.IoC.ServiceLocator.Default.Resolve<VQI>();
            _Runtime = Pelvedor.IoC.ServiceLocator.Default.Resolve<QVI>();
            _Server = Pelvedor.IoC.ServiceLocator.Default.Resolve<UVI>();
            _ServerProviderClient = Pelvedor.IoC.ServiceLocator.Default.Resolve<IQI>();

            _Application.D += _Application_CurrentApplicationChanged;
            _Application.Z += _Application_ApplicationListChanged;
            _Application.QI();

            LoadRuntime();

            _LocalServiceClient = new TLI(_UpdateClient);
            _Server.Client = _UpdateClient;
        }

        /// <summary>
        /// JV.C gets every new item. The image cache step runs only when the arguments carry a bool
        /// under WEB.U(237697) that is false, both items are present, and DDI.N(new item, true)
        /// contains the old item; a missing key skips it just as true does.
        /// </summary>
        private void _Application_ApplicationListChanged(object sender, PVI e)
        {
            JV.C(e.NewApplicationItem);

            if (e.Arguments.R(WEB.U(237697), typeof(bool)))
            {
                var onlyUpdateCurrentApplicationStatus = e.Arguments.R<bool>(WEB.U(237697), false);
                if (!onlyUpdateCurrentApplicationStatus)
                {
                    if ((e.OldApplicationItem != null) && (e.NewApplicationItem != null))
                    {
                        if (DDI.N(e.NewApplicationItem, true).Contains(e.OldApplicationItem))
                        {
                            YV.SB.ImageCache.FU(e.OldApplicationItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sorts a change into three cases. A switch needs both applications present with different
        /// DrawingNo; when either side is null that flag stays false. An update needs the same
        /// DrawingNo and a different ContentModified or StructureModified. For example A1 to A1
        /// with a new ContentModified is an update, A1 to B2 is a switch, and an unchanged A1 or
        /// any change involving null falls into the third case, which only gets the ZWI.IU call and
        /// the _NextUpdateCheck move.
        /// </summary>
        private void _Application_CurrentApplicationChanged(object sender, SVI e)
        {
            var oldApplication = e.OldApplication;
            var newApplication = e.NewApplication;
            var oldApplicationInfoString = oldApplication == null ? WEB.U(237785) : string.Format(WEB.U(237738), oldApplication.Name, oldApplication.DrawingNo, oldApplication.Id, oldApplication.StructureModified, oldApplication.ContentModified);
            var newApplicationInfoString = newApplication == null ? WEB.U(237785) : string.Format(WEB.U(237738), newApplication.Name, newApplication.DrawingNo, newApplication.Id, newApplication.StructureModified, newApplication.ContentModified);

            var oldIsEmptyOrNewApplication = (newApplication != null && oldApplication != null && !string.Equals(newApplication.DrawingNo, oldApplication.DrawingNo));
            var updateWidgetsData = newApplication != null && oldApplication != null && string.Equals(newApplication.DrawingNo, oldApplication.DrawingNo) && (newApplication.ContentModified != oldApplication.ContentModified || newApplication.StructureModified != oldApplication.StructureModified);

            ZWI.IU(WEB.U(237798), oldApplicationInfoString, newApplicationInfoString, oldIsEmptyOrNewApplication ? WEB.U(237923) : updateWidgetsData ? WEB.U(237908) : WEB.U(237889));

            if (oldIsEmptyOrNewApplication)
            {
                CVI.D.D = new List<Pelvedor.CMSListContent>();
                CVI.D.D(IsWizardStateKey);
                WE.DI();
            }

            if (updateWidgetsData)
            {
                ZWI.NU(WEB.U(86512), WEB.U(237940));
            }
            else if (oldIsEmptyOrNewApplication)
            {
                if (newApplication != null)
                {
                    bool doStart = true;
                    if (_contentDownloadThread != null && !oldIsEmptyOrNewApplication)
                    {
                        ZWI.UU(WEB.U(238019));
                        doStart = false;
                    }

                    if (doStart)
                    {
                        // A new thread is created for each switch and stored in
                        // _contentDownloadThread before Start, so its own identity check passes
                        // while any earlier download thread sees a different value at its next
                        // check and stops. IsBackground keeps it from holding the process open,
                        // and the new ApplicationInfo is its start argument.
                        var thread = new Thread(HaveContentDownloaded);
                        thread.Name = WEB.U(238084);
                        thread.Priority = ThreadPriority.Lowest;
                        thread.IsBackground = true;
                        _contentDownloadThread = thread;
                        _contentDownloadThread.Start(newApplication);
                    }
                }
                else if (_contentDownloadThread != null)
                { 
                    _contentDownloadThread = null; 
                }
                
                TJI.OU();
            }

            // Applies to all three cases; with the one-second default interval, a change at time T
            // sets the next check to T plus one second.
            _NextUpdateCheck = DateTime.Now.Add(NextUpdateCheckInterval);
        }

        /// <summary>
        /// Runs on the thread started by the application-change handler and returns at once for
        /// null or ApplicationInfo.Empty. It works on a snapshot of the CMS lists: for each one it
        /// calls DRI.amn with the application and a name formatted from the list Id, and calls VU
        /// on the list when that returns true. Between lists it rechecks that it is still the
        /// current download thread and pauses 250 ms.
        /// </summary>
        private async void HaveContentDownloaded(object data)
        {
            var application = data as Pelvedor.ApplicationInfo;
            if (ReferenceEquals(application ?? Pelvedor.ApplicationInfo.Empty, Pelvedor.ApplicationInfo.Empty))
                return;

            // If another switch or StopTasks happens during these 500 ms, the check below ends
            // this thread before any list is touched.
            Thread.Sleep(500);

            if (Thread.CurrentThread != _contentDownloadThread)
            {
                ZWI.UU(WEB.U(592501));
                return;
            }

            var i = 0;

            List<Pelvedor.CMSList> cmsData; 
            // The values are copied while holding the CmsData lock, so the loop works on a
            // snapshot and does not see lists added later; code that locks the same object cannot
            // change it during the copy.
            lock (application.CmsData)
            {
                var list = application.CmsData.Values;
                cmsData = new List<Pelvedor.CMSList>(list);
            }

            try
            {
                for (int a = 0; a < cmsData.Count; a++)
                {
                    var item = cmsData.ElementAt(a);
                    // Null entries and lists whose VU is already true are skipped and not counted,
                    // so i counts lists actually checked, whether or not DRI.amn succeeded.
                    if (item == null || ((VUI<Pelvedor.CMSListContent>)item).VU)
                        continue;

                    i++;
                    if (DRI.amn(application, string.Format(WEB.U(261894), item.Id)))
                        item.VU();
                    else
                        ZWI.C(WEB.U(231809), WEB.U(592578), item.Name, item.Id);

                    if (Thread.CurrentThread != _contentDownloadThread)
                    {
                        ZWI.UU(WEB.U(592501));
                        break;
                    }

                    Thread.Sleep(250);
                }
            }
            finally
            {
                // Runs even when the loop breaks or throws. Ten lists with three already flagged
                // and no interruption give i = 7 and a count of 10, after about 0.5 s plus 7 ×
                // 0.25 s of pauses.
                ZWI.NU(WEB.U(91197), WEB.U(592629), i, cmsData.Count);
            }
        }

        /// <summary>
        /// Takes the first child of the backstage visual root that IsWizardViewer accepts; when the
        /// backstage, its root or its child list is missing, or no child matches, ZWI.C is called
        /// and no theme changes.
        /// </summary>
        public void SetWizardTheme(string theme)
        {
            Pelvedor.ApplicationItem wizardItem = null;
            if (BackStage != null && BackStage.VisualRoot != null && BackStage.VisualRoot.Children != null)
                wizardItem = BackStage.VisualRoot.Children.FirstOrDefault(IsWizardViewer);

            if (wizardItem == null)
            {
                ZWI.C(WEB.U(238113));
                return;
            }

            wizardItem.Theme = theme;
        }

        /// <summary>
        /// The old environment name reaches ZWI.IU before AJI.EU is overwritten. Each listed
        /// environment sets its own AJI.G and AJI.D pair; any other enum value leaves both as they
        /// were. The steps after the switch run with the new environment in place: the YV instance
        /// is not kept, so only its constructor's effects remain, and replacing CVI.D also changes
        /// what BackStage returns.
        /// </summary>
        internal static void EnvironmentChanged(Pelvedor.AMEnvironment environment)
        {
            ZWI.IU(WEB.U(238164), Enum.GetName(typeof(Pelvedor.AMEnvironment), AJI.EU), Enum.GetName(typeof(Pelvedor.AMEnvironment), environment));
            AJI.EU = environment;
            switch (environment)
            {
                case Pelvedor.AMEnvironment.Development:
                    AJI.G = WEB.U(155023);
                    AJI.D = WEB.U(238207);
                    break;
                case Pelvedor.AMEnvironment.Test:
                    AJI.G = WEB.U(238371);
                    AJI.D = WEB.U(238482);
                    break;
                case Pelvedor.AMEnvironment.Accept:
                    AJI.G = WEB.U(238648);
                    AJI.D = WEB.U(238763);
                    break;
                case Pelvedor.AMEnvironment.Production:
                    AJI.G = WEB.U(238933);
                    AJI.D = WEB.U(239034);
                    break;
                case Pelvedor.AMEnvironment.Local:
                    AJI.G = WEB.U(239190);
                    AJI.D = WEB.U(239279);
                    break;
            }

            VV.PB();
            new YV(null, false);
            CVI.D = new CVI();
            AJI.arg();
            AJI.JJI.H();
        }

        /// <summary>
        /// For our debugging convenience, we will add the environment to the name
        /// </summary>
        internal static string AddEnvironmentPrefix(string description)
        {
            // No prefix is added when the build server environment is known and equals the current
            // AJI.EU.
            if (Pelvedor.AppData.BuildServerEnvironment.HasValue && Pelvedor.AppData.BuildServerEnvironment.Value == AJI.EU)
                return description;

            // Only the text before the first dot and the text between the first and second dots
            // are used, with the environment name. runtime.dat in Test passes runtime, Test and
            // dat to the format; a.b.c passes a, the environment and b, dropping c; a name without
            // a dot makes parts[1] throw IndexOutOfRangeException.
            var parts = description.Split('.');
            return string.Format(WEB.U(239423), parts[0], AJI.EU.ToString(), parts[1]);
        }

        /// <summary>
        /// Turns the launch argument into BaseUrl and ServiceUrl, picks the environment from
        /// ServiceUrl, and fills every endpoint URL property; UsageServiceUrl is derived last from
        /// UsageUrl.
        /// </summary>
        private void RegisterArguments(string arguments)
        {
            // Lowercasing applies to the whole argument, path included, before WEB.U(152140) is
            // replaced; any scheme other than WEB.U(145476) becomes WEB.U(108166).
            var url = new UriBuilder(arguments.ToLowerInvariant().Replace(WEB.U(152140), WEB.U(87258)).Trim());
            if (url.Scheme != WEB.U(145476))
                url.Scheme = WEB.U(108166);

            // User name, password, query and fragment are cleared so none of them reaches BaseUrl
            // or ServiceUrl.
            url.UserName = url.Password = url.Query = url.Fragment = null; // don't want this
            // path keeps the original path; url.Path is shortened below but path is not, which the
            // suffix handling further down relies on.
            var path = url.Path;

            // lastPart is the last WEB.U(87258) in the path and secondToLastPart the one before
            // it, searching backwards from just before lastPart; when lastPart is 0 or less,
            // secondToLastPart is 0. If the text between them equals WEB.U(239446), the last two
            // segments are cut off; otherwise a path ending in WEB.U(239455) loses only its last
            // segment.
            var lastPart = path.LastIndexOf(WEB.U(87258));
            var secondToLastPart = lastPart > 0 ? path.LastIndexOf(WEB.U(87258), lastPart - 1) : 0;
            if (secondToLastPart < lastPart && WEB.U(239446) == path.Substring(secondToLastPart, lastPart - secondToLastPart))
            {
                url.Path = url.Path.Remove(secondToLastPart);
            }
            else if (lastPart >= 0 && path.EndsWith(WEB.U(239455)))
            {
                url.Path = url.Path.Remove(lastPart);
            }

            BaseUrl = url.ToString();
            // Once a prefix test passes, Replace removes every occurrence of the text, not only
            // the leading one. A single trailing WEB.U(87258) is then trimmed before path is
            // appended.
            if (BaseUrl.StartsWith(WEB.U(92267)))
                BaseUrl = BaseUrl.Replace(WEB.U(239466), string.Empty);
            if (BaseUrl.StartsWith(WEB.U(140421)))
                BaseUrl = BaseUrl.Replace(WEB.U(239473), string.Empty);
            if (BaseUrl.EndsWith(WEB.U(87258)))
            {
                BaseUrl = BaseUrl.Substring(0, BaseUrl.Length - 1);
            }

            // When the original path ended in WEB.U(239455) and the shortened url.Path is longer
            // than one character, path becomes the part cut off: a 12-character path shortened to
            // 5 leaves its last 7 characters. If url.Path is one character or shorter, the whole
            // original path stays. Otherwise a fixed path is chosen by whether the host starts
            // with WEB.U(239482).
            if (path.EndsWith(WEB.U(239455)))
            {
                if (url.Path.Length > 1)
                    path = path.Substring(url.Path.Length);
            }
            else if (url.Host.StartsWith(WEB.U(239482)))
                path = WEB.U(239497);
            else
                path = WEB.U(239542);

            ServiceUrl = BaseUrl + path;
            
            // The eight keys given here are those read below for the Update, Image, Documents,
            // Usage, WebDesigner, LiveView, Api and LiveService URLs; the OAuth, AppDownload and
            // ServiceProvider keys are not among them.
            USI.KU(new string[] { WEB.U(239583), WEB.U(239610), WEB.U(239635), WEB.U(239668), WEB.U(239693), WEB.U(239730), WEB.U(239761), WEB.U(239800) });
            ServerType = string.Empty;
            // The first matching test wins, in the order Development, Test, Accept. Each URL comes
            // from USI.YU with its key and a second value; Development and Test build most second
            // values from BaseUrl, while Accept and Production use fixed values for all but
            // ServiceProviderUrl and ApiUrl, which are always built from BaseUrl.
            if (ServiceUrl.Contains(WEB.U(239837)) || ServiceUrl.Contains(WEB.U(239848)))
            {
                ServerType = WEB.U(239939);
                AJI.EU = Pelvedor.AMEnvironment.Development;
                UpdateUrl = USI.YU(WEB.U(239583), BaseUrl + WEB.U(239946));
                ImageUrl = USI.YU(WEB.U(239610), BaseUrl + WEB.U(239963));
                DocumentsUrl = USI.YU(WEB.U(239635), BaseUrl + WEB.U(239978));
                UsageUrl = USI.YU(WEB.U(239668), WEB.U(239999));
                WebDesignerUrl = USI.YU(WEB.U(239693), BaseUrl.Replace(WEB.U(239482), WEB.U(240062)));
                OAuthUrl = USI.YU(WEB.U(240077), BaseUrl + WEB.U(240102));
                AppDownloadUrl = USI.YU(WEB.U(240201), WEB.U(240232));
                LiveViewUrl = USI.YU(WEB.U(239730), BaseUrl.Replace(WEB.U(239482), WEB.U(240295)));
                ServiceProviderUrl = USI.YU(WEB.U(240314), BaseUrl.Replace(WEB.U(239482), WEB.U(240062)) + WEB.U(240359));
                ApiUrl = USI.YU(WEB.U(239761), BaseUrl.Replace(WEB.U(92267), WEB.U(140421)).Replace(WEB.U(239482), WEB.U(240460)) + WEB.U(240469));
                LiveServiceUrl = USI.YU(WEB.U(239800), BaseUrl.Replace(WEB.U(239482), WEB.U(240476)));
            }
            else if (ServiceUrl.Contains(WEB.U(240501)))
            {
                ServerType = WEB.U(240514);
                AJI.EU = Pelvedor.AMEnvironment.Test;
                UpdateUrl = USI.YU(WEB.U(239583), BaseUrl + WEB.U(239946));
                ImageUrl = USI.YU(WEB.U(239610), BaseUrl + WEB.U(239963));
                DocumentsUrl = USI.YU(WEB.U(239635), BaseUrl + WEB.U(239978));
                UsageUrl = USI.YU(WEB.U(239668), WEB.U(240521));
                WebDesignerUrl = USI.YU(WEB.U(239693), BaseUrl.Replace(WEB.U(239482), WEB.U(240062)));
                OAuthUrl = USI.YU(WEB.U(240077), BaseUrl + WEB.U(240102));
                AppDownloadUrl = USI.YU(WEB.U(240201), WEB.U(240586));
                LiveViewUrl = USI.YU(WEB.U(239730), BaseUrl.Replace(WEB.U(239482), WEB.U(240295)));
                ServiceProviderUrl = USI.YU(WEB.U(240314), BaseUrl.Replace(WEB.U(239482), WEB.U(240062)) + WEB.U(240359));
                LiveServiceUrl = USI.YU(WEB.U(239800), BaseUrl.Replace(WEB.U(239482), WEB.U(240476)));
                ApiUrl = USI.YU(WEB.U(239761), BaseUrl.Replace(WEB.U(92267), WEB.U(140421)).Replace(WEB.U(239482), WEB.U(240460)) + WEB.U(240469));
            }
            else if (ServiceUrl.Contains(WEB.U(240651)))
            {
                ServerType = WEB.U(240668);
                AJI.EU = Pelvedor.AMEnvironment.Accept;
                UpdateUrl = USI.YU(WEB.U(239583), WEB.U(240675));
                ImageUrl = USI.YU(WEB.U(239610), WEB.U(240756));
                DocumentsUrl = USI.YU(WEB.U(239635), WEB.U(240835));
                UsageUrl = USI.YU(WEB.U(239668), WEB.U(240920));
                WebDesignerUrl = USI.YU(WEB.U(239693), WEB.U(240989));
                OAuthUrl = USI.YU(WEB.U(240077), WEB.U(238763));
                AppDownloadUrl = USI.YU(WEB.U(240201), WEB.U(241060));
                LiveViewUrl = USI.YU(WEB.U(239730), WEB.U(241129));
                ServiceProviderUrl = USI.YU(WEB.U(240314), BaseUrl.Replace(WEB.U(239482), WEB.U(240062)) + WEB.U(240359));
                LiveServiceUrl = USI.YU(WEB.U(239800), WEB.U(241206));
                ApiUrl = USI.YU(WEB.U(239761), BaseUrl.Replace(WEB.U(92267), WEB.U(140421)).Replace(WEB.U(239482), WEB.U(240460)) + WEB.U(240469));
            }
            // An empty ServerType means none of the three tests matched, so Production is chosen;
            // ServerType itself stays empty in that case.
            if (string.IsNullOrEmpty(ServerType))
            {
                AJI.EU = Pelvedor.AMEnvironment.Production;
                ZWI.IU(WEB.U(241289));
                UpdateUrl = USI.YU(WEB.U(239583), WEB.U(241316));
                ImageUrl = USI.YU(WEB.U(239610), WEB.U(241383));
                DocumentsUrl = USI.YU(WEB.U(239635), WEB.U(241448));
                UsageUrl = USI.YU(WEB.U(239668), WEB.U(241519));
                WebDesignerUrl = USI.YU(WEB.U(239693), WEB.U(241574));
                OAuthUrl = USI.YU(WEB.U(240077), WEB.U(239034));
                AppDownloadUrl = USI.YU(WEB.U(240201), WEB.U(241631));
                LiveViewUrl = USI.YU(WEB.U(239730), WEB.U(241686));
                ServiceProviderUrl = USI.YU(WEB.U(240314), BaseUrl.Replace(WEB.U(239482), WEB.U(240062)) + WEB.U(240359));
                LiveServiceUrl = USI.YU(WEB.U(239800), WEB.U(241749));
                ApiUrl = USI.YU(WEB.U(239761), BaseUrl.Replace(WEB.U(92267), WEB.U(140421)).Replace(WEB.U(239482), WEB.U(240460)) + WEB.U(240469));
            }

            // Ten of the eleven URLs go back to USI.KU under their keys; ServiceProviderUrl is not
            // among them.
            USI.KU(WEB.U(239583), UpdateUrl);
            USI.KU(WEB.U(239610), ImageUrl);
            USI.KU(WEB.U(239635), DocumentsUrl);
            USI.KU(WEB.U(239668), UsageUrl);
            USI.KU(WEB.U(239693), WebDesignerUrl);
            USI.KU(WEB.U(240077), OAuthUrl);
            USI.KU(WEB.U(240201), AppDownloadUrl);
            USI.KU(WEB.U(239730), LiveViewUrl);
            USI.KU(WEB.U(239800), LiveServiceUrl);
            USI.KU(WEB.U(239761), ApiUrl);

            UsageServiceUrl = UsageUrl;
            // UsageServiceUrl equals UsageUrl when that already ends in WEB.U(241818); otherwise
            // UsageUrl is inserted into the WEB.U(241861) format.
            if (!UsageServiceUrl.EndsWith(WEB.U(241818)))
            {
                UsageServiceUrl = string.Format(WEB.U(241861), UsageUrl);
            }

            ZWI.UU(WEB.U(241910), ServiceUrl, UpdateUrl, ImageUrl, UsageServiceUrl, WebDesignerUrl, LiveViewUrl, LiveServiceUrl);
        }

        /// <summary>
        /// Reads the runtime file through the RuntimeDetailsTableName query and takes the first
        /// RuntimeInfo of the WEB.U(242132) table when ZRI.Y finds a row there; with no row it uses
        /// RuntimeInfo.XL. The field is set directly, not through the RuntimeInfo setter, so
        /// loading never triggers SaveRuntime. If conversion throws, the exception text goes to
        /// ZWI.H and _runtimeInfo keeps its previous value.
        /// </summary>
        private void LoadRuntime()
        {
            var table = LoadDataSetFrom(RuntimeTableName, new N(RuntimeDetailsTableName), null);
            var dataRow = ZRI.Y(table, WEB.U(242132));
            if (dataRow != null)
            {
                try
                {
                    List<Pelvedor.RuntimeInfo> runtimeList = OII.NU<Pelvedor.RuntimeInfo>(table.Tables[WEB.U(242132)], null);
                    _runtimeInfo = runtimeList[0];
                    ZWI.IU(WEB.U(242147));
                }
                catch (Exception ex)
                {
                    ZWI.H(WEB.U(242202), ex.ToString());
                }
            }
            else
                _runtimeInfo = Pelvedor.RuntimeInfo.XL;
        }

        /// <summary>
        /// Wraps the current runtime in a one-item list, converts it under the name WEB.U(242132),
        /// and writes it to the same file with the same query LoadRuntime reads, so the two
        /// round-trip.
        /// </summary>
        internal void SaveRuntime()
        {
            ZWI.IU(WEB.U(242257));
            List<Pelvedor.RuntimeInfo> runtimeList = new List<Pelvedor.RuntimeInfo>();
            runtimeList.Add(_runtimeInfo);
            SaveDataSet(OII.UU<Pelvedor.RuntimeInfo>(runtimeList, WEB.U(242132)), RuntimeTableName, new N(RuntimeDetailsTableName), null);
        }

        internal static void DownloadError(int status, string msg)
        {

        }

        /// <summary>
        /// Merges one incoming table into the local file copy and does nothing when data lacks
        /// tableName; the path defaults to the WEB.U(242312) format of tableName. The local DataSet
        /// is read through CVI.D.Y, falls back to a read without that query if that throws, and
        /// stays empty when no file exists. A table missing locally is saved as the incoming one;
        /// otherwise OII.UU is applied to the local and incoming tables and the local table is
        /// saved. The callback runs before the local DataSet is disposed; data is left to the
        /// caller.
        /// </summary>
        private void SaveDataSet(DataSet data, Pelvedor.ApplicationInfo application, string tableName, string clientFilePath = null, Action<DataTable> callback = null)
        {
            if (!data.Tables.Contains(tableName))
                return;

            if (clientFilePath == null)
                clientFilePath = string.Format(WEB.U(242312), tableName);

            var source = new DataSet();
            try
            {
                source = LoadDataSetFrom(clientFilePath, CVI.D.Y, application) ?? source;
            }
            catch
            {
                DRI.T(application, clientFilePath, delegate(string path) {
                    GBI.X(File.OpenRead(path), source);
                });
            }

            var dataToUpdate = source;
            try
            {
                DataTable serverTable;
                if (!source.Tables.Contains(tableName))
                {
                    serverTable = data.Tables[tableName];
                    ZWI.UU(WEB.U(242327), tableName, serverTable.Rows.Count);
                }
                else
                {
                    var updateCounter = OII.UU(source.Tables[tableName], data.Tables[tableName]);
                    if (updateCounter > 0)
                        ZWI.UU(WEB.U(242368), tableName, updateCounter);
                    serverTable = source.Tables[tableName];
                }

                SaveDataTable(serverTable, clientFilePath, CVI.D.Y, CurrentApplication);
                if (callback != null)
                    callback(serverTable);
            }
            finally
            {
                if (dataToUpdate != null)
                    dataToUpdate.Dispose();
            }
        }

        /// <summary>
        /// False for a null or empty table and when the number in the first row's WEB.U(242403)
        /// column is below the app's major version: a stored 3 with app version 4.x gives false, 4
        /// or 5 gives true.
        /// </summary>
        private bool IsPatchListCurrent(DataTable table)
        {
            if (table == null || table.Rows.Count < 1)
                return false;

            DataRow row = table.Rows[0];

            if (ZRI.amu(row[WEB.U(242403)]) < USI.AppVersion.Major)
            {
                ZWI.IU(WEB.U(242432));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null when DRI.amn reports no file, otherwise a table filled only if DRI.T runs
        /// the callback, which passes the file through query.R into memory and reads that into the
        /// table. Callers can tell a missing file (null) from an empty result.
        /// </summary>
        internal DataTable LoadDataTableFrom(string clientFilePath, N query, Pelvedor.ApplicationInfo application = null)
        {
            if (!DRI.amn(application, clientFilePath))
                return null;

            DataTable table = new DataTable();
            DRI.T(application, clientFilePath, delegate(string path)
            {
                using (MemoryStream memory = new MemoryStream())
                {
                    using (FileStream fsource = File.OpenRead(path))
                    {
                        query.R(fsource, memory);
                    }

                    // Writing leaves the stream at its end; without rewinding, GBI.X would find no
                    // data.
                    memory.Position = 0;
                    GBI.X(memory, table);
                }
            });
            return table;
        }

        /// <summary>
        /// Inverse of LoadDataTableFrom: the table is serialized into memory, rewound and sent
        /// through query.Q into the file, and File.Create truncates any existing file so its old
        /// contents are replaced. DRI.T gets false as its last argument here, unlike the load
        /// methods.
        /// </summary>
        internal void SaveDataTable(DataTable data, string clientFilePath, N query, Pelvedor.ApplicationInfo application = null)
        {
            DRI.T(application, clientFilePath, delegate(string path)
            {
                using (MemoryStream memory = new MemoryStream())
                {
                    GBI.X(data, memory, true);
                    memory.Position = 0;

                    using (FileStream fsource = File.Create(path))
                    {
                        query.Q(memory, fsource);
                    }
                }
            }, false);
        }

        /// <summary>
        /// Same path as LoadDataTableFrom but into a DataSet, and OII.akw of the result goes to
        /// ZWI.C before returning; LoadRuntime and the merging SaveDataSet read through it.
        /// </summary>
        internal DataSet LoadDataSetFrom(string clientFilePath, N query, Pelvedor.ApplicationInfo application = null)
        {
            if (!DRI.amn(application, clientFilePath))
                return null;

            DataSet dataset = new DataSet();
            DRI.T(application, clientFilePath, delegate(string path)
            {
                using (MemoryStream memory = new MemoryStream())
                {
                    using (FileStream fsource = File.OpenRead(path))
                    {
                        query.R(fsource, memory);
                    }

                    memory.Position = 0;
                    GBI.X(memory, dataset);
                }
            });
            ZWI.C(WEB.U(86512), WEB.U(242477), OII.akw(dataset));
            return dataset;
        }

        /// <summary>
        /// DataSet counterpart of SaveDataTable, used by SaveRuntime; it differs from the private
        /// merging overload by taking a path and an N query instead of an application and table
        /// name.
        /// </summary>
        internal void SaveDataSet(DataSet data, string clientFilePath, N query, Pelvedor.ApplicationInfo application = null)
        {
            DRI.T(application, clientFilePath, delegate(string path)
            {
                using (MemoryStream memory = new MemoryStream())
                {
                    GBI.X(data, memory, true);
                    memory.Position = 0;

                    using (FileStream fsource = File.Create(path))
                    {
                        query.Q(memory, fsource);
                    }
                }
            }, false);
        }

        /// <summary>
        /// Falls back to BI as progress callback and reads ForceFullUpdate from the current
        /// backstage content when present. lock(this) makes concurrent calls on one instance run
        /// one after another, so only one _Server.G call runs per SBI through this method.
        /// </summary>
        public List<string> DownloadAll(string currentType, Pelvedor.ProgressCallback progress = null)
        {
            if (progress == null)
                progress = BI;

            var forceFullUpdate = false;
            KGI content = CVI.D.D;
            if (content != null)
                forceFullUpdate = content.ForceFullUpdate;

            lock (this)
            {
                return _Server.G(currentType, progress, forceFullUpdate);
            }
        }

        /// <summary>
        /// NAI.T runs on every call, but the attribute scan runs once per process. Only attributes
        /// declared on each type itself are read: UCU goes to FGI.D with name, WeergaveId and
        /// Weergave, RCU to FGI.Z with name, DataSourceId and DataSource, and other attributes are
        /// ignored.
        /// </summary>
        private void RegisterMasterViewers()
        {
            NAI.T();

            var filteredMasterViewers = MSI.IU;
            if (!CheckedIfSharedViewersHaveBeenCleared)
            {
                foreach (var aType in filteredMasterViewers)
                {
                    foreach (var att in aType.GetCustomAttributes(false))
                    {
                        if (att is UCU)
                        {
                            var weergaveAttr = att as UCU;
                            FGI.D(aType, weergaveAttr.Name, weergaveAttr.WeergaveId, weergaveAttr.Weergave);
                        }
                        else if (att is RCU)
                        {
                            var attr = att as RCU;
                            FGI.Z(aType, attr.Name, attr.DataSourceId, attr.DataSource);
                        }
                    }
                }

                CheckedIfSharedViewersHaveBeenCleared = true;
            }
        }

        /// <summary>
        /// Builds a TGI for relativeUrl carrying an application id under WEB.U(185164) plus the
        /// backstage query table. An explicit id that differs from the current application's goes
        /// to ZWI.IU with it; when no entry in _Application.PU has that id, the default pair yields
        /// null, so the query table describes the current application while the key still carries
        /// the requested id.
        /// </summary>
        public TGI GetPelveDorUrlData(string relativeUrl, Guid? applicationId = null)
        {
            var applicationUserId = CurrentApplication == null ? Guid.Empty : CurrentApplication.Id;

            if (applicationId.HasValue)
            {
                if (applicationId.Value != applicationUserId)
                    ZWI.IU(WEB.U(242508), applicationUserId, applicationId.Value, relativeUrl);

                var tempTestApp = _Application.PU.FirstOrDefault(a => a.Value.Id == applicationId.Value).Value;
                return new TGI(relativeUrl, null, null, null).Z(WEB.U(185164), applicationId.Value).Z(CreateBackstageQueryData(tempTestApp));
            }
            
            return new TGI(relativeUrl, null, null, null).Z(WEB.U(185164), applicationUserId).Z(CreateBackstageQueryData(null));
        }

        /// <summary>
        /// SignInToServer, RestoreLogonToServer and VerifyTicket each create the local service
        /// client from the update client if it does not exist yet, then delegate to a Q overload.
        /// </summary>
        public bool SignInToServer(string email, string password, Pelvedor.ProgressCallback progress = null)
        {
            if (_LocalServiceClient == null) 
                _LocalServiceClient = new TLI(_UpdateClient);
            return _LocalServiceClient.Q(email, password, progress);
        }

        public bool RestoreLogonToServer(string email, Pelvedor.ProgressCallback progress = null)
        {
            if (_LocalServiceClient == null)
                _LocalServiceClient = new TLI(_UpdateClient);
            return _LocalServiceClient.Q(email, progress);
        }

        public bool VerifyTicket(string ticket, Pelvedor.ProgressCallback progress = null)
        {
            if (_LocalServiceClient == null)
                _LocalServiceClient = new TLI(_UpdateClient);
            if (!_LocalServiceClient.Q(ticket))
            {
                // The failure reaches ZWI.C only when AJI.WU is set; the result is false either
                // way.
                if (AJI.WU)
                    ZWI.C(WEB.U(242569));
                return false;
            }
            return true;
        }

        /// <summary>
        /// An unknown DrawingNo throws ApplicationException with the WEB.U(242652) message.
        /// </summary>
        private DataTable ObtainApplicationData(string drawingNo)
        {
            var clients = _Application.PU;
            if (!clients.ContainsKey(drawingNo))
                throw new ApplicationException(string.Format(WEB.U(242652), drawingNo));

            return CreateBackstageQueryData(clients[drawingNo]);
        }

        /// <summary>
        /// Builds a one-row table named WEB.U(107034) with 26 typed columns describing the
        /// application, the current user and the device. Values match columns by position, so a new
        /// column needs its value at the same index in the row array. Missing latitude or longitude
        /// becomes 0, and a null application falls back to the current one, then to
        /// ApplicationInfo.Empty.
        /// </summary>
        private DataTable CreateBackstageQueryData(Pelvedor.ApplicationInfo application = null)
        {
            if (application == null) application = CurrentApplication ?? Pelvedor.ApplicationInfo.Empty;

            var closure = new DataTable(WEB.U(107034));
            closure.Columns.AddRange(new DataColumn[]
            {
                new DataColumn(WEB.U(220283), typeof(string)),
                new DataColumn(WEB.U(242747), typeof(int)),
                new DataColumn(WEB.U(242798), typeof(string)),
                new DataColumn(WEB.U(219798), typeof(string)),
                new DataColumn(WEB.U(242821), typeof(string)),
                new DataColumn(WEB.U(242838), typeof(string)),
                new DataColumn(WEB.U(242861), typeof(string)),
                new DataColumn(WEB.U(242878), typeof(string)),
                new DataColumn(WEB.U(242909), typeof(string)),
                new DataColumn(WEB.U(242403), typeof(string)),
                new DataColumn(WEB.U(242930), typeof(string)),
                new DataColumn(WEB.U(152683), typeof(ulong)),
                new DataColumn(WEB.U(242957), typeof(string)),
                new DataColumn(WEB.U(221602), typeof(string)),
                new DataColumn(WEB.U(220143), typeof(Guid)),
                new DataColumn(WEB.U(222202), typeof(int)),
                new DataColumn(WEB.U(83445), typeof(string)),
                new DataColumn(WEB.U(224547), typeof(double)),
                new DataColumn(WEB.U(189453), typeof(double)),
                new DataColumn(WEB.U(242974), typeof(string)),
                new DataColumn(WEB.U(242999), typeof(string)),
                new DataColumn(WEB.U(243020), typeof(string)),
                new DataColumn(WEB.U(243035), typeof(string)),
                new DataColumn(WEB.U(243052), typeof(string)),
                new DataColumn(WEB.U(243073), typeof(string)),
                new DataColumn(WEB.U(220957), typeof(string)),
            });

            closure.Rows.Add(new object[]
            {
                application.DrawingNo,
                application.Version,
                Pelvedor.DataModel.AMUser.Current.EmailAddress,
                application.ApplicationUser,
                USI.DeviceID,
                USI.YU(WEB.U(243090), string.Empty),
                USI.Platform,
                USI.PlatformVersion,
                string.Format(WEB.U(243113), USI.KU, USI.ZU),
                USI.AppName,
                USI.AppVersion,
                application.Ticket,
                Pelvedor.DataModel.AMUser.Current.EmailAddress,
                Pelvedor.DataModel.AMUser.Current.Password,
                Pelvedor.DataModel.AMUser.Current.Id,
                application.AuthorizationLevel,
                Pelvedor.DataModel.AMUser.Current.EmailAddress,
                (AJI.Latitude ?? 0d),
                (AJI.Longitude ?? 0d),
                application.DeploymentId.ToString(),
                USI.DeviceName,
                USI.Country,
                USI.Language,
                USI.PlatformOS,
                Pelvedor.RuntimeInfo.XL.Branding,
                application.Id,
            });
            ZWI.C(WEB.U(91197), WEB.U(243136), application.ApplicationUser, USI.DeviceID, USI.YU(WEB.U(243090), WEB.U(243247)));
            return closure;
        }

        /// <summary>
        /// Returns null when the backstage entry for the item's widget is missing, is IBI.AII.N, or
        /// lacks valueKey. The row is rewritten when ZRI.amt finds no value in WEB.U(236206), ZRI.T
        /// is true for WEB.U(234435), or the stored value differs; otherwise it comes back
        /// untouched. Values compare as strings, so item value 5 and stored "5" are equal, and a
        /// null item value equals only DBNull.
        /// </summary>
        public DataRow SetData(DataRow row, Pelvedor.ApplicationItem item, string valueKey)
        {
            if (ReferenceEquals(IBI.AII.N, BackStage[item.Widget]))
                return null;

            if (item.Widget == null || BackStage[item.Widget] == null || BackStage[item.Widget][valueKey] == null)
                return null;

            var flag = !ZRI.amt(row[WEB.U(236206)]).HasValue || ZRI.T(row[WEB.U(234435)]);
            if (item[valueKey] == null)
                flag = flag || DBNull.Value != row[WEB.U(86015)];
            else
                flag = flag || item[valueKey].ToString() != row[WEB.U(86015)].ToString();
            if (!flag)
                return row;

            if (DBNull.Value == row[WEB.U(106637)])
                row[WEB.U(236206)] = Guid.NewGuid().ToString();
            row[WEB.U(150382)] = item.Id;
            row[WEB.U(236310)] = valueKey;
            row[WEB.U(86015)] = (object)item[valueKey] ?? DBNull.Value;
            row[WEB.U(243264)] = BackStage[item.Widget][valueKey].Id;
            row[WEB.U(234435)] = false;
            // SetModified is only allowed on Unchanged rows; Added rows stay Added and Modified
            // rows stay Modified.
            if (row.RowState == DataRowState.Unchanged)
                row.SetModified();
            return row;
        }

        /// <summary>
        /// Rewrites the item's row when ZRI.T is true for WEB.U(234435) or caption, description,
        /// hint, order, image, parent or theme differs. The comparison treats a null item field as
        /// an empty string and a null order as 0; on write, Caption is stored as an empty string
        /// while the other nullable fields become DBNull. The widget id column is written only when
        /// the backstage entry is not IBI.AII.N, and the row is tagged with CurrentApplication.Id.
        /// </summary>
        public DataRow SetData(DataRow row, Pelvedor.ApplicationItem item)
        {
            bool flag = ZRI.T(row[WEB.U(234435)]) || ZRI.amv(row[WEB.U(243305)]) != (item.Caption ?? string.Empty) ||
                        ZRI.amv(row[WEB.U(189857)]) != (item.Description ?? string.Empty) ||
                        ZRI.amv(row[WEB.U(243320)]) != (item.Hint ?? string.Empty) ||
                        ZRI.amu(row[WEB.U(243329)]) != (item.Order ?? 0) ||
                        ZRI.amv(row[WEB.U(243340)]) != (item.Image ?? string.Empty) || ZRI.amt(row[WEB.U(243351)]) != item.ParentID ||
                        ZRI.amv(row[WEB.U(243368)]) != (item.Theme ?? string.Empty);
            if (!flag)
                return row;

            row[WEB.U(236206)] = item.Id;
            row[WEB.U(243305)] = item.Caption ?? string.Empty;
            row[WEB.U(189857)] = (object)item.Description ?? DBNull.Value;
            row[WEB.U(243320)] = (object)item.Hint ?? DBNull.Value;
            row[WEB.U(243329)] = item.Order ?? 0;
            row[WEB.U(243340)] = (object)item.Image ?? DBNull.Value;
            row[WEB.U(243351)] = (object)item.ParentID ?? DBNull.Value;
            row[WEB.U(236377)] = item.Widget;
            row[WEB.U(243368)] = (object)item.Theme ?? DBNull.Value;
            if (!ReferenceEquals(BackStage[item.Widget], IBI.AII.N))
                row[WEB.U(243379)] = BackStage[item.Widget].Id;
            row[WEB.U(234435)] = false;
            row[WEB.U(243396)] = CurrentApplication.Id;
            if (row.RowState == DataRowState.Unchanged)
                row.SetModified();
            return row;
        }

        /// <summary>
        /// Returns false without calling the usage client when no app is given, ZRI.Y finds no
        /// WEB.U(220590) row in tables, analytics are off, or ApplicationUser equals Guid.Empty in
        /// its default string form; only that exact format matches. Otherwise the result of
        /// _UsageClient.G is returned.
        /// </summary>
        public bool GivingStatistics(Pelvedor.ApplicationInfo app = null, DataSet tables = null)
        {
            if (app == null || ZRI.Y(tables, WEB.U(220590)) == null)
                return false;

            if (!app.IsAnalyticsEnabled)
            {
                ZWI.UU(WEB.U(243423));
                return false;
            }

            if (app.ApplicationUser == Guid.Empty.ToString())
            {
                ZWI.UU(WEB.U(243500));
                return false;
            }
            return _UsageClient.G(app.Id, tables);
        }

        /// <summary>
        /// Sends log items newer than lastLog, then raises lastLog to their newest timestamp; the
        /// logging switch is checked only when CurrentApplication is non-null. lastLog 100 and
        /// items at 90, 100, 120, 130 send the last two and set lastLog to 130. If every item is
        /// filtered out, Max throws InvalidOperationException, which the outer catch discards, so
        /// nothing is sent. lastLog moves only after _UsageClient.Z returns, so items from a failed
        /// upload are offered again.
        /// </summary>
        public void UploadLogs()
        {
            try
            {
                if (CurrentApplication != null)
                {
                    if (!CurrentApplication.IsLoggingEnabled)
                    {
                        ZWI.UU(WEB.U(243543));
                        return;
                    }
                }

                var debugDataItemsCollection = Logger.FilteredItems;
                if (debugDataItemsCollection.Count <= 0)
                    return;

                debugDataItemsCollection.RemoveAll(IsAlreadyLogged);
                var max = debugDataItemsCollection.Max(GetLogTimestamp);

                var set = new DataSet();
                try
                {
                    set.Tables.Add(OII.UU<Logger.LogItem>(debugDataItemsCollection, WEB.U(220656)));

                    _UsageClient.Z(CurrentApplication == null ? Guid.Empty : CurrentApplication.Id, set);
                    lastLog = max;
                }
                finally
                {
                    if (set != null)
                        set.Dispose();
                }
            }
            catch 
            {

            }
        }
        #endregion

        #region "Framework methods"
        /// <summary>
        /// Runs only when the backup file exists in the cache folder. JPI.N gets the opened file,
        /// the folder, a seven-day TimeSpan and false; DRI.T() and _Application.QI() then run as
        /// during construction, and any exception goes to ZWI.H.
        /// </summary>
        internal void CacheInvalidated()
        {
            var backupFile = Path.Combine(USI.CacheFolder, AppFile);
            if (!File.Exists(backupFile))
                return;

            try
            {
                JPI.N(File.OpenRead(backupFile), USI.CacheFolder, new TimeSpan(7, 0, 0, 0), false);
                ZWI.IU(WEB.U(243620));
                DRI.T();
                _Application.QI();
            }
            catch (Exception ex)
            {
                ZWI.H(ex);
            }
        }

        /// <summary>
        /// In single-app mode the URL is refused when CurrentApplication is null. Otherwise it is
        /// stored under WEB.U(243090), the key CreateBackstageQueryData and RecoverFrom read, and
        /// _UsageClient.W is called afterwards.
        /// </summary>
        internal void ChangeUrl(string newUrl)
        {
            if (VV.SB.SingleAppMode)
            {
                if (CurrentApplication == null)
                {
                    ZWI.C(WEB.U(243659));
                    return;
                }
            }

            USI.KU(WEB.U(243090), newUrl);
            ZWI.UU(WEB.U(243732), newUrl);
            _UsageClient.W();
        }

        /// <summary>
        /// Queues one load task with the application as state. The task stops for a null
        /// application or one sharing ApplicationInfo.Empty's DrawingNo, and needs a row in the
        /// WEB.U(107034) table the usage client returns. That row's user and authorization level go
        /// onto the stored application with the same DrawingNo, followed by _Application.DI, or
        /// onto the passed object when none is stored. The user provider is resolved by the passed
        /// application's Id.
        /// </summary>
        internal void RecoverFrom(Pelvedor.ApplicationInfo application)
        {
            AddLoadTask(delegate(Pelvedor.ProgressCallback progress, object state)
            {
                Pelvedor.ApplicationInfo app = state as Pelvedor.ApplicationInfo;
                if (Pelvedor.ApplicationInfo.Empty.DrawingNo == (app ?? Pelvedor.ApplicationInfo.Empty).DrawingNo)
                    return;

                using (DataSet currentApplications = _UsageClient.RU())
                {
                    var dataRow = ZRI.Y(currentApplications, WEB.U(107034));
                    if (dataRow == null)
                    {
                        ZWI.C(WEB.U(592690));
                        return;
                    }

                    var applications = _Application.PU;
                    if (applications.ContainsKey(app.DrawingNo))
                    {
                        var existing = applications[app.DrawingNo];
                        existing.ApplicationUser = ZRI.ams(dataRow[WEB.U(219798)]).ToString();
                        existing.AuthorizationLevel = ZRI.amu(dataRow[WEB.U(222202)]);
                        _Application.DI();
                        ZWI.IU(WEB.U(592749), existing.ApplicationUser, existing.AuthorizationLevel, existing.DrawingNo);
                    }
                    else
                    {
                        app.ApplicationUser = ZRI.ams(dataRow[WEB.U(219798)]).ToString();
                        app.AuthorizationLevel = ZRI.amu(dataRow[WEB.U(222202)]);
                        ZWI.IU(WEB.U(592794), app.ApplicationUser, app.AuthorizationLevel, app.DrawingNo);
                    }

                    var userProvider = Pelvedor.IoC.ServiceLocator.Default.Resolve<MHI>(application.Id);
                    Pelvedor.DataModel.ApplicationUser newCurrentUserForApp = userProvider.W(ZRI.ams(app.ApplicationUser));
                    if (newCurrentUserForApp != null)
                    {
                        newCurrentUserForApp.Id = ZRI.ams(app.ApplicationUser);
                        newCurrentUserForApp.Token = app.ApplicationUser;
                        // The returned task is not awaited, so the load task continues without
                        // waiting for it.
                        newCurrentUserForApp.BV().ConfigureAwait(false);
                    }

                    // A stored deployed-app URL goes through ChangeUrl unless single-app mode is
                    // on and AJI.JJI.H.Q is false.
                    var deployedAppurl = USI.YU(WEB.U(243090), null);
                    if (!string.IsNullOrEmpty(deployedAppurl))
                    {
                        if (!VV.SB.SingleAppMode || AJI.JJI.H.Q)
                            ChangeUrl(deployedAppurl);
                        else
                            ZWI.NU(WEB.U(592865));
                    }
                }
            }, application, null, 1, 0);
        }

        /// <summary>
        /// Starts recovery only when ApplicationUser is not a Guid or is Guid.Empty; an empty
        /// string fails to parse and queues RecoverFrom.
        /// </summary>
        internal void GetDeploymentWithoutLookup()
        {
            if (CurrentApplication == null)
                return;

            Guid guid;
            var parse = Guid.TryParse(CurrentApplication.ApplicationUser, out guid);
            if (!parse || guid == Guid.Empty)
                RecoverFrom(CurrentApplication);
        }

        /// <summary>
        /// Does nothing without a current application or when _UsageClient.BU(0) returns null;
        /// otherwise the result of _Server.D for that DataSet and the current application goes to
        /// ZWI.UU.
        /// </summary>
        internal void SetUsageUrl()
        {
            if (CurrentApplication == null)
                return;

            DataSet currentUsageUrl = _UsageClient.BU(0ul);
            if (currentUsageUrl != null)
            {
                ZWI.UU(WEB.U(243789), _Server.D(currentUsageUrl, CurrentApplication));
            }
        }

        /// <summary>
        /// The task is added to the list and its completion handler attached before O starts it, so
        /// StopTasks can reach it and a task that finishes at once is still removed. The handler
        /// removes it from whatever list the field holds then, so if the completion event fires
        /// after StopTasks, the removal finds nothing in the new list.
        /// </summary>
        internal void AddLoadTask(YCU.KCU task, object parameters = null, Action followUp = null, int estimatedMaxTasks = 1, int delay = 0)
        {
            YCU longRunningTask = new YCU();
            _LongRunningTasks.Add(longRunningTask);
            longRunningTask.WaitTimeForCompletion = estimatedMaxTasks;
            longRunningTask.DelayToStart = delay;
            longRunningTask.Z += delegate(object sender, TCU e)
            {
                _LongRunningTasks.Remove(longRunningTask);
                if (followUp != null)
                    followUp(); 
            };

            longRunningTask.O(task, parameters);
        }

        /// <summary>
        /// The list is swapped first, so tasks added while the old ones are terminated go into the
        /// new list and are not stopped. Clearing _contentDownloadThread makes a running download
        /// thread stop at its next identity check.
        /// </summary>
        internal void StopTasks()
        {
            var backstageLoadTasks = _LongRunningTasks;
            _LongRunningTasks = new List<YCU>();

            backstageLoadTasks.ForEach(TerminateTask);
            backstageLoadTasks.Clear();
            _contentDownloadThread = null;
        }
        #endregion

        #region "Framework methods and eventhandlers"
        /// <summary>
        /// Matches state keys starting with WEB.U(243868), compared culture-sensitively by
        /// StartsWith(string); used when backstage content is reset on an application switch.
        /// </summary>
        private static bool IsWizardStateKey(KeyValuePair<string, object> x)
        {
            return x.Key.StartsWith(WEB.U(243868));
        }

        /// <summary>
        /// SetWizardTheme's test: an item is the wizard viewer when its Widget equals FGI.R.
        /// </summary>
        private static bool IsWizardViewer(Pelvedor.ApplicationItem x)
        {
            return x.Widget == FGI.R;
        }

        /// <summary>
        /// Equal timestamps count as logged, so an item sharing the newest uploaded timestamp but
        /// arriving after that upload is filtered out.
        /// </summary>
        private bool IsAlreadyLogged(Logger.LogItem x)
        {
            return x.Timestamp <= lastLog;
        }

        private static long GetLogTimestamp(Logger.LogItem x)
        {
            return x.Timestamp;
        }

        /// <summary>
        /// StopTasks calls the parameterless O on each task; AddLoadTask starts tasks through the
        /// overload taking a task and parameters.
        /// </summary>
        private static void TerminateTask(YCU x)
        {
            x.O();
        }
        #endregion
    }
}
