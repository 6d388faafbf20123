/*
 * Selects, updates and launches applications identified by drawing number. The first constructed
 * KXL becomes the static instance. LoadApplication usually leads either to StartApplication, which
 * checks installed data on a background thread, or to StartUpdate, which runs a JPL worker whose
 * completion arrives in OnUpdateCompleted. LaunchApplication normally waits for loaded data and a
 * ready user interface, then checks the visual tree, applies themes and content, and hands over to
 * RunApplication. The flags updateRequired, dataLoaded, userInterfaceReady and launchCancelled,
 * plus drawingNumber and Launching, are shared across these steps and threads, and ResetState
 * clears the four flags when a load or start begins.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Text.RegularExpressions;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.IO;

using Pelvedor;
using Pelvedor.Scripting;
using Pelvedor.DataModel;

namespace A
{
    internal class KXL
    {
        /// <summary>
        /// Set by the first constructor to run and read through Instance, both under syncRoot.
        /// ResetInstance clears it so the next constructor takes over the role.
        /// </summary>
        protected static KXL instance;

        protected static object syncRoot = new object();

        private string startParameters = string.Empty;

        /// <summary>
        /// Name of the simulator settings file. LoadSimulatorConfiguration looks for it first under
        /// a fixed directory and then by this name alone.
        /// </summary>
        private static readonly string simulatorConfigurationFile = OJK.N(105989);

        private DateTime updateStarted;

        /// <summary>
        /// Drawing number of the application being loaded or updated. LoadApplication and
        /// StartApplication set it, and StartUpdate and OnUpdateCompleted work on it.
        /// </summary>
        protected string drawingNumber = null;

        /// <summary>
        /// Held by StartApplication while it sets up a load, and again by the load thread while it
        /// checks installed data, so these steps never overlap.
        /// </summary>
        private object loadLock;

        /// <summary>
        /// Set by OnUserInterfaceReady, the callback passed to the loading or splash screen, or by
        /// SkipUpdate. LaunchApplication waits for it.
        /// </summary>
        protected bool userInterfaceReady = false;

        /// <summary>
        /// Set when installed data is missing or unusable, or when LoadApplication falls through to
        /// an update; RunApplication clears it. While it is set, LaunchApplication skips its wait
        /// and OnUpdateCompleted reloads after the update.
        /// </summary>
        protected bool updateRequired = false;

        /// <summary>
        /// Set by the load thread in StartApplication after its checks complete without an
        /// exception.
        /// </summary>
        protected bool dataLoaded = false;

        /// <summary>
        /// Set by SkipUpdate when it cannot launch. It stops LaunchApplication from waiting or
        /// running the application, and stops OnUpdateCompleted from reloading.
        /// </summary>
        protected bool launchCancelled = false;

        /// <summary>
        /// True from ApplyContent until OnContentApplied. While it is true, OnApplicationSelected
        /// raises no event.
        /// </summary>
        private bool applyingContent = false;

        private System.Guid startLocation;

        private static QIN appManager;

        private static HJN dataService;

        /// <summary>
        /// Thread started by StartApplication. The thread sets this field back to null when it
        /// finishes.
        /// </summary>
        private static Thread loadThread = null;

        /// <summary>
        /// Counts StartApplication calls. Each load thread receives the count as its state and
        /// compares it afterwards to see whether a newer request came in.
        /// </summary>
        internal static int LoadRequestCount = 0;

        private ApplicationInfo currentApplication;

        private FOL configuration;

        private bool debuggingEnabled = false;

        /// <summary>
        /// Drawing number currently being launched, or empty. LaunchApplication refuses a second
        /// launch of the same number while it is set, and each failure path clears it.
        /// </summary>
        private string launching;

        private bool singleAppMode = false;

        /// <summary>
        /// Created in Initialize and replaced for each update by StartUpdate. OnUpdateCompleted
        /// sets it to null.
        /// </summary>
        private JPL worker = null;

        private bool startInDesignBlock = false;

        private string imageLocation = null;

        /// <summary>
        /// Location that OnUpdateCompleted moves into StartLocation after a successful update, but
        /// only when no start location is set.
        /// </summary>
        private Guid afterUpdateLocation;

        /// <summary>
        /// Settings filled by LoadSimulatorConfiguration. IsSimulator only checks whether a certain
        /// key is present.
        /// </summary>
        private FOL simulatorConfiguration;

        /// <summary>
        /// Passes verbose as true, so Logger output starts at Debug level.
        /// </summary>
        internal KXL(Type startType) : this(startType, true)
        {
        }

        /// <summary>
        /// Only the first instance registers itself as the singleton and resolves the services.
        /// Later instances still run the setup below, so none keeps null configuration, worker
        /// or load lock.
        /// </summary>
        internal KXL(Type startType, bool verbose)
        {
            lock (KXL.syncRoot)
            {
                if (KXL.instance == null)
                {
                    KXL.instance = this;

                    Pelvedor.IoC.ServiceLocator.Default.RegisterByServiceRegistrationAttribute(NZL.AllTypes);
                    appManager = Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN>();
                    dataService = Pelvedor.IoC.ServiceLocator.Default.Resolve<HJN>();
                }
            }

            // Both settings objects must exist before Initialize runs, because Initialize loads
            // simulator settings into SimulatorConfiguration and locks on it.
            Configuration = new FOL();

            SimulatorConfiguration = new FOL();

            Initialize(verbose, startType);

            loadLock = new object();

            // Runs last, after the worker, the settings and the lock are in place, so an override
            // sees a fully built object.
            OnInitialized();
        }

        internal static KXL Instance
        {
            get
            {
                // Reads under syncRoot, so the reader sees the value the constructor wrote under
                // the same lock.
                lock (syncRoot)
                {
                    return instance;
                }
            }
        }

        internal string ConfiguredDrawingNumber
        {
            get
            {
                // Outside single-app mode, or when the key is missing, the result is an empty
                // string rather than null.
                if (SingleAppMode)
                {
                    if (Configuration != null)
                    {
                        if (Configuration.ContainsKey(OJK.N(101690)))
                        {
                            return Configuration[OJK.N(101690)];
                        }
                    }
                }

                return string.Empty;
            }
        }

        internal string StartParameters
        {
            get
            {
                return startParameters;
            }
            set
            {
                // Only a real change triggers the YK.QL call, which receives both the old and the
                // new value.
                if (value != startParameters)
                {
                    YK.QL(OJK.N(101703), GSL.Q(startParameters, OJK.N(56492)), GSL.Q(value, OJK.N(56492)));
                }

                startParameters = value;
            }
        }

        internal string DrawingNumber
        {
            get
            {
                return drawingNumber;
            }
        }

        internal DateTime UpdateStarted
        {
            get
            {
                return updateStarted;
            }
            private set
            {
                updateStarted = value;
            }
        }

        internal ApplicationInfo CurrentApplication
        {
            get
            {
                return currentApplication;
            }
            private set
            {
                if (value != currentApplication)
                {
                    YK.V(OJK.N(101754), currentApplication == null ? OJK.N(56492) : currentApplication.DrawingNo, value == null ? OJK.N(56492) : value.DrawingNo);
                }

                currentApplication = value;
            }
        }

        internal FOL Configuration
        {
            get
            {
                return configuration;
            }
            set
            {
                configuration = value;
            }
        }

        internal bool DebuggingEnabled
        {
            get
            {
                return debuggingEnabled;
            }
            private set
            {
                debuggingEnabled = value;
            }
        }

        internal string Launching
        {
            get
            {
                return launching;
            }
            set
            {
                launching = value;
            }
        }

        internal bool SingleAppMode
        {
            get
            {
                return singleAppMode;
            }
            set
            {
                singleAppMode = value;
            }
        }

        internal JPL Worker
        {
            get
            {
                return worker;
            }
            private set
            {
                worker = value;
            }
        }

        internal bool StartInDesignBlock
        {
            get
            {
                return startInDesignBlock;
            }
            private set
            {
                startInDesignBlock = value;
            }
        }

        internal string ImageLocation
        {
            get => imageLocation;
            set => imageLocation = value;
        }

        internal Guid StartLocation
        {
            get
            {
                return startLocation;
            }
            set
            {
                if (value != startLocation)
                {
                    YK.U(OJK.N(14115), OJK.N(101795), startLocation, value);
                }

                // Every assignment clears StartInDesignBlock. SetStartLocation therefore assigns
                // the location first and the flag second.
                startLocation = value;
                StartInDesignBlock = false;
            }
        }

        internal Guid AfterUpdateLocation
        {
            get => afterUpdateLocation;
            set => afterUpdateLocation = value;
        }

        internal string this[string key]
        {
            get
            {
                // Absent keys give null instead of throwing. The setter adds a key or overwrites
                // it.
                if (Configuration.ContainsKey(key))
                {
                    return Configuration[key];
                }

                return null;
            }
            set
            {
                Configuration[key] = value;
            }
        }

        internal FOL SimulatorConfiguration
        {
            get
            {
                return simulatorConfiguration;
            }
            set
            {
                simulatorConfiguration = value;
            }
        }

        internal bool IsSimulator
        {
            get
            {
                string value = null;

                if (SimulatorConfiguration != null)
                {
                    // Only the presence of the key counts; its value is ignored.
                    return SimulatorConfiguration.TryGetValue(OJK.N(101846), out value);
                }

                return false;
            }
        }

        internal event UnhandledExceptionEventHandler UnhandledException;

        internal event Action<string> ApplicationNotFound;

        internal event Action<ApplicationInfo> ApplicationSelected;

        internal event Action<ApplicationInfo> ApplicationLaunched;

        internal event Action<ApplicationInfo> ApplicationUpdated;

        internal event Action<ApplicationInfo> ApplicationReloaded;

        internal event Action<ApplicationInfo> UpdateFailed;

        internal event Action<ApplicationInfo> ApplicationInvalid;

        internal event Action<ApplicationInfo> LaunchFailed;

        internal event EventHandler<MPL> UpdateProgress;

        internal event EventHandler UpdateFinished;

        internal event Action<string> ApplicationRemoved;

        internal event Action<ApplicationInfo> ContentApplied;

        internal event Action<string> RequestReceived;

        /// <summary>
        /// After this, the next constructed KXL registers itself as the singleton again and re-runs
        /// service registration and lookups.
        /// </summary>
        internal static void ResetInstance()
        {
            instance = null;
        }

        internal void SetStartLocation(Guid location, bool inDesignBlock = false)
        {
            StartLocation = location;

            // Set after StartLocation, because that setter resets this flag.
            StartInDesignBlock = inDesignBlock;
        }

        protected virtual void Initialize(bool verbose, Type startType)
        {
            // Attached once for each constructed KXL, since every constructor calls Initialize.
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

            TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;

            Assembly assembly = Assembly.GetExecutingAssembly();

            LoadSimulatorConfiguration();

            MOL.ML(assembly);

            // When UBL.RL holds, a stored required version is compared with the running version.
            // Example: a stored 2.1 with app version 2.0 sets IsStoreUpdateRequired; with app 2.1
            // or newer the stored value is cleared instead. Text that does not parse leaves the
            // flag false.
            if (UBL.RL)
            {
                UBL.IsStoreUpdateRequired = false;

                Version requiredVersion = null;

                if (Version.TryParse(MOL.YL(OJK.N(101863), ""), out requiredVersion))
                {
                    if (MOL.AppVersion < requiredVersion)
                    {
                        UBL.IsStoreUpdateRequired = true;
                    }
                    else
                    {
                        MOL.ML(OJK.N(101863), "");
                    }
                }
            }

            // A null startType leaves ASL.T unchanged.
            if (startType != null)
            {
                ASL.T = startType;
            }

            Logger.DebugConsole = verbose;

            // Verbose mode logs from Debug upward. Otherwise only errors are logged.
            Logger.MinOutputLevel = verbose ? Logger.Level.Debug : Logger.Level.Error;

            // Worker starts out non-null, which lets SkipUpdate proceed outside single-app mode
            // before any update has run.
            Worker = new JPL();

            // The script parse runs in the background, and any exception it throws is swallowed,
            // so it cannot stop construction.
            Task.Run(delegate
            {
                try
                {
                    ScriptEngine.Parse(OJK.N(564152));
                }
                catch
                {
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// With applicationChanged false, CurrentApplication and drawingNumber are also cleared;
        /// with true they are kept. StartParameters and the four launch flags are always cleared,
        /// so a caller that needs the parameters must save them first, as LoadApplication does.
        /// </summary>
        protected virtual void ResetState(bool applicationChanged = true)
        {
            if (!applicationChanged)
            {
                CurrentApplication = null;

                drawingNumber = string.Empty;
            }

            StartParameters = string.Empty;

            userInterfaceReady = updateRequired = dataLoaded = launchCancelled = false;
        }

        private void StartUpdate(bool silent = false, bool force = false)
        {
            // YXL.D.D holds the update already running, if any. Its drawing number decides whether
            // that update is kept.
            QSL running = YXL.D.D;

            if (running != null)
            {
                // Same drawing number: without updateRequired, the running update is left alone
                // and no worker is created; with it, a new update starts anyway.
                if (running.DrawingNumber == drawingNumber)
                {
                    if (!updateRequired)
                    {
                        YK.QL(OJK.N(101910), drawingNumber);
                        return;
                    }

                    YK.QL(OJK.N(101965), drawingNumber);
                }
                else
                {
                    YK.QL(OJK.N(102038), running.DrawingNumber, drawingNumber);

                    // Different drawing number: the current worker gets Worker.O() before it is
                    // replaced.
                    if (Worker != null)
                    {
                        Worker.O();
                    }
                }
            }

            YK.H(OJK.N(14115), OJK.N(102097), drawingNumber);

            // The new QSL records drawing number, force and silent for this run. OnUpdateCompleted
            // reads it back and clears it.
            YXL.D.D = new QSL(drawingNumber, force, silent);

            Worker = new JPL();
            // Worker progress is forwarded to UpdateProgress through OnWorkerProgress. Completion
            // goes to OnUpdateCompleted with the silent flag captured here.
            Worker.R += OnWorkerProgress;

            Worker.W += delegate (object sender, IPL result)
            {
                YK.H(OJK.N(14115), OJK.N(564285), new object[] { drawingNumber, result != null && !result.Cancelled && result.Error == null ? string.Empty : OJK.N(564326) });
                OnUpdateCompleted(silent, result);
            };

            var started = Worker.O(drawingNumber);
        }

        private void OnUpdateCompleted(bool silent, IPL result)
        {
            // Worker and YXL.D.D are cleared first, even for cancelled results, so the next
            // StartUpdate starts fresh. previous keeps the finished run's drawing number.
            Worker = null;
            QSL previous = YXL.D.D;
            YXL.D.D = null;

            Regex matcher = new Regex(OJK.N(102134), RegexOptions.Compiled);

            // A cancelled result ends here with no event raised.
            if (result.Cancelled)
            {
                return;
            }

            bool failed = result.Error != null;

            // When Updates is present, it alone decides failure: the list must be non-empty, and
            // either its first line contains a marker or some line matches matcher. Example: an
            // empty list gives false; a list whose third line matches gives true.
            if (result.Updates != null)
            {
                failed = result.Updates.Count > 0 && (result.Updates[0].Contains(OJK.N(102243)) || result.Updates.Any(line => matcher.IsMatch(line)));
            }

            if (failed)
            {
                // An error result raises UpdateFailed only when no application is current, using
                // ApplicationInfo.Empty and the error text.
                if (result.Error != null)
                {
                    YK.G(result.Error);

                    if (CurrentApplication == null)
                    {
                        OnUpdateFailed(ApplicationInfo.Empty, result.Error.ToString());
                    }

                    return;
                }

                // Each matching line is reduced to its two named groups. One particular error code
                // raises UpdateFinished, removes the application and ends the method.
                foreach (var key in result.Updates.Select(line => new { ErrorCode = line, match = matcher.Match(line) }).Where(entry => entry.match.Success).Select(entry => new { ErrorCode = entry.match.Groups[OJK.N(133380)].Value, Description = entry.match.Groups[OJK.N(54468)].Value }).ToList())
                {
                    if (key.ErrorCode == OJK.N(102330))
                    {
                        UpdateFinished?.Invoke(this, EventArgs.Empty);

                        RemoveApplication(previous.DrawingNumber);

                        return;
                    }

                    YK.U(OJK.N(102337));
                }

                // Any other failure is reported as the application not being found, using the
                // drawing number of the finished run.
                OnApplicationNotFound(previous.DrawingNumber);

                return;
            }

            // && binds tighter than ||, so this reads as (not cancelled and at least one update
            // line) or (not cancelled and updateRequired). Example: launchCancelled false, Updates
            // empty and updateRequired true gives true.
            if (!launchCancelled && result.Updates != null && result.Updates.Count > 0 || (!launchCancelled && updateRequired))
            {
                OnApplicationUpdated(CurrentApplication ?? ApplicationInfo.Empty);

                // A visible update of the application already shown reloads it in place, through
                // the callback given to appManager.IL.
                if (!updateRequired && !silent)
                {
                    if (appManager.G == CurrentApplication)
                    {
                        appManager.IL(delegate (QIN manager)
                        {
                            // The callback does nothing when manager.G is null or Empty.
                            if (manager.G == null || manager.G == ApplicationInfo.Empty)
                            {
                                return;
                            }

                            manager.G.GT();

                            OnApplicationReloaded(manager.G);

                            if (manager.U != null && manager.G.VisualRoot != null)
                            {
                                Guid? parentId = manager.U.ParentID;

                                if (parentId.HasValue && parentId.Value == manager.G.VisualRoot.Id)
                                {
                                    manager.TL();
                                }
                            }
                        });
                    }
                }

                YK.H(OJK.N(14115), OJK.N(102467));

                // A pending after-update location replaces StartLocation only if none is set. It
                // is then cleared, so it applies once.
                if (AfterUpdateLocation != System.Guid.Empty)
                {
                    if (StartLocation == Guid.Empty)
                    {
                        StartLocation = AfterUpdateLocation;

                        AfterUpdateLocation = Guid.Empty;
                    }
                }

                // The application is loaded again with the drawing number the update ran for,
                // neither forced nor silent.
                LoadApplication(drawingNumber, false, false);
            }
            else
            {
                // No update lines and nothing required: only UpdateFinished is raised.
                UpdateFinished?.Invoke(this, EventArgs.Empty);
            }
        }

        private async void LaunchApplication(string drawingNumber = "")
        {
            OnLaunchStarting();

            // An empty argument falls back to the current application's drawing number. With no
            // current application, nothing launches.
            if (string.IsNullOrEmpty(drawingNumber))
            {
                if (CurrentApplication == null)
                {
                    YK.G(OJK.N(564341));
                    return;
                }

                drawingNumber = CurrentApplication.DrawingNo;
            }

            // A launch of the same drawing number already in progress is ignored, comparing
            // case-insensitively. Launching stays set until the launch ends or fails.
            if (GSL.Q(Launching, string.Empty).Equals(drawingNumber, StringComparison.OrdinalIgnoreCase))
            {
                YK.QL(OJK.N(564396), drawingNumber);

                return;
            }

            Launching = drawingNumber;

            // Unless an update is required or the launch was cancelled, this polls every 250 ms
            // until both the data and the user interface are ready.
            if (!updateRequired && !launchCancelled)
            {
                while (!dataLoaded || !userInterfaceReady)
                {
                    await Task.Delay(250);
                }
            }

            PrepareApplication(drawingNumber);

            // Each check below raises LaunchFailed, plus ApplicationInvalid for structural
            // problems, and returns. Those handlers clear Launching.
            if (appManager == null || !appManager.V(drawingNumber))
            {
                OnLaunchFailed(CurrentApplication ?? ApplicationInfo.Empty.OT(), AK.J[OJK.N(318253)]);

                return;
            }

            if (UBL.MitaDex.QN == null)
            {
                OnLaunchFailed(CurrentApplication ?? ApplicationInfo.Empty.OT(), AK.J[OJK.N(564465)]);

                OnApplicationInvalid(CurrentApplication ?? ApplicationInfo.Empty.OT(), OJK.N(564558));

                return;
            }

            GPL visualRoot = UBL.MitaDex.QN.VisualRoot;
            if (visualRoot == null)
            {
                OnLaunchFailed(CurrentApplication ?? ApplicationInfo.Empty.OT(), AK.J[OJK.N(318467)]);

                OnApplicationInvalid(CurrentApplication ?? ApplicationInfo.Empty.OT(), OJK.N(564591));

                return;
            }

            // The theme element is the first child of the visual root with a particular widget.
            // Without it the launch fails.
            GPL themeElement = visualRoot.Children == null ? null : visualRoot.Children.FirstOrDefault(child => child.Widget == OJK.N(10699));

            if (themeElement == null)
            {
                OnLaunchFailed(CurrentApplication ?? ApplicationInfo.Empty.OT(), AK.J[OJK.N(318663)]);

                OnApplicationInvalid(CurrentApplication ?? ApplicationInfo.Empty.OT(), OJK.N(318663));

                return;
            }

            try
            {
                // The root theme is applied first, then each item's own theme under a key built
                // from its id; one widget type is skipped. All only walks every item, since the
                // lambda always returns true. Errors are caught, so a bad theme does not stop the
                // launch.
                XM.G(themeElement.Theme == null ? string.Empty : themeElement.Theme);
                var themesApplied = UBL.MitaDex.QN.Items.Where(
                    item => !string.IsNullOrEmpty(item.Theme ?? string.Empty) && item.Widget != OJK.N(10699)).All(
                    item =>
                    {
                        if (item.Widget != OJK.N(110328))
                        {
                            XM.G(item.Theme, true, (item.Id.ToString()) + OJK.N(2643));
                        }

                        return true;
                    });
            }
            catch (Exception e)
            {
                YK.G(e);
            }

            // The application object and its tree are checked again after theming, before the
            // start element is searched for.
            if (UBL.MitaDex.QN == null || UBL.MitaDex.QN.VisualRoot == null || UBL.MitaDex.QN.VisualRoot.Children == null)
            {
                OnLaunchFailed(CurrentApplication ?? ApplicationInfo.Empty, AK.J[OJK.N(564630)]);

                return;
            }

            GPL startElement = UBL.MitaDex.QN.VisualRoot.Children.FirstOrDefault(child => child.Widget == OJK.N(66761));

            if (startElement == null)
            {
                OnLaunchFailed(CurrentApplication ?? ApplicationInfo.Empty, AK.J[OJK.N(318763)]);

                return;
            }

            // A launch cancelled during the wait still clears Launching but runs nothing.
            if (!launchCancelled)
            {
                try
                {
                    // Inside the LOL scope, the start element takes the application name as its
                    // caption, content is applied, and RunApplication starts the application
                    // before UBL.MitaDex.AN() is called.
                    using (new LOL(OJK.N(564788), false))
                    {
                        startElement.Caption = UBL.MitaDex.QN.Name;
                        ApplyContent(startElement);

                        RunApplication(UBL.MitaDex.QN);
                        UBL.MitaDex.AN();
                    }
                }
                catch (Exception exception)
                {
                    // A failure here raises LaunchFailed with the exception message. The finally
                    // block clears Launching on both paths.
                    OnLaunchFailed(CurrentApplication ?? ApplicationInfo.Empty, exception.Message);

                    YK.H(OJK.N(104607), new object[] { (CurrentApplication ?? ApplicationInfo.Empty).DrawingNo, exception });
                }
                finally
                {
                    Launching = string.Empty;
                }
            }
            else
            {
                Launching = string.Empty;
            }
        }

        internal async void SkipUpdate()
        {
            // Outside single-app mode, with no worker, there is nothing to skip.
            if (Worker == null && !SingleAppMode)
            {
                return;
            }

            if (Worker != null)
            {
                Worker.O();
            }

            // In single-app mode this waits for dataLoaded in five steps of 100, 150, 250, 250 and
            // 250 ms, up to 1000 ms in total, skipping the remaining steps once the flag is set.
            if (SingleAppMode)
            {
                if (!dataLoaded)
                {
                    await Task.Delay(100);
                }

                if (!dataLoaded)
                {
                    await Task.Delay(150);
                }

                if (!dataLoaded)
                {
                    await Task.Delay(250);
                }

                if (!dataLoaded)
                {
                    await Task.Delay(250);
                }

                if (!dataLoaded)
                {
                    await Task.Delay(250);
                }
            }

            // With data loaded and no update required, the UI is marked ready and the current
            // application is launched. Otherwise launchCancelled is set, which LaunchApplication
            // and OnUpdateCompleted honour, and OnLaunchCancelled is called.
            if (dataLoaded && !updateRequired)
            {
                userInterfaceReady = true;

                LaunchApplication();
            }
            else
            {
                launchCancelled = true;

                OnLaunchCancelled();
            }
        }

        protected virtual void OnApplicationSelected(ApplicationInfo application)
        {
            // Selections made while ApplyContent is running are not announced.
            if (applyingContent)
            {
                return;
            }

            ApplicationSelected?.Invoke(application);
        }

        /// <summary>
        /// Does nothing here. LaunchApplication calls it first on every launch attempt.
        /// </summary>
        protected virtual void OnLaunchStarting()
        {
        }

        protected virtual void OnUserInterfaceReady()
        {
            // Passed as the completed callback to ShowLoading and ShowSplashscreen.
            // LaunchApplication waits on this flag.
            userInterfaceReady = true;
        }

        protected virtual void OnLaunchCancelled()
        {
        }

        private string ConvertPath(string path)
        {
            // Null or empty input comes back unchanged.
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }

            string suffix = string.Empty;

            // Paths with forward slashes go through two replacements before anything else.
            if (path.Contains('/'))
            {
                path = path.Replace(OJK.N(2643), OJK.N(102518)).Replace(OJK.N(25964), OJK.N(2643));
            }

            // A '!' after the first character and before the last splits off a suffix that is kept
            // for the end. Example: "ab!c" gives path "ab" and suffix "!c", while "ab!" and "!ab"
            // keep the whole text as the path.
            int index = path.LastIndexOf('!');

            if (index > 0)
            {
                if (index < path.Length - 1)
                {
                    suffix = path.Substring(index);

                    path = path.Substring(0, index);
                }
            }

            path = path.Replace(OJK.N(102521), OJK.N(2643)).Replace(OJK.N(102548), OJK.N(2643));

            if (path.StartsWith(OJK.N(102587)))
            {
                path = path.Substring(OJK.N(102587).Length);
            }

            // Parts are split at dots with empty parts dropped, so "a..b" gives two parts. Each
            // part is formatted, the parts are joined, and the suffix is appended.
            string[] parts = path.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

            return string.Join(OJK.N(2643), Array.ConvertAll(parts, part => string.Format(OJK.N(564209), part))) + suffix;
        }

        internal virtual void OnContentApplied(ApplicationInfo application)
        {
            // Clears the flag that ApplyContent set, so ApplicationSelected is raised again.
            applyingContent = false;

            ContentApplied?.Invoke(application);
        }

        protected virtual void ApplyContent(GPL element)
        {
            // The flag is cleared only by OnContentApplied.
            applyingContent = true;

            ApplicationInfo application = Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN>().G;
            if (application == null)
            {
                return;
            }

            // Content comes from the first web service with a particular OT value, then from the
            // result list whose PL.Name matches a fixed name ignoring case. A missing service,
            // list or first entry ends the method.
            NTN service = application.Webservices.FirstOrDefault(webservice => webservice.OT == OJK.N(564280));

            if (service == null)
            {
                return;
            }

            LJL list = service.Execute().FirstOrDefault(candidate => candidate.PL.Name.Equals(OJK.N(11572), StringComparison.OrdinalIgnoreCase));

            if (list == null || list.Count < 1)
            {
                YK.QL(OJK.N(102598));

                return;
            }

            CMSListContent content = list.FirstOrDefault();
            if (content == null)
            {
                YK.QL(OJK.N(102685));

                return;
            }

            try
            {
                // Every item's caption and custom property values are scanned case-insensitively
                // for a marker. Only matching text is run through an IYL template built with
                // ConvertPath and filled from the first content entry.
                application.Items.ForEach(delegate (GPL item)
                {
                    if (item.Caption.IndexOf(OJK.N(564831), StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        item.Caption = new IYL(item.Caption).JL(new string[0]).JL().JL(OJK.N(564840), new Func<string, string>(ConvertPath)).JL(content);
                    }

                    foreach (string key in item.CustomProperties.AllKeys)
                    {
                        if ((item[key] ?? string.Empty).IndexOf(OJK.N(564831), StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            var template = new IYL(item[key]);
                            template.JL(new string[0]);
                            template.JL();
                            template.JL(OJK.N(564847), new Func<string, string>(ConvertPath));
                            string value = template.JL(content);

                            // The property is removed, then written back with the filled value.
                            item.CustomProperties.Remove(key);

                            item[key] = value;
                        }
                    }
                });
            }
            catch (Exception e)
            {
                YK.G(e);
            }
        }

        internal virtual void PrepareApplication(string drawingNumber)
        {
        }

        protected virtual void ShowLoading(bool visible = false, Action completed = null)
        {
        }

        protected virtual void ShowSplashscreen(ApplicationInfo application, bool visible = false, Action completed = null)
        {
        }

        protected virtual void OnLoadProgress(ApplicationInfo application)
        {
        }

        protected virtual void OnInitialized()
        {
        }

        internal virtual void ReportProgress(int percentage, string message)
        {
        }

        protected void LoadSimulatorConfiguration()
        {
            string content = string.Empty;

            try
            {
                // A copy under a fixed directory is read first. A read error only skips that copy.
                string path = Path.Combine(OJK.N(102754), KXL.simulatorConfigurationFile);
                if (File.Exists(path))
                {
                    content = File.ReadAllText(path);
                }
            }
            catch (Exception e)
            {
                YK.QL(OJK.N(102779), e.Message);
            }

            // With no content from that copy and no file under the bare name, the settings stay as
            // they are.
            if (!File.Exists(KXL.simulatorConfigurationFile))
            {
                if (string.IsNullOrEmpty(content))
                {
                    return;
                }
            }

            try
            {
                lock (SimulatorConfiguration)
                {
                    // Settings are cleared and a fixed entry is added before parsing, so after
                    // success they hold only that entry and the file's attributes.
                    SimulatorConfiguration.N();

                    SimulatorConfiguration[OJK.N(102830)] = OJK.N(102855);

                    // Text from the directory copy wins over the file under the bare name.
                    System.Xml.Linq.XElement root = !string.IsNullOrEmpty(content) ? VZL.Q(content) : VZL.Q(File.ReadAllText(KXL.simulatorConfigurationFile));
                    if (root == null)
                    {
                        YK.U(OJK.N(102876));

                        SimulatorConfiguration.N();

                        return;
                    }

                    // Every attribute on elements with a given name, the root included, becomes a
                    // pair. ToDictionary throws when a name is used twice, and the catch below
                    // then clears all settings. AddSimulatorSetting returns true, so All visits
                    // every pair, and it never replaces a key that is already present, such as the
                    // fixed entry.
                    bool added = root.DescendantsAndSelf(OJK.N(102957)).SelectMany(element => element.Attributes()).Select(attribute => new KeyValuePair<string, string>(attribute.Name.LocalName, attribute.Value)).ToDictionary(pair => pair.Key, pair => pair.Value).All(AddSimulatorSetting);
                }
            }
            catch (Exception e)
            {
                // Any parse failure leaves SimulatorConfiguration empty.
                YK.U(OJK.N(102966), new object[] { e.Message });

                SimulatorConfiguration.N();
            }
        }

        protected virtual void HandleException(Exception exception)
        {
            YK.G(exception);
        }

        private bool AddSimulatorSetting(KeyValuePair<string, string> setting)
        {
            if (!SimulatorConfiguration.ContainsKey(setting.Key))
            {
                SimulatorConfiguration.N(setting.Key, setting.Value);
            }

            return true;
        }

        private static KXL Current
        {
            get
            {
                // The static methods below work through JM.EN, while some of their checks read
                // instance directly.
                return JM.EN;
            }
        }

        internal static void LoadApplication(string drawingNumber, bool force = false, bool silent = false)
        {
            YK.G(OJK.N(14115), OJK.N(103077), drawingNumber, force ? OJK.N(103142) : string.Empty, silent ? OJK.N(103153) : string.Empty);

            // Drawing numbers that LSL.C rejects are reported as not found.
            if (!LSL.C(drawingNumber))
            {
                Current.OnApplicationNotFound(drawingNumber);

                return;
            }

            YK.V(OJK.N(103168), GSL.Q(drawingNumber, OJK.N(103231)), Current.CurrentApplication != null ? string.Format(OJK.N(103242), Current.CurrentApplication.DrawingNo, Current.CurrentApplication.StructureModified, Current.CurrentApplication.ContentModified) : OJK.N(56492));

            // ResetState clears StartParameters, so they are saved here and restored when the
            // drawing number is unchanged, ignoring case, or none was set before. Example:
            // reloading "AB12" while "ab12" was loaded keeps the parameters.
            string previousParameters = Current.StartParameters;

            string previousDrawingNumber = Current.drawingNumber;

            // The argument is true when the number differs, which keeps CurrentApplication; an
            // equal number clears it.
            Current.ResetState(Current.drawingNumber != drawingNumber);

            Current.drawingNumber = drawingNumber;

            if (previousDrawingNumber == null || previousDrawingNumber.Equals(drawingNumber, StringComparison.OrdinalIgnoreCase))
            {
                Current.StartParameters = previousParameters;
            }

            // True when UBL.MitaDex.QN is null or Empty, or when the configured value under a
            // fixed key equals its drawing number. The & below evaluates both sides.
            bool configuredApplication = (UBL.MitaDex.QN ?? ApplicationInfo.Empty) == ApplicationInfo.Empty ||
                        instance != null && instance[OJK.N(18955)] == UBL.MitaDex.QN.DrawingNo;

            // A known drawing number is selected and started at once, unless single-app mode
            // applies to a configured application.
            if (appManager.Z.ContainsKey(drawingNumber))
            {
                ApplicationInfo application = appManager.Z[drawingNumber];

                Current.OnApplicationSelected(application);

                if (Current.SingleAppMode & configuredApplication)
                {
                    // In that case RIL.ang decides whether to start directly. Otherwise the number
                    // goes to appManager.LL, and an asset stream, if it opens, goes to XU.N.
                    // Failures are caught and execution falls through below.
                    if (RIL.ang(null, instance.CurrentApplication))
                    {
                        StartApplication(application, force, false);

                        return;
                    }

                    try
                    {
                        YK.U(OJK.N(103295), new object[] { drawingNumber });

                        appManager.LL(drawingNumber);

                        try
                        {
                            System.IO.Stream stream = BJ.AssetManager.Open(OJK.N(19007));
                            if (stream != null)
                            {
                                XU.N(stream);
                            }
                        }
                        catch
                        {
                            YK.V(OJK.N(19034));
                        }
                    }
                    catch (Exception exception)
                    {
                        YK.G(OJK.N(103453), exception);
                    }
                }
                else
                {
                    StartApplication(application, force, false);

                    return;
                }
            }

            if (Current.SingleAppMode & configuredApplication)
            {
                // When the requested number equals the configured one, a new thread calls
                // UBL.MitaDex.TN() and starts the application if the number is known afterwards.
                // Current[...] gives null when the key is absent.
                if (Current[OJK.N(18955)].Equals(drawingNumber, StringComparison.OrdinalIgnoreCase))
                {
                    YK.QL(OJK.N(103540));

                    Current.ShowLoading();

                    new Thread(delegate ()
                    {
                        UBL.MitaDex.TN();

                        if (appManager.Z.ContainsKey(drawingNumber))
                        {
                            ApplicationInfo installed = appManager.Z[drawingNumber];

                            installed.aml();

                            StartApplication(installed, false, false);

                            return;
                        }

                        // When exactly one application is present, YK.LL receives the requested
                        // drawing number and the one that is present.
                        if (appManager.Z.Count == 1)
                        {
                            YK.LL(string.Concat(OJK.N(564852), drawingNumber, OJK.N(564873), appManager.Z.First().Key));
                        }
                    }).Start();

                    return;
                }

                YK.QL(OJK.N(103625));
            }

            // Fallback: an update is marked as required, the selection is cleared with null, and a
            // loading screen appears whose callback marks the UI ready.
            Current.updateRequired = true;

            Current.PrepareApplication(drawingNumber);

            Current.OnApplicationSelected(null);

            Current.ShowLoading(true, Current.OnUserInterfaceReady);

            // Multi-app mode starts a silent, unforced update. Single-app mode calls
            // appManager.TL(true).
            if (!instance.SingleAppMode)
            {
                Current.StartUpdate(true, false);
            }
            else
            {
                YK.G(OJK.N(103730), new object[] { drawingNumber });

                appManager.TL(true);
            }
        }

        internal static void StartApplication(ApplicationInfo application, bool force = false, bool silent = false)
        {
            YK.G(OJK.N(14115), OJK.N(103984), application == null ? ApplicationInfo.Empty.DrawingNo : application.DrawingNo, force ? OJK.N(103142) : string.Empty, silent ? OJK.N(103153) : string.Empty);

            lock (Current.loadLock)
            {
                // A null application throws ArgumentNullException while the lock is held. The lock
                // is released as the exception leaves the block.
                if (application == null)
                {
                    throw new ArgumentNullException(OJK.N(104049));
                }

                // Start parameters are parsed before ResetState clears them.
                FOL parameters = FOL.N(Current.StartParameters, OJK.N(104098), OJK.N(104105));

                // Starting the same application again passes false, which also clears
                // CurrentApplication and drawingNumber before both are set again below.
                Current.ResetState(!(Current.CurrentApplication == application));

                // A running update worker gets Worker.O() before the new load.
                if (Current.Worker != null)
                {
                    Current.Worker.O();
                }

                Current.CurrentApplication = application;

                Current.drawingNumber = application.DrawingNo;

                Current.PrepareApplication(Current.drawingNumber);

                // An application with a splash screen shows it; any other shows the loading
                // screen. Both screens get OnUserInterfaceReady as their callback.
                if (!string.IsNullOrEmpty(application.Splashscreen))
                {
                    Current.ShowSplashscreen(application, true, Current.OnUserInterfaceReady);
                }
                else
                {
                    Current.ShowLoading(true, Current.OnUserInterfaceReady);
                }

                loadThread = new Thread(state =>
                {
                    DateTime started = DateTime.UtcNow;

                    // The start location comes from a parameter parsed by A.BN.ael. An empty
                    // result falls back to StartLocation.
                    Guid location = A.BN.ael(parameters[OJK.N(83513)]);

                    if (location == Guid.Empty)
                    {
                        if (Current.StartLocation != Guid.Empty)
                        {
                            location = Current.StartLocation;
                        }
                    }

                    YK.H(OJK.N(14115), OJK.N(564934), state, location);

                    // The thread waits for loadLock, which StartApplication holds until the thread
                    // has been started.
                    lock (Current.loadLock)
                    {
                        try
                        {
                            // Missing or failing installed data forces an update. dataLoaded still
                            // becomes true in these cases, so only an exception leaves it false.
                            if (!appManager.Z.ContainsKey(application.DrawingNo))
                            {
                                YK.QL(OJK.N(564991));

                                force = true;

                                Current.updateRequired = true;
                            }
                            else if (!appManager.JL(application.DrawingNo))
                            {
                                YK.U(OJK.N(565044), new object[] { application.DrawingNo });

                                force = true;

                                Current.updateRequired = true;
                            }

                            Current.dataLoaded = true;
                        }
                        catch (ApplicationException exception)
                        {
                            Current.OnLaunchFailed(application, string.Format(OJK.N(565111), exception.ToString()));
                        }
                    }

                    // Loaded data without force launches directly. Otherwise an update runs with
                    // the silent flag, forced when the checks required it.
                    if (Current.dataLoaded && !force)
                    {
                        Current.LaunchApplication(application.DrawingNo);
                    }
                    else
                    {
                        Current.StartUpdate(silent, force);
                    }

                    YK.QL(OJK.N(565176), state, TZL.Q(started), location != Guid.Empty ? string.Format(OJK.N(565235), location) : string.Empty);

                    Current.ReportProgress(100, string.Empty);

                    loadThread = null;

                    // If a later StartApplication call raised LoadRequestCount after this thread
                    // started and switched to a different application, that drawing number is
                    // loaded again, carrying this thread's location. Example: this thread got 3
                    // and a later call made it 4, so 4 > 3 triggers the reload.
                    if (LoadRequestCount > (int)state)
                    {
                        if (Current.CurrentApplication != application)
                        {
                            if (location != Guid.Empty)
                            {
                                Current.StartLocation = location;
                            }

                            LoadApplication(Current.drawingNumber, false, false);
                        }
                    }
                });

                loadThread.Name = Current.drawingNumber;

                // The count is raised after the thread is built, and the new value becomes the
                // thread's state.
                YK.H(OJK.N(14115), OJK.N(104110), LoadRequestCount = LoadRequestCount + 1);

                if (loadThread != null)
                {
                    loadThread.Start(LoadRequestCount);
                }
                else
                {
                    YK.H(OJK.N(14115), OJK.N(104147));
                }
            }
        }

        internal static void HandleRequest(string request)
        {
            // Forwards through Instance to RequestReceived.
            KXL.Instance.OnRequestReceived(request);
        }

        private void OnWorkerProgress(object sender, MPL progress)
        {
            UpdateProgress?.Invoke(sender, progress);
        }

        private void OnApplicationInvalid(ApplicationInfo application, string reason = "")
        {
            string format = OJK.N(104232);
            object[] arguments = new object[]
            {
                application.DrawingNo,
                reason ?? string.Empty
            };

            YK.LL(format, arguments);

            // Clearing Launching lets the same drawing number be launched again.
            Launching = string.Empty;

            ApplicationInvalid?.Invoke(application);
        }

        private void OnApplicationUpdated(ApplicationInfo application)
        {
            // ApplicationInfo.Empty marks an update that finished with no current application.
            if (application == ApplicationInfo.Empty)
            {
                YK.V(OJK.N(104317));
            }
            else
            {
                YK.V(OJK.N(104384), application.DrawingNo);
            }

            ApplicationUpdated?.Invoke(application);
        }

        private void RunApplication(ApplicationInfo application)
        {
            YK.V(OJK.N(104451), application.DrawingNo, application.ContentModified, application.StructureModified, application.Ticket);
            // updateRequired is cleared first, so later steps see a running application.
            updateRequired = false;

            if (SingleAppMode)
            {
                // In single-app mode, a callback given to dataService.Y checks for an available
                // update. When one exists, it moves the start location to UBL.IL's Id and restarts
                // through StartApplication; otherwise it reports 100%.
                dataService.Y(application, delegate
                {
                    YFN data = null;
                    dataService.J(application, out data);

                    if (application.UpdateAvailable)
                    {
                        ReportProgress(85, AK.J[OJK.N(565254)]);

                        if (UBL.IL != null)
                        {
                            Current.StartLocation = UBL.IL.Id;
                        }

                        StartApplication(application, false, false);

                        ReportProgress(100, AK.J[OJK.N(565295)]);

                        return;
                    }

                    KXL.Instance.ReportProgress(100, AK.J[OJK.N(565334)]);
                });

                // The update check interval is in seconds. A configured "18000" gives TimeSpan(0,
                // 0, 18000), which is five hours, and the same value is copied to the resolved
                // QIN.
                int interval = 18000;

                int.TryParse(MOL.YL(OJK.N(104554), OJK.N(104583)), out interval);

                NIL.NextUpdateCheckInterval = new TimeSpan(0, 0, interval);

                QIN manager = Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN>();
                if (manager != null)
                {
                    manager.NextUpdateCheckInterval = NIL.NextUpdateCheckInterval;
                }

                // Load progress is reported through OnLoadProgress, with the application as the
                // state.
                AppData.MitaDex.StartTask(new BootLoader.WorkActionDelegate((callback, state) => OnLoadProgress((ApplicationInfo)state)), application, null, 1, 0);
            }
            else
            {
                // Multi-app mode starts an update instead, silent only for one fixed drawing
                // number.
                StartUpdate(application.DrawingNo == OJK.N(104594), false);
            }

            // The task from the user's OT() call is started and not awaited.
            ApplicationUser user = Pelvedor.IoC.ServiceLocator.Default.Resolve<XMN>(application.Id).QL();
            if (user != null)
            {
                user.OT().ConfigureAwait(false);
            }

            ApplicationLaunched?.Invoke(application);

            // When UBL.GL holds, progress is closed at 100% here, as it is in OnLaunchFailed.
            if (UBL.GL)
            {
                ReportProgress(100, string.Empty);
            }
        }

        private void OnLaunchFailed(ApplicationInfo application, string message)
        {
            YK.G(OJK.N(104607), new object[] { application.DrawingNo, message });

            if (UBL.GL)
            {
                ReportProgress(100, string.Empty);
            }

            // Clearing Launching means a retry of the same drawing number is not ignored.
            Launching = string.Empty;

            LaunchFailed?.Invoke(application);
        }

        private void OnApplicationReloaded(ApplicationInfo application)
        {
            YK.V(OJK.N(104698), application.DrawingNo);

            ApplicationReloaded?.Invoke(application);
        }

        private void OnUpdateFailed(ApplicationInfo application, string message)
        {
            YK.G(OJK.N(104773), new object[] { application.DrawingNo, message });

            UpdateFailed?.Invoke(application);
        }

        private void OnApplicationNotFound(string drawingNumber)
        {
            YK.G(OJK.N(104868), new object[] { drawingNumber.ToUpper() });
            Launching = string.Empty;

            ApplicationNotFound?.Invoke(drawingNumber);
        }

        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            YK.LL(OJK.N(104927), args.ExceptionObject as Exception);

            UnhandledException?.Invoke(sender, args);
        }

        private void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs args)
        {
            // SetObserved marks the exception as observed, so the task scheduler does not escalate
            // it.
            args.SetObserved();

            bool knownNetworkError = false;
            bool knownIgnoredError = false;

            string[] networkMarkers = new[]
            {
                OJK.N(104990),
                OJK.N(105051),
                OJK.N(105094),
                OJK.N(105173),
                OJK.N(105272)
            },
            ignoredMarkers = new[]
            {
                OJK.N(105327),
                OJK.N(105386),
                OJK.N(105429)
            };

            if (args.Exception != null)
            {
                string text = args.Exception.ToString();
                // Only the first 300 characters are searched. Example: in a 1,000-character text,
                // markers after position 300 are not found.
                if (text.Length > 300)
                {
                    text = text.Substring(0, 300);
                }

                // A known network error needs a general marker plus one of five network markers. A
                // known ignored error needs another marker plus one of three.
                knownNetworkError = text.IndexOf(OJK.N(105458), StringComparison.OrdinalIgnoreCase) >= 0 && networkMarkers.Any(marker => text.IndexOf(marker, StringComparison.OrdinalIgnoreCase) >= 0);

                knownIgnoredError = text.IndexOf(OJK.N(105523), StringComparison.OrdinalIgnoreCase) >= 0 && ignoredMarkers.Any(marker => text.IndexOf(marker, StringComparison.OrdinalIgnoreCase) >= 0);
            }

            if (knownNetworkError)
            {
                YK.H(OJK.N(14115), OJK.N(105570));
            }
            else if (knownIgnoredError)
            {
                YK.QL(OJK.N(105627));
            }
            else
            {
                YK.LL(OJK.N(105696), args.Exception);
            }

            // Every unobserved exception is forwarded to UnhandledException with IsTerminating
            // false, whatever its classification.
            UnhandledException?.Invoke(sender, new UnhandledExceptionEventArgs(args.Exception, false));
        }

        private void OnRequestReceived(string request)
        {
            RequestReceived?.Invoke(request);
        }

        private void RemoveApplication(string drawingNumber)
        {
            YK.U(OJK.N(105771), new object[] { drawingNumber });

            // appManager.LL receives the drawing number before ApplicationRemoved is raised.
            appManager.LL(drawingNumber);

            ApplicationRemoved?.Invoke(drawingNumber);
        }
    }
}
