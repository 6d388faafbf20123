/*
 * Connects the app runtime to its backend and manages the current app's local data. The
 * constructor turns one service address into every service URL, starts the service and usage
 * clients and registers them in the service locator. It then resolves the application services,
 * loads the installed apps and reads the runtime info. When the current app changes, the handlers
 * reset session state, start a low-priority thread that prepares CMS lists and start the app's
 * feature providers. Encrypted DataTable and DataSet blobs are read and written through
 * FileManager and CoffeeEncryption. Login, analytics, log upload, push registration and background
 * BootLoader tasks are wrapped here too.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;

using Pelvedor.DataModel;
using Pelvedor.Designer;
using Pelvedor.IoC;
using Pelvedor.Services;

using MitaDex;

using Newtonsoft.Json;

namespace Pelvedor
{
	/// <summary>
	/// De MitaDexManager levert algemene functionaliteit in rond het hanbdelen van
	/// applicaties. Download, update, credentials en weddle.
	///
	/// Deze klasse moet in de reinen applicatie gebruikt worden.
	/// </summary>
	internal partial class MitaDexManager
	{
		/// <summary>
		/// Blob names for designer and translation data; unlike the properties below, they are used
		/// without the per-environment rename.
		/// </summary>
		internal static string DESIGNER_DATA = "designer.dat";
		internal static string TRANSLATION_DATA = "translations.dat";
		internal static readonly string PUSHBERICHTEN = "pushberichten.dat";
		/// <summary>
		/// Same text as the framework's NullReferenceException message.
		/// </summary>
		internal const string NullReference = "Object reference not set to an instance of an object.";
		internal static readonly string APP_LIKES = "likes.dat";
		/// <summary>
		/// Names of the DataTables that carry wizard input and output.
		/// </summary>
		public const string WIZARD_DATATABLE_IN = "WizardIn";
		public const string WIZARD_DATATABLE_OUT = "WizardOut";

		/// <summary>
		/// Zip in SystemInfo.CacheFolder; UnpackApplication extracts it only when it exists.
		/// </summary>
		private static readonly string APP_INITIAL = "resources.zip";
#pragma warning disable

		/// <summary>
		/// Holds the single-row "runtime" table encrypted with SHELL_PWD; LoadRuntimeInfo reads it
		/// and SaveRuntimeInfo writes it.
		/// </summary>
		private static readonly string RUNTIME_INFO =
			"info.dat";

		/// <summary>
		/// Key handed to CoffeeEncryption for RUNTIME_INFO; reading and writing must use the same
		/// key.
		/// </summary>
		private static readonly string SHELL_PWD =
			"<shell-password>";
#pragma warning restore
		private static readonly string PRIMARYKEY = "Id";
		/// <summary>
		/// Shared counter that tags the trace lines of one encrypted DataSet load or save so the
		/// start and finish lines can be matched; ReadEncryptedDataSet and SaveEncryptedDataSet
		/// both increment it.
		/// </summary>
		private static int fileid = 0;

		/// <summary>
		/// Moved to now plus NextUpdateCheckInterval on every current-app change.
		/// </summary>
		private DateTime NextUpdateCheck = DateTime.Now;

		/// <summary>
		/// Created in Initialize and, if still null, again by the Login methods.
		/// </summary>
		private LoginManager loginManager = null;

		private IApplicationUpdateService applicationUpdateService;

		private IApplicationDeploymentService applicationDeploymentService;

		private IApplicationService applicationService;

		private ICMSDataService cmsDataService;

		private long memoryUsed = 0;

		private PulseTimer memoryWatch = null;

		private RuntimeInfo runtimeInfo = null;

		/// <summary>
		/// BootLoader runners in flight; each one removes itself on Completed, and KillTasks swaps
		/// the list out before cancelling them.
		/// </summary>
		private List<BootLoader> tasks = new List<BootLoader>();

		/// <summary>
		/// Timestamp of the newest log item uploaded; SaveLogs skips items at or before it.
		/// </summary>
		private long logSentTimestamp = 0;

		private IPelvedorService client = null;

		private IPelvedorUsageService usageService = null;



		/// <summary>
		/// Environment-specific store name: with Environment Test and no matching build server
		/// environment, "apps.dat" becomes "apps_Test.dat".
		/// </summary>
		internal static string INSTALLED_APPS_STORE
		{
			get
			{
				return RenameFileForEnviroment("apps.dat");
			}
		}
		internal static string APP_DATA
		{
			get
			{
				return RenameFileForEnviroment("dd.dat");
			}
		}
		internal static string APP_UPDATE
		{
			get
			{
				return RenameFileForEnviroment("update.dat");
			}
		}
		internal static string MY_APPS_DATA
		{
			get
			{
				return RenameFileForEnviroment("myapps.dat");
			}
		}

		/// <summary>
		/// Static, so the attribute scan in RegisterClasses runs once per process even when
		/// SwitchEnvironment rebuilds the runtime.
		/// </summary>
		private static bool didRegisterClasses = false;
		public ApplicationInfo DreamApp
		{
			// The getter returns ApplicationInfo.Empty rather than null when no app is current;
			// the setter hands the value to the application service.
			get { return applicationService.CurrentApplication ?? ApplicationInfo.Empty; }
			set { applicationService.SetCurrentApplication(value); }
		}

		private DesignerManager DesignerManager
		{
			// Read from Session.Current on each access, so it follows the new Session that
			// SwitchEnvironment creates.
			get { return Session.Current.DesignerManager; }
		}

		internal string BaseUrl { get; set; }

		internal string ServiceUrl { get; set; }

		internal string ServerType { get; set; }

		internal string UsageServiceUrl { get; set; }

		/// <summary>
		/// Static; each construction sets it to one second.
		/// </summary>
		internal static TimeSpan NextUpdateCheckInterval { get; set; }

		internal string UpdateUrl { get; set; }

		internal string UsageUrl { get; set; }

		internal string WebDesignerUrl { get; set; }

		internal string ImageUrl { get; set; }

		internal string DocumentsUrl { get; set; }

		internal string OAuthUrl { get; set; }

		internal string AppDownloadUrl { get; set; }

		internal string DownloadUrlForApp
		{
			get
			{
				// Base download URL plus the app's AppSiteName, or a slug of its Name when
				// AppSiteName is empty.
				string url = AppData.MitaDex.AppDownloadUrl +
							  (!string.IsNullOrEmpty(AppData.MitaDex.DreamApp.AppSiteName) ?
								   AppData.MitaDex.DreamApp.AppSiteName :
								   RegularExpressions.ToSafeSlug(AppData.MitaDex.DreamApp.Name));

				// White-labeled apps instead take DownloadURL from the item with the fixed widget
				// id; when that item or value is missing, the result is an empty string, not the
				// base URL.
				if (IoC.ServiceLocator.Default.Resolve<IApplicationService>().CurrentApplication.IsWhiteLabeled)
				{
					string widgetId = "882C102E-FBD6-E111-BE16-00155D130A1E";
					ApplicationItem AppItem =
AppData.MitaDex.DreamApp.Items.FirstOrDefault(item => (!string.IsNullOrEmpty(item.WidgetId)) && (item.WidgetId.Equals(widgetId, StringComparison.OrdinalIgnoreCase)));

					if (AppItem != null && !string.IsNullOrEmpty(AppItem["DownloadURL"]))
					{
						url = AppItem["DownloadURL"];
					}
					else
					{
						url = string.Empty;
					}
				}
				return url;
			}
		}

		internal string PrivacyPolicyURL
		{
			get
			{
				string widgetId = string.Empty;
				widgetId = "882C102E-FBD6-E111-BE16-00155D130A1E";
				// Reads PrivacyPolicyURL from the same fixed-widget item; returns null when the
				// item is absent or the value is empty.
				ApplicationItem AppItem =
AppData.MitaDex.DreamApp.Items.FirstOrDefault(item => (!string.IsNullOrEmpty(item.WidgetId)) && (item.WidgetId.Equals(widgetId, StringComparison.OrdinalIgnoreCase)));

				if (AppItem != null && !string.IsNullOrEmpty(AppItem["PrivacyPolicyURL"]))
				{
					return AppItem["PrivacyPolicyURL"];
				}
				else
				{
					return null;
				}
			}
		}

		internal string LiveViewUrl { get; set; }

		internal string ServiceProviderUrl { get; set; }

		internal string LiveServiceUrl { get; set; }

		internal string ApiUrl { get; set; }

		internal IPelvedorUsageService UsageService
		{
			get { return usageService; }
		}

		internal LoginManager LoginManager
		{
			get { return loginManager; }
		}

		internal RuntimeInfo RuntimeInfo
		{
			get { return runtimeInfo; }
			set
			{
				// A null value is logged and ignored, so the field never becomes null through this
				// setter.
				if (value == null)
				{
					Log.Info("Tried to set runtimeinformation to null. Ignored.");
					return;
				}
				// Writes the encrypted file only when a different reference is assigned; changing
				// fields on the current object does not save it.
				if (runtimeInfo != value)
				{
					runtimeInfo = value;
					SaveRuntimeInfo();
				}
			}
		}

		/// <summary>
		/// Constructor of the MitaDexManager. This needs to be called at
		/// the appstart
		/// </summary>
		public MitaDexManager(IPelvedorService service, IPelvedorUsageService usage, string url)
		{
			// Order matters: the data folder format is fixed before any file is read, buildUrls
			// must run before both Start calls because it sets ServiceUrl and UsageServiceUrl, and
			// the clients are registered before Initialize resolves services and creates the
			// LoginManager.
			FileManager.EnsureDataFolderFormat();
			buildUrls(url);
			client = service;
			client.Start(ServiceUrl);

			usageService = usage;
			usageService.Start(UsageServiceUrl);

			ServiceLocator.Default.RegisterInstance<IPelvedorService>(service, null);
			ServiceLocator.Default.RegisterInstance<IPelvedorUsageService>(usage, null);
			Initialize();

			NextUpdateCheckInterval = new TimeSpan(0, 0, 1);
		}

		private void Initialize()
		{
			// The user is loaded before any info table can be built, because BuildInfoTable reads
			// AMUser.Current.
			AMUser.Current = AMUser.Load();
			// Widget, data connector and feature provider types are registered before the
			// application services are resolved and apps are loaded.
			RegisterClasses();

			applicationService = ServiceLocator.Default.Resolve<IApplicationService>();
			cmsDataService = ServiceLocator.Default.Resolve<ICMSDataService>();
			applicationUpdateService = ServiceLocator.Default.Resolve<IApplicationUpdateService>();
			applicationDeploymentService = ServiceLocator.Default.Resolve<IApplicationDeploymentService>();
			// The handlers are subscribed before LoadApplications, so any change event raised
			// during loading reaches them.
			applicationService.CurrentApplicationChanged += HandleCurrentApplicationChanged;
			applicationService.CurrentApplicationItemChanged += HandleCurrentApplicationItemChanged;

			applicationService.LoadApplications();

			LoadRuntimeInfo();

			loginManager = new LoginManager(client);
			// The update service uses the same service client as the LoginManager.
			applicationUpdateService.Client = client;
		}

		private void HandleCurrentApplicationItemChanged(object sender, Services.ApplicationItemChangedEventArgs e)
		{
			// The theme always follows the new item; unsubscribing images has its own conditions
			// below.
			Theme.SetCurrentAppItem(e.NewApplicationItem);

			// unsubscribe images for old tree if tree has changed
			if (e.Arguments.Exists("IsMultiTaskOperation", typeof(bool)) &&
				 !e.Arguments.Get<bool>("IsMultiTaskOperation", false) &&
				 (e.OldApplicationItem != null &&
				 (e.NewApplicationItem != null) &&
				 e.NewApplicationItem.GetChildren(true).Contains(e.OldApplicationItem)))
			{
				// Runs only when the arguments hold IsMultiTaskOperation as false, both items
				// exist, and the old item is among the new item's descendants (GetChildren(true)),
				// that is, when the user moves up the tree.
				Runtime.ApplicationInstance.ImageCache.Unsubscribe(e.OldApplicationItem);
			}
		}

		private void HandleCurrentApplicationChanged(object sender, ApplicationChangedEventArgs e)
		{
			ApplicationInfo oldApp = e.OldApplication;
			ApplicationInfo newApp = e.NewApplication;
			string oldAppString = oldApp == null ? "(none)" : $"{oldApp.Name}[{oldApp.DrawingNo},{oldApp.Id}] ts:{oldApp.StructureModified}/{oldApp.ContentModified}";
			string newAppString = newApp == null ? "(none)" : $"{newApp.Name}[{newApp.DrawingNo},{newApp.Id}] ts:{newApp.StructureModified}/{newApp.ContentModified}";
			// Switched means both apps exist with different DrawingNo values. Updated means the
			// same DrawingNo but a changed ContentModified or StructureModified; for example, old
			// "A" and new "A" with a new ContentModified counts as updated.
			var switchedApp = (newApp != null && oldApp != null && !string.Equals(newApp.DrawingNo, oldApp.DrawingNo));
			var updatedApp = (newApp != null && oldApp != null && string.Equals(newApp.DrawingNo, oldApp.DrawingNo) && (newApp.ContentModified != oldApp.ContentModified || newApp.StructureModified != oldApp.StructureModified));
			Log.Info($"App: {oldAppString} => {newAppString}{(switchedApp ? " [switched]" : (updatedApp ? " [updated]" : string.Empty))}");

			if (switchedApp)
			{
				// On a switch, the cart, session entries prefixed "__AMLock__" and the web view
				// cache all belong to the previous app and are dropped.
				Session.Current.ShoppingCart = new List<CMSListContent>();
				Session.Current.RemoveAllWhere(kvp => kvp.Key.StartsWith("__AMLock__"));
				UIManager.ClearWebViewCache(); ;
			}

			// An update of the open app skips preparation, pending analytics uploads and the
			// feature restart below.
			if (updatedApp)
			{
				Log.InfoWithCategory("LiveView", "App update. Skip preprocess & analytics");
			}
			else
			{
				if (newApp == null)
				{
					// Dropping the reference makes a running preparation thread fail its
					// Thread.CurrentThread check and stop.
					if (preparator != null)
					{
						preparator = null;
					}
				}
				else
				{
					bool prepare = true;
					// A preparation already in flight is kept unless the app switched; a new
					// thread replaces the reference, so the old thread backs off at its next
					// check.
					if ((preparator != null) && !switchedApp)
					{
						Log.Trace("Preparation already in progress.");
						prepare = false;
					}
					if (prepare)
					{
						preparator = new Thread(PrepareApplication);
						preparator.Name = "App preparator";
						preparator.Priority = ThreadPriority.Lowest;
						preparator.IsBackground = true;
						preparator.Start(newApp);
					}
				}
				// Runs whenever the change is not an update, including when no app is left.
				Analytics.ProcessPendingUploads();
			}

			// A new session of analytics and the app-wide features for an app that opens (not for an update of it).
			if (!updatedApp && newApp != null && newApp != oldApp)
			{
				Analytics.ClearUsage();
				StartFeatures(newApp);
			}

			// Every change, updates included, pushes the next update check one interval ahead.
			NextUpdateCheck = DateTime.Now.Add(NextUpdateCheckInterval);
		}

		/// <summary>
		/// Starts the app-wide features of the app's blocks: each feature provider that serves blocks of the app
		/// (Widget.FeatureProviders) with those blocks, and the shaker with the app's Shake block.
		/// </summary>
		private static void StartFeatures(ApplicationInfo app)
		{
			// FeatureProviders maps a provider type to the widget ids it serves; providers with no
			// matching items in the app are never created.
			foreach (var feature in Widget.FeatureProviders)
			{
				var items = app.Items.Where(item => feature.Value.Contains(item.WidgetId ?? string.Empty, StringComparer.OrdinalIgnoreCase)).ToList();
				if (items.Count == 0)
					continue;
				// CreateInstance with nonPublic true also accepts a non-public parameterless
				// constructor. Prepare always runs, and Startup runs only when Configure accepts
				// the items.
				var provider = (IFeatureProvider)Activator.CreateInstance(feature.Key, true);
				provider.Prepare();
				if (provider.Configure(items))
					provider.Startup();
			}

			// At most one item with the fixed shaker widget id is passed on, the first one found.
			var shakerItem = app.Items.FirstOrDefault(item => string.Equals(item.WidgetId, "DCB1E29E-A068-4F67-B152-8F9C126451F1", StringComparison.OrdinalIgnoreCase));
			if (shakerItem != null)
				ServiceLocator.Default.Resolve<IShakerService>().Prepare(shakerItem);
		}

		private void PrepareApplication(object userinfo)
		{
			ApplicationInfo app = userinfo as ApplicationInfo;
			// Null or Empty apps have nothing to prepare.
			if ((app ?? ApplicationInfo.Empty) == ApplicationInfo.Empty)
			{
				return;
			}

			// The pause lets rapid app changes settle; only the thread still stored in preparator
			// continues.
			Thread.Sleep(500);
			if (Thread.CurrentThread != preparator)
			{
				Log.Trace("Other preparation started. Backing off");
				return;
			}

			int prepared = 0;
			List<CMSList> cmsdata;
			// A snapshot of the lists is copied under the lock, so the loop is not affected by
			// concurrent changes to CmsData.
			lock (app.CmsData)
			{
				cmsdata = new List<CMSList>(app.CmsData.Values);
			}

			try
			{
				for (var i = 0; i < cmsdata.Count; i++)
				{
					CMSList cms = cmsdata.ElementAt(i);
					if ((cms != null) && (!cms.IsLoaded))
					{
						// Counts every list that is not yet loaded, including those skipped below
						// for having no file.
						prepared++;
						// The blob name uses the Guid in N format, 32 hex digits without dashes,
						// for example "CmsContent_<32 hex>.dat".
						string fileName = string.Format("CmsContent_{0:N}.dat", cms.Id);
						if (FileManager.BlobExists(app, fileName))
						{
							cms.Prepare();
						}
						else
						{
							Log.TraceWithCategory("Cms", "Skip: '{0}' ({1}) no file", cms.Name, cms.Id);
						}

						// Checked after every list, so a newer preparation or KillTasks stops this
						// one within one list.
						if (Thread.CurrentThread != preparator)
						{
							Log.Trace("Other preparation started. Backing off");
							return;
						}

						// Pause between lists to keep the background work light.
						Thread.Sleep(250);
					}
				}
			}
			finally
			{
				// Logged even when the thread backs off or a list throws, so the counts show how
				// far preparation got.
				Log.InfoWithCategory("Data", "Prepared {0:D} of {1:D} lists.", prepared, cmsdata.Count);
			}
		}

		/// <summary>
		/// Update the theme of the application and save.
		/// </summary>
		public void SaveTheme(string theme)
		{
			ApplicationItem app;
			// Assigns the theme to the first VisualRoot child whose Widget is Widget.Application;
			// if any link in that chain is missing, it only logs a warning.
			if ((DreamApp == null) ||
				 (DreamApp.VisualRoot == null) ||
				 (DreamApp.VisualRoot.Children == null) ||
				 ((app = DreamApp.VisualRoot.Children.FirstOrDefault(itm => itm.Widget == Widget.Application)) == null))
			{
				Log.Warning("Theme could not be saved.");
				return;
			}
			app.Theme = theme;
		}

		internal static void SwitchEnvironment(AMEnvironment env)
		{
			Log.Info("Switch env {0} -> {1}",
						Enum.GetName(typeof(AMEnvironment), AppData.Environment),
						Enum.GetName(typeof(AMEnvironment), env));

			// Environments without a case below keep the current Url and OAuthUrl.
			AppData.Environment = env;

			switch (env)
			{
				case AMEnvironment.Accept:
					AppData.Url = "http://mobile.accept.builder.example/mobilewebservice.asmx";
					AppData.OAuthUrl = "https://design.accept.builder.example/account/externallogin?provider={0}&ismobile=true";
					break;

				case AMEnvironment.Production:
					AppData.Url = "http://mobile.builder.example/mobilewebservice.asmx";
					AppData.OAuthUrl = "https://design.builder.example/account/externallogin?provider={0}&ismobile=true";
					break;

				case AMEnvironment.Local:
					AppData.Url = "http://vvdi02.local.example:4438/mobilewebservice.asmx";
					AppData.OAuthUrl = "http://vdi02.local.example:4438/account/externallogin?provider={0}&ismobile=true";
					break;
			}

			// Clears the listed stored URLs so the next buildUrls falls back to its defaults for
			// them; settings not listed keep their stored values.
			SystemInfo.ClearSetting(new[] {
                "system.update",
                "system.image",
                "system.documents",
                "system.usage",
                "system.webdesigner",
                "system.liveview",
				"system.https.api.v1",
                "system.liveservice"
            });

			// The old runtime instance is cleared before a new one is created, and the Session and
			// AppData are rebuilt before services are registered again.
			RuntimeBase.ClearInstance();
			new Runtime();
			Session.Current = new Session();
			AppData.ClearInstance();
			AppData.Services.RegisterServices();
		}

		internal static string RenameFileForEnviroment(String file)
		{
			// Names stay unchanged only when a build server environment is set and equals the
			// current environment.
			if (AppData.BuildServerEnvironment != null)
			{
				if (AppData.BuildServerEnvironment.Value == AppData.Environment)
				{
					return file;
				}
			}

			// Only the first two dot-separated parts are used: "a.b.c" in Test becomes "a_Test.b".
			string[] renameparts = file.Split('.');
			return renameparts[0] + "_" + AppData.Environment.ToString() + "." + renameparts[1];
		}

		/// <summary>
		/// Method to build the different URLs based on the service to contact. There is no guarantee,
		/// that all urls are present. Depends on the service you are contacting.
		/// </summary>
		private void buildUrls(string serviceurl)
		{
			// The address is lowercased and backslashes become slashes; the scheme is forced to
			// http unless it is https, and credentials, query and fragment are dropped.
			UriBuilder urlbuilder = new UriBuilder(serviceurl.ToLowerInvariant().Replace("\\", "/").Trim());
			if (urlbuilder.Scheme != "https")
			{
				urlbuilder.Scheme = "http";
			}
			urlbuilder.UserName = urlbuilder.Password = urlbuilder.Query = urlbuilder.Fragment = null;

			string path = urlbuilder.Path;
			int last = path.LastIndexOf("/");
			// first is the slash before the last segment. For "/svc/service", last is 4 and first
			// is 0, so "/svc" matches and the path is cut from 0; for "/mobilewebservice.asmx",
			// last is 0 and the .asmx branch removes from 0.
			int first = (last > 0) ? path.LastIndexOf("/", last - 1) : 0;
			if ((first < last) && ("/svc" == path.Substring(first, last - first)))
			{
				urlbuilder.Path = urlbuilder.Path.Remove(first);
			}
			else if ((last >= 0) && path.EndsWith(".asmx"))
			{
				urlbuilder.Path = urlbuilder.Path.Remove(last);
			}
			BaseUrl = urlbuilder.ToString();
			// Default ports and a trailing slash are removed so BaseUrl can be joined with paths
			// that start with "/".
			if (BaseUrl.StartsWith("http://"))
			{
				BaseUrl = BaseUrl.Replace(":80", string.Empty);
			}
			if (BaseUrl.StartsWith("https://"))
			{
				BaseUrl = BaseUrl.Replace(":443", string.Empty);
			}
			if (BaseUrl.EndsWith("/"))
			{
				BaseUrl = BaseUrl.Substring(0, BaseUrl.Length - 1);
			}

			// For an .asmx address, the service path is the original path minus the trimmed base
			// path: "/api/mobilewebservice.asmx" trims to "/api", leaving
			// "/mobilewebservice.asmx". A base path of one character or less keeps the full
			// original path.
			if (path.EndsWith(".asmx"))
			{
				if (urlbuilder.Path.Length > 1)
				{
					path = path.Substring(urlbuilder.Path.Length);
				}
			}
			else if (urlbuilder.Host.StartsWith("mobile."))
			{
				path = "/mobilewebservice.asmx";
			}
			else
			{
				path = "/monowebservice.asmx";
			}
			ServiceUrl = BaseUrl + path;

			// The environment is chosen by substrings of ServiceUrl in this order: dev markers,
			// then ".test.", then ".accept."; anything else falls to Production below.
			ServerType = string.Empty;
			if (ServiceUrl.Contains(".dev.") || ServiceUrl.Contains("devhost.example/mobileservice.stable"))
			{
				ServerType = "Dev";
				AppData.Environment = AMEnvironment.Development;
				// Every URL is a stored setting with an environment default; Dev and Test build
				// their defaults from BaseUrl, swapping the "mobile." host prefix for the
				// service's own prefix.
				UpdateUrl = SystemInfo.LoadSetting("system.update", BaseUrl + "/updates");
				ImageUrl = SystemInfo.LoadSetting("system.image", BaseUrl + "/images");
				DocumentsUrl = SystemInfo.LoadSetting("system.documents", BaseUrl + "/documents");
				UsageUrl = SystemInfo.LoadSetting("system.usage", "http://usage.dev.builder.example");
				WebDesignerUrl = SystemInfo.LoadSetting("system.webdesigner", BaseUrl.Replace("mobile.", "design."));
				OAuthUrl = SystemInfo.LoadSetting("system.oauth", BaseUrl + "/account/externallogin?provider={0}&ismobile=true");
				AppDownloadUrl = SystemInfo.LoadSetting("system.download", "http://apps.dev.builder.example/");
				LiveViewUrl = SystemInfo.LoadSetting("system.liveview", BaseUrl.Replace("mobile.", "liveview."));
				ServiceProviderUrl = SystemInfo.LoadSetting("system.serviceprovider", BaseUrl.Replace("mobile.", "design.") + "/authentication/servicelogin?serviceProviderId={0}");
				// The API default always uses https and the "api." prefix, with "/v1" appended.
				ApiUrl = SystemInfo.LoadSetting("system.https.api.v1", BaseUrl.Replace("http://", "https://").Replace("mobile.", "api.") + "/v1");
				LiveServiceUrl = SystemInfo.LoadSetting("system.liveservice", BaseUrl.Replace("mobile.", "liveservice."));
			}
			else if (ServiceUrl.Contains(".test."))
			{
				ServerType = "Tst";
				AppData.Environment = AMEnvironment.Test;
				UpdateUrl = SystemInfo.LoadSetting("system.update", BaseUrl + "/updates");
				ImageUrl = SystemInfo.LoadSetting("system.image", BaseUrl + "/images");
				DocumentsUrl = SystemInfo.LoadSetting("system.documents", BaseUrl + "/documents");
				UsageUrl = SystemInfo.LoadSetting("system.usage", "http://usage.test.builder.example");
				WebDesignerUrl = SystemInfo.LoadSetting("system.webdesigner", BaseUrl.Replace("mobile.", "design."));
				OAuthUrl = SystemInfo.LoadSetting("system.oauth", BaseUrl + "/account/externallogin?provider={0}&ismobile=true");
				AppDownloadUrl = SystemInfo.LoadSetting("system.download", "http://apps.test.builder.example/");
				LiveViewUrl = SystemInfo.LoadSetting("system.liveview", BaseUrl.Replace("mobile.", "liveview."));
				ServiceProviderUrl = SystemInfo.LoadSetting("system.serviceprovider", BaseUrl.Replace("mobile.", "design.") + "/authentication/servicelogin?serviceProviderId={0}");
				LiveServiceUrl = SystemInfo.LoadSetting("system.liveservice", BaseUrl.Replace("mobile.", "liveservice."));
				ApiUrl = SystemInfo.LoadSetting("system.https.api.v1", BaseUrl.Replace("http://", "https://").Replace("mobile.", "api.") + "/v1");
			}
			else if (ServiceUrl.Contains(".accept."))
			{
				ServerType = "Acc";
				AppData.Environment = AMEnvironment.Accept;
				UpdateUrl = SystemInfo.LoadSetting("system.update", "http://cdn.accept.builder.example/updates");
				ImageUrl = SystemInfo.LoadSetting("system.image", "http://cdn.accept.builder.example/images");
				DocumentsUrl = SystemInfo.LoadSetting("system.documents", "http://cdn.accept.builder.example/documents");
				UsageUrl = SystemInfo.LoadSetting("system.usage", "http://usage.accept.builder.example");
				WebDesignerUrl = SystemInfo.LoadSetting("system.webdesigner", "https://design.accept.builder.example");
				OAuthUrl = SystemInfo.LoadSetting("system.oauth", "https://design.accept.builder.example/account/externallogin?provider={0}&ismobile=true");
				AppDownloadUrl = SystemInfo.LoadSetting("system.download", "http://apps.accept.builder.example/");
				LiveViewUrl = SystemInfo.LoadSetting("system.liveview", "http://liveview.accept.builder.example/");
				ServiceProviderUrl = SystemInfo.LoadSetting("system.serviceprovider", BaseUrl.Replace("mobile.", "design.") + "/authentication/servicelogin?serviceProviderId={0}");
				LiveServiceUrl = SystemInfo.LoadSetting("system.liveservice", "http://liveservice.accept.builder.example/");
				ApiUrl = SystemInfo.LoadSetting("system.https.api.v1", BaseUrl.Replace("http://", "https://").Replace("mobile.", "api.") + "/v1");
			}

			if (String.IsNullOrEmpty(ServerType))
			{
				AppData.Environment = AMEnvironment.Production;
				Log.Info("Live omgeving");
				UpdateUrl = SystemInfo.LoadSetting("system.update", "http://cdn.builder.example/updates");
				ImageUrl = SystemInfo.LoadSetting("system.image", "http://cdn.builder.example/images");
				DocumentsUrl = SystemInfo.LoadSetting("system.documents", "http://cdn.builder.example/documents");
				UsageUrl = SystemInfo.LoadSetting("system.usage", "http://usage.builder.example");
				WebDesignerUrl = SystemInfo.LoadSetting("system.webdesigner", "https://design.builder.example");
				OAuthUrl = SystemInfo.LoadSetting("system.oauth", "https://design.builder.example/account/externallogin?provider={0}&ismobile=true");
				AppDownloadUrl = SystemInfo.LoadSetting("system.download", "http://apps.builder.example/");
				LiveViewUrl = SystemInfo.LoadSetting("system.liveview", "http://liveview.builder.example/");
				ServiceProviderUrl = SystemInfo.LoadSetting("system.serviceprovider", BaseUrl.Replace("mobile.", "design.") + "/authentication/servicelogin?serviceProviderId={0}");
				LiveServiceUrl = SystemInfo.LoadSetting("system.liveservice", "http://liveservice.builder.example/");
				ApiUrl = SystemInfo.LoadSetting("system.https.api.v1", BaseUrl.Replace("http://", "https://").Replace("mobile.", "api.") + "/v1");
			}

			// Saving the results back means a stored value wins over the defaults on later starts
			// until SwitchEnvironment clears it.
			SystemInfo.SaveSetting("system.update", UpdateUrl);
			SystemInfo.SaveSetting("system.image", ImageUrl);
			SystemInfo.SaveSetting("system.documents", DocumentsUrl);
			SystemInfo.SaveSetting("system.usage", UsageUrl);
			SystemInfo.SaveSetting("system.webdesigner", WebDesignerUrl);
			SystemInfo.SaveSetting("system.oauth", OAuthUrl);
			SystemInfo.SaveSetting("system.download", AppDownloadUrl);
			SystemInfo.SaveSetting("system.liveview", LiveViewUrl);
			SystemInfo.SaveSetting("system.liveservice", LiveServiceUrl);
			SystemInfo.SaveSetting("system.https.api.v1", ApiUrl);

			UsageServiceUrl = UsageUrl;
			// The usage endpoint file is appended only if the usage URL does not already end with
			// it.
			if (!UsageServiceUrl.EndsWith("/usagewebservice.asmx"))
			{
				UsageServiceUrl = String.Format("{0}/usagewebservice.asmx", UsageUrl);
			}
			Log.Trace("Services:\n\tMobile: {0}\n\tUpdate: {1}\n\tImage: {2}\n\tUsage: {3}\n\tWebDesigner: {4}\n\tLiveView: {5}\n\tLiveService: {6}",
				ServiceUrl, UpdateUrl, ImageUrl, UsageServiceUrl, WebDesignerUrl, LiveViewUrl, LiveServiceUrl);
		}

		private void LoadRuntimeInfo()
		{
			// ReadEncryptedDataSet returns null when the file does not exist; the first "runtime"
			// row decides whether the stored info is used.
			DataSet dsdata = ReadEncryptedDataSet(RUNTIME_INFO, new CoffeeEncryption(SHELL_PWD), null);
			DataRow dataRow = Global.FirstRow(dsdata, "runtime");
			if (dataRow != null)
			{
				try
				{
					List<RuntimeInfo> rilist = DBHelper.ConvertTo<RuntimeInfo>(dsdata.Tables["runtime"]);
					runtimeInfo = rilist[0];
					Log.Info("Runtime information loaded.");
				}
				catch (Exception runtimeException)
				{
					// A conversion failure is treated like a missing row, so the default runtime
					// info is used instead.
					dataRow = null;
					Log.Error("Runtime load excepted: {0}.", runtimeException.ToString());
				}
			}

			if (dataRow == null)
			{
				// The field is set directly, bypassing the RuntimeInfo setter, so loading the
				// default does not write a file.
				runtimeInfo = Pelvedor.RuntimeInfo.Pelvedor;
			}
		}

		internal void SaveRuntimeInfo()
		{
			Log.Info("Saving runtime information.");
			var listOfInfo = new List<RuntimeInfo>();
			listOfInfo.Add(runtimeInfo);
			// Written as a one-row table named "runtime", the shape LoadRuntimeInfo expects; no
			// application is passed to the blob calls.
			var infoTable = DBHelper.ConvertToDataTable<RuntimeInfo>(listOfInfo, "runtime");
			SaveEncryptedDataTable(infoTable, RUNTIME_INFO, new CoffeeEncryption(SHELL_PWD));
		}

		/// <summary>
		/// No-op progress callback, used by CheckForUpdate when the caller gives none.
		/// </summary>
		internal static void NullProgress(int perc, string msg)
		{

		}

		private void SynchData(DataSet update, ApplicationInfo app, string table, string datastore = null, Action<DataTable> afterUpdate = null)
		{
			// Does nothing when the update has no table of that name; the default store name is
			// "<table>.dat".
			if (!update.Tables.Contains(table))
			{
				return;
			}

			datastore = datastore ?? string.Format("{0}.dat", table);
			DataSet data = new DataSet();
			try
			{
				data = ReadEncryptedDataSet(datastore, Session.Current.CurrentCrypto, app) ?? new DataSet();
			}
			catch
			{
				FileManager.LoadBlob(app, datastore, path =>
					DataStreamConverter.StreamToDataTable(System.IO.File.OpenRead(path), data));
			}

			using (data)
			{
				DataTable changes;
				// With no local table, the incoming table is saved as is; otherwise it is merged
				// into the local table and the merged table is saved.
				if (!data.Tables.Contains(table))
				{
					changes = update.Tables[table];
					Log.Trace("{0} {1:D} new items.", table, changes.Rows.Count);
				}
				else
				{
					int updates = DBHelper.MergeTable(data.Tables[table], update.Tables[table]);
					if (updates > 0)
					{
						Log.Trace("{0} {1:D} changes", table, updates);
					}
					changes = data.Tables[table];
				}
				SaveEncryptedDataTable(changes, datastore, Session.Current.CurrentCrypto, DreamApp);
				if (afterUpdate != null)
				{
					// Receives the table that was just saved.
					afterUpdate(changes);
				}
			}
		}

		private bool ValidateDownload(DataTable info)
		{
			if ((info == null) || (info.Rows.Count < 1))
			{
				return false;
			}
			// The download is rejected when the server's sollevanRuntime is below the app's major
			// version; for example, 3 against major 4 asks for an update.
			if (Global.DBInt(info.Rows[0]["sollevanRuntime"]) < SystemInfo.AppVersion.Major)
			{
				Log.Info("An update is required.");
				return false;
			}

			return true;
		}

		internal DataTable ReadEncryptedDataTable(string fileName, CoffeeEncryption crypto, ApplicationInfo app = null)
		{
			// Returns null, not an empty table, when the blob does not exist.
			if (!FileManager.BlobExists(app, fileName))
			{
				return null;
			}

			DataTable dtResult = new DataTable();
			FileManager.LoadBlob(app, fileName, path =>
			{
				using (MemoryStream decrypted = new MemoryStream())
				{
					using (var encrypted = File.OpenRead(path))
					{
						crypto.DecryptStream(encrypted, decrypted);
					}
					// Rewinds after decrypting so the converter reads from the first byte.
					decrypted.Position = 0;
					DataStreamConverter.StreamToDataTable(decrypted, dtResult);
				}
			});
			return dtResult;
		}

		internal void SaveEncryptedDataTable(DataTable dt, string fileName, CoffeeEncryption crypto, ApplicationInfo app = null)
		{
			FileManager.SaveBlob(app, fileName, path =>
			{
				using (MemoryStream original = new MemoryStream())
				{
					// Serializes into memory first, then encrypts into a newly created file that
					// replaces any existing one.
					DataStreamConverter.DataTableToStream(dt, original, true);
					original.Position = 0;
					using (var encrypted = File.Create(path))
					{
						crypto.EncryptStream(original, encrypted);
					}
				}
			});
		}

		internal DataSet ReadEncryptedDataSet(string fileName, CoffeeEncryption crypto, ApplicationInfo app = null)
		{
			if (!FileManager.BlobExists(app, fileName))
			{
				return null;
			}

			// The id is taken before loading so the Load and Loaded trace lines share it; read
			// records the decrypted size.
			int fid = fileid++;
			long read = 0;

			DataSet dsResult = new DataSet();
			FileManager.LoadBlob(app, fileName, path =>
			{
				Log.TraceWithCategory("Liveview,data", "Load[{1}] : {0}", fileName, fid);
				using (MemoryStream decrypted = new MemoryStream())
				{
					using (var encrypted = File.OpenRead(path))
					{
						crypto.DecryptStream(encrypted, decrypted);
					}
					decrypted.Position = 0;
					read = decrypted.Length;
					DataStreamConverter.StreamToDataTable(decrypted, dsResult);
				}
			});
			Log.TraceWithCategory("LiveView", "ReadDataSet {0}", dsResult.Describe());
			Log.TraceWithCategory("Liveview,data", "Loaded[{1}] : {2} {0}", fileName, fid, Util.BytesSize(read));
			return dsResult;
		}

		internal void SaveEncryptedDataSet(DataSet ds, string fileName, CoffeeEncryption crypto, ApplicationInfo app = null)
		{
			FileManager.SaveBlob(app, fileName, path =>
			{
				// Here the id is taken inside the save callback, and wrote is the unencrypted
				// size.
				int fid = fileid++;
				long wrote = 0;

				Log.TraceWithCategory("Liveview,data", "Save[{1}] : {0}", fileName, fid);
				using (MemoryStream original = new MemoryStream())
				{
					DataStreamConverter.DataTableToStream(ds, original, true);
					original.Position = 0;
					wrote = original.Length;
					using (var encrypted = File.Create(path))
					{
						crypto.EncryptStream(original, encrypted);
					}
				}
				Log.TraceWithCategory("Liveview,data", "Saved[{1}] : {2} {0}", fileName, fid, Util.BytesSize(wrote));
			});
		}

		public List<string> CheckForUpdate(string drawing, ProgressCallback progress = null)
		{
			if (progress == null)
			{
				progress = NullProgress;
			}

			bool forceFullUpdate = false;
			// A full update is forced only when the session's current update arguments ask for it.
			if (Session.Current.CurrentUpdateArguments != null)
			{
				forceFullUpdate = Session.Current.CurrentUpdateArguments.ForceFullUpdate;
			}

			// Locking on the manager serializes update checks made from different threads.
			lock (this)
			{
				return applicationUpdateService.CheckForUpdate(drawing, progress, forceFullUpdate);
			}
		}

		private void RegisterClasses()
		{
			// initialize data manager
			DataManager.Initialize();

			ReadOnlyCollection<Type> LiClasses = TypeRepository.AssemblyTypes;
			if (!didRegisterClasses)
			{
				foreach (Type LiClass in LiClasses)
				{
					// Inherited attributes are not included, and a type carrying several of these
					// attributes is registered for each one.
					foreach (object customatt in LiClass.GetCustomAttributes(false))
					{
						if (customatt is WidgetAttribute)
						{
							WidgetAttribute attr = customatt as WidgetAttribute;
							Widget.RegisterView(LiClass, attr.Name, attr.WeergaveId, attr.Weergave);
						}
						else if( customatt is DataConnectorAttribute )
						{
							DataConnectorAttribute attr = customatt as DataConnectorAttribute;
							Widget.RegisterDataconnector(LiClass, attr.Name, attr.DataSourceId, attr.DataSource);
						}
						else if (customatt is FeatureProviderAttribute)
						{
							Widget.RegisterFeatureProvider(LiClass, ((FeatureProviderAttribute)customatt).Block);
						}
					}
				}
				didRegisterClasses = true;
			}
		}

		public WebCall BuildCall(string name, Guid? appid = null)
		{
			// DreamApp never returns null, so without an app this is the Id of
			// ApplicationInfo.Empty.
			Guid applicationid = DreamApp == null ? Guid.Empty : DreamApp.Id;
			if (appid != null)
			{
				if (appid.Value != applicationid)
				{
					Log.Info("App {0} sends {2} for app {1}.", applicationid, appid.Value, name);
				}
				// If no installed app has that Id, FirstOrDefault gives a default pair whose Value
				// is null, and BuildInfoTable then falls back to the current app.
				ApplicationInfo application = applicationService.InstalledApplications.FirstOrDefault(kvp => kvp.Value.Id == appid.Value).Value;
				return new WebCall(name, null, null, null).AddParameter("applicationid", appid.Value).AddDataTable(BuildInfoTable(application));
			}
			return new WebCall(name, null, null, null).AddParameter("applicationid", applicationid).AddDataTable(BuildInfoTable((ApplicationInfo)null));
		}

		/// <summary>
		/// Login methode via de LoginManager.
		/// </summary>
		public bool Login(string loginIdentity, string loginToken, ProgressCallback progress = null)
		{
			if (loginManager == null)
			{
				loginManager = new LoginManager(client);
			}
			return loginManager.Login(loginIdentity, loginToken, progress);
		}

		/// <summary>
		/// Login via userid.
		/// </summary>
		public bool Login(string userId, ProgressCallback progress = null)
		{
			if (loginManager == null)
			{
				loginManager = new LoginManager(client);
			}
			return loginManager.Login(userId, progress);
		}

		/// <summary>
		/// Login als host met het userid van een user. Log in met de credentials van de host.
		/// </summary>
		public bool LoginAsHost(string userId, ProgressCallback progress = null)
		{
			if (loginManager == null)
			{
				loginManager = new LoginManager(client);
			}
			// Returns false on a failed host login; the warning is logged only for hosted runs.
			if (!loginManager.LoginAsHost(userId))
			{
				if (AppData.IsHosted)
				{
					Log.Warning("Unable to login as host. Stopping session");
				}
				return false;
			}
			return true;
		}

		private DataTable BuildInfoTable(string drawingno)
		{
			Dictionary<string, ApplicationInfo> all = applicationService.InstalledApplications;
			// Throws ApplicationException when the drawing is not installed.
			if (!all.ContainsKey(drawingno))
			{
				throw new ApplicationException(string.Format("Tried to send drawing '{0}'. But not installed.", drawingno));
			}
			return BuildInfoTable(all[drawingno]);
		}

		private DataTable BuildInfoTable(ApplicationInfo app = null)
		{
			if (app == null)
			{
				// A null argument means the current app, or Empty if there is none.
				app = DreamApp ?? ApplicationInfo.Empty;
			}

			DataTable info = new DataTable("Info");
			info.Columns.AddRange(new DataColumn[] {
				new DataColumn("applicationDrawingNumber", typeof(string)),
				new DataColumn("applicationDrawingVersion", typeof(int)),
				new DataColumn("sollevanUser", typeof(string)),
				new DataColumn("userToken", typeof(string)),
				new DataColumn("deviceID", typeof(string)),
				new DataColumn("deviceToken", typeof(string)),
				new DataColumn("platform", typeof(string)),
				new DataColumn("platformVersion", typeof(string)),
				new DataColumn("resolution", typeof(string)),
				new DataColumn("sollevanRuntime", typeof(string)),
				new DataColumn("sollevanVersie", typeof(string)),
				new DataColumn("timestamp", typeof(ulong)),
				new DataColumn("username", typeof(string)),
				new DataColumn("password",  typeof(string)),
				new DataColumn("userId",    typeof(Guid)),
				new DataColumn("authorizationLevel",typeof(int)),
				new DataColumn("email",     typeof(string)),
				new DataColumn("Long",      typeof(double)),
				new DataColumn("Lat",       typeof(double)),
				new DataColumn("DeploymentId",typeof(string)),
				new DataColumn("deviceName",typeof(string)),
				new DataColumn("country",typeof(string)),
				new DataColumn("language",typeof(string)),
				new DataColumn("platformOS",typeof(string)),
				new DataColumn("branding",typeof(string)),
				new DataColumn("applicationId",typeof(string))
			});
			// Values are placed by position and must follow the column order above; for example,
			// the user's email fills both "sollevanUser" and "username". A missing location is
			// sent as 0, and branding comes from the static RuntimeInfo.Pelvedor, not from the
			// loaded runtimeInfo.
			info.Rows.Add(new object[] {
				 app.DrawingNo,            // applicationdrawingnumber
				 app.Version,              // applicationdrawingversion
				 AMUser.Current.EmailAddress,          // userid
				 app.ApplicationUser,      // User token.
				 SystemInfo.DeviceID,      // deviceid
				 SystemInfo.LoadSetting("devicetoken", string.Empty), // pushservicetoken
				 SystemInfo.Platform,      // deviceplatform
				 SystemInfo.PlatformVersion, // deviceplatformversion
				 string.Format("{0:D}x{1:D}", SystemInfo.ScreenWidth, SystemInfo.ScreenHeight),
				 SystemInfo.AppName,      // sollevanruntime
				 SystemInfo.AppVersion,     // sollevanversion
				 app.Ticket,               // applicationtimestamp
				 AMUser.Current.EmailAddress,          // userid
				 AMUser.Current.Password,          // password
				 AMUser.Current.Id,                // userId
				 app.AuthorizationLevel,                        // authorizationLevel
				 AMUser.Current.EmailAddress,                  // email
				 (AppData.Longitude.HasValue ? AppData.Longitude.Value : 0),
				 (AppData.Latitude.HasValue ? AppData.Latitude.Value : 0),
				 app.DeploymentId.ToString(),
				 SystemInfo.DeviceName,
				 SystemInfo.Country,
				 SystemInfo.Language,
				 SystemInfo.PlatformOS,
				 Pelvedor.RuntimeInfo.Pelvedor.Branding,
				 app.Id
			});

			// Logs "Unsaved!" when no device token has been stored.
			Log.TraceWithCategory("Data", "BuildInfoTable: user:{0}, deviceid:{1}, devicetoken:{2}", app.ApplicationUser, SystemInfo.DeviceID, SystemInfo.LoadSetting("devicetoken", "Unsaved!"));
			return info;
		}

		public DataRow FillPropertyRow(DataRow row, ApplicationItem item, string property)
		{
			// Returns null for unknown widgets or for properties without a definition, so callers
			// can skip them.
			if (Pelvedor.DesignerManager.WidgetDefinition.Unknown == this.DesignerManager[item.Widget])
			{
				return null;
			}

			if (item.Widget == null || this.DesignerManager[item.Widget] == null || this.DesignerManager[item.Widget][property] == null)
			{
				return null;
			}

			// The row is dirty when it has no Id, is marked deleted, or holds a different Value;
			// values are compared as strings, and a null property matches only DBNull.
			bool dirty = !Global.DBGuidNull(row["Id"]).HasValue || Global.DBBool(row["IsDeleted"]);
			if (item[property] == null)
			{
				dirty = dirty || (DBNull.Value != row["Value"]);
			}
			else
			{
				dirty = dirty || (item[property].ToString() != row["Value"].ToString());
			}

			// A row that is not dirty is returned without any change to its values or state.
			if (!dirty)
			{
				// no changes
				return row;
			}

			if (DBNull.Value == row["id"])
			{
				row["Id"] = Guid.NewGuid().ToString();
			}
			row["ApplicationItemId"] = item.Id;

			row["Key"] = property;
			row["Value"] = (object)item[property] ?? DBNull.Value;
			row["PropertyDefinitionId"] = this.DesignerManager[item.Widget][property].Id;
			row["IsDeleted"] = false;

			// SetModified only on Unchanged rows, so Added rows stay Added and are inserted rather
			// than updated.
			if (row.RowState == DataRowState.Unchanged)
			{
				row.SetModified();
			}
			return row;
		}

		public DataRow FillApplicationItemRow(DataRow row, ApplicationItem item)
		{
			// Null item fields compare as empty strings and Order as 0 when unset; any difference
			// rewrites the whole row.
			if (Global.DBBool(row["IsDeleted"]) ||
				 Global.DBString(row["Caption"]) != (item.Caption ?? string.Empty) ||
				 Global.DBString(row["Description"]) != (item.Description ?? string.Empty) ||
				 Global.DBString(row["Hint"]) != (item.Hint ?? string.Empty) ||
				 Global.DBInt(row["Order"]) != item.Order.GetValueOrDefault() ||
				 Global.DBString(row["Image"]) != (item.Image ?? string.Empty) ||
				 Global.DBGuidNull(row["ParentId"]) != item.ParentID ||
				 Global.DBString(row["Theme"]) != (item.Theme ?? string.Empty))
			{
				row["Id"] = item.Id;
				row["Caption"] = item.Caption ?? string.Empty;
				row["Description"] = (object)item.Description ?? DBNull.Value;
				row["Hint"] = (object)item.Hint ?? DBNull.Value;
				row["Order"] = item.Order.GetValueOrDefault();
				row["Image"] = (object)item.Image ?? DBNull.Value;
				row["ParentId"] = (object)item.ParentID ?? DBNull.Value;
				row["Widget"] = item.Widget;
				row["Theme"] = (object)item.Theme ?? DBNull.Value;

				// WidgetId is written only for known widgets, so an unknown widget keeps the row's
				// previous WidgetId.
				if (this.DesignerManager[item.Widget] != Pelvedor.DesignerManager.WidgetDefinition.Unknown)
				{
					row["WidgetId"] = this.DesignerManager[item.Widget].Id;
				}

				row["IsDeleted"] = false;
				// ApplicationId always comes from the current app, not from the item.
				row["ApplicationId"] = DreamApp.Id;

				if (row.RowState == DataRowState.Unchanged)
				{
					row.SetModified();
				}
			}

			return row;
		}

		public bool SaveAnalytics(ApplicationInfo app = null, DataSet analyse = null)
		{
			// Returns false when there is no app or no "Analytics" row, when analytics is off, or
			// when the user token equals the empty Guid's string.
			if ((app == null) || (Global.FirstRow(analyse, "Analytics") == null))
			{
				return false;
			}
			if (!app.IsAnalyticsEnabled)
			{
				Log.Trace("Analytics is disabled, saving aborted.");
				return false;
			}

			if (app.ApplicationUser == Guid.Empty.ToString())
			{
				Log.Trace("App has no usertoken.");
				return false;
			}

			return this.usageService.SaveAnalytics(app.Id, analyse);
		}

		/// <summary>
		/// Used to save the logs to the server.
		/// </summary>
		public void SaveLogs()
		{
			try
			{
				if (DreamApp != null && !DreamApp.IsLoggingEnabled)
				{
					Log.Trace("Logging is disabled, savelogs aborted.");
					return;
				}

				List<Log.LogItem> logToUpload = Log.ServerLog;
				if (logToUpload.Count <= 0)                               // no logs
				{
					return;
				}

				// Upload is incremental: items at or before the last sent timestamp are dropped.
				// If nothing remains, Max throws and the catch ends the call without an upload.
				logToUpload.RemoveAll(line => line.Timestamp <= logSentTimestamp); // remove already send logs
				long timestamp = logToUpload.Max(line => line.Timestamp);

				using (DataSet ds = new DataSet())
				{
					ds.Tables.Add(logToUpload.ConvertToDataTable<Log.LogItem>("Log"));
					usageService.SaveLogs(DreamApp == null ? Guid.Empty : DreamApp.Id, ds);
					// The timestamp moves only after SaveLogs returns, so a failed upload is
					// retried on the next call.
					logSentTimestamp = timestamp;					// set timestamp last send log
				}
			}
			catch                                                       // probably nothing
			{
			}
		}

		internal void UnpackApplication()
		{
			string appInitial = Path.Combine(SystemInfo.CacheFolder, APP_INITIAL);
			if (!File.Exists(appInitial))
			{
				return;
			}

			try
			{
				// Extracts into the cache folder with a seven-day TimeSpan, then fixes the file
				// formats and reloads the apps; any failure is only logged.
				ZipUtils.ExtractWithOffset(File.OpenRead(appInitial), SystemInfo.CacheFolder, new TimeSpan(days: 7, hours: 0, minutes: 0, seconds: 0));
				// handle file formats.
				FileManager.EnsureDataFolderFormat();

				applicationService.LoadApplications();
			}
			catch (Exception exc)
			{
				Log.Error(exc);
			}
		}

		internal void RegisterPushnotification(string deviceToken)
		{
			// Only single-app mode requires a current app before registering.
			if (RuntimeBase.Base.SingleAppMode && DreamApp == null)
			{
				Log.Warning("Register called without application.");
				return;
			}
			// The token is stored before the usage service is notified.
			SystemInfo.SaveSetting("devicetoken", deviceToken);
			Log.Info("Device registered: {0} for {1}", deviceToken, DreamApp.ApplicationUser);
			usageService.NotificationRegister();
		}

		internal void RegisterDeviceForUser(ApplicationInfo application)
		{
			this.StartTask((progress, state) =>
			{
				ApplicationInfo app = state as ApplicationInfo;
				// Apps with the same DrawingNo as ApplicationInfo.Empty, null included, are not
				// registered.
				if (ApplicationInfo.Empty.DrawingNo == (app ?? ApplicationInfo.Empty).DrawingNo)
				{
					return;
				}

				using (DataSet ds = usageService.RegisterDevice())
				{
					DataRow info = Global.FirstRow(ds, "Info");
					if (info == null)
					{
						Log.Warning("Device initialization failed.");
						return;
					}

					Dictionary<string, ApplicationInfo> installed = applicationService.InstalledApplications;

					// An installed copy gets the new token and authorization level and is saved;
					// an app that is not installed is updated only in memory.
					if (installed.ContainsKey(app.DrawingNo))
					{
						ApplicationInfo update = installed[app.DrawingNo];
						update.ApplicationUser = Global.DBGuid(info["userToken"]).ToString();
						update.AuthorizationLevel = Global.DBInt(info["authorizationLevel"]);
						applicationService.SaveApplications(); // save the app data to the filesystem.
						Log.Info("Device ({2}): {0}({1})", update.ApplicationUser, update.AuthorizationLevel, update.DrawingNo);
					}
					else
					{
						app.ApplicationUser = Global.DBGuid(info["userToken"]).ToString();
						app.AuthorizationLevel = Global.DBInt(info["authorizationLevel"]);
						Log.Info("Device ({2}, unactivated): {0}({1})", app.ApplicationUser, app.AuthorizationLevel, app.DrawingNo);
					}

					ApplicationUser user = ServiceLocator.Default.Resolve<IApplicationSettingsService>(application.Id).LoadApplicationUser(Global.DBGuid(app.ApplicationUser));

					if (user != null)
					{
						user.Id = Global.DBGuid(app.ApplicationUser);
						user.Token = app.ApplicationUser;
						app.ApplicationUserInstance = user;
						// The user update is started but not awaited, so the task carries on
						// without waiting for it.
						user.Update().ConfigureAwait(continueOnCapturedContext: false);
					}
					
					string deviceToken = SystemInfo.LoadSetting("devicetoken", null);
					if (!String.IsNullOrEmpty(deviceToken))
					{
						// Push registration is repeated when a token is stored, unless single-app
						// mode has notifications switched off.
						if (!RuntimeBase.Base.SingleAppMode || AppData.Services.INotificationService.NotificationsEnabled)
						{
							RegisterPushnotification(deviceToken);
						}
						else
						{
							Log.Debug("User disabled notifications manually...");
						}
					}
				}
			}, application, null, 1);
		}

		internal void EnsureRegistration()
		{
			if (DreamApp == null)
			{
				return;
			}

			Guid usertoken;
			// Registers when the stored user token is not a Guid or is the empty Guid.
			if (!Guid.TryParse(DreamApp.ApplicationUser, out usertoken) || usertoken == Guid.Empty)
			{
				RegisterDeviceForUser(DreamApp);
			}
		}

		internal void GetPushMessages()
		{
			if (DreamApp == null)
			{
				return;
			}

			DataSet push_ds = usageService.NotificationGetMessages(0);
			if (push_ds != null)
			{
				// Fetched messages are merged into the current app's content, and the number of
				// changes is logged.
				Log.Trace("{0} changes in the Push Messages table.", applicationUpdateService.MergeContent(push_ds, DreamApp));
			}
		}

		#region BootLoader
		internal void StartTask(BootLoader.WorkActionDelegate task, object taskData = null, Action onCompletion = null, int WaitForCompletion = 1, Int32 DelayStart = 0)
		{
			BootLoader runner = new BootLoader();
			// The runner is added before Start so KillTasks can see it; Completed removes it and
			// then runs onCompletion.
			this.tasks.Add(runner);
			runner.WaitTimeForCompletion = WaitForCompletion;
			runner.DelayToStart = DelayStart;
			runner.Completed += (sender, e) =>
			{
				this.tasks.Remove(runner);
				if (onCompletion != null)
				{
					onCompletion();
				}
			};
			runner.Start(task, taskData);
		}

		internal void KillTasks()
		{
			// The list is swapped before cancelling, so Completed handlers remove runners from the
			// old list and new tasks go to the new one.
			List<BootLoader> tasksToKill = this.tasks;
			this.tasks = new List<BootLoader>();
			tasksToKill.ForEach(task => task.Cancel());
			tasksToKill.Clear();
			// Clearing preparator makes a running preparation thread back off at its next check.
			preparator = null;
		}

		/// <summary>
		/// Thread of the preparation in progress; PrepareApplication compares itself with it to
		/// decide whether to go on.
		/// </summary>
		Thread preparator = null;

		#endregion
	}
}
