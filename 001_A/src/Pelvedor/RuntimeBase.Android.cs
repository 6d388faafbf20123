/*
 * Starts, updates and launches applications for the runtime on Android, keeping one shared runtime
 * instance. The constructor registers services, reads the simulator settings, sets logging and
 * creates a BootLoader. StartApplication(string) checks a drawing number and either starts an
 * installed application, unpacks a bundled one or falls back to a download.
 * StartApplication(ApplicationInfo) shows a splash and runs a launcher thread that loads the
 * application, then calls ScheduleLaunch or UpdateApplication. UpdateCompleted reads the
 * BootLoader result and restarts the application or raises a failure event. The flags newDrawing,
 * loadComplete, splashCompleted and abort, plus Launching, tie these steps together, and Reset
 * clears the four flags for each new start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Net.Wifi;
using Pelvedor.Services;
using Pelvedor.DataModel;
using Pelvedor.IoC;
using Pelvedor.Scripting;
using System.Xml.Linq;
using Java.IO;
using Java.Util;

namespace Pelvedor
{
	internal partial class RuntimeBase
	{
		/// <summary>
		/// The base instance for all the runtimes
		/// </summary>
		protected static RuntimeBase instance;
		/// <summary>
		/// Lock for creating and reading the shared instance; the constructor and the Base getter
		/// both take it.
		/// </summary>
		protected static object syncRoot = new Object();

		/// <summary>
		/// Relative name: ReadSimulatorConfig first looks for it under /mnt/sdcard/ and then in the
		/// working directory.
		/// </summary>
		private static readonly string SimulatorConfigurationFile = "runtime.xml";
		
		/// <summary>
		/// Each StartApplication(ApplicationInfo) call creates a new thread here, and the thread
		/// sets this back to null when its body finishes.
		/// </summary>
		private static Thread Launcher = null;
		/// <summary>
		/// Goes up by one for each launch. A launcher thread compares its own id with this to see
		/// whether a later launch was requested while it ran.
		/// </summary>
		internal static int LastUpdateId = 0;

		/// <summary>
		/// Set by both StartApplication overloads. UpdateApplication reads it, and ScheduleLaunch
		/// falls back to the active application when it gets no number.
		/// </summary>
		protected string drawingNo;
		/// <summary>
		/// Set by the SplashCompleted callback or by Cancel. ScheduleLaunch waits for it together
		/// with loadComplete.
		/// </summary>
		protected bool splashCompleted;
		/// <summary>
		/// True while the application is not yet installed or loadable. When it is set,
		/// ScheduleLaunch skips its wait and UpdateCompleted starts the application even without
		/// updates. HandleApplicationLaunched clears it.
		/// </summary>
		protected bool newDrawing;
		/// <summary>
		/// Set by the launcher thread once the installed application has been checked or loaded. It
		/// stays false when loading throws an ApplicationException.
		/// </summary>
		protected bool loadComplete;
		/// <summary>
		/// Set by Cancel when loading did not finish. ScheduleLaunch then neither waits nor
		/// launches, and UpdateCompleted reports the application as up to date.
		/// </summary>
		protected bool abort;
		
		/// <summary>
		/// Makes StartApplication(ApplicationInfo) and the load step of its launcher thread run one
		/// at a time.
		/// </summary>
		private object updateLock;
		/// <summary>
		/// Launch sets this and AppStarted clears it. While it is set, BeforeStart does not raise
		/// ApplicationInitializing.
		/// </summary>
		private bool startCompleted;

		private ApplicationInfo _active;

		private static Services.IApplicationService applicationService;
		private static Services.IApplicationDeploymentService applicationDeploymentService;

		private Guid startLocation;

		private string _options = string.Empty;


        internal static RuntimeBase Base
		{
			get
			{
				lock (syncRoot)
				{
					return instance;
				}
			}
		}

		#region Properties

		/// <summary>
		/// Gives a value only in SingleAppMode with a "marker" configuration key; otherwise it is
		/// empty. StartApplication checks whether this blob exists to decide if bundled data must
		/// be reinstalled.
		/// </summary>
		internal string MarkerFile
		{
			get
			{
				if (SingleAppMode && Configuration != null && Configuration.ContainsKey("marker"))
				{
					return Configuration["marker"];
				}

				return string.Empty;
			}
		}
		/// <summary>
		/// Gets/sets options parameters (encoded as string). The options
		/// are used by the runtime during the start of an application.
		/// </summary>
		internal string Options
		{
			get
			{
				return this._options;
			}
			// Logs only when the value changes, but always assigns it.
			set
			{
				if (value != this._options)
				{
					Log.Info("Runtime options: {0}->{1}", this._options.OrWhenNullOrEmpty("none"), value.OrWhenNullOrEmpty("none"));
				}

				this._options = value;
			}
		}

		/// <summary>
		/// Gets the drawing number of the application that is active or is up-for activation.
		/// </summary>
		internal string DrawingNo
		{
			get
			{
				return this.drawingNo;
			}
		}

		/// <summary>
		/// Gets the time at which the most recent update was started or is still running
		/// </summary>
		internal DateTime UpdateStarted
		{
			get;
			private set;
		}

		/// <summary>
		/// The applicaion that currently has the user interface
		/// </summary>
		internal ApplicationInfo ActiveApplication
		{
			get
			{
				return this._active;
			}

			// Logs the old and new drawing numbers on a change, with "none" for null.
			private set
			{
				if (value != this._active)
				{
					Log.Trace("Active app: {0}->{1}", this._active == null ? "none" : this._active.DrawingNo, value == null ? "none" : value.DrawingNo);
				}

				this._active = value;
			}
		}

		/// <summary>
		/// The configuration read from file (InternalConfiguration)
		/// </summary>
		internal PropertyBag Configuration
		{
			get;
			set;
		}

		internal bool DebuggingEnabled
		{
			get;
			private set;
		}
		
		/// <summary>
		/// The application that is currently being launched (and not active yet)
		/// </summary>
		internal string Launching
		{
			get;
			set;
		}

		/// <summary>
		/// Sets the mode in which the runtime is running.
		/// <para>When this is set the runtime interface will no longer start downloading apps when no app is found</para>
		/// <para>Please make sure that this set to false at ALL other times, as this can complicate app updates at all times</para>
		/// </summary>
		internal bool SingleAppMode
		{
			get;
			set;
		}


		/// <summary>
		///  Gets the background loader that is responsible for downloading and applying application changes
		/// </summary>
		internal BootLoader Worker
		{
			get;
			private set;
		}

		internal bool StartInDesignBlock
		{
			get;
			private set;
		}

		internal string ImageLocation { get; set; }

		internal Guid StartLocation
		{
			get
			{
				return this.startLocation;
			}
			// Any assignment turns StartInDesignBlock off, so SetStartLocation must set that flag
			// after this.
			set
			{
				if (value != this.startLocation)
				{
					Log.TraceWithCategory("LiveView", "Startlocation: {0} -> {1}", this.startLocation, value);
				}
				this.startLocation = value;
				this.StartInDesignBlock = false;
			}
		}

		internal Guid AfterUpdateLocation
		{
			get;
			set;
		}

		/// <summary>
		/// Reading a missing key gives null instead of throwing. Writing goes straight into
		/// Configuration.
		/// </summary>
		internal string this[string key]
		{
			get
			{
				return this.Configuration.ContainsKey(key) ? this.Configuration[key] : null;
			}

			set
			{
				this.Configuration[key] = value;
			}
		}

		internal PropertyBag SimulatorConfiguration
		{
			get;
			set;
		}

		/// <summary>
		/// True only when the simulator settings hold a "deviceid" key, whatever its value.
		/// </summary>
		internal bool IsHosted
		{
			get
			{
				return this.SimulatorConfiguration != null && this.SimulatorConfiguration.TryGetValue("deviceid", out _);
			}
		}



		
		#endregion
		
		#region Events

		internal event UnhandledExceptionEventHandler OnUnhandledException;

		/// <summary>
		/// Raised when the loader could not find the started application
		/// </summary>
		internal event Action<string> InvalidDrawingNumber;

		/// <summary>
		/// Raised when we are about to access an application
		/// </summary>
		internal event Action<ApplicationInfo> ApplicationInitializing;

		internal event Action<ApplicationInfo> ApplicationLaunched;
		internal event Action<ApplicationInfo> ApplicationDidUpdate;
		internal event Action<ApplicationInfo> ApplicationShouldRestart;
		internal event Action<ApplicationInfo> ApplicationUpdateFailed;
		internal event Action<ApplicationInfo> ApplicationCorrupted;
		internal event Action<ApplicationInfo> ApplicationLaunchFailed;
		internal event EventHandler<ProgressEventArgs> ApplicationLoadProgressChanged;
		internal event EventHandler ApplicationIsUpToDate;
		internal event Action<string> ApplicationDeleted;
		internal event Action<ApplicationInfo> ApplicationStarted;
		internal event Action<string > RuntimeDownload;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="RuntimeBase"/> class;
		/// </summary>
		internal RuntimeBase(Type placeholderWidget) : this(placeholderWidget, true) { }
		
		/// <summary>
		/// Only the first instance becomes the shared one, registers the services and resolves the
		/// two services. Later instances still run Initialize and ReadConfig. Both property bags
		/// are created before Initialize because ReadSimulatorConfig locks on
		/// SimulatorConfiguration.
		/// </summary>
		internal RuntimeBase(Type placeholderWidget, bool debug)
		{
			lock (RuntimeBase.syncRoot)
			{
				if (RuntimeBase.instance == null)
				{
					RuntimeBase.instance = this;

					//Fill ServiceLocator for regular operation
					ServiceLocator.Default.RegisterByServiceRegistrationAttribute(Pelvedor.TypeRepository.AssemblyTypes);

					//Resolve common services that will be used during runtime
					RuntimeBase.applicationService = ServiceLocator.Default.Resolve<Services.IApplicationService>();
					RuntimeBase.applicationDeploymentService = ServiceLocator.Default.Resolve<Services.IApplicationDeploymentService>();
				}
			}
			
			this.Configuration = new PropertyBag();
			this.SimulatorConfiguration = new PropertyBag();
			
			this.Initialize(debug, placeholderWidget);

			this.updateLock = new Object();
			
			this.ReadConfig();
		}

		/// <summary>
		/// Lets the next constructed runtime become the shared instance.
		/// </summary>
		internal static void ClearInstance()
		{
			RuntimeBase.instance = null;
		}

		#endregion Constructors

		#region Methods		

		/// <summary>
		/// The order matters, because the StartLocation setter turns StartInDesignBlock off.
		/// </summary>
		internal void SetStartLocation(Guid location, bool shouldOpenInDesigner = false)
		{
			this.StartLocation = location;
			this.StartInDesignBlock = shouldOpenInDesigner;
		}

		/// <summary>
		/// Hooks the two exception handlers before anything else runs. For the previewer, it
		/// compares the stored __AvailableStoreVersion with the running version. For example,
		/// stored "2.1.0" with running 2.0.5 marks a store update as required, while running 2.1.0
		/// clears the stored value. An empty or unparsable value leaves the flag false.
		/// </summary>
		protected virtual void Initialize(bool debug, Type placeholder)
		{
			//Connect events
			AppDomain.CurrentDomain.UnhandledException += HandleUnhandledException;
			System.Threading.Tasks.TaskScheduler.UnobservedTaskException += HandleUnobservedTaskException;

			var assembly = Assembly.GetExecutingAssembly();

			this.ReadSimulatorConfig();

			SystemInfo.Initialize(assembly);

			if (Pelvedor.AppData.IsPreviewer)
			{
				Pelvedor.AppData.IsStoreUpdateRequired = false;
				Version availableVersion = null;

				if (Version.TryParse(SystemInfo.LoadSetting("__AvailableStoreVersion", ""), out availableVersion))
				{
					// If the running version is older than the available version, new options are available.
					if (SystemInfo.AppVersion < availableVersion)
					{
						Pelvedor.AppData.IsStoreUpdateRequired = true;
					}
					else // Otherwise, clear the remembered available version
					{
						SystemInfo.SaveSetting("__AvailableStoreVersion", "");
					}
				}
			}
			
			if (placeholder != null)
			{
				Widget.MissingWidget = placeholder;
			}
			
			Log.EchoToConsole = debug;
			// Debug builds log at Debug level and echo to the console; otherwise only errors are
			// written.
			Log.MinOutputLevel = debug ? Log.Level.Debug : Log.Level.Error;

			//Create worker instant, so when needed, it's there.
			this.Worker = new BootLoader();

			// Parses a fixed script on a pool thread and discards both the result and any
			// exception, so construction does not wait for it.
			Task.Run(() =>
			{
				try
				{
					ScriptEngine.Parse("screen.init => app.nothing()");
				}
				catch {}
			}).ConfigureAwait(false);
		}

		/// <summary>
		/// Always clears Options and the four progress flags. The active application and drawing
		/// number are dropped only when includingApp is true, which the callers pass when the
		/// drawing number changes.
		/// </summary>
		protected virtual void Reset(bool includingApp = true)
		{
			if (includingApp)
			{
				this.ActiveApplication = null;
				this.drawingNo = string.Empty;
			}

			this.Options = string.Empty;
			this.splashCompleted = this.newDrawing = this.loadComplete = this.abort = false;
		}

		/// <summary>
		/// Checks the update already recorded in the session. For the same drawing number it gives
		/// up, unless newDrawing shows the application is still missing, in which case it starts
		/// again. For another number it cancels the running worker. It then records new arguments
		/// and runs a fresh BootLoader whose completion goes to UpdateCompleted.
		/// </summary>
		private void UpdateApplication(bool autoRestart = false, bool forceFullUpdate = false)
		{
			UpdateArguments args = Session.Current.CurrentUpdateArguments;
			if (args != null)
			{
				if (args.DrawingNumber == drawingNo)
				{
					if (!this.newDrawing)
					{
						Log.Info("Already updating {0}. Abort", drawingNo);
						return;
					}

					Log.Info("App got mangled. Continue update {0}", drawingNo);
				}
				else
				{
					Log.Info("Cancelling {0} update for {1}", args.DrawingNumber, drawingNo);
					if (this.Worker != null)
					{
						this.Worker.Cancel();
					}
				}
			}

			Log.InfoWithCategory("LiveView", "Update {0} started", drawingNo);

			Session.Current.CurrentUpdateArguments = new UpdateArguments(drawingNo, forceFullUpdate, autoRestart);

			this.Worker = new BootLoader();

			this.Worker.Progress += this.HandleUpdateProgressChanged;
			this.Worker.Completed += (s, e) =>
			{
				// The lambda reads the drawingNo field when the update completes, not the value at
				// the time the update started.
				Log.InfoWithCategory("LiveView", "Update {0} completed", drawingNo, (e == null || e.Cancelled || e.Error != null) ? "[ERROR]" : string.Empty);
				this.UpdateCompleted(autoRestart, e);
			};
			this.Worker.Update(drawingNo);
		}

		/// <summary>
		/// Clears the worker and the session arguments first, so that a restart started from here
		/// is not seen as a duplicate update. The arguments are kept locally because the error
		/// branches still need their drawing number.
		/// </summary>
		private void UpdateCompleted(bool autoRestart, CompletedEventArgs e)
		{
			//clean up
			this.Worker = null;
			var args = Session.Current.CurrentUpdateArguments;
			Session.Current.CurrentUpdateArguments = null;

			// Matches entries of the form "[sys_error][000][message]", capturing the digits as
			// code and the rest as message.
			var errorMatching = new System.Text.RegularExpressions.Regex(@"^(\[sys_error\]\[)(?<code>[0-9]+)\]\[(?<message>.+)\]$", System.Text.RegularExpressions.RegexOptions.Compiled);

			if (e.Cancelled)
			{
				return;
			}

			// When Updates is not null, the result depends only on its entries: the first entry
			// holds the fixed error text, or any entry matches the system-error pattern. Error
			// then no longer decides the result.
			bool failed = e.Error != null;
			if (e.Updates != null)
			{
				failed = e.Updates.Count > 0 && (e.Updates[0].Contains("---> Er is een onverwachte fout opgetreden.") || e.Updates.Any(entry => errorMatching.IsMatch(entry)));
			}

			if (failed)
			{
				if (e.Error != null)
				{
					Log.Error(e.Error);
					if (this.ActiveApplication == null)
					{
						HandleApplicationUpdateFailed(ApplicationInfo.Empty, e.Error.ToString());
					}
					return;
				}

				// Of the matching entries, the first with code "000" ends processing: it reports
				// the application as up to date and deletes it. Other codes only log a warning. If
				// no "000" is found, the drawing number is treated as invalid.
				var errors = e.Updates.Select(entry => new { entry, match = errorMatching.Match(entry) }).Where(a => a.match.Success).Select(a => new { ErrorCode = a.match.Groups["code"].Value, ErrorMessage = a.match.Groups["message"].Value }).ToList();
				foreach (var error in errors)
				{
					if (error.ErrorCode == "000")
					{
						// No Trigger for the drawingno.
						if (this.ApplicationIsUpToDate != null)
						{
							this.ApplicationIsUpToDate(this, EventArgs.Empty);
						}
						this.HandleApplicationDeleted(args.DrawingNumber);
						return;
					}
					else
					{
						Log.Warning("Unhandled system error while processing the application updates.");
					}
				}

				/* assume it's an invalid drawing number */
				this.HandleInvalidDrawingNumber(args.DrawingNumber);
				return;
			}

			// This is the success path: the update was not aborted and either brought changes or
			// the application is new. An existing application gets the did-update event. Then,
			// unless the caller asked for an automatic restart, the service's current application
			// is invalidated and told to restart.
			if ((abort == false && e.Updates != null && e.Updates.Count > 0) || (abort == false && newDrawing == true))
			{
				if (newDrawing == false)
				{
					this.HandleApplicationDidUpdate(this.ActiveApplication ?? ApplicationInfo.Empty);
				}
				
				if ( newDrawing == false && autoRestart == false && applicationService.CurrentApplication == this.ActiveApplication)
				{
					applicationService.PerformSynchronizedOperation(serviceInstance =>
					{
						if (serviceInstance.CurrentApplication != null && serviceInstance.CurrentApplication != ApplicationInfo.Empty)
						{
							// Ensure update on next progress.
							serviceInstance.CurrentApplication.Invalidate();
							this.HandleApplicationShouldRestart(serviceInstance.CurrentApplication);

							if (serviceInstance.CurrentApplicationItem != null && serviceInstance.CurrentApplication.VisualRoot != null)
							{
								// The update check runs only when the current item is a direct
								// child of the visual root.
								if (serviceInstance.CurrentApplicationItem.ParentID.HasValue && serviceInstance.CurrentApplicationItem.ParentID == serviceInstance.CurrentApplication.VisualRoot.Id)
								{
									serviceInstance.IsApplicationUpdateAvailable();
								}
							}
						}
					});
				}

				Log.InfoWithCategory("LiveView", "Starting app after update");

				// A location saved for after the update is used only when no start location is
				// set, and it is cleared so it applies once.
				if (this.AfterUpdateLocation != Guid.Empty && this.StartLocation == Guid.Empty)
				{
					this.StartLocation = this.AfterUpdateLocation;
					this.AfterUpdateLocation = Guid.Empty;
				}
				
				StartApplication(this.drawingNo, false);
				return;
			}

			// Also reached when abort is set or the update brought no changes to an existing
			// application.
			if (this.ApplicationIsUpToDate != null)
			{
				this.ApplicationIsUpToDate(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// This is an async void method, so callers do not wait for it and exceptions are not
		/// passed back to them. It skips a drawing number that is already launching, comparing
		/// without regard to case. Then it waits for loading and the splash, activates the
		/// application and checks its structure. Each failed check reports a launch failure, which
		/// clears Launching, and the structure checks also report corruption. Last, it opens either
		/// the item at StartLocation or the main menu.
		/// </summary>
		private async void ScheduleLaunch(string drawingNo = "")
		{
#pragma warning disable 4014

            this.BeforeLaunch();

			if (string.IsNullOrEmpty(drawingNo))
			{
				if (this.ActiveApplication == null)
				{
					Log.Error("Application was not active.");
					return;
				}

				drawingNo = this.ActiveApplication.DrawingNo;
			}

			if ((this.Launching.OrWhenNullOrEmpty(string.Empty)).Equals(drawingNo, StringComparison.OrdinalIgnoreCase))
			{
				Log.Info("Application {0} already launching.", drawingNo);
				return;
			}

			// Launching is cleared once the screen is open (below) and by the failure, corrupted and
			// invalid-number handlers, so every path that gives up frees the next launch.
			this.Launching = drawingNo;

			if (!this.newDrawing && !this.abort)
			{
				// Polls every 250 ms with no timeout until the launcher thread sets loadComplete
				// and the splash callback sets splashCompleted.
				while (!this.loadComplete || !this.splashCompleted)
				{
					await Task.Delay(250);
				}
			}

			this.InitImageCache(drawingNo);

			if (applicationService == null || !applicationService.ActivateApplication(drawingNo))
			{
				HandleApplicationLaunchFailed(this.ActiveApplication ?? ApplicationInfo.Empty.ShallowCopy(), L.S["The application is invalid. Failed to activate."]);
				return;
			}

			if (AppData.MitaDex.DreamApp == null)
			{
				HandleApplicationLaunchFailed(this.ActiveApplication ?? ApplicationInfo.Empty.ShallowCopy(), L.S["The application is invalid. (DreamApp is null)"]);
				HandleApplicationCorrupted(this.ActiveApplication ?? ApplicationInfo.Empty.ShallowCopy(), "DreamApp is null");
				return;
			}

			ApplicationItem visualRoot = AppData.MitaDex.DreamApp.VisualRoot;
			if (visualRoot == null)
			{
				HandleApplicationLaunchFailed(this.ActiveApplication ?? ApplicationInfo.Empty.ShallowCopy(), L.S["The application is invalid. (visual root is null)"]);
				this.HandleApplicationCorrupted(this.ActiveApplication ?? ApplicationInfo.Empty.ShallowCopy(), "Visual root is null");
				return;
			}

			// Moves to the first child whose widget is "Application"; its Theme is loaded as the
			// application-wide theme.
			visualRoot = visualRoot.Children == null ? null : visualRoot.Children.FirstOrDefault(itm => itm.Widget == "Application");

			if (visualRoot == null)
			{
				this.HandleApplicationLaunchFailed(this.ActiveApplication ?? ApplicationInfo.Empty.ShallowCopy(), L.S["Invalid application root"]);
				this.HandleApplicationCorrupted(this.ActiveApplication ?? ApplicationInfo.Empty.ShallowCopy(), "Invalid application root");
				return;
			}

			try
			{
				Theme.Load(visualRoot.Theme ?? string.Empty, false);
				// All is used here only as a loop, since the lambda always returns true. Each
				// themed item other than the Application and AppInfo items loads its theme with
				// its id and a dot as a key prefix. A theme failure is logged and does not stop
				// the launch.
				AppData.MitaDex.DreamApp.Items.Where(itm => !string.IsNullOrEmpty(itm.Theme ?? string.Empty) && itm.Widget != "Application").All(itm =>
				{
					if (itm.Widget != "AppInfo")
					{
						Theme.Load(itm.Theme, true, itm.Id.ToString() + ".");
					}
					return true;
				});
			}
			catch (Exception e1)
			{
				Log.Error(e1);
			}

			if (AppData.MitaDex.DreamApp == null || AppData.MitaDex.DreamApp.VisualRoot == null || AppData.MitaDex.DreamApp.VisualRoot.Children == null)
			{
				this.HandleApplicationLaunchFailed(this.ActiveApplication ?? ApplicationInfo.Empty, L.S["No main menu defined; DreamApp initialization failed or no children available."]);
				return;
			}

			// The main menu is the first child of the visual root with widget "Menu". It is opened
			// when StartLocation finds no item.
			ApplicationItem menu = AppData.MitaDex.DreamApp.VisualRoot.Children.FirstOrDefault(arg => arg.Widget == "Menu");
			if (menu == null)
			{
				this.HandleApplicationLaunchFailed(this.ActiveApplication ?? ApplicationInfo.Empty, L.S["No main menu defined."]);
				return;
			}

			ApplicationItem pageElement = AppData.MitaDex.DreamApp.FindById(this.StartLocation);
			if (!this.abort)
			{
				try
				{
					using (new PerformanceTimer("Actual launch process", false))
					{
						// The menu caption is set to the application name before the screen is
						// opened.
						menu.Caption = AppData.MitaDex.DreamApp.Name;
						this.Launch(pageElement ?? menu);
						// The screen is open: the relaunch that follows the update, which the launched
						// handler starts, must not be taken for an overlapping launch.
						this.Launching = string.Empty;
						this.HandleApplicationLaunched(AppData.MitaDex.DreamApp);

						AppData.MitaDex.EnsureRegistration();
					}
				}
				catch (Exception e1)
				{
					this.HandleApplicationLaunchFailed(this.ActiveApplication ?? ApplicationInfo.Empty, e1.Message);
					Log.Debug("Failed to launch application '{0}' ---> '{1}'", (this.ActiveApplication ?? ApplicationInfo.Empty).DrawingNo, e1);
				}
			}
			else
			{
				this.Launching = string.Empty;
			}
		}
		
		/// <summary>
		/// Returns at once when there is no worker and SingleAppMode is off. In SingleAppMode it
		/// waits up to 100+150+250+250+250 = 1150 ms, checking loadComplete before each delay. If
		/// the application loaded and is not new, it marks the splash done and launches. Otherwise
		/// it sets abort and calls HandleCancel.
		/// </summary>
		internal async void Cancel()
		{
			if (this.Worker == null && this.SingleAppMode == false)
			{
				return;
			}

			if (this.Worker != null)
			{
				this.Worker.Cancel();
			}

			if (this.SingleAppMode)
			{
				if (!loadComplete)
					await Task.Delay(100);

				if (!loadComplete)
					await Task.Delay(150);

				if (!loadComplete)
					await Task.Delay(250);

				if (!loadComplete)
					await Task.Delay(250);

				if (!loadComplete)
					await Task.Delay(250);
			}

			//check
			if (loadComplete && !newDrawing)
			{
				splashCompleted = true;
				this.ScheduleLaunch();
			}
			else
			{
				this.abort = true;
				this.HandleCancel();
			}
		}
		
		/// <summary>
		/// After Launch has run, this stays silent until AppStarted clears startCompleted.
		/// </summary>
		protected virtual void BeforeStart(ApplicationInfo app)
		{
			if (this.startCompleted)
			{
				return;
			}
			if (this.ApplicationInitializing != null)
			{
				this.ApplicationInitializing(app);
			}
		}

		protected virtual void BeforeLaunch()
		{

		}
		
		protected virtual void SplashCompleted()
		{
			this.splashCompleted = true;
		}

		protected virtual void HandleCancel() { }

		#region Gegevens goedmaken
		/// <summary>
		/// Turns a path into the dotted form the CMS handler uses. Example:
		/// "data/person/name.first" becomes "data.person.name!first". Then "!first" is split off as
		/// the attribute, "data." is dropped, and each part is wrapped. The result is
		/// "aminternalid.person.aminternalparentid.aminternalid.name.aminternalparentid!first".
		/// Null or empty input is returned unchanged.
		/// </summary>
		private string XPathToPointNotation(string xpath)
		{
			if (string.IsNullOrEmpty(xpath))
			{
				return xpath;
			}

			string attribute = string.Empty;
			if (xpath.Contains('/'))
			{
				// The dots are swapped for '!' before the slashes become dots, so only the final
				// attribute separator stays distinguishable.
				xpath = xpath.Replace(".", "!").Replace("/", ".");
			}

			int index = xpath.LastIndexOf('!');
			// A '!' at the first or last position is not treated as an attribute separator.
			if (index > 0 && index < xpath.Length - 1)
			{
				attribute = xpath.Substring(index);
				xpath = xpath.Substring(0, index);
			}

			// Removes wrapping that is already there, so converted paths are not wrapped twice.
			// For example, "aminternalid.person.aminternalparentid" reduces to ".person." and then
			// yields "person" again.
			xpath = xpath.Replace("aminternalid.", ".").Replace(".aminternalparentid", ".");

			if (xpath.StartsWith("data."))
			{
				xpath = xpath.Substring("data.".Length);
			}

			string[] parts = xpath.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

			return string.Join(".", Array.ConvertAll(parts, part => string.Format("aminternalid.{0}.aminternalparentid", part))) + attribute;
		}

		/// <summary>
		/// Clearing startCompleted lets the next BeforeStart raise ApplicationInitializing again.
		/// </summary>
		internal virtual void AppStarted(ApplicationInfo app)
		{
			this.startCompleted = false;

			if( this.ApplicationStarted != null)
			{
				this.ApplicationStarted(app);
			}
		}

		/// <summary>
		/// The base version marks the start as complete. When the current application has a
		/// webservice named "GG", it runs that service and takes the first entry of its "Data"
		/// list. Every item caption and custom property containing "{gg:" is then rebuilt from that
		/// data. Missing service, list or content only ends the method, and errors during
		/// rebuilding are logged.
		/// </summary>
		protected virtual void Launch(ApplicationItem mainMenu)
		{
			startCompleted = true;

			var app = ServiceLocator.Default.Resolve<Services.IApplicationService>().CurrentApplication;

			if (app == null)
			{
				return;
			}

			AMWebservice webservice = app.Webservices.FirstOrDefault(svc => svc.Name == "GG");
			if (webservice == null)
			{
				return;
			}

			CMSList list = webservice.Execute().FirstOrDefault(l => l.DataTable.Name.Equals("Data", StringComparison.OrdinalIgnoreCase));
			if (list == null || list.Count < 1)
			{
				Log.Info("'Data' not found or is empty in gg service.");
				return;
			}

			CMSListContent dataset = list.FirstOrDefault();
			if (dataset == null)
			{
				Log.Info("No cmscontent for this webservice.");
				return;
			}

			try
			{
				app.Items.ForEach(appitem =>
				{
					if (appitem.Caption.IndexOf("{gg:", StringComparison.OrdinalIgnoreCase) >= 0)
					{
						appitem.Caption = new TextTemplate(appitem.Caption).RemoveHandlers().AddDefaultHandler().AddCmsHandler("gg:", XPathToPointNotation).BuildText(dataset);
					}

					foreach (string key in appitem.CustomProperties.AllKeys)
					{
						if ((appitem[key] ?? string.Empty).IndexOf("{gg:", StringComparison.OrdinalIgnoreCase) >= 0)
						{
							TextTemplate builder = new TextTemplate(appitem[key]);
							builder.RemoveHandlers();
							builder.AddDefaultHandler();
							builder.AddCmsHandler("gg", XPathToPointNotation);

							string value = builder.BuildText(dataset);
							appitem.CustomProperties.Remove(key);
							appitem[key] = value;
						}
					}
				});
			}
			catch (System.Exception ex)
			{
				Log.Error(ex);
			}
		}
		#endregion
		
		internal virtual void InitImageCache(string drawingNumber) { }

		protected virtual void ShowPelveDorSplash(bool shouldTimeOut = false, Action continueWith = null) { }
		
		protected virtual void ShowSplash(ApplicationInfo application, bool shouldTimeout = false, Action continueWith = null) { }
		
		/// <summary>
		/// Sets the telephony notification
		/// </summary>
		/// <param name="app"></param>
		protected virtual void SetupNotification(ApplicationInfo app) { }
		
		protected virtual void ReadConfig() { }

		/// <summary>
		/// Displays a progress bar at the top of the device.
		/// </summary>
		/// <param name="percentage">The progress percentage.</param>
		/// <param name="message">The message to be displayed.</param>
		internal virtual void ShowStatusBarProgressMessage(int percentage, string message) { }

		/// <summary>
		/// A failure to read the file under /mnt/sdcard is logged and treated as if the file were
		/// absent. When neither location has content, the existing settings are left as they are.
		/// Otherwise, under a lock, the settings are cleared, seeded with a default pool name and
		/// filled from the XML. Any parse failure clears them.
		/// </summary>
		protected void ReadSimulatorConfig()
		{
			string config = string.Empty;
			try
			{
				string path = System.IO.Path.Combine("/mnt/sdcard/", SimulatorConfigurationFile);
				if (System.IO.File.Exists(path))
				{
					config = System.IO.File.ReadAllText(path);
				}
			}
			catch (Exception ex)
			{
				Log.Info("Unable to read file ({0})", ex.Message);
			}

			if (!System.IO.File.Exists(SimulatorConfigurationFile) && string.IsNullOrEmpty(config))
			{
				return;
			}

			try
			{
				lock (this.SimulatorConfiguration)
				{
					this.SimulatorConfiguration.Clear();

					//Sensible defaults...
					this.SimulatorConfiguration["liveviewpool"] = ".simulator";

					// Text read from /mnt/sdcard takes priority; the file in the working directory
					// is parsed only when that text is empty.
					var xdoc = (string.IsNullOrEmpty(config)) ? XmlParser.Parse(System.IO.File.ReadAllText(SimulatorConfigurationFile)) : XmlParser.Parse(config);
					if (xdoc == null)
					{
						Log.Warning("Invalid xml configuration for simulator.");
						this.SimulatorConfiguration.Clear();
						return;
					}

					// Gathers the attributes of every "host" element, the root included. If the
					// same attribute name appears on two host elements, ToDictionary throws, and
					// the catch below clears the settings. Only keys not already present are
					// added.
					xdoc.DescendantsAndSelf("host").Attributes().Select(entry => new KeyValuePair<string, string>(entry.Name.LocalName, entry.Value)).ToDictionary(v => v.Key, v => v.Value).All(kvp =>
					{
						if (!this.SimulatorConfiguration.ContainsKey(kvp.Key))
						{
							this.SimulatorConfiguration.Add(kvp.Key, kvp.Value);
						}
						return true;
					});
				}
			}
			catch (Exception ex)
			{
				Log.Warning("Configuration for simulator host could not be read: {0}", ex.Message);
				this.SimulatorConfiguration.Clear();
			}
		}

		/// <summary>
		/// The static start methods act on Runtime.Instance through this property rather than on
		/// the instance field.
		/// </summary>
		private static RuntimeBase MyInstance
		{
			get
			{
				return Runtime.Instance;
			}
		}
		
		/// <summary>
		/// An invalid number is reported and stops here. Options survive only when the number is
		/// unchanged, comparing without regard to case, or when there was no previous number. An
		/// installed application starts directly, except in single-app mode when its marker blob is
		/// missing; then its data is deleted and resources are copied from resources.zip. Otherwise
		/// it tries to unpack the bundled application, and as a last resort shows the splash and
		/// updates or requests a full deployment.
		/// </summary>
		internal static void StartApplication(string drawingNumber, bool force = false, bool autoRestart = false)
		{
			Log.DebugWithCategory("LiveView", "StartApplication[Nr] {0} {1} {2}", drawingNumber, force ? "force" : string.Empty, autoRestart ? "restart" : string.Empty);
			if (!Validation.IsValidDrawingNo(drawingNumber))
			{
				MyInstance.HandleInvalidDrawingNumber(drawingNumber);
				return;
			}

			Log.Trace("Starting app({0}), Running: {1}", drawingNumber.OrWhenNullOrEmpty("empty"), (MyInstance.ActiveApplication == null) ? "none" : string.Format("{0}(struc:{1},content:{2})", MyInstance.ActiveApplication.DrawingNo, MyInstance.ActiveApplication.StructureModified, MyInstance.ActiveApplication.ContentModified));

			string options = MyInstance.Options;
			var prevDrawingNumber = MyInstance.drawingNo;

			// The comparison is case-sensitive, so a change only in letter case also clears the
			// active application.
			MyInstance.Reset(MyInstance.drawingNo != drawingNumber);
			MyInstance.drawingNo = drawingNumber;

			if (prevDrawingNumber == null || prevDrawingNumber.Equals(drawingNumber, StringComparison.OrdinalIgnoreCase))
			{
				MyInstance.Options = options;
			}

			// True when no application is loaded yet, or when the configured "drawing" setting
			// matches the loaded application's drawing number.
			bool sameApp = (AppData.MitaDex.DreamApp ?? ApplicationInfo.Empty) == ApplicationInfo.Empty || instance != null && instance["drawing"] == AppData.MitaDex.DreamApp.DrawingNo;

			//get application
			if (applicationService.InstalledApplications.ContainsKey(drawingNumber))
			{
				var app = applicationService.InstalledApplications[drawingNumber];
				MyInstance.BeforeStart(app);

				if (MyInstance.SingleAppMode && sameApp)
				{
					if (FileManager.BlobExists(null, instance.MarkerFile))
					{
						StartApplication(app, force);
						return;
					}
					else
					{
						try
						{
							Log.Warning("The marker file is missing, replace all existing data for application '{0}'...", drawingNumber);
							applicationService.DeleteApplication(drawingNumber);

							try
							{
								var stream = Application.AssetManager.Open("resources.zip");
								if (stream != null)
								{
									Utils.CopyResources(stream);
								}
							}
							catch
							{
								Log.Trace("Resource zip file not found");
							}
						}
						catch (Exception ex)
						{
							Log.Error("Failed to remove the old application: '{0}'", ex);
						}
					}
				}
				else
				{
					StartApplication(app, force);
					return;
				}
			}

			//unpack or update
			if (MyInstance.SingleAppMode && sameApp)
			{
				// Unpacking happens only when the configured "drawing" setting equals the
				// requested number, ignoring case.
				if (MyInstance["drawing"].Equals(drawingNumber, StringComparison.OrdinalIgnoreCase))
				{
					//initial installation, we are going to download the whole lot...
					Log.Info("Initial installation, or reinstallation...");
					MyInstance.ShowPelveDorSplash(false);

                    AppData.MitaDex.UnpackApplication();

					if (applicationService.InstalledApplications.ContainsKey(drawingNumber))
					{
                        var app = applicationService.InstalledApplications[drawingNumber];
                        app.ClearUserData();

                        // The first deployment id is stored only once, as 32 hex digits without
                        // hyphens, and is never overwritten afterwards.
                        if (MitaDex.Global.DBGuid(SystemInfo.LoadSetting("system.initialdeployment")) == Guid.Empty)
                        {
                            SystemInfo.SaveSetting("system.initialdeployment", app.DeploymentId.ToString("N"));
                        }

                        StartApplication(app);
						return;
					}
					else
					{
						// With exactly one installed application, a mismatch means the bundled
						// resources hold a different application than configured, and both numbers
						// are logged.
						if (applicationService.InstalledApplications.Count == 1)
						{
							Log.Critical("Config is " + drawingNumber + ", but app in resources is for " + applicationService.InstalledApplications.First().Key);
						}
					}
				}
				else
				{
					Log.Info("Configured app is not the starting app. Skip unpack.");
				}
			}

			// From here on the application is treated as new, so ScheduleLaunch will not wait. The
			// splash calls SplashCompleted when it finishes.
			MyInstance.newDrawing = true;
			MyInstance.InitImageCache(drawingNumber);
			MyInstance.BeforeStart(null);
			MyInstance.ShowPelveDorSplash(true, MyInstance.SplashCompleted);

			if (!instance.SingleAppMode)
			{
				MyInstance.UpdateApplication(true);
				return;
			}
			Log.Error("All fallbacks failed to start the application, our last option is to download the full data deployment, for application: '{0}'", drawingNumber);
			applicationService.IsApplicationUpdateAvailable(true);


		}

		/// <summary>
		/// Holds updateLock while preparing, so the launcher thread's load step cannot begin until
		/// this method returns. A null application throws. Options are split into entries at ';',
		/// newline or carriage return and into key and value at '=' or ':'. For example,
		/// "applicationItemId=abc;x:1" gives two keys. A running worker is cancelled before the new
		/// application becomes active.
		/// </summary>
		internal static void StartApplication(ApplicationInfo application, bool force = false, bool autoRestart = false)
		{
			Log.DebugWithCategory("LiveView", "StartApplication[AI] {0} {1} {2}", (application ?? ApplicationInfo.Empty).DrawingNo, force ? "force" : string.Empty, autoRestart ? "restart" : string.Empty);
			lock (MyInstance.updateLock)
			{
				if (application == null)
				{
					throw new ArgumentNullException("No application to start.");
				}

				var options = PropertyBag.From(MyInstance.Options, ";\n\r", "=:");

				MyInstance.Reset((application ?? ApplicationInfo.Empty).DrawingNo != (MyInstance.ActiveApplication ?? ApplicationInfo.Empty).DrawingNo);

				if (MyInstance.Worker != null)
				{
					MyInstance.Worker.Cancel();
				}

				MyInstance.ActiveApplication = application;

				MyInstance.drawingNo = application.DrawingNo;
				MyInstance.InitImageCache(MyInstance.drawingNo);

				// Both splash forms call SplashCompleted when done, which ScheduleLaunch waits
				// for.
				if (!string.IsNullOrEmpty(application.Splashscreen))
				{
					MyInstance.ShowSplash(application, true, MyInstance.SplashCompleted);
				}
				else
				{
					MyInstance.ShowPelveDorSplash(true, MyInstance.SplashCompleted);
				}
				
				// The thread receives its launch id as the start parameter. The target item comes
				// from the applicationItemId option, or from StartLocation when that option gives
				// an empty id.
				Launcher = new Thread((updateid) =>
				{
					var sw = DateTime.UtcNow;
					var guid = MitaDex.Global.DBGuid(options["applicationItemId"]);
					if (guid == Guid.Empty && MyInstance.StartLocation != Guid.Empty)
					{
						guid = MyInstance.StartLocation;
					}
					Log.InfoWithCategory("LiveView", "Entered launch {0}, goto:{1}", updateid, guid);
					lock (MyInstance.updateLock)
					{
						try
						{
							// A missing or unloadable application forces a full update and marks
							// it new. loadComplete is still set afterwards. Only an
							// ApplicationException leaves it false, which also sends the thread to
							// the update path.
							if (!applicationService.InstalledApplications.ContainsKey(application.DrawingNo))
							{
								Log.Info("Installing new application");

								force = true;
								MyInstance.newDrawing = true;
							}
							else if (!applicationService.LoadInstalledApplication(application.DrawingNo))
							{
								Log.Warning("Could not load application: '{0}'", application.DrawingNo);

								force = true;
								MyInstance.newDrawing = true;
							}

							MyInstance.loadComplete = true;
						}
						catch (ApplicationException ex)
						{
							MyInstance.HandleApplicationLaunchFailed(application, string.Format("Error loading application: '{0}'", ex.ToString()));
						}
					}
					// A loaded application that needs no forced update is launched; every other
					// case runs an update, full when force is set.
					if (MyInstance.loadComplete && force == false)
					{
						MyInstance.ScheduleLaunch(application.DrawingNo);
					}
					else
					{
						MyInstance.UpdateApplication(autoRestart, force);
					}
					
					Log.Info("Finished launch {0} in {1}{2}", updateid, SharedUtil.DurationSince(sw), (guid != Guid.Empty) ? string.Format(" goto:{0}", guid) : string.Empty);
					MyInstance.ShowStatusBarProgressMessage(100, string.Empty);

					Launcher = null;

					// When a later launch was requested meanwhile and the active application is no
					// longer this one, the current drawing number is started again at the same
					// target item. For example, with this thread's id 1 and LastUpdateId 2, that
					// restart happens.
					if (RuntimeBase.LastUpdateId > (int)updateid && MyInstance.ActiveApplication != application)
					{
						if (guid != Guid.Empty)
						{
							MyInstance.StartLocation = guid;
						}
						RuntimeBase.StartApplication(MyInstance.drawingNo);
					}
				});

				Launcher.Name = MyInstance.drawingNo;

				// The id is raised before the thread starts, so the first launch gets 1.
				Log.InfoWithCategory("LiveView", "Started launch {0}", ++RuntimeBase.LastUpdateId);

				if (Launcher != null)
				{
					Launcher.Start(RuntimeBase.LastUpdateId);
				}
				else
				{
                    Log.InfoWithCategory("LiveView", "Previous update is now starting, Skip this");
				}
			}
		}

		/// <summary>
		/// Goes through the instance field (Base), not Runtime.Instance.
		/// </summary>
		internal static void DownloadNewVersion(string url)
		{
			Base.HandleRuntimeDownload(url);
		}

		#endregion Methods

		#region Event Handlers

		/// <summary>
		/// Passes the worker's own sender and progress arguments on to subscribers.
		/// </summary>
		private void HandleUpdateProgressChanged(object sender, ProgressEventArgs e)
		{
			if (this.ApplicationLoadProgressChanged != null)
			{
				this.ApplicationLoadProgressChanged(sender, e);
			}
		}

		private void HandleApplicationCorrupted(ApplicationInfo application, string message = "")
		{
			Log.Critical("The application '{0}' got corrupted. '{1}'", application.DrawingNo, message ?? string.Empty);
			// Clearing Launching lets a later launch of the same number go ahead.
			this.Launching = string.Empty;

			if (this.ApplicationCorrupted != null)
			{
				this.ApplicationCorrupted.Invoke(application);
			}
		}

		private void HandleApplicationDidUpdate(ApplicationInfo application)
		{
			if (application == ApplicationInfo.Empty)
			{
				Log.Trace("Empty application after update!!!");
			}
			else
			{
				Log.Trace("The application '{0}' did update.", application.DrawingNo);
			}

			if (this.ApplicationDidUpdate != null)
			{
				this.ApplicationDidUpdate(application);
			}
		}

		/// <summary>
		/// Clears newDrawing so later launches wait for loading again. In single-app mode it
		/// registers an update callback that saves the current item and restarts the application
		/// when an update is available. It also sets the update check interval and starts the
		/// notification task. Otherwise it runs an update directly. In both cases it then loads the
		/// application user and raises the launched event.
		/// </summary>
		private void HandleApplicationLaunched(ApplicationInfo application)
		{
			Log.Trace("The application '{0}' launched. (c:{1},s:{2},t:{3})", application.DrawingNo, application.ContentModified, application.StructureModified, application.Ticket);
			this.newDrawing = false;

			bool webserviceEnabled = false;
			if (this.SingleAppMode)
			{
				/* and webservice listening */
				applicationDeploymentService.GetUpdate(application, () =>
				{
					Pelvedor.DataModel.AMDeploymentInfo deploymentInfo;

					applicationDeploymentService.ProcessUpdate(application, out deploymentInfo);
					if (application.UpdateAvailable)
					{
						this.ShowStatusBarProgressMessage(85, L.S["Processing update..."]);

						if (Pelvedor.AppData.CurrentItem != null)
						{
							MyInstance.StartLocation = Pelvedor.AppData.CurrentItem.Id;
						}

						StartApplication(application);
						this.ShowStatusBarProgressMessage(100, L.S["Update completed..."]);
					}
					else
					{
						Base.ShowStatusBarProgressMessage(100, L.S["Update cancelled..."]);
					}
				});

				// Seconds; the default of 18000 is five hours. int.TryParse sets the value to 0
				// when the stored setting is not a number.
				int interval = 18000;
				int.TryParse(SystemInfo.LoadSetting("updateinterval", "18000"), out interval);
				
				MitaDexManager.NextUpdateCheckInterval = new TimeSpan(0, 0, interval);
				var applicationService = ServiceLocator.Default.Resolve<Pelvedor.Services.IApplicationService>();
				if (applicationService != null)
				{
					applicationService.NextUpdateCheckInterval = MitaDexManager.NextUpdateCheckInterval;
				}

				webserviceEnabled = true;

				AppData.MitaDex.StartTask((progress, taskData) =>
				{
					this.SetupNotification((ApplicationInfo)taskData);
				}, application, null, 1, 3000);
			}
			else
			{
				/* no web service listening */
				this.UpdateApplication(application.DrawingNo == "1000AB", false);
			}

			var userService = ServiceLocator.Default.Resolve<IApplicationSettingsService>(application.Id);
			var user = userService.LoadApplicationUser();
			if (user != null)
			{
				application.ApplicationUserInstance = user;
				// The user update runs without being awaited, so its result and errors do not
				// reach this method.
				user.Update().ConfigureAwait(false);
			}

			if (this.ApplicationLaunched != null)
			{
				this.ApplicationLaunched.Invoke(application);
			}

			if (AppData.IsHosted)
			{
				this.ShowStatusBarProgressMessage(100, string.Empty);
			}
		}

		/// <summary>
		/// Clears Launching so the same drawing number can be launched again after a failure.
		/// </summary>
		private void HandleApplicationLaunchFailed(ApplicationInfo application, string error)
		{
			Log.Error("Failed to launch application '{0}' ---> '{1}'", application.DrawingNo, error);

			if (AppData.IsHosted)
			{
				this.ShowStatusBarProgressMessage(100, string.Empty);
			}
			this.Launching = string.Empty;

			if (this.ApplicationLaunchFailed != null)
			{
				this.ApplicationLaunchFailed.Invoke(application);
			}
		}

		private void HandleApplicationShouldRestart(ApplicationInfo application)
		{
			Log.Trace("The application '{0}' should restart.", application.DrawingNo);

			if (this.ApplicationShouldRestart != null)
			{
				this.ApplicationShouldRestart.Invoke(application);
			}
		}

		private void HandleApplicationUpdateFailed(ApplicationInfo application, string error)
		{
			Log.Error("Failed to update application '{0}'. ----> '{1}'", application.DrawingNo, error);

			if (this.ApplicationUpdateFailed != null)
			{
				this.ApplicationUpdateFailed(application);
			}
		}

		/// <summary>
		/// Clears Launching so a corrected number can be launched.
		/// </summary>
		private void HandleInvalidDrawingNumber(string drawingNumber)
		{
			Log.Error("Invalid drawing number: '{0}'", drawingNumber.ToUpper());
			this.Launching = string.Empty;

			if (this.InvalidDrawingNumber != null)
			{
				this.InvalidDrawingNumber(drawingNumber);
			}
		}

		private void HandleUnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Log.Critical("Unhandled exception caught:\n{0}", e.ExceptionObject as Exception);
			if (this.OnUnhandledException != null)
			{
				this.OnUnhandledException(sender, e);
			}
		}

		/// <summary>
		/// Marks the exception observed first, then picks only the log level. The check uses the
		/// first 300 characters of the exception text. An InvalidOperationException containing a
		/// connection phrase is logged as a SignalR error. A WebException with a web phrase is
		/// logged at Info. Anything else is logged as critical. For example,
		/// "System.Net.WebException: ConnectFailure" is logged at Info. Subscribers are told in
		/// every case, with IsTerminating false.
		/// </summary>
		private void HandleUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
		{
			e.SetObserved();

			bool swallow = false;
			bool webswallow = false;

			string[] swallows = { "disconnected before invocation", "AspNet.SignalR.Client", "The connection has not been established", "Connection started reconnecting before invocation", "Data cannot be sent because" };
			string[] webswallows = { "Error getting response stream", "Error writing headers", "ConnectFailure" };

			if (e.Exception != null)
			{
				string message = e.Exception.ToString();
				if (message.Length > 300)
				{
					message = message.Substring(0, 300);
				}
				
				swallow = ((message.IndexOf("System.InvalidOperationException", StringComparison.OrdinalIgnoreCase) >= 0) && swallows.Any(err => message.IndexOf(err, StringComparison.OrdinalIgnoreCase) >= 0));
				webswallow = ((message.IndexOf("System.Net.WebException", StringComparison.OrdinalIgnoreCase) >= 0) && webswallows.Any(err => message.IndexOf(err, StringComparison.OrdinalIgnoreCase) >= 0));
			}

			if (swallow)
			{
				Log.InfoWithCategory("LiveView", "SignalR communication error.");
			}
			else if (webswallow)
			{
				Log.Info("A webexception occurred in a task.");
			}
			else
			{
				Log.Critical("Unobserved task exception caught:\n{0}", e.Exception);
			}

			if (this.OnUnhandledException != null)
			{
				this.OnUnhandledException(sender, new UnhandledExceptionEventArgs(e.Exception, false));
			}
		}

		private void HandleRuntimeDownload(string url)
		{
			if (this.RuntimeDownload != null)
			{
				this.RuntimeDownload(url);
			}
		}

		/// <summary>
		/// The application is deleted before subscribers are told, so they already see it
		/// uninstalled.
		/// </summary>
		private void HandleApplicationDeleted(string drawingNumber)
		{
			Log.Warning("Application with drawing number '{0}' has been deleted. When installed we need to uninstall the application.", drawingNumber);

			applicationService.DeleteApplication(drawingNumber);	
			this.ApplicationDeleted?.Invoke(drawingNumber);
		}
		
		/// <summary>
		/// The default only logs; derived runtimes can override it.
		/// </summary>
		protected virtual void HandleConfigReadError(Exception ex)
		{
			Log.Error(ex);
		}

		#endregion Event Handlers
	}
}
