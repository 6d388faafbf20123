/*
 * Holds app-wide static state: fixed constants, settings, the current list, and environment and
 * mode flags used across the app. The list accessor and the nested Services class both resolve
 * their objects from the default service locator on first use and cache them for later calls. Most
 * mode flags are fixed at false, while environment switching, update paths and the simulator check
 * depend on the initial environment, multi-app mode, package name and simulator configuration.
 */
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

    internal static partial class AppState {
        /// <summary>
        /// 14 days × 24 hours × 60 minutes = 20160.
        /// </summary>
        internal const int TwoWeeksInMinutes = 20160;
        internal const string AppInfoKey = "AppInfo";
        internal const string Code1000AA = "1000AA";
        internal const string Code1000AB = "1000AB";
        /// <summary>
        /// Assigned one hour in the static constructor.
        /// </summary>
        private static readonly TimeSpan UpdateCheckInterval;
        private static JAT itemStore;
        private static GPT listStore;
        /// <summary>
        /// Both texts are resolved once during type initialization and are writable static fields,
        /// so other code can replace them.
        /// </summary>
        internal static string DefaultText = BWU.J(483301);
        internal static string AlternateText = BWU.J(483402);
        /// <summary>
        /// Starts one hour before the local time at type initialization, so it is already in the
        /// past on first use.
        /// </summary>
        private static DateTime nextUpdateCheck;
        private static string[] specialImageKeys;


        /// <summary>
        /// Runs once before the first use of AppState; StartTicks is taken from UTC while
        /// nextUpdateCheck is based on local time.
        /// </summary>
        static AppState() {
            var now = DateTime.UtcNow;
            StartTicks = now.Ticks;
            UpdateCheckInterval = new TimeSpan(1, 0, 0);
            nextUpdateCheck = DateTime.Now.AddHours(-1);
            Settings = ZRT.D;
            specialImageKeys = new[] {
                BWU.J(483560), BWU.J(86908), BWU.J(483577),
                BWU.J(483594)
            };
        }




        /// <summary>
        /// The first get or set resolves GPT from the service locator and caches it in listStore;
        /// reads return its V and writes go through WJ.
        /// </summary>
        internal static CMSListContent CurrentList {
            get {
                if (listStore == null) {
                    listStore = Pelvedor.IoC.ServiceLocator.Default.Resolve<GPT>();
                }
                return listStore.V;
            }
            set {
                if (listStore == null) {
                    listStore = Pelvedor.IoC.ServiceLocator.Default.Resolve<GPT>();
                }
                listStore.WJ(value);
            }
        }








        internal static void SetIsTablet(bool value) {
            IsTablet = false;
        }

        internal static ZRT Settings { get; set; }

        internal static bool IsExperimental => false;



        internal static bool IsDebugLogging => false;

        public static bool IsKioskMode => false;

        /// <summary>
        /// A Production initial environment always blocks switching; with no initial environment or
        /// any other value, the result follows IsMultiAppMode.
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


        public static bool HasProductSuffix => global::Android.OS.Build.Product.EndsWith(BWU.J(482757));

        public static bool HasSimulatorSetting => !string.IsNullOrEmpty(WP.IU.SimulatorConfiguration[BWU.J(482764)]);

        /// <summary>
        /// True only in multi-app mode, outside the simulator, and when there is no current user or
        /// that user is not a demo user.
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

        /// <summary>
        /// A missing WP.IU counts as not running in the simulator.
        /// </summary>
        public static bool IsSimulator {
            get {
                if (WP.IU == null) {
                    return false;
                }

                return WP.IU.IU;
            }
        }




        /// <summary>
        /// Any exception while reading the package name leaves it empty, so the checks below
        /// compare against an empty string. Package matches take precedence over multi-app mode,
        /// which takes precedence over the default path.
        /// </summary>
        internal static string UpdateInfoPath {
            get {
                string packageName = string.Empty;
                try {
                    packageName = AD.W.PackageName;
                }
                catch {
                }

                // The two prefix checks lowercase both sides; the regex check lowercases only the
                // pattern built from Branding.
                if (packageName.ToLower().StartsWith(string.Format(BWU.J(482781), Branding).ToLower()) || packageName.ToLower().StartsWith(string.Format(BWU.J(482814), Branding).ToLower()) || Regex.IsMatch(packageName, string.Format(BWU.J(482845), Branding).ToLower())) {
                    return BWU.J(482900);
                }
                if (IsMultiAppMode) {
                    return BWU.J(482943);
                }
                return BWU.J(482984);
            }
        }






        internal static partial class Services {
            #region static fields

            /// <summary>
            /// Each property below reads Value, so its field must be assigned, for example by
            /// Register, before first access; Lazy then resolves once and caches the instance.
            /// </summary>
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


            #endregion
            #region properties

            internal static HWJ HwjService => hwjService.Value;

            internal static JAT ItemStore => itemStoreService.Value;

            internal static XLJ XljService => xljService.Value;

            internal static BLJ BljService => bljService.Value;

            internal static BLT BltService => bltService.Value;

            /// <summary>
            /// Not cached: each access resolves MLT keyed by the item store's SJ.Id, or returns
            /// RLT.Instance when SJ is null.
            /// </summary>
            internal static MLT MltService {
                get {
                    if (ItemStore.SJ != null) {
                        return Pelvedor.IoC.ServiceLocator.Default.Resolve<MLT>(ItemStore.SJ.Id);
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


            internal static OAJ OajService => oajService.Value;

            #endregion

            #region static methods


            /// <summary>
            /// Resolution is deferred until the first Value read, but the registration check runs
            /// immediately. A missing registration is logged with the type's full name and breaks
            /// into an attached debugger, yet the Lazy is still assigned.
            /// </summary>
            static void Register<TService>(out Lazy<TService> service) {
                service = new Lazy<TService>(new Func<TService>(Pelvedor.IoC.ServiceLocator.Default.Resolve<TService>));
                #region Sanity check

                if (!Pelvedor.IoC.ServiceLocator.Default.IsTypeRegistered(typeof(TService))) {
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
