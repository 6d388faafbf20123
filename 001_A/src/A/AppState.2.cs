namespace A {
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;

    using Pelvedor;
    using Pelvedor.DataModel;
    using Pelvedor.Services;

    /// <summary>
    /// Process-wide app state shared by the player; every member is static.
    /// </summary>
    internal static class AppState {
        /// <summary>
        /// 14 days × 24 hours × 60 minutes = 20160.
        /// </summary>
        internal const int TwoWeeksInMinutes = 20160;
        internal const string AppInfoKey = "AppInfo";
        internal const string Code1000AA = "1000AA";
        internal const string Code1000AB = "1000AB";
        internal static readonly long StartTicks;
        private static readonly TimeSpan UpdateCheckInterval;
        private static JAT itemStore;
        private static GPT listStore;
        internal static string DefaultText = BWU.J(483301);
        internal static string AlternateText = BWU.J(483402);
        private static DateTime nextUpdateCheck;
        private static bool isFlagged;
        private static AMEnvironment environment;
        private static AMEnvironment? initialEnvironment;
        private static string[] specialImageKeys;

        private static bool currentItemIsLocked;
        private static CDT currentTemplate;
        private static QUT mitaDex;

        static AppState() {
            var now = DateTime.UtcNow;
            StartTicks = now.Ticks;
            UpdateCheckInterval = new TimeSpan(1, 0, 0);
            // Setting the first check one hour in the past makes the first CheckForUpdate call run
            // at once.
            nextUpdateCheck = DateTime.Now.AddHours(-1);
            Settings = ZRT.D;
            specialImageKeys = new[] {
                BWU.J(483560), BWU.J(86908), BWU.J(483577),
                BWU.J(483594)
            };
        }

        /// <summary>
        /// Branding is read on each access rather than cached.
        /// </summary>
        public static string Branding => Pelvedor.RuntimeInfo.SD.Branding;

        internal static bool CurrentItemIsLocked {
            get => currentItemIsLocked;
            set => currentItemIsLocked = value;
        }

        /// <summary>
        /// The item store is fetched lazily so the service container does not need to be ready when
        /// the type first loads.
        /// </summary>
        internal static XGT CurrentItem {
            get {
                if (itemStore == null) {
                    itemStore = TET.cu_.O<JAT>();
                }
                return itemStore.LJ;
            }
            set {
                // While locked, assignments are ignored without any error.
                if (CurrentItemIsLocked) {
                    return;
                }
                if (itemStore == null) {
                    itemStore = TET.cu_.O<JAT>();
                }
                itemStore.KT(value);
            }
        }

        internal static CMSListContent CurrentList {
            get {
                if (listStore == null) {
                    listStore = TET.cu_.O<GPT>();
                }
                return listStore.V;
            }
            set {
                if (listStore == null) {
                    listStore = TET.cu_.O<GPT>();
                }
                listStore.WJ(value);
            }
        }

        internal static CDT CurrentTemplate {
            get => currentTemplate;
            set => currentTemplate = value;
        }

        internal static QUT MitaDex {
            get => mitaDex;
            set => mitaDex = value;
        }

        internal static AMEnvironment CurrentEnvironment {
            get => environment;
            // Only the first assignment is kept as the initial environment; later switches do not
            // change it.
            set {
                if (!initialEnvironment.HasValue) {
                    initialEnvironment = value;
                }
                environment = value;
            }
        }

        internal static AMEnvironment? InitialEnvironment => initialEnvironment;

        internal static double? Latitude { get; set; }

        internal static double? Longitude { get; set; }

        internal static bool IsTablet { get; set; }

        internal static void SetIsTablet(bool value) {
            IsTablet = false;
        }

        internal static ZRT Settings { get; set; }

        internal static bool IsExperimental => false;

        /// <summary>
        /// Dates after February 1, 2015 count as newer; with no application info this returns true.
        /// </summary>
        internal static bool IsCreatedAfterFebruary2015 {
            get {
                if (MitaDex.UT != null) {
                    return MitaDex.UT.CreatedOn > new DateTime(2015, 2, 1);
                }
                return true;
            }
        }

        internal static bool IsFlagged {
            get => isFlagged;
            set => isFlagged = value;
        }

        internal static bool IsDebugLogging => false;

        public static bool IsKioskMode => false;

        /// <summary>
        /// Switching is never allowed when the app started in production; otherwise it depends on
        /// multi-app mode.
        /// </summary>
        public static bool AllowEnvironmentSwitch {
            get {
                AMEnvironment? environment = InitialEnvironment;
                if (environment.HasValue) {
                    if (InitialEnvironment.Value == AMEnvironment.Production) {
                        return false;
                    }
                }
                return IsMultiAppMode;
            }
        }

        public static bool IsTestMode {
            get {
                return false;
            }
        }

        public static bool IsTestModeActive {
            get {
                return IsTestMode;
            }
        }

        public static bool IsMultiAppMode => !QP.IU.SingleAppMode;

        public static bool HasProductSuffix => global::Android.OS.Build.Product.EndsWith(BWU.J(482757));

        public static bool HasSimulatorSetting => !string.IsNullOrEmpty(WP.IU.SimulatorConfiguration[BWU.J(482764)]);

        /// <summary>
        /// True only in multi-app mode, outside the simulator, for a user who is absent or is not a
        /// demo user.
        /// </summary>
        public static bool IsRegularMultiAppUser {
            get {
                if (IsMultiAppMode) {
                    if (!IsSimulator) {
                        if (AMUser.Current == null || !AMUser.Current.IsDemoUser) {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        public static bool IsSimulator {
            get {
                if (WP.IU == null) {
                    return false;
                }

                return WP.IU.IU;
            }
        }

        public static bool InLiveviewSession { get; set; }

        public static bool IsAppExpired { get; set; }

        public static bool IsStoreUpdateRequired { get; set; }

        /// <summary>
        /// A package name that cannot be read stays empty and falls through to the mode-based
        /// paths.
        /// </summary>
        internal static string UpdateInfoPath {
            get {
                string packageName = string.Empty;
                try {
                    packageName = AD.W.PackageName;
                }
                catch {
                }

                if (packageName.ToLower().StartsWith(string.Format(BWU.J(482781), Branding).ToLower()) || packageName.ToLower().StartsWith(string.Format(BWU.J(482814), Branding).ToLower()) || Regex.IsMatch(packageName, string.Format(BWU.J(482845), Branding).ToLower())) {
                    return BWU.J(482900);
                }
                if (IsMultiAppMode) {
                    return BWU.J(482943);
                }
                return BWU.J(482984);
            }
        }

        /// <summary>
        /// Returns null when the build configuration has no matching entry; a matching but badly
        /// formed date throws from ParseExact.
        /// </summary>
        internal static DateTime? GetBuildDate() {
            var match = Regex.Match(VET.BuildConfiguration, BWU.J(483021), RegexOptions.Multiline);
            if (match.Success) {
                if (match.Groups[BWU.J(483060)] != null) {
                    string text = match.Groups[BWU.J(483060)].Value.Trim();
                    return DateTime.ParseExact(text, BWU.J(483077), global::System.Globalization.CultureInfo.InvariantCulture);
                }
            }

            return null;
        }

        /// <summary>
        /// Clears the cached stores so they are fetched again, and makes the next update check run
        /// at once.
        /// </summary>
        internal static void Reset() {
            itemStore = null;
            listStore = null;
            nextUpdateCheck = DateTime.Now.AddHours(-1);
        }

        /// <summary>
        /// Size -2, -3 and 0 each select a fixed variant, other sizes below 1 select a default
        /// variant, and positive sizes are appended as a number, for example 120 gives a final
        /// segment of "120".
        /// </summary>
        internal static string GetImageUrl(string imageId, int size = -1, Guid? applicationId = null, bool option = false) {
            // Certain reserved keys always map to one fixed address before any id parsing happens.
            if (XHT.G(specialImageKeys, imageId, StringComparison.OrdinalIgnoreCase) >= 0) {
                return BWU.J(117756);
            }
            // Ids that do not parse to a non-empty Guid have no image address.
            if (DCT.amy(imageId) == Guid.Empty) {
                return null;
            }
            if (size == -2) {
                return string.Join(BWU.J(87704), MitaDex.ImageUrl, 0, imageId);
            }
            if (size == -3) {
                return string.Join(BWU.J(87704), MitaDex.ImageUrl, 0, imageId, BWU.J(483106));
            }
            if (size == 0) {
                return string.Join(BWU.J(87704), MitaDex.ImageUrl, 0, imageId, BWU.J(483117));
            }
            if (size < 1) {
                return string.Join(BWU.J(87704), MitaDex.ImageUrl, 0, imageId, BWU.J(483124));
            }
            return string.Join(BWU.J(87704), MitaDex.ImageUrl, 0, imageId, size.ToString());
        }

        /// <summary>
        /// Runs at most once per hour unless ignoreInterval is set; the next check time is moved
        /// forward before the request, so a failed check still waits for the full interval.
        /// </summary>
        internal static void CheckForUpdate(Action<string> callback, bool ignoreInterval = false) {
            try {
                if (!ignoreInterval) {
                    if (nextUpdateCheck >= DateTime.Now) {
                        return;
                    }
                }
                nextUpdateCheck = DateTime.Now.Add(UpdateCheckInterval);
                string updateUrl = Path.Combine(MitaDex.BaseUrl, UpdateInfoPath).Replace(BWU.J(239936), BWU.J(240516));
                var updateUri = new Uri(updateUrl);
                // Version and branding are added only when the URL has no query string yet.
                if (updateUri != null && string.IsNullOrEmpty(updateUri.Query)) {
                    updateUrl = string.Format(BWU.J(483137), updateUrl, VET.AppVersion, Branding ?? string.Empty);
                }
                string response = string.Empty;

                var worker = new DOJ();
                // The completion handler reads the response captured by the background work; an
                // empty response, for example after a failed download, does nothing.
                worker.H += (sender, args) => {
                    if (string.IsNullOrEmpty(response)) {
                        return;
                    }
                    try {
                        int index = response.IndexOf(BWU.J(502455));
                        // Any text before the marker is dropped so the XML parser starts at the
                        // document.
                        if (index > 0) {
                            response = response.Substring(index);
                        }
                        XElement updateInfo = HVT.G(response).Element(XName.Get(BWU.J(242586)));
                        Version latestVersion;
                        if (Version.TryParse(updateInfo.Attribute(XName.Get(BWU.J(246432))).Value, out latestVersion)) {
                            if (VET.AppVersion < latestVersion) {
                                PET.TJ(BWU.J(596273), new object[] { latestVersion.ToString() });
                                // Only multi-app mode can mark a store update as required.
                                if (AppState.IsMultiAppMode) {
                                    bool isRequired = DCT.Q(QHT.N(updateInfo, BWU.J(596364), BWU.J(120527), true));
                                    if (isRequired) {
                                        VET.NJ(BWU.J(87043), latestVersion.ToString());
                                        AppState.IsStoreUpdateRequired = true;
                                    }
                                }
                                if (callback != null) {
                                    string updateMessage = updateInfo.Attribute(XName.Get(BWU.J(102289))).Value;
                                    callback.Invoke(updateMessage);
                                }
                            }
                        }
                    }
                    catch (Exception exception) {
                        PET.V(exception);
                        PET.O(BWU.J(596403), new object[0]);
                    }
                };

                // The download runs on the worker; exceptions are logged and rethrown to the
                // worker rather than handled here.
                worker.X((progress, state) => {
                    try {
                        var webClient = new WebClient();
                        response = webClient.DownloadString(updateUrl);
                        webClient.Dispose();
                    }
                    catch (Exception exception) {
                        PET.V(exception);
                        throw;
                    }
                }, null);
            }
            catch {
                PET.O(BWU.J(483228), new object[0]);
            }
        }

        /// <summary>
        /// Values that are empty, blank after trimming leading whitespace, or start with the given
        /// prefix are returned without being turned into image addresses.
        /// </summary>
        internal static string ResolveImageUrl(string value, int size = 0, Guid? applicationId = null) {
            if (string.IsNullOrEmpty(value)) {
                return value;
            }
            string trimmed = value.TrimStart(' ', '\n', '\t');
            string safeUrl = trimmed;
            if (string.IsNullOrEmpty(safeUrl) || value.StartsWith(BWU.J(108445), StringComparison.OrdinalIgnoreCase)) {
                return safeUrl;
            }
            return GetImageUrl(value, size, applicationId, false);
        }

        /// <summary>
        /// Service accessors are lazy, so each service is resolved from the container on first use
        /// and then reused.
        /// </summary>
        internal static class Services {
            #region static fields

            static Lazy<YAT> yatService;
            static Lazy<VDT> vdtService;
            static Lazy<JAT> itemStoreService;
            static Lazy<XLJ> xljService;
            static Lazy<BLJ> bljService;
            static Lazy<BLT> bltService;
            static Lazy<GPT> listStoreService;
            static Lazy<ZOT> zotService;
            static Lazy<AGU> aguService;
            static Lazy<HWJ> hwjService;
            static Lazy<MWJ> mwjService;
            static Lazy<ZGU> zguService;
            static Lazy<HGU> hguService;
            static Lazy<IShareService> shareService;
            static Lazy<OAJ> oajService;

            #endregion

            #region static ctor

            static Services() {
                Initialize();
            }

            #endregion
            #region properties

            internal static HWJ HwjService => hwjService.Value;

            internal static JAT ItemStore => itemStoreService.Value;

            internal static XLJ XljService => xljService.Value;

            internal static BLJ BljService => bljService.Value;

            internal static BLT BltService => bltService.Value;

            /// <summary>
            /// Resolved on every access, keyed by the current store's id; without one a shared
            /// default instance is used.
            /// </summary>
            internal static MLT MltService {
                get {
                    if (ItemStore.SJ != null) {
                        return TET.cu_.O<MLT>(ItemStore.SJ.Id);
                    }
                    return RLT.Instance;
                }
            }

            internal static GPT ListStore => listStoreService.Value;

            internal static AGU AguService => aguService.Value;

            internal static MWJ MwjService => mwjService.Value;

            internal static ZGU ZguService => zguService.Value;

            internal static HGU HguService => hguService.Value;

            internal static ZOT ZotService => zotService.Value;

            internal static IShareService ShareService => shareService.Value;

            internal static OAJ OajService => oajService.Value;

            #endregion

            #region static methods

            internal static void Initialize() {
                Register<JAT>(out itemStoreService);
                Register<YAT>(out yatService);
                Register<VDT>(out vdtService);
                Register<BLT>(out bltService);
                Register<XLJ>(out xljService);
                Register<BLJ>(out bljService);
                Register<GPT>(out listStoreService);
                Register<ZOT>(out zotService);
                Register<AGU>(out aguService);
                Register<ZGU>(out zguService);
                Register<HGU>(out hguService);
                Register<IShareService>(out shareService);
                Register<MWJ>(out mwjService);
                Register<HWJ>(out hwjService);
                Register<OAJ>(out oajService);
            }

            /// <summary>
            /// The Lazy wrapper defers resolution, while the check below only logs, and breaks in
            /// the debugger, when the type is not registered yet.
            /// </summary>
            static void Register<TService>(out Lazy<TService> service) {
                service = new Lazy<TService>(new Func<TService>(TET.cu_.O<TService>));
                #region Sanity check

                if (!TET.cu_.X(typeof(TService))) {
                    PET.O(BWU.J(483609), new object[] { typeof(TService).FullName });
                    if (Debugger.IsAttached) {
                        Debugger.Break();
                    }
                }

                #endregion
            }
            #endregion

        }
    }
}
