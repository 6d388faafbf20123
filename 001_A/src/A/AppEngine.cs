/*
 * Builds the service endpoints from a start address, connects two service clients, and loads the
 * saved runtime info, all during construction. After that it handles application changes, and
 * background CMS loading, local table storage, device-table requests, usage and log upload, and
 * push-token upkeep. The constructor's order matters: ConfigureUrls must run before the clients
 * receive ServiceUrl and UsageServiceUrl, and Initialize attaches repository event handlers before
 * calling repository.PL. The cmsLoaderThread field works as a cancellation token, because a loader
 * stops once that field no longer holds its own thread. Jobs from RunJob stay in jobs until they
 * complete or CancelJobs drops them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Pelvedor;
using Pelvedor.DataModel;
using Firebase.Iid;

namespace A
{
	/// <summary>
	/// Endpoint strings and service references belong to each instance, but environment switching,
	/// the host properties, the widget-registration flag and NextUpdateCheckInterval are static and
	/// shared by every instance.
	/// </summary>
	internal sealed class AppEngine
	{
		public const string WizardIn = "WizardIn";

		public const string WizardOut = "WizardOut";

		private WML installer;

		private LIN updater;

		private HJN dataService;

		private QIN repository;

		private NIN settings;

		/// <summary>
		/// Starts at construction time and is reset to the current time plus
		/// NextUpdateCheckInterval at the end of every OnApplicationChanged call.
		/// </summary>
		private DateTime nextUpdateCheck;

		/// <summary>
		/// Jobs that RunJob has started whose W event has not yet fired; CancelJobs swaps in a new
		/// list instead of clearing this one in place.
		/// </summary>
		private List<JPL> jobs;

		private long syncTimestamp;

		private PulseTimer timer;

		private RuntimeInfo runtimeInfo;

		/// <summary>
		/// Largest Timestamp among the log items last handed to usageClient.Y. IsLogItemSent drops
		/// items at or below it, so a log item is not sent twice. It starts at 0, so on the first
		/// SendLog any item with a timestamp of 0 or less is also dropped.
		/// </summary>
		private long lastLogTimestamp;

		internal static string SettingOne = OJK.N(95698);

		internal static string SettingTwo = OJK.N(95723);

		internal static readonly string SettingThree = OJK.N(95756);

		internal static readonly string SettingFour = OJK.N(95791);

		private static readonly string CachePackageFileName = OJK.N(19007);

		private static readonly string RuntimeInfoFile = OJK.N(95810);

		private static readonly string RuntimeInfoKey = OJK.N(95827);

		private static readonly string IdColumn = OJK.N(10694);

		/// <summary>
		/// Static, so the attribute scan in RegisterWidgetTypes runs only while this is false, even
		/// if several engines are created.
		/// </summary>
		private static bool widgetTypesRegistered = false;

		private string baseUrl;

		private string serviceUrl;

		private string serverType;

		private string usageServiceUrl;

		private static TimeSpan nextUpdateCheckInterval;

		private string updateUrl;

		private string usageUrl;

		private string webDesignerUrl;

		private string imageUrl;

		private string documentsUrl;

		private string oAuthUrl;

		private string appDownloadUrl;

		private string liveViewUrl;

		private string serviceProviderUrl;

		private string liveServiceUrl;

		private string apiUrl;

		private WIL client;

		private OIL usageClient;

		internal const string NullReferenceMessage = "Object reference not set to an instance of an object.";

		/// <summary>
		/// The one thread allowed to keep loading CMS data. LoadCmsData compares the thread it
		/// captured at start with this field and stops when they differ, so replacing or clearing
		/// the field stops a running loader at its next check.
		/// </summary>
		private Thread cmsLoaderThread;

		public AppEngine(WIL serviceClient, OIL usageServiceClient, string startUrl)
		{
			this.nextUpdateCheck = DateTime.Now;
			this.jobs = new List<JPL>();
			RIL.J();
			// ConfigureUrls has to come first, because the two client.J and usageClient.J calls
			// below read ServiceUrl and UsageServiceUrl, which it sets.
			this.ConfigureUrls(startUrl);
			client = serviceClient;
			client.J(ServiceUrl);
			usageClient = usageServiceClient;
			usageClient.J(UsageServiceUrl);
			// Registering the same two client instances in the service locator lets code elsewhere
			// resolve them without a reference to this engine.
			Pelvedor.IoC.ServiceLocator.Default.RegisterInstance<WIL>(serviceClient, null);
			Pelvedor.IoC.ServiceLocator.Default.RegisterInstance<OIL>(usageServiceClient, null);
			// Initialize creates the installer from client, so client must already be assigned at
			// this point.
			this.Initialize();
			// The interval is static, so this one-second value applies to every engine and is read
			// by OnApplicationChanged.
			NextUpdateCheckInterval = new TimeSpan(0, 0, 1);
		}

		/// <summary>
		/// Each host property passes a fixed host through ApplyEnvironment, so outside Production
		/// the current environment name is placed into it.
		/// </summary>
		internal static string PrimaryHost
		{
			get
			{
				return ApplyEnvironment(OJK.N(89156));
			}
		}

		internal static string SecondaryHost
		{
			get
			{
				return ApplyEnvironment(OJK.N(89173));
			}
		}

		internal static string ThirdHost
		{
			get
			{
				return ApplyEnvironment(OJK.N(89186));
			}
		}

		internal static string FourthHost
		{
			get
			{
				return ApplyEnvironment(OJK.N(89207));
			}
		}

		/// <summary>
		/// The getter falls back to ApplicationInfo.Empty when repository.G is null. The setter
		/// forwards to repository.XL, which changes the application through the repository itself.
		/// </summary>
		public ApplicationInfo CurrentApplication
		{
			get
			{
				return repository.G ?? ApplicationInfo.Empty;
			}
			set
			{
				repository.XL(value);
			}
		}

		private DesignerManager Widgets
		{
			get
			{
				return YXL.D.DesignerManager;
			}
		}

		internal string BaseUrl
		{
			get
			{
				return baseUrl;
			}
			set
			{
				baseUrl = value;
			}
		}

		internal string ServiceUrl
		{
			get
			{
				return serviceUrl;
			}
			set
			{
				serviceUrl = value;
			}
		}

		internal string ServerType
		{
			get
			{
				return serverType;
			}
			set
			{
				serverType = value;
			}
		}

		internal string UsageServiceUrl
		{
			get
			{
				return usageServiceUrl;
			}
			set
			{
				usageServiceUrl = value;
			}
		}

		internal static TimeSpan NextUpdateCheckInterval
		{
			get
			{
				return nextUpdateCheckInterval;
			}
			set
			{
				nextUpdateCheckInterval = value;
			}
		}

		internal string UpdateUrl
		{
			get
			{
				return updateUrl;
			}
			set
			{
				updateUrl = value;
			}
		}

		internal string UsageUrl
		{
			get
			{
				return usageUrl;
			}
			set
			{
				usageUrl = value;
			}
		}

		internal string WebDesignerUrl
		{
			get
			{
				return webDesignerUrl;
			}
			set
			{
				webDesignerUrl = value;
			}
		}

		internal string ImageUrl
		{
			get
			{
				return imageUrl;
			}
			set
			{
				imageUrl = value;
			}
		}

		internal string DocumentsUrl
		{
			get
			{
				return documentsUrl;
			}
			set
			{
				documentsUrl = value;
			}
		}

		internal string OAuthUrl
		{
			get
			{
				return oAuthUrl;
			}
			set
			{
				oAuthUrl = value;
			}
		}

		internal string AppDownloadUrl
		{
			get
			{
				return appDownloadUrl;
			}
			set
			{
				appDownloadUrl = value;
			}
		}

		/// <summary>
		/// Combines AppDownloadUrl with the application's AppSiteName, or with PDL.X of its Name
		/// when AppSiteName is empty, reading through UBL.MitaDex instead of this instance. For a
		/// white-labelled application that value is discarded. The result is then one property of
		/// the first item whose WidgetId matches a fixed id, ignoring case, or string.Empty when
		/// there is no such item or the property is empty.
		/// </summary>
		internal string AppDownloadLink
		{
			get
			{
				string text = UBL.MitaDex.AppDownloadUrl + (string.IsNullOrEmpty(UBL.MitaDex.CurrentApplication.AppSiteName) ? PDL.X(UBL.MitaDex.CurrentApplication.Name) : UBL.MitaDex.CurrentApplication.AppSiteName);
				QIN qIN = Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN>();
				if (qIN.G.IsWhiteLabeled)
				{
					GPL gPL = UBL.MitaDex.CurrentApplication.Items.FirstOrDefault((GPL item) => !string.IsNullOrEmpty(item.WidgetId) && item.WidgetId.Equals(OJK.N(89228), StringComparison.OrdinalIgnoreCase));
					text = ((gPL != null && !string.IsNullOrEmpty(gPL[OJK.N(60144)])) ? gPL[OJK.N(60144)] : string.Empty);
				}
				return text;
			}
		}

		/// <summary>
		/// Looks for the same fixed widget id as AppDownloadLink, but returns a different property.
		/// It returns null, not an empty string, when the item is missing or the value is empty.
		/// </summary>
		internal string CustomAppUrl
		{
			get
			{
				string o = null;
				string widgetId = OJK.N(89228);
				GPL gPL = UBL.MitaDex.CurrentApplication.Items.FirstOrDefault((GPL item) => !string.IsNullOrEmpty(item.WidgetId) && item.WidgetId.Equals(widgetId, StringComparison.OrdinalIgnoreCase));
				if (gPL != null)
				{
					string text = gPL[OJK.N(89301)];
					if (!string.IsNullOrEmpty(text))
					{
						o = text;
					}
				}
				return o;
			}
		}

		internal string LiveViewUrl
		{
			get
			{
				return liveViewUrl;
			}
			set
			{
				liveViewUrl = value;
			}
		}

		internal string ServiceProviderUrl
		{
			get
			{
				return serviceProviderUrl;
			}
			set
			{
				serviceProviderUrl = value;
			}
		}

		internal string LiveServiceUrl
		{
			get
			{
				return liveServiceUrl;
			}
			set
			{
				liveServiceUrl = value;
			}
		}

		internal string ApiUrl
		{
			get
			{
				return apiUrl;
			}
			set
			{
				apiUrl = value;
			}
		}

		internal OIL UsageClient
		{
			get
			{
				return usageClient;
			}
		}

		internal WML Installer
		{
			get
			{
				return installer;
			}
		}

		/// <summary>
		/// A null value is passed to YK.QL and the current runtime info is kept. A value that
		/// differs by the != comparison replaces the field and is saved right away. Assigning the
		/// value already held writes nothing.
		/// </summary>
		internal RuntimeInfo Runtime
		{
			get
			{
				return runtimeInfo;
			}
			set
			{
				if (value == null)
				{
					YK d = YK.QL(OJK.N(89334), new object[0]);
				}
				else if (runtimeInfo != value)
				{
					runtimeInfo = value;
					SaveRuntimeInfo();
				}
			}
		}

		private void Initialize()
		{
			// AMUser.Current and the widget types are set up before any service is resolved, so
			// both are ready for the services resolved next.
			AMUser.Current = AMUser.asg();
			RegisterWidgetTypes();
			repository = Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN>();
			settings = Pelvedor.IoC.ServiceLocator.Default.Resolve<NIN>();
			updater = Pelvedor.IoC.ServiceLocator.Default.Resolve<LIN>();
			dataService = Pelvedor.IoC.ServiceLocator.Default.Resolve<HJN>();
			// The handlers are attached before repository.PL is called, so any change event raised
			// from then on reaches OnApplicationChanged and OnApplicationItemChanged.
			repository.R += OnApplicationChanged;
			repository.W += OnApplicationItemChanged;
			repository.PL();
			// Runs after the repository is resolved and before the installer is created; from then
			// on Runtime holds either the saved info or RuntimeInfo.ZL.
			LoadRuntimeInfo();
			installer = new WML(client);
			updater.Client = client;
		}

		private void OnApplicationItemChanged(object sender, EJN e)
		{
			XM.G(e.NewApplicationItem);
			// The old item goes to ImageCache.WL only if all of these hold: the arguments hold a
			// bool under the fixed key, that bool is false, both items are present, and WSL.Q of
			// the new item contains the old one.
			if (e.Arguments.J(OJK.N(89433), typeof(bool)) && !e.Arguments.J(OJK.N(89433), false) && e.OldApplicationItem != null && e.NewApplicationItem != null && WSL.Q(e.NewApplicationItem, true).Contains(e.OldApplicationItem))
			{
				JM.EN.ImageCache.WL(e.OldApplicationItem);
			}
		}

		private void OnApplicationChanged(object sender, GJN e)
		{
			ApplicationInfo oldApplication = e.OldApplication;
			ApplicationInfo newApplication = e.NewApplication;
			string arg = (oldApplication != null) ? string.Format(OJK.N(89474), oldApplication.Name, oldApplication.DrawingNo, oldApplication.Id, oldApplication.StructureModified, oldApplication.ContentModified) : OJK.N(89521);
			string arg2 = (newApplication != null) ? string.Format(OJK.N(89474), newApplication.Name, newApplication.DrawingNo, newApplication.Id, newApplication.StructureModified, newApplication.ContentModified) : OJK.N(89521);
			// flag means a switch to a different DrawingNo. flag2 means the same DrawingNo with a
			// changed ContentModified or StructureModified. For example, old "A" and new "B" give
			// flag true; old "A" and new "A" with a newer ContentModified give flag2 true. If
			// either side is null, both are false, and only nextUpdateCheck changes.
			bool flag = newApplication != null && oldApplication != null && !string.Equals(newApplication.DrawingNo, oldApplication.DrawingNo);
			bool flag2 = newApplication != null && oldApplication != null && string.Equals(newApplication.DrawingNo, oldApplication.DrawingNo) && (newApplication.ContentModified != oldApplication.ContentModified || newApplication.StructureModified != oldApplication.StructureModified);
			YK d = YK.QL(OJK.N(89534), new object[3]
			{
				arg,
				arg2,
				flag ? OJK.N(89592) : (flag2 ? OJK.N(89571) : string.Empty)
			});
			if (flag)
			{
				// On a real switch, the CMS list cache is reset, entries whose keys start with a
				// fixed prefix are removed through YXL.D.D, and the web view cache is cleared, so
				// nothing from the previous application stays behind.
				YXL.D.D = new List<CMSListContent>();
				YXL.D.D((KeyValuePair<string, object> entry) => entry.Key.StartsWith(OJK.N(563286)));
				UIManager.ClearWebViewCache();
			}
			// A content or structure change within the same application only reaches YK.H; no CMS
			// reload is started on that path.
			if (flag2)
			{
				YK d2 = YK.H(OJK.N(14115), OJK.N(89615));
			}
			else if (flag)
			{
				if (newApplication != null)
				{
					// This branch is reached only when flag is true, so every switch starts a new
					// loader thread. Replacing the field makes any earlier loader see a mismatch
					// at its next check and stop.
					if (cmsLoaderThread == null || flag)
					{
						// Lowest priority keeps the loader from competing with foreground work,
						// and IsBackground stops it from keeping the process alive.
						cmsLoaderThread = new Thread(LoadCmsData)
						{
							Name = OJK.N(89759),
							Priority = ThreadPriority.Lowest,
							IsBackground = true
						};
						cmsLoaderThread.Start(newApplication);
					}
				}
				else if (cmsLoaderThread != null)
				{
					cmsLoaderThread = null;
				}
				WBL.XL();
			}
			// Runs for every change event, including the ones where both flags are false.
			nextUpdateCheck = DateTime.Now.Add(NextUpdateCheckInterval);
		}

		/// <summary>
		/// Because the method is async void, the dedicated thread only runs it up to the first
		/// await. The rest continues on whatever thread resumes the await. The starting thread is
		/// therefore captured in loaderThread first, and every cancellation check compares that
		/// captured value with cmsLoaderThread.
		/// </summary>
		private async void LoadCmsData(object state)
		{
			Thread loaderThread = Thread.CurrentThread;
			ApplicationInfo appInfo = state as ApplicationInfo;
			// A null or Empty state ends the loader before it waits or does any work.
			if ((appInfo ?? ApplicationInfo.Empty) == ApplicationInfo.Empty)
			{
				return;
			}
			// If another application switch replaces cmsLoaderThread during these 500 ms, the
			// check below ends this loader before it touches any CMS data.
			await Task.Delay(500);
			if (loaderThread != cmsLoaderThread)
			{
				YK d = YK.V(OJK.N(563307));
				return;
			}
			int num = 0;
			List<LJL> cmsDataList;
			// The values are copied while holding the CmsData lock, so the loop below works on the
			// copy without holding the lock during loads and delays.
			lock (appInfo.CmsData)
			{
				cmsDataList = new List<LJL>(appInfo.CmsData.Values);
			}
			try
			{
				for (int i = 0; i < cmsDataList.Count; i++)
				{
					LJL cmsData = cmsDataList.ElementAt(i);
					// Entries that are null, or whose PL flag is already true, are skipped without
					// counting or waiting. num counts the entries tried, not the ones that loaded.
					if (cmsData != null && !((KJL<CMSListContent>)cmsData).PL)
					{
						num++;
						// An entry is loaded through cmsData.PL only when RIL.ang accepts its
						// formatted id. Otherwise its name and id go to YK.U and the loop moves
						// on.
						if (RIL.ang(appInfo, string.Format(OJK.N(216744), cmsData.Id)))
						{
							LJL loaded = cmsData.PL();
						}
						else
						{
							YK d2 = YK.U(OJK.N(88296), OJK.N(563384), new object[2]
							{
								cmsData.Name,
								cmsData.Id
							});
						}
						// The cancellation check and the 250 ms pause happen after each entry that
						// was tried, so a long list is spread out over time and can be stopped
						// between entries.
						if (loaderThread != cmsLoaderThread)
						{
							YK d3 = YK.V(OJK.N(563307));
							break;
						}
						await Task.Delay(250);
					}
				}
			}
			finally
			{
				// Runs even after a break or an exception. For example, with 10 entries of which 3
				// already have PL set, a full run reports 7 of 10.
				YK d4 = YK.H(OJK.N(11572), OJK.N(563435), num, cmsDataList.Count);
			}
		}

		public void SetTheme(string theme)
		{
			// Only the direct children of VisualRoot are searched, for the first one whose Widget
			// is ASL.J. Deeper items are never themed here, and a missing root or child list goes
			// to the YK.U branch.
			GPL gPL = (CurrentApplication == null || CurrentApplication.VisualRoot == null || CurrentApplication.VisualRoot.Children == null) ? null : CurrentApplication.VisualRoot.Children.FirstOrDefault((GPL item) => item.Widget == ASL.J);
			if (gPL == null)
			{
				YK d = YK.U(OJK.N(89788));
			}
			else
			{
				gPL.Theme = theme;
			}
		}

		internal static void SwitchEnvironment(AMEnvironment environment)
		{
			YK d = YK.QL(OJK.N(89839), Enum.GetName(typeof(AMEnvironment), UBL.IL), Enum.GetName(typeof(AMEnvironment), environment));
			// UBL.IL is set before the switch, so the code after it sees the new environment. An
			// enum value with no case still changes UBL.IL but leaves UBL.J and UBL.I as they
			// were.
			UBL.IL = environment;
			switch (environment)
			{
			case AMEnvironment.Development:
				UBL.J = OJK.N(89882);
				UBL.I = OJK.N(89991);
				break;
			case AMEnvironment.Test:
				UBL.J = OJK.N(90155);
				UBL.I = OJK.N(90266);
				break;
			case AMEnvironment.Accept:
				UBL.J = OJK.N(90432);
				UBL.I = OJK.N(90547);
				break;
			case AMEnvironment.Production:
				UBL.J = OJK.N(90717);
				UBL.I = OJK.N(90818);
				break;
			case AMEnvironment.Local:
				UBL.J = OJK.N(90974);
				UBL.I = OJK.N(91081);
				break;
			}
			// After the addresses change, these calls rebuild shared state in this order: KXL.UN,
			// a new JM, a new YXL stored in YXL.D, UBL.apc, and finally service registration.
			KXL.UN();
			new JM(null, false);
			YXL.D = new YXL();
			UBL.apc();
			AppData.Services.RegisterServices();
		}

		internal static string ApplyEnvironment(string host)
		{
			// Production returns the host unchanged; any other value, including no value, rewrites
			// it.
			if (UBL.IL.HasValue && UBL.IL.Value == AMEnvironment.Production)
			{
				return host;
			}
			// Only the first two dot-separated parts go into the format; any later parts are
			// dropped. For example, "a.b.c" in Test passes "a", "Test" and "b". A host with no dot
			// throws IndexOutOfRangeException at parts[1]. With UBL.IL unset, ToString on the
			// empty nullable gives an empty environment part.
			string[] parts = host.Split('.');
			return string.Format(OJK.N(91241), parts[0], UBL.IL.ToString(), parts[1]);
		}

		/// <summary>
		/// Turns the start address into BaseUrl and ServiceUrl, then picks the environment from
		/// ServiceUrl and sets every endpoint. The order matters: ServiceUrl must be built before
		/// the environment checks, and each SystemInfo.LoadSetting lookup can replace a default with a value stored
		/// earlier. The final SystemInfo.SaveSetting calls write the chosen values back.
		/// </summary>
		private void ConfigureUrls(string startUrl)
		{
			// The address is lower-cased, has one fixed substring replaced, and is trimmed before
			// UriBuilder parses it, so the checks that follow compare lower-case text.
			UriBuilder baseBuilder = new UriBuilder(startUrl.ToLowerInvariant().Replace(OJK.N(91264), OJK.N(25964)).Trim());
			// Any scheme other than the expected one is replaced with OJK.N(31227).
			if (baseBuilder.Scheme != OJK.N(31236))
			{
				baseBuilder.Scheme = OJK.N(31227);
			}
			// User info, query and fragment are cleared, so none of them can reach BaseUrl or any
			// endpoint built from it.
			baseBuilder.UserName = (baseBuilder.Password = null);
			baseBuilder.Query = (baseBuilder.Fragment = null);
			string text = baseBuilder.Path;
			// num is the last separator in the path and num2 the one before it (num2 is 0 when num
			// is 0 or less). If the segment between them is OJK.N(91267), the path is cut at num2.
			// Otherwise, when the path ends with OJK.N(91276), it is cut at num. When no separator
			// exists, num2 < num is false and the first cut is skipped.
			int num = text.LastIndexOf(OJK.N(25964));
			int num2 = (num > 0) ? text.LastIndexOf(OJK.N(25964), num - 1) : 0;
			if (num2 < num && OJK.N(91267) == text.Substring(num2, num - num2))
			{
				baseBuilder.Path = baseBuilder.Path.Remove(num2);
			}
			else if (num >= 0 && text.EndsWith(OJK.N(91276)))
			{
				baseBuilder.Path = baseBuilder.Path.Remove(num);
			}
			BaseUrl = baseBuilder.ToString();
			// Replace removes every occurrence of the substring, not just the leading one that the
			// StartsWith check looked at.
			if (BaseUrl.StartsWith(OJK.N(19757)))
			{
				BaseUrl = BaseUrl.Replace(OJK.N(91287), string.Empty);
			}
			if (BaseUrl.StartsWith(OJK.N(91294)))
			{
				BaseUrl = BaseUrl.Replace(OJK.N(91311), string.Empty);
			}
			// Only one trailing separator is removed; a doubled separator leaves one behind.
			if (BaseUrl.EndsWith(OJK.N(25964)))
			{
				BaseUrl = BaseUrl.Substring(0, BaseUrl.Length - 1);
			}
			// When the original path ends with OJK.N(91276), the service path is whatever followed
			// the cut, but only if the cut path is longer than one character; otherwise the whole
			// original path is kept. Any other address gets a fixed service path chosen by whether
			// the host starts with OJK.N(91320).
			if (text.EndsWith(OJK.N(91276)))
			{
				if (baseBuilder.Path.Length > 1)
				{
					text = text.Substring(baseBuilder.Path.Length);
				}
			}
			else
			{
				text = ((!baseBuilder.Host.StartsWith(OJK.N(91320))) ? OJK.N(91380) : OJK.N(91335));
			}
			ServiceUrl = BaseUrl + text;
			// These eight keys belong to UpdateUrl, ImageUrl, DocumentsUrl, UsageUrl,
			// WebDesignerUrl, LiveViewUrl, ApiUrl and LiveServiceUrl. The OAuthUrl, AppDownloadUrl
			// and ServiceProviderUrl keys are not in the list.
			SystemInfo.ClearSetting(new string[] { OJK.N(91421), OJK.N(91448), OJK.N(91473), OJK.N(91506), OJK.N(91531), OJK.N(91568), OJK.N(91599), OJK.N(91638) });
			ServerType = string.Empty;
			// The environment is chosen from substrings of ServiceUrl, checked in the order
			// Development, Test, Accept; the first match wins. Development and Test build most
			// defaults from BaseUrl, while Accept uses mostly fixed defaults.
			if (ServiceUrl.Contains(OJK.N(91675)) || ServiceUrl.Contains(OJK.N(91686)))
			{
				ServerType = OJK.N(91777);
				UBL.IL = AMEnvironment.Development;
				UpdateUrl = SystemInfo.LoadSetting(OJK.N(91421), BaseUrl + OJK.N(91784));
				ImageUrl = SystemInfo.LoadSetting(OJK.N(91448), BaseUrl + OJK.N(91801));
				DocumentsUrl = SystemInfo.LoadSetting(OJK.N(91473), BaseUrl + OJK.N(91816));
				UsageUrl = SystemInfo.LoadSetting(OJK.N(91506), OJK.N(91837));
				WebDesignerUrl = SystemInfo.LoadSetting(OJK.N(91531), BaseUrl.Replace(OJK.N(91320), OJK.N(91900)));
				OAuthUrl = SystemInfo.LoadSetting(OJK.N(91915), BaseUrl + OJK.N(91940));
				AppDownloadUrl = SystemInfo.LoadSetting(OJK.N(92039), OJK.N(92070));
				LiveViewUrl = SystemInfo.LoadSetting(OJK.N(91568), BaseUrl.Replace(OJK.N(91320), OJK.N(92133)));
				ServiceProviderUrl = SystemInfo.LoadSetting(OJK.N(92152), BaseUrl.Replace(OJK.N(91320), OJK.N(91900)) + OJK.N(92197));
				ApiUrl = SystemInfo.LoadSetting(OJK.N(91599), BaseUrl.Replace(OJK.N(19757), OJK.N(91294)).Replace(OJK.N(91320), OJK.N(92298)) + OJK.N(92307));
				LiveServiceUrl = SystemInfo.LoadSetting(OJK.N(91638), BaseUrl.Replace(OJK.N(91320), OJK.N(92314)));
			}
			else if (ServiceUrl.Contains(OJK.N(92339)))
			{
				ServerType = OJK.N(92352);
				UBL.IL = AMEnvironment.Test;
				UpdateUrl = SystemInfo.LoadSetting(OJK.N(91421), BaseUrl + OJK.N(91784));
				ImageUrl = SystemInfo.LoadSetting(OJK.N(91448), BaseUrl + OJK.N(91801));
				DocumentsUrl = SystemInfo.LoadSetting(OJK.N(91473), BaseUrl + OJK.N(91816));
				UsageUrl = SystemInfo.LoadSetting(OJK.N(91506), OJK.N(92359));
				WebDesignerUrl = SystemInfo.LoadSetting(OJK.N(91531), BaseUrl.Replace(OJK.N(91320), OJK.N(91900)));
				OAuthUrl = SystemInfo.LoadSetting(OJK.N(91915), BaseUrl + OJK.N(91940));
				AppDownloadUrl = SystemInfo.LoadSetting(OJK.N(92039), OJK.N(92424));
				LiveViewUrl = SystemInfo.LoadSetting(OJK.N(91568), BaseUrl.Replace(OJK.N(91320), OJK.N(92133)));
				ServiceProviderUrl = SystemInfo.LoadSetting(OJK.N(92152), BaseUrl.Replace(OJK.N(91320), OJK.N(91900)) + OJK.N(92197));
				LiveServiceUrl = SystemInfo.LoadSetting(OJK.N(91638), BaseUrl.Replace(OJK.N(91320), OJK.N(92314)));
				ApiUrl = SystemInfo.LoadSetting(OJK.N(91599), BaseUrl.Replace(OJK.N(19757), OJK.N(91294)).Replace(OJK.N(91320), OJK.N(92298)) + OJK.N(92307));
			}
			else if (ServiceUrl.Contains(OJK.N(92489)))
			{
				ServerType = OJK.N(92506);
				UBL.IL = AMEnvironment.Accept;
				UpdateUrl = SystemInfo.LoadSetting(OJK.N(91421), OJK.N(92513));
				ImageUrl = SystemInfo.LoadSetting(OJK.N(91448), OJK.N(92594));
				DocumentsUrl = SystemInfo.LoadSetting(OJK.N(91473), OJK.N(92673));
				UsageUrl = SystemInfo.LoadSetting(OJK.N(91506), OJK.N(92758));
				WebDesignerUrl = SystemInfo.LoadSetting(OJK.N(91531), OJK.N(92827));
				OAuthUrl = SystemInfo.LoadSetting(OJK.N(91915), OJK.N(90547));
				AppDownloadUrl = SystemInfo.LoadSetting(OJK.N(92039), OJK.N(92898));
				LiveViewUrl = SystemInfo.LoadSetting(OJK.N(91568), OJK.N(92967));
				ServiceProviderUrl = SystemInfo.LoadSetting(OJK.N(92152), BaseUrl.Replace(OJK.N(91320), OJK.N(91900)) + OJK.N(92197));
				LiveServiceUrl = SystemInfo.LoadSetting(OJK.N(91638), OJK.N(93044));
				ApiUrl = SystemInfo.LoadSetting(OJK.N(91599), BaseUrl.Replace(OJK.N(19757), OJK.N(91294)).Replace(OJK.N(91320), OJK.N(92298)) + OJK.N(92307));
			}
			// A ServiceUrl that matched none of the checks above leaves ServerType empty and is
			// treated as Production, with fixed defaults.
			if (string.IsNullOrEmpty(ServerType))
			{
				UBL.IL = AMEnvironment.Production;
				YK d = YK.QL(OJK.N(93127), new object[0]);
				UpdateUrl = SystemInfo.LoadSetting(OJK.N(91421), OJK.N(93154));
				ImageUrl = SystemInfo.LoadSetting(OJK.N(91448), OJK.N(93221));
				DocumentsUrl = SystemInfo.LoadSetting(OJK.N(91473), OJK.N(93286));
				UsageUrl = SystemInfo.LoadSetting(OJK.N(91506), OJK.N(93357));
				WebDesignerUrl = SystemInfo.LoadSetting(OJK.N(91531), OJK.N(93412));
				OAuthUrl = SystemInfo.LoadSetting(OJK.N(91915), OJK.N(90818));
				AppDownloadUrl = SystemInfo.LoadSetting(OJK.N(92039), OJK.N(93469));
				LiveViewUrl = SystemInfo.LoadSetting(OJK.N(91568), OJK.N(93524));
				ServiceProviderUrl = SystemInfo.LoadSetting(OJK.N(92152), BaseUrl.Replace(OJK.N(91320), OJK.N(91900)) + OJK.N(92197));
				LiveServiceUrl = SystemInfo.LoadSetting(OJK.N(91638), OJK.N(93587));
				ApiUrl = SystemInfo.LoadSetting(OJK.N(91599), BaseUrl.Replace(OJK.N(19757), OJK.N(91294)).Replace(OJK.N(91320), OJK.N(92298)) + OJK.N(92307));
			}
			// Saves the endpoints chosen above under the same keys that were read.
			// ServiceProviderUrl is the one loaded endpoint that is not written back.
			SystemInfo.SaveSetting(OJK.N(91421), UpdateUrl);
			SystemInfo.SaveSetting(OJK.N(91448), ImageUrl);
			SystemInfo.SaveSetting(OJK.N(91473), DocumentsUrl);
			SystemInfo.SaveSetting(OJK.N(91506), UsageUrl);
			SystemInfo.SaveSetting(OJK.N(91531), WebDesignerUrl);
			SystemInfo.SaveSetting(OJK.N(91915), OAuthUrl);
			SystemInfo.SaveSetting(OJK.N(92039), AppDownloadUrl);
			SystemInfo.SaveSetting(OJK.N(91568), LiveViewUrl);
			SystemInfo.SaveSetting(OJK.N(91638), LiveServiceUrl);
			SystemInfo.SaveSetting(OJK.N(91599), ApiUrl);
			UsageServiceUrl = UsageUrl;
			// UsageServiceUrl is UsageUrl unchanged when it already has the expected ending;
			// otherwise UsageUrl is wrapped in the OJK.N(93699) format.
			if (!UsageServiceUrl.EndsWith(OJK.N(93656)))
			{
				UsageServiceUrl = string.Format(OJK.N(93699), UsageUrl);
			}
			YK d2 = YK.V(OJK.N(93748), ServiceUrl, UpdateUrl, ImageUrl, UsageServiceUrl, WebDesignerUrl, LiveViewUrl, LiveServiceUrl);
		}

		/// <summary>
		/// Uses the stored runtime info when its table has a row. A row that cannot be read is
		/// logged and runtimeInfo falls back to RuntimeInfo.ZL. With
		/// no row, runtimeInfo falls back to RuntimeInfo.ZL.
		/// </summary>
		private void LoadRuntimeInfo()
		{
			DataSet dataSet = LoadDataSet(RuntimeInfoFile, new JL(RuntimeInfoKey));
			DataRow dataRow = dataSet.R(OJK.N(93970));
			if (dataRow != null)
			{
				try
				{
					List<RuntimeInfo> list = dataSet.Tables[OJK.N(93970)].D<RuntimeInfo>();
					// Only the first converted row is used; any further rows in the stored table
					// are ignored.
					runtimeInfo = list[0];
					YK d = YK.QL(OJK.N(93985), new object[0]);
					return;
				}
				catch (Exception ex)
				{
					dataRow = null;
					YK d2 = YK.G(OJK.N(94040), ex.ToString());
					runtimeInfo = RuntimeInfo.ZL;
					return;
				}
			}
			runtimeInfo = RuntimeInfo.ZL;
		}

		internal void SaveRuntimeInfo()
		{
			YK d = YK.QL(OJK.N(94095), new object[0]);
			// A one-item list is turned into a table with the same name that LoadRuntimeInfo reads
			// and is saved with the same file and key, so a save followed by a load returns this
			// value.
			DataTable table = new List<RuntimeInfo>
			{
				runtimeInfo
			}.C(OJK.N(93970));
			SaveTable(table, RuntimeInfoFile, new JL(RuntimeInfoKey));
		}

		/// <summary>
		/// Does nothing on purpose; Update uses it as the default, so the updater always receives a
		/// non-null callback.
		/// </summary>
		internal static void ReportProgress(int progress, string message)
		{
		}

		/// <summary>
		/// Returns at once when the source has no such table. The local file name defaults to a
		/// format built from the table name. If the codec-based load throws, the file is read again
		/// through SN.U without the codec. With no local table, the source table is saved as it is;
		/// otherwise the source is merged into the local table through C, and the merged local
		/// table is saved. onMerged runs before dS is disposed.
		/// </summary>
		private void MergeTable(DataSet source, ApplicationInfo application, string tableName, string fileName = null, Action<DataTable> onMerged = null)
		{
			if (!source.Tables.Contains(tableName))
			{
				return;
			}
			string text = fileName = (fileName ?? string.Format(OJK.N(94150), tableName));
			DataSet dS = new DataSet();
			try
			{
				dS = LoadDataSet(text, YXL.D.R, application) ?? new DataSet();
			}
			catch
			{
				RIL.J(application, text, (string path) => SN.U(File.OpenRead(path), dS));
			}
			using (dS)
			{
				DataTable dataTable;
				if (!dS.Tables.Contains(tableName))
				{
					dataTable = source.Tables[tableName];
					YK d = YK.V(OJK.N(94165), tableName, dataTable.Rows.Count);
				}
				else
				{
					int num = dS.Tables[tableName].C(source.Tables[tableName]);
					if (num > 0)
					{
						YK d2 = YK.V(OJK.N(94206), tableName, num);
					}
					dataTable = dS.Tables[tableName];
				}
				this.SaveTable(dataTable, text, YXL.D.R, this.CurrentApplication);
				onMerged?.Invoke(dataTable);
			}
		}

		/// <summary>
		/// Returns false for a null or empty table, and when the version stored in the first row is
		/// below the app's major version. For example, a stored 2 with app major 3 gives false,
		/// while 3 or 4 gives true.
		/// </summary>
		private bool IsCompatible(DataTable table)
		{
			if (table == null || table.Rows.Count < 1)
			{
				return false;
			}
			if (BN.aen(table.Rows[0][OJK.N(94241)]) < SystemInfo.AppVersion.Major)
			{
				YK d = YK.QL(OJK.N(94270), new object[0]);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns null when RIL.ang rejects the file. Otherwise the file is decoded through
		/// codec.J into memory. The stream is rewound to 0 before SN.U reads it, because the write
		/// leaves the position at the end. If RIL.J never calls the delegate, an empty table is
		/// returned.
		/// </summary>
		internal DataTable LoadTable(string fileName, JL codec, ApplicationInfo application = null)
		{
			if (!RIL.ang(application, fileName))
			{
				return null;
			}
			DataTable dataTable = new DataTable();
			RIL.J(application, fileName, delegate(string path)
			{
				using (MemoryStream memoryStream = new MemoryStream())
				{
					using (FileStream source = File.OpenRead(path))
					{
						codec.J(source, memoryStream);
					}
					memoryStream.Position = 0L;
					SN.U(memoryStream, dataTable);
				}
			});
			return dataTable;
		}

		/// <summary>
		/// Works in reverse of LoadTable: the table is serialised into memory, rewound, and passed
		/// through codec.I into a file that File.Create overwrites. A file written here is read
		/// back with the same codec.
		/// </summary>
		internal void SaveTable(DataTable table, string fileName, JL codec, ApplicationInfo application = null)
		{
			RIL.J(application, fileName, delegate(string path)
			{
				using (MemoryStream memoryStream = new MemoryStream())
				{
					SN.U(table, memoryStream, true);
					memoryStream.Position = 0L;
					using (FileStream destination = File.Create(path))
					{
						codec.I(memoryStream, destination);
					}
				}
			}, false);
		}

		/// <summary>
		/// Same steps as LoadTable, but it fills a whole DataSet and passes dataSet.ads() to YK.U
		/// before returning it.
		/// </summary>
		internal DataSet LoadDataSet(string fileName, JL codec, ApplicationInfo application = null)
		{
			if (!RIL.ang(application, fileName))
			{
				return null;
			}
			DataSet dataSet = new DataSet();
			RIL.J(application, fileName, delegate(string path)
			{
				using (MemoryStream memoryStream = new MemoryStream())
				{
					using (FileStream source = File.OpenRead(path))
					{
						codec.J(source, memoryStream);
					}
					memoryStream.Position = 0L;
					SN.U(memoryStream, dataSet);
				}
			});
			YK d = YK.U(OJK.N(14115), OJK.N(94315), dataSet.ads());
			return dataSet;
		}

		/// <summary>
		/// Same steps as SaveTable, for a whole DataSet; use the same codec as LoadDataSet so the
		/// file can be read back.
		/// </summary>
		internal void SaveDataSet(DataSet dataSet, string fileName, JL codec, ApplicationInfo application = null)
		{
			RIL.J(application, fileName, delegate(string path)
			{
				using (MemoryStream memoryStream = new MemoryStream())
				{
					SN.U(dataSet, memoryStream, true);
					memoryStream.Position = 0L;
					using (FileStream destination = File.Create(path))
					{
						codec.I(memoryStream, destination);
					}
				}
			}, false);
		}

		public List<string> Update(string drawingNo, ProgressCallback progress = null)
		{
			if (progress == null)
			{
				progress = ReportProgress;
			}
			bool flag = false;
			// ForceFullUpdate is read only when YXL.D.D is set; otherwise the update is not
			// forced.
			QSL qSL = YXL.D.D;
			if (qSL != null)
			{
				flag = qSL.ForceFullUpdate;
			}
			// Locking on this engine lets only one updater.I call run at a time for a given
			// engine.
			lock (this)
			{
				return updater.I(drawingNo, progress, flag);
			}
		}

		private void RegisterWidgetTypes()
		{
			// QWL.Y and the type list run on every call; only the attribute scan is skipped once
			// widgetTypesRegistered is true.
			QWL.Y();
			ReadOnlyCollection<Type> w = NZL.AllTypes;
			if (!widgetTypesRegistered)
			{
				using (IEnumerator<Type> enumerator = w.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						Type current = enumerator.Current;
						// Passing false skips inherited attributes. A type with several CN or ON
						// attributes is registered once for each of them.
						object[] customAttributes = current.GetCustomAttributes(false);
						foreach (object obj in customAttributes)
						{
							if (obj is CN)
							{
								CN cN = obj as CN;
								ASL.Y(current, cN.Name, cN.WeergaveId, cN.Weergave);
							}
							else if (obj is ON)
							{
								ON oN = obj as ON;
								ASL.D(current, oN.Name, oN.DataSourceId, oN.DataSource);
							}
						}
					}
				}
				widgetTypesRegistered = true;
			}
		}

		public KSL CreateRequest(string method, Guid? applicationId = null)
		{
			// With an explicit applicationId, the request targets the repository entry with that
			// Id, and a mismatch with the current application is only passed to YK.QL. If no entry
			// matches, FirstOrDefault returns a default pair whose Value is null, so
			// CreateDeviceTable falls back to CurrentApplication while the request still carries
			// the requested id.
			Guid guid = (CurrentApplication != null) ? CurrentApplication.Id : Guid.Empty;
			if (applicationId.HasValue)
			{
				if (applicationId.Value != guid)
				{
					YK d = YK.QL(OJK.N(94346), guid, applicationId.Value, method);
				}
				ApplicationInfo qL = repository.Z.FirstOrDefault((KeyValuePair<string, ApplicationInfo> entry) => entry.Value.Id == applicationId.Value).Value;
				return new KSL(method, null, null, null).C(OJK.N(64000), applicationId.Value).C(CreateDeviceTable(qL));
			}
			return new KSL(method, null, null, null).C(OJK.N(64000), guid).C(CreateDeviceTable());
		}

		public bool InstallApplication(string drawingNo, string target, ProgressCallback progress = null)
		{
			// The installer is created again here only when it is null, even though Initialize
			// already set it.
			if (installer == null)
			{
				installer = new WML(client);
			}
			return installer.J(drawingNo, target, progress);
		}

		public bool DownloadApplication(string drawingNo, ProgressCallback progress = null)
		{
			if (installer == null)
			{
				installer = new WML(client);
			}
			return installer.J(drawingNo, progress);
		}

		public bool CheckApplication(string drawingNo, ProgressCallback progress = null)
		{
			if (installer == null)
			{
				installer = new WML(client);
			}
			// Returns false when installer.J rejects the drawing number; the extra YK.U call
			// happens only while UBL.GL is true.
			if (!installer.J(drawingNo))
			{
				if (UBL.GL)
				{
					YK d = YK.U(OJK.N(94407));
				}
				return false;
			}
			return true;
		}

		private DataTable CreateDeviceTableFor(string drawingNo)
		{
			Dictionary<string, ApplicationInfo> z = repository.Z;
			// Unlike CreateDeviceTable, an unknown drawing number throws instead of falling back
			// to the current application.
			if (!z.ContainsKey(drawingNo))
			{
				throw new ApplicationException(string.Format(OJK.N(94490), drawingNo));
			}
			return CreateDeviceTable(z[drawingNo]);
		}

		private DataTable CreateDeviceTable(ApplicationInfo application = null)
		{
			// Falls back first to the current application and then to ApplicationInfo.Empty.
			application = (application ?? CurrentApplication ?? ApplicationInfo.Empty);
			DataTable dataTable = new DataTable(OJK.N(24877));
			dataTable.Columns.AddRange(new DataColumn[]
			{
				new DataColumn(OJK.N(82372), typeof(string)),
				new DataColumn(OJK.N(94585), typeof(int)),
				new DataColumn(OJK.N(94636), typeof(string)),
				new DataColumn(OJK.N(81902), typeof(string)),
				new DataColumn(OJK.N(94659), typeof(string)),
				new DataColumn(OJK.N(94676), typeof(string)),
				new DataColumn(OJK.N(94699), typeof(string)),
				new DataColumn(OJK.N(94716), typeof(string)),
				new DataColumn(OJK.N(94747), typeof(string)),
				new DataColumn(OJK.N(94241), typeof(string)),
				new DataColumn(OJK.N(94768), typeof(string)),
				new DataColumn(OJK.N(10934), typeof(ulong)),
				new DataColumn(OJK.N(94795), typeof(string)),
				new DataColumn(OJK.N(83673), typeof(string)),
				new DataColumn(OJK.N(82232), typeof(Guid)),
				new DataColumn(OJK.N(84296), typeof(int)),
				new DataColumn(OJK.N(15841), typeof(string)),
				new DataColumn(OJK.N(94812), typeof(double)),
				new DataColumn(OJK.N(94821), typeof(double)),
				new DataColumn(OJK.N(94828), typeof(string)),
				new DataColumn(OJK.N(94853), typeof(string)),
				new DataColumn(OJK.N(94874), typeof(string)),
				new DataColumn(OJK.N(94889), typeof(string)),
				new DataColumn(OJK.N(94906), typeof(string)),
				new DataColumn(OJK.N(94927), typeof(string)),
				new DataColumn(OJK.N(83028), typeof(string))
			});
			// Rows.Add fills values by position, so this argument list must match the column order
			// above. Latitude and longitude become 0.0 when unknown, and the push-token setting
			// defaults to an empty string.
			DataRow dataRow = dataTable.Rows.Add(application.DrawingNo, application.Version, AMUser.Current.EmailAddress, application.ApplicationUser, SystemInfo.DeviceID, SystemInfo.LoadSetting(OJK.N(60002), string.Empty), SystemInfo.Platform, SystemInfo.PlatformVersion, string.Format(OJK.N(94944), SystemInfo.ScreenWidth, SystemInfo.ScreenHeight), SystemInfo.AppName, SystemInfo.AppVersion, application.Ticket, AMUser.Current.EmailAddress, AMUser.Current.Password, AMUser.Current.Id, application.AuthorizationLevel, AMUser.Current.EmailAddress, UBL.Latitude.HasValue ? UBL.Latitude.Value : 0.0, UBL.Longitude.HasValue ? UBL.Longitude.Value : 0.0, application.DeploymentId.ToString(), SystemInfo.DeviceName, SystemInfo.Country, SystemInfo.Language, SystemInfo.PlatformOS, RuntimeInfo.ZL.Branding, application.Id);
			YK d = YK.U(OJK.N(11572), OJK.N(94967), application.ApplicationUser, SystemInfo.DeviceID, SystemInfo.LoadSetting(OJK.N(60002), OJK.N(95078)));
			return dataTable;
		}

		public DataRow UpdatePropertyRow(DataRow row, GPL item, string property)
		{
			// Returns null when the widget is unknown, or when its definition has no entry for
			// this property.
			if (DesignerManager.WidgetDefinition.Unknown == Widgets[item.Widget])
			{
				return null;
			}
			if (item.Widget != null && Widgets[item.Widget] != null && Widgets[item.Widget][property] != null)
			{
				// The row is rewritten only when its id does not parse as a Guid, its OJK.N(8931)
				// flag is set, or the stored value differs. A non-null item value is compared by
				// ToString; a null item value counts as equal only to DBNull.
				bool flag = !row[OJK.N(10694)].aem().HasValue || row[OJK.N(8931)].W();
				flag = ((item[property] != null) ? (flag | (item[property].ToString() != row[OJK.N(95095)].ToString())) : (flag | (DBNull.Value != row[OJK.N(95095)])));
				if (!flag)
				{
					return row;
				}
				// A new Guid is written to the id column only when column OJK.N(12341) holds
				// DBNull.
				if (DBNull.Value == row[OJK.N(12341)])
				{
					row[OJK.N(10694)] = Guid.NewGuid().ToString();
				}
				row[OJK.N(10832)] = item.Id;
				row[OJK.N(10867)] = property;
				row[OJK.N(95095)] = (object)item[property] ?? DBNull.Value;
				row[OJK.N(95106)] = Widgets[item.Widget][property].Id;
				row[OJK.N(8931)] = false;
				// DataRow.SetModified throws InvalidOperationException unless the row is
				// Unchanged, so Added and already Modified rows keep their state.
				if (row.RowState == DataRowState.Unchanged)
				{
					row.SetModified();
				}
				return row;
			}
			return null;
		}

		public DataRow UpdateItemRow(DataRow row, GPL item)
		{
			// The row is returned untouched when its OJK.N(8931) flag is clear and caption,
			// description, hint, order, image, parent and theme all match, with null item values
			// treated as empty strings or 0. The widget and application id columns are not part of
			// this comparison.
			if (!row[OJK.N(8931)].W() && row[OJK.N(95147)].aeo() == (item.Caption ?? string.Empty) && row[OJK.N(95162)].aeo() == (item.Description ?? string.Empty) && row[OJK.N(95185)].aeo() == (item.Hint ?? string.Empty) && row[OJK.N(95194)].aen() == (item.Order ?? 0) && row[OJK.N(95205)].aeo() == (item.Image ?? string.Empty) && row[OJK.N(95216)].aem() == item.ParentID && row[OJK.N(95233)].aeo() == (item.Theme ?? string.Empty))
			{
				return row;
			}
			row[OJK.N(10694)] = item.Id;
			// A null caption is stored as an empty string, while a null description, hint, image,
			// parent or theme is stored as DBNull.
			row[OJK.N(95147)] = (item.Caption ?? string.Empty);
			row[OJK.N(95162)] = (object)item.Description ?? DBNull.Value;
			row[OJK.N(95185)] = (object)item.Hint ?? DBNull.Value;
			row[OJK.N(95194)] = item.Order ?? 0;
			row[OJK.N(95205)] = (object)item.Image ?? DBNull.Value;
			row[OJK.N(95216)] = (object)item.ParentID ?? DBNull.Value;
			row[OJK.N(88547)] = item.Widget;
			row[OJK.N(95233)] = (object)item.Theme ?? DBNull.Value;
			if (Widgets[item.Widget] != DesignerManager.WidgetDefinition.Unknown)
			{
				row[OJK.N(95244)] = Widgets[item.Widget].Id;
			}
			row[OJK.N(8931)] = false;
			row[OJK.N(95261)] = CurrentApplication.Id;
			if (row.RowState == DataRowState.Unchanged)
			{
				row.SetModified();
			}
			return row;
		}

		public bool SendUsage(ApplicationInfo application = null, DataSet usage = null)
		{
			// Returns false when there is no application or no row under the fixed table name.
			// Disabled analytics, or an ApplicationUser equal to the all-zero Guid text, also
			// return false before anything is sent.
			if (application == null || usage.R(OJK.N(82679)) == null)
			{
				return false;
			}
			if (!application.IsAnalyticsEnabled)
			{
				YK d = YK.V(OJK.N(95288));
				return false;
			}
			if (application.ApplicationUser == Guid.Empty.ToString())
			{
				YK d2 = YK.V(OJK.N(95365));
				return false;
			}
			return usageClient.I(application.Id, usage);
		}

		public void SendLog()
		{
			try
			{
				if (CurrentApplication != null)
				{
					if (!CurrentApplication.IsLoggingEnabled)
					{
						YK d = YK.V(OJK.N(95408));
						return;
					}
				}
				List<Logger.LogItem> a_ = Logger.FilteredItems;
				if (a_.Count <= 0)
				{
					return;
				}
				// Items at or below lastLogTimestamp are dropped first. For example, with
				// lastLogTimestamp 100 and items at 90, 100 and 120, only 120 is sent and becomes
				// the new mark. If every item is dropped, Max throws on the empty list, the catch
				// swallows it, and nothing is sent.
				int num = a_.RemoveAll(IsLogItemSent);
				long val = a_.Max((Logger.LogItem item) => item.Timestamp);
				using (DataSet dataSet = new DataSet())
				{
					dataSet.Tables.Add(A.AN.C(a_, OJK.N(13318)));
					usageClient.Y((CurrentApplication == null) ? Guid.Empty : CurrentApplication.Id, dataSet);
					// The mark moves only after usageClient.Y returns; if sending throws, the same
					// items are tried again next time.
					lastLogTimestamp = val;
				}
			}
			catch
			{
			}
		}

		internal void ExtractCachePackage()
		{
			string text = Path.Combine(SystemInfo.CacheFolder, CachePackageFileName);
			if (!File.Exists(text))
			{
				return;
			}
			try
			{
				// The package is extracted into the cache folder with a seven-day TimeSpan. RIL.J
				// and repository.PL then run again, as they did during construction, to pick up
				// the extracted files. A failure goes to YK.G and is not rethrown.
				QGL.Q(File.OpenRead(text), SystemInfo.CacheFolder, new TimeSpan(7, 0, 0, 0), false);
				RIL.J();
				repository.PL();
			}
			catch (Exception ex)
			{
				YK.G(ex);
			}
		}

		internal void RegisterPushToken(string token)
		{
			// In single-app mode with no current application the token is not stored at all.
			if (KXL.EN.SingleAppMode && CurrentApplication == null)
			{
				YK d = YK.U(OJK.N(95485));
			}
			else
			{
				// The token is stored under the same setting key that CreateDeviceTable reads, so
				// any device table built afterwards carries the new token.
				SystemInfo.SaveSetting(OJK.N(60002), token);
				YK d2 = YK.QL(OJK.N(95558), token, CurrentApplication.ApplicationUser);
				DataSet dataSet = usageClient.R();
			}
		}

		internal void RefreshApplicationUser(ApplicationInfo application)
		{
			// Runs as a job with the application as its state. An application whose DrawingNo
			// equals Empty's ends the job at once.
			RunJob(delegate(ProgressCallback progress, object state)
			{
				ApplicationInfo app = state as ApplicationInfo;
				if (ApplicationInfo.Empty.DrawingNo == (app ?? ApplicationInfo.Empty).DrawingNo)
				{
					return;
				}
				using (DataSet dataSet = usageClient.QL())
				{
					// The user data comes from the first row of the table with the same name that
					// CreateDeviceTable builds. Without such a row, the job stops after YK.U.
					DataRow dataRow = dataSet.R(OJK.N(24877));
					if (dataRow == null)
					{
						YK d = YK.U(OJK.N(563496));
						return;
					}
					Dictionary<string, ApplicationInfo> z = repository.Z;
					// If the repository holds the application under this drawing number, that
					// stored instance is updated and saved through repository.ML; otherwise only
					// the passed object is changed.
					if (z.ContainsKey(app.DrawingNo))
					{
						ApplicationInfo qL = z[app.DrawingNo];
						qL.ApplicationUser = dataRow[OJK.N(81902)].ael().ToString();
						qL.AuthorizationLevel = dataRow[OJK.N(84296)].aen();
						repository.ML();
						YK d2 = YK.QL(OJK.N(563555), qL.ApplicationUser, qL.AuthorizationLevel, qL.DrawingNo);
					}
					else
					{
						app.ApplicationUser = dataRow[OJK.N(81902)].ael().ToString();
						app.AuthorizationLevel = dataRow[OJK.N(84296)].aen();
						YK d3 = YK.QL(OJK.N(563600), app.ApplicationUser, app.AuthorizationLevel, app.DrawingNo);
					}
					ApplicationUser applicationUser = Pelvedor.IoC.ServiceLocator.Default.Resolve<XMN>(application.Id).QL(app.ApplicationUser.ael());
					if (applicationUser != null)
					{
						applicationUser.Id = app.ApplicationUser.ael();
						applicationUser.Token = app.ApplicationUser;
						// OT is started without being awaited, so the job goes on before it
						// completes.
						ConfiguredTaskAwaitable<ApplicationUser> configuredTaskAwaitable = applicationUser.OT().ConfigureAwait(false);
					}
					string text = SystemInfo.LoadSetting(OJK.N(60002), null);
					string text2 = null;
					try
					{
						text2 = FirebaseInstanceId.Instance.Token;
						// When the stored token and the current token differ, the stored setting
						// is cleared and the instance id deleted. text is set to null, so no
						// re-registration happens in this run. Exceptions from these calls go only
						// to YK.QL.
						if (text != null && text2 != null && !text.Equals(text2, StringComparison.OrdinalIgnoreCase))
						{
							YK d4 = YK.QL(OJK.N(563671), text, text2);
							text = null;
							SystemInfo.SaveSetting(OJK.N(60002), null);
							FirebaseInstanceId.Instance.DeleteInstanceId();
							text2 = FirebaseInstanceId.Instance.Token;
						}
					}
					catch
					{
						YK d5 = YK.QL(OJK.N(563720));
					}
					if (!string.IsNullOrEmpty(text))
					{
						// A stored token is registered again unless single-app mode is on with
						// notifications disabled.
						if (!KXL.EN.SingleAppMode || AppData.Services.INotificationService.NotificationsEnabled)
						{
							this.RegisterPushToken(text);
						}
						else
						{
							YK d6 = YK.H(OJK.N(563751));
						}
					}
				}
			}, application);
		}

		internal void EnsureApplicationUser()
		{
			if (CurrentApplication != null)
			{
				Guid result = default(Guid);
				// A refresh runs when ApplicationUser does not parse as a Guid or parses to
				// Guid.Empty.
				if (!Guid.TryParse(CurrentApplication.ApplicationUser, out result) || result == Guid.Empty)
				{
					RefreshApplicationUser(CurrentApplication);
				}
			}
		}

		internal void ProcessPendingUpdates()
		{
			if (CurrentApplication != null)
			{
				// Passes 0 to usageClient.H and passes any data set it returns to updater.X for
				// the current application.
				DataSet dataSet = usageClient.H(0uL);
				if (dataSet != null)
				{
					YK d = YK.V(OJK.N(95619), updater.X(dataSet, CurrentApplication));
				}
			}
		}

		internal void RunJob(BootLoader.WorkActionDelegate work, object state = null, Action completed = null, int waitTimeForCompletion = 1, int delayToStart = 0)
		{
			// The job is added to the list before it starts, so CancelJobs can reach it while it
			// runs. The W handler removes it from whichever list jobs holds at that moment, so
			// after CancelJobs this Remove does nothing.
			JPL jPL = new JPL();
			jobs.Add(jPL);
			jPL.WaitTimeForCompletion = waitTimeForCompletion;
			jPL.DelayToStart = delayToStart;
			jPL.W += delegate
			{
				jobs.Remove(jPL);
				completed?.Invoke();
			};
			jPL.O(work, state);
		}

		internal void CancelJobs()
		{
			// Swapping in a new list before cancelling means completion handlers that fire during
			// job.O remove from the new list and never change the one being walked. Clearing
			// cmsLoaderThread also stops a running CMS loader at its next check.
			List<JPL> v = jobs;
			jobs = new List<JPL>();
			v.ForEach(delegate(JPL job)
			{
				job.O();
			});
			v.Clear();
			cmsLoaderThread = null;
		}

		private bool IsLogItemSent(Logger.LogItem item)
		{
			// Uses <=, so an item stamped exactly at the last sent timestamp also counts as sent.
			return item.Timestamp <= lastLogTimestamp;
		}
	}
}
