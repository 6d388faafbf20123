/*
 * Holds process-wide static state for the runtime. This covers build and environment flags, device
 * and orientation flags, location, the current application item and CMS list item. It also has
 * helpers that turn image references into download URLs and check a server for a newer runtime.
 * The nested Services class wraps every service interface in a Lazy that resolves from
 * ServiceLocator.Default on first use, so services must be registered there before any getter is
 * read. CurrentItem and CurrentCMSListItem cache their own resolved services in static fields,
 * which ClearInstance drops together with the update-check timer. CheckForRuntimeUpdate combines
 * VersionXml, Branding and the MitaDex base URL into a request and reports newer versions through
 * a callback.
 */
using System;
using System.Xml.Linq;
using MitaDex;
using Newtonsoft.Json;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;
using System.IO;
using System.Net;
using Android.OS;
using Pelvedor.DataModel;
using Pelvedor.IoC;
using Pelvedor.Services;
using Java.Lang;

namespace Pelvedor
{
	internal static class AppData
	{
        internal const int MaxAppAge = 20160; // max age in minutes = 14 days
        internal const string APP_INFO_WIDGET_NAME = "AppInfo";
        /// <summary>
        /// this is the app id of the self advertisement part of the 'own' advertisements (not the apps itself)
        /// </summary>
        internal const string PELVEDOR_OWN = "1000AA";
        internal const string PELVEDOR_PREVIEW = "1000AB";

        /// <summary>
        /// Captured once, in UTC ticks, when this static class is initialized.
        /// </summary>
        internal static readonly long BootTime = DateTime.UtcNow.Ticks;
        /// <summary>
        /// Minimum gap of one hour between two unforced runtime update checks.
        /// </summary>
        private static readonly TimeSpan RuntimeCheckInterval = new TimeSpan (1, 0, 0);

        internal static string Url = "http://mobile.vendor.example/mobilewebservice.asmx";
        internal static string OAuthUrl = "https://design.vendor.example/account/externallogin?provider={0}&ismobile=true";

        /// <summary>
        /// Starts one hour in the past so the first CheckForRuntimeUpdate call always goes through;
        /// ClearInstance sets it back the same way.
        /// </summary>
        private static DateTime nextRuntimeCheck = DateTime.Now.AddHours (-1);

        /// <summary>
        /// Resolved on first use by CurrentItem and CurrentCMSListItem and kept until ClearInstance
        /// nulls them; these fields are independent of the Lazy wrappers in Services.
        /// </summary>
        private static Pelvedor.Services.IApplicationService applicationService = null;
        private static Pelvedor.Services.ICMSDataService cmsDataService = null;

        /// <summary>
        /// Each service sits behind a Lazy, so resolving happens on the first property read, not at
        /// registration; the static constructor builds all wrappers before any member of this class
        /// is used.
        /// </summary>
        internal static class Services
        {
            private static Lazy<IApplicationUpdateService> applicationUpdateService;
            private static Lazy<IApplicationDeploymentService> applicationDeploymentService;
            private static Lazy<IUIService> uiService;
            private static Lazy<IApplicationService> applicationService;
            private static Lazy<IPelvedorService> pelvedorService;
            private static Lazy<IPelvedorUsageService> pelvedorUsageService;
            private static Lazy<IApplicationUserAccountService> applicationUserAccountService;
            private static Lazy<ICMSDataService> cmsDataService;
            private static Lazy<IExternalCMSDataService> externalCmsDataService;
            private static Lazy<INotificationService> notificationService;
            private static Lazy<IUserLocationService> userLocationService;
            private static Lazy<IValidationService> validationService;
            private static Lazy<IWebWorkerService> webWorkerService;
            private static Lazy<IShareService> shareService;
            private static Lazy<IAudioService> audioService;

            static Services ()
            {
                RegisterServices ();
            }

            /// <summary>
            /// Replaces every wrapper with a fresh Lazy, so calling it again makes the next
            /// property read resolve from the locator anew instead of reusing an earlier value. The
            /// order of the calls here doesn't matter, since nothing resolves until a Value is
            /// read.
            /// </summary>
            internal static void RegisterServices ()
            {
                EnsureServiceRegistration<IApplicationService> (out applicationService);
                EnsureServiceRegistration<IApplicationUpdateService> (out applicationUpdateService);
                EnsureServiceRegistration<IApplicationDeploymentService> (out applicationDeploymentService);
                EnsureServiceRegistration<IApplicationUserAccountService> (out applicationUserAccountService);
                EnsureServiceRegistration<IPelvedorService> (out pelvedorService);
                EnsureServiceRegistration<IPelvedorUsageService> (out pelvedorUsageService);
                EnsureServiceRegistration<ICMSDataService> (out cmsDataService);
                EnsureServiceRegistration<IExternalCMSDataService> (out externalCmsDataService);
                EnsureServiceRegistration<INotificationService> (out notificationService);
                EnsureServiceRegistration<IValidationService> (out validationService);
                EnsureServiceRegistration<IWebWorkerService> (out webWorkerService);
                EnsureServiceRegistration<IShareService> (out shareService);
                EnsureServiceRegistration<IUserLocationService> (out userLocationService);
                EnsureServiceRegistration<IAudioService> (out audioService);
                EnsureServiceRegistration<IUIService> (out uiService);
            }

            private static void EnsureServiceRegistration<TService> (out Lazy<TService> lazyServiceResolver)
            {
                // The method group is only stored, not called, so nothing resolves yet; the
                // registration check below only logs and does not stop the Lazy from being
                // created.
                lazyServiceResolver = new Lazy<TService> (ServiceLocator.Default.Resolve<TService>);
                // access to type to ensure Registered
                if (!ServiceLocator.Default.IsTypeRegisteredAsSingleton(typeof(TService)))
                    Log.Warning("Service of type '{0}' has not been registered and will be used, this will cause a crash of the application.", typeof(TService).FullName);
            }

            internal static IUIService IUIService
            {
                get { return uiService.Value; }
            }

            internal static IApplicationService IApplicationService
            {
                get { return applicationService.Value; }
            }

            internal static IPelvedorService IPelvedorService
            {
                get { return pelvedorService.Value; }
            }

            internal static IPelvedorUsageService IPelvedorUsageService
            {
                get { return pelvedorUsageService.Value; }
            }

            internal static IApplicationUserAccountService IApplicationUserAccountService
            {
                get { return applicationUserAccountService.Value; }
            }

            internal static IApplicationSettingsService IApplicationSettingsService
            {
                get
                {
                    // Not cached: each read resolves a settings service keyed by the current
                    // application's Id, and falls back to the shared
                    // ApplicationSettingsService.Instance while no application is current.
                    return IApplicationService.CurrentApplication != null ? ServiceLocator.Default.Resolve<IApplicationSettingsService> (IApplicationService.CurrentApplication.Id) : ApplicationSettingsService.Instance;
                }
            }

            internal static ICMSDataService ICmsDataService
            {
                get { return cmsDataService.Value; }
            }

            internal static INotificationService INotificationService
            {
                get { return notificationService.Value; }
            }

            internal static IUserLocationService IUserLocationService
            {
                get { return userLocationService.Value; }
            }

            internal static IValidationService IValidationService
            {
                get { return validationService.Value; }
            }

            internal static IWebWorkerService IWebWorkerService
            {
                get { return webWorkerService.Value; }
            }

            internal static IExternalCMSDataService IExternalCMSDataService
            {
                get { return externalCmsDataService.Value; }
            }

            internal static IShareService IShareService
            {
                get { return shareService.Value; }
            }

            internal static IAudioService IAudioService
            {
                get { return audioService.Value; }
            }

            /// <summary>The registered search service, or null: none is registered unless the app brings one.</summary>
            internal static IApplicationSearchService IApplicationSearchService
            {
                get { return ServiceLocator.Default.IsTypeRegistered(typeof(IApplicationSearchService)) ? ServiceLocator.Default.Resolve<IApplicationSearchService>() : null; }
            }
        }

		/// <summary>
		/// Reads and writes go through IApplicationService, resolved into the static field on first
		/// access.
		/// </summary>
		internal static ApplicationItem CurrentItem
		{
			get
			{
                if (applicationService == null) 
                {
                    applicationService = ServiceLocator.Default.Resolve<Pelvedor.Services.IApplicationService> ();
                }
                return applicationService.CurrentApplicationItem;
			}
			set
			{
                // While CurrentItemIsLocked is true, assignments are dropped silently and the
                // previous item stays current.
                if (CurrentItemIsLocked)
                    return;
                    
                if (applicationService == null) {
                    applicationService = ServiceLocator.Default.Resolve<Pelvedor.Services.IApplicationService> ();
                }
                applicationService.SetCurrentApplicationItem(value);
			}
		}

        internal static bool CurrentItemIsLocked
		{
			get;
			set;
		}

        /// <summary>
        /// Same pattern as CurrentItem but backed by ICMSDataService, and with no lock flag.
        /// </summary>
        internal static CMSListContent CurrentCMSListItem
		{
			get
			{
				if (cmsDataService == null)
				{
                    cmsDataService = ServiceLocator.Default.Resolve<Pelvedor.Services.ICMSDataService>();
				}
				return cmsDataService.CurrentCMSListContentItem;
			}
			set
			{
                if (cmsDataService == null) {
                    cmsDataService = ServiceLocator.Default.Resolve<Pelvedor.Services.ICMSDataService>();
                }
				cmsDataService.SetCurrentCMSListContentItem(value);
			}
		}

		internal static LayoutTemplate CurrentTemplate
		{
			get;
			set;
		}

		internal static readonly RemoteViewerBase RemoteViewer = new RemoteViewerBase();

		internal static MitaDexManager MitaDex
		{
			get;
			set;
		}

		public static string Branding
		{
			get
			{
				return RuntimeInfo.Pelvedor.Branding;
			}
		}

        private static AMEnvironment environment;

        /// <summary>
        /// The first value ever assigned is also kept as BuildServerEnvironment; later assignments
        /// change only this property.
        /// </summary>
        internal static AMEnvironment Environment { 
            get { 
                return environment; 
            } 

            set { 
                if (!buildServerEnvironment.HasValue)
                    buildServerEnvironment = value;
                environment = value;
            }
        }

        /// <summary>
        /// Null until Environment is first set, then fixed for the life of the process.
        /// </summary>
        private static AMEnvironment? buildServerEnvironment;

        internal static AMEnvironment? BuildServerEnvironment
        {
            get 
            {
                return buildServerEnvironment; 
            }
        }

		internal static double? Latitude
		{
			get;
			set;
		}

		internal static double? Longitude
		{
			get;
			set;
		}

		internal static bool IsTablet
		{
			get;
			set;
		}

        internal static void UpdateTabletMode (bool designerIsOpen)
        {
            IsTablet = false;
        }

        static AMDeviceSimulation _deviceSimulation = AMDeviceSimulation.None;

        internal static AMDeviceSimulation DeviceSimulation
        {
            get
            {
                return _deviceSimulation;
            }
            set
            {
                _deviceSimulation = value;
            }
        }

        internal static bool IsTabletSmallFormFactor
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// True when no DreamApp is loaded, or when it was created after a fixed cutoff date.
        /// </summary>
        internal static bool CanStretchIcons
        {
            get
            {
                return MitaDex.DreamApp == null || MitaDex.DreamApp.CreatedOn > new DateTime(2015, 02, 01);
            }
        }

        private static bool landscape;
		internal static bool IsLandscapeOrientation
		{
			get
			{
				return landscape;
			}
			set
			{
				landscape = value;
			}
		}

		internal static bool IsCore
		{
			get
			{
				return false;
			}
		}

        public static bool IsSalesForce
        {
            get
            {
                return false;
            }
        }

        public static bool CanSwitchEnviroment
        {
            get
            {
                // A first environment of Production blocks switching for good, even in the
                // previewer; otherwise only the previewer can switch.
                if (BuildServerEnvironment.HasValue && BuildServerEnvironment.Value == AMEnvironment.Production)
                    return false;
                return IsPreviewer;
            }
        }

        public static bool IsDesigner
        {
            get
            {
                return false;
            }
        }

        public static bool IsSimulator
        {
            get
            {
                return IsDesigner;
            }
        }

        public static bool IsPreviewer
        {
            get
            {
                // The previewer is any run that is not in the Runtime's single-app mode.
                return !Runtime.Instance.SingleAppMode;
            }
        }

		public static bool RunningInEmulator
		{
			get
			{
				return Build.Product.EndsWith("sdk");
			}
		}

        public static bool IsScreenshotter
		{
			get
			{
				// Screenshotter mode is on whenever the simulator configuration holds any
				// non-empty screener value.
				return !string.IsNullOrEmpty(RuntimeBase.Base.SimulatorConfiguration ["screener"]);
			}
		}


        public static bool HasBackButtonToDesigner
        {
            get
            {
                // Needs the previewer, not hosted, and either no signed-in user or one that is not
                // a demo user; demo users never get the button.
                return IsPreviewer && ! IsHosted && ( (AMUser.Current == null) || !AMUser.Current.IsDemoUser );
            }
        }

        public static bool IsHosted 
        {
          get
          {
                // Without a RuntimeBase instance the app is treated as not hosted instead of
                // failing.
                if (RuntimeBase.Base == null) 
                {
                    return false;
                }
                return RuntimeBase.Base.IsHosted;
          }
        }

        public static bool InLiveviewSession
        {
            get;
            set;
        }

        public static bool IsStoreUpdateRequired
        {
            get;
            set;
        }

        /// <summary>
        /// Placeholder values that mean no image; GetImageUrl compares them ignoring case and maps
        /// them to about:blank.
        /// </summary>
        static string[] NoImages = new string[] { "no image", "none", "no-image", "noimage", "about:blank"};

        /// <summary>
        /// Chooses the version manifest path. Preview, intern and development package names of the
        /// current Branding get the enterprise manifest; all others get the previewer or runtime
        /// manifest by IsPreviewer. With Branding xy, the package com.xy.preview.app matches the
        /// first test and gets the enterprise manifest.
        /// </summary>
        internal static string VersionXml
        {
            get
            {
                string pkgName = string.Empty;
                // If the package name can't be read it stays empty, which fails all three package
                // tests and falls through to the previewer or runtime choice.
                try
                { 
                    pkgName = Application.MainContext.PackageName;
                }
                catch
                {
                }

                if(
                    pkgName.ToLower().StartsWith($"com.{Branding}.preview.".ToLower()) ||
                    pkgName.ToLower().StartsWith($"com.{Branding}.intern.".ToLower()) ||
                    Regex.IsMatch(pkgName, $"com\\.{Branding}\\.(.*)\\.development".ToLower())
                )
                    return "mobile/enterprise.xml";
                
                if (IsPreviewer)
                    return "mobile/previewer.xml";
                else
                    return "mobile/runtime.xml";
            }
        }

        /// <summary>
        /// Takes the text from the first whitespace followed by a word character in
        /// SystemInfo.BuildConfiguration, trims it and parses it exactly as yyyyMMdd HH:mm. The
        /// result is null only when nothing matches; text in another format makes ParseExact throw.
        /// </summary>
        internal static DateTime? GetBuildDate ()
		{
			Match match = Regex.Match (SystemInfo.BuildConfiguration, @"(?<dateTime>\s\w.+)", RegexOptions.Compiled);
			if (match.Success && match.Groups ["dateTime"] != null)
				return DateTime.ParseExact (match.Groups ["dateTime"].Value.Trim (), "yyyyMMdd HH:mm", CultureInfo.InvariantCulture);
			return null;
		}

		/// <summary>
		/// Drops the cached services behind CurrentItem and CurrentCMSListItem so they resolve
		/// again, and rearms the update check so the next call runs immediately.
		/// </summary>
		internal static void ClearInstance ()
		{
			applicationService = null;
            cmsDataService = null;
			nextRuntimeCheck = DateTime.Now.AddHours (-1);
		}

        /// <summary>
        /// The default size is abused to be -1, because it tries to fix the image size by overriding the value
        /// 0 is reserved to download the raw file (full size) so isn't possible as value to use as 'default image size'
        /// </summary>
        /// <param name="guid">Guid.</param>
        /// <param name="size">Size.</param>
        /// <param name="appid">Appid.</param>
        /// <param name="isAppIcon">If set to <c>true</c> is app icon.</param>
        internal static string GetImageUrl (string guid, int size = -1, Guid? appid = null, bool isAppIcon = false)
		{
            // Returns about:blank for placeholder values and null for anything
            // MitaDex.Global.DBGuid turns into Guid.Empty; only after both checks is size turned
            // into a path suffix under ImageUrl/0/guid.
            if (NoImages.IndexOf(guid, StringComparison.OrdinalIgnoreCase) >= 0)
				return "about:blank";

            if (global::MitaDex.Global.DBGuid(guid) == Guid.Empty)
            {
                return null;
            }

            // Size codes: -2 gives the bare path, -3 adds thumb, 0 adds RAW, any other value below
            // 1 (including the default -1) adds mobile, and a positive size adds that number, so
            // size 200 ends in /guid/200.
            if (size == -2)
            {
                return string.Join("/", MitaDex.ImageUrl, "0", guid);
            }
            else if (size == -3)
            {
                return string.Join("/", MitaDex.ImageUrl, "0", guid, "thumb");
            }
            else if (size == 0)
            {
                return string.Join("/", MitaDex.ImageUrl, "0", guid, "RAW");
            }
            else if (size < 1)
            {
                return string.Join("/", MitaDex.ImageUrl, "0", guid, "mobile");
            }
            else 
            {
                return string.Join("/", MitaDex.ImageUrl, "0", guid, size.ToString());
            }
		}

        /// <summary>
        /// Runs at most once per RuntimeCheckInterval unless force is set. The download and the
        /// parse run through a BootLoader, and a newer version is reported to onUpdateAvailable
        /// with the manifest's url attribute.
        /// </summary>
        internal static void CheckForRuntimeUpdate(Action<string> onUpdateAvailable, bool force = false)
		{
			try
			{
                if(!force)
                    if(nextRuntimeCheck >= DateTime.Now)
					    return;
				// The next slot is reserved before the request, so a failed or slow check still
				// waits a full interval before the next unforced attempt.
				nextRuntimeCheck = DateTime.Now.Add(RuntimeCheckInterval);

				// Every occurrence of mobile. in the combined URL is rewritten to design., so the
				// manifest is fetched from the design. counterpart of the base URL.
				string url = Path.Combine(MitaDex.BaseUrl, VersionXml).Replace("mobile.", "design.");
			    Uri uri;
			    string xml = string.Empty;
			    uri = new Uri(url);
                // Only a URL without its own query gets the platform, app version and branding
                // parameters; a null Branding becomes an empty value.
                if(uri != null && string.IsNullOrEmpty(uri.Query))
                    url = string.Format("{0}?platform=Android&version={1}&branding={2}", url, SystemInfo.AppVersion, Branding ?? string.Empty);

                // xml is shared by both closures: the Start delegate fills it with the download
                // and the Completed handler reads it, so the handler is attached before Start is
                // called.
                BootLoader loader = new BootLoader();

				loader.Completed += (s, e) => {
						// An empty or failed download leaves xml empty and ends the check without
						// any callback.
						if (string.IsNullOrEmpty(xml))
							return;
						try {
							// Anything in front of the XML declaration, such as a byte order mark,
							// is cut off before parsing; when the declaration is at index 0
							// nothing is cut.
							int bom = xml.IndexOf("<?xml", StringComparison.OrdinalIgnoreCase);
							if (bom > 0)
								xml = xml.Substring(bom);

							XElement doc = XmlParser.Parse(xml).Element(XName.Get("runtime"));
							Version newVersion;
							// Only a strictly newer, parseable version counts, e.g. app 2.3
							// against manifest 2.4. A missing runtime element or version attribute
							// throws and lands in the catch below.
							if (Version.TryParse(doc.Attribute(XName.Get("version")).Value, out newVersion) && SystemInfo.AppVersion < newVersion)
							{
								Log.Info("Runtime update is available, new version: {0}", newVersion.ToString());
                                // In the previewer, a storeUpdateRequired flag saves the new
                                // version under __AvailableStoreVersion and sets
                                // IsStoreUpdateRequired, whether or not a callback was passed.
                                if(IsPreviewer && global::MitaDex.Global.DBBool(doc.GetAttributeValue("storeUpdateRequired")))
                                {
                                    SystemInfo.SaveSetting("__AvailableStoreVersion", newVersion.ToString());
                                    IsStoreUpdateRequired = true;
                                }
                                if (onUpdateAvailable != null)
								{
                                    string updateUrl = doc.Attribute(XName.Get("url")).Value;
                                    onUpdateAvailable(updateUrl);
								}
							}
						}
						catch(global::System.Exception ex) {
							Log.Error(ex);
							Log.Warning("Failed to parse the check for updates result.");
						}
					};
				loader.Start((progress, msg) => {
						try {
						    WebClient client = new WebClient();
							xml = client.DownloadString(url);
						    client.Dispose();
						}
						catch(global::System.Exception ex) {
							Log.Error(ex);
							throw;
						}
					}, null);
			}
			catch {
				// Catches failures while building the URL or starting the loader; download errors
				// are logged and rethrown inside the loader delegate instead.
				Log.Warning("Failed to check for runtime updates.");
			}
		}

        /// <summary>
        /// Leaves null or empty input unchanged and returns web URLs after trimming leading
        /// whitespace. Everything else is treated as an image reference for GetImageUrl.
        /// </summary>
        internal static string GetImageDownloadURL(string uri, int size = 0, Guid? appid = null) 
        {
            if (string.IsNullOrEmpty(uri))
                return uri;

            string trimmedUri = uri.TrimStart(new[] { ' ', '\n', '\t' });
            // Input of only spaces, tabs or newlines trims to empty and comes back as an empty
            // string.
            if (string.IsNullOrEmpty (trimmedUri) || trimmedUri.StartsWith ("http", StringComparison.OrdinalIgnoreCase)) 
			{
                // extra logic for querystring $
                if (trimmedUri.IndexOf("//www.dropbox.com/", StringComparison.OrdinalIgnoreCase) > 0)
                    trimmedUri = trimmedUri.Replace("?dl=1", string.Empty).Replace("//www.dropbox.com/", "//dl.dropbox.com/");
                
				// Dropbox share links have been rewritten just above to the dl.dropbox.com host
				// without ?dl=1; other web URLs pass through unchanged.
				return trimmedUri;
			}

			// The untrimmed original is passed on, so any leading whitespace reaches the
			// placeholder and guid checks.
			return GetImageUrl (uri, size, appid);
		}

	}
}
