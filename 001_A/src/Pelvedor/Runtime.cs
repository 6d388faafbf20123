using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;

namespace Pelvedor
{
	/// <summary>
	/// The runtime on Android. It reads the app's settings file, creates the manager of the apps (which
	/// also registers the web service clients), shows the splash on the launcher activity, keeps one
	/// image cache per app and opens an app's first screen when the base class launches it.
	/// </summary>
	internal partial class Runtime : RuntimeBase
	{
		/// <summary>
		/// The settings that a branded (single-app) build ships beside the app, as an asset: one
		/// "key=value" a line. Without a drawing number in it the runtime is the previewer.
		/// </summary>
		internal const string ConfigurationAsset = "InternalConfiguration";

		/// <summary>How long a splash that may time out stays up, in milliseconds.</summary>
		private const int SplashTime = 2000;

		private const string StateDrawing = "runtime.drawing";
		private const string StateItem = "runtime.item";

		private static readonly Application application = new Application();

		internal Runtime()
			: base(typeof(Placeholder))
		{
			AppData.MitaDex = new MitaDexManager(new PelvedorService(), new PelvedorUsageService(), AppData.Url);
		}

		internal static Runtime Instance
		{
			get { return RuntimeBase.Base as Runtime; }
		}

		/// <summary>The app-wide state: the current activity and the image caches.</summary>
		internal static Application ApplicationInstance
		{
			get { return application; }
		}

		/// <summary>Whether the running app has opened its first screen.</summary>
		internal static bool MainMenuLaunched
		{
			get;
			private set;
		}

		/// <summary>
		/// Starts the app with the given drawing number from the given screen, which shows the splash
		/// and from which the app's first screen is opened.
		/// </summary>
		internal static void StartApplication(string drawingNumber, Context context)
		{
			var activity = context as Activity;
			if (activity != null)
			{
				ApplicationInstance.CurrentActivity = activity;
			}

			MainMenuLaunched = false;
			RuntimeBase.StartApplication(drawingNumber);
		}

		/// <summary>Loads the running app again and comes back at the screen that is open.</summary>
		internal static void RefreshApplication()
		{
			var app = Instance.ActiveApplication;
			if (app == null)
			{
				return;
			}

			if (AppData.CurrentItem != null)
			{
				Instance.StartLocation = AppData.CurrentItem.Id;
			}

			RuntimeBase.StartApplication(app, true);
		}

		/// <summary>
		/// Leaves the running app (in the previewer) and goes back to the list of installed apps,
		/// closing the app's screens.
		/// </summary>
		internal static void CloseApp()
		{
			MainMenuLaunched = false;
			Instance.Reset();

			Context context = ApplicationInstance.BaseContext ?? Application.MainContext;
			var intent = new Intent(context, typeof(InstalledAppsActivity));
			intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
			context.StartActivity(intent);
		}

		/// <summary>Remembers the running app and its open screen for when the process is recreated.</summary>
		internal static void SaveInstanceState(Bundle outState)
		{
			var runtime = Instance;
			if (runtime == null || string.IsNullOrEmpty(runtime.DrawingNo))
			{
				return;
			}

			outState.PutString(StateDrawing, runtime.DrawingNo);
			if (AppData.CurrentItem != null)
			{
				outState.PutString(StateItem, AppData.CurrentItem.Id.ToString());
			}
		}

		/// <summary>
		/// Called when a screen is recreated from saved state. When the app it belonged to is no longer
		/// loaded (the process was recreated), the app is started again at the saved screen and true is
		/// returned: the screen itself is then not set up.
		/// </summary>
		internal static bool RestoreInstanceState(Bundle savedInstanceState)
		{
			var drawing = savedInstanceState.GetString(StateDrawing);
			if (string.IsNullOrEmpty(drawing) || (AppData.MitaDex != null && AppData.MitaDex.DreamApp != null))
			{
				return false;
			}

			Guid item;
			if (Guid.TryParse(savedInstanceState.GetString(StateItem), out item))
			{
				Instance.SetStartLocation(item);
			}

			MainMenuLaunched = false;
			RuntimeBase.StartApplication(drawing);
			return true;
		}

		/// <summary>
		/// Reads the settings file. A drawing number in it makes this a branded single-app runtime; a
		/// web service address in it replaces the built-in one, until the designer switches to another environment.
		/// </summary>
		protected override void ReadConfig()
		{
			try
			{
				using (var reader = new StreamReader(Application.AssetManager.Open(ConfigurationAsset)))
				{
					this.Configuration = PropertyBag.From(reader.ReadToEnd());
				}
			}
			catch (Exception ex)
			{
				this.HandleConfigReadError(ex);
				return;
			}

			this.SingleAppMode = !string.IsNullOrEmpty(this.Configuration["drawing"]);

			if (!string.IsNullOrEmpty(this.Configuration["url"]) && AppData.BuildServerEnvironment == null)
			{
				AppData.Url = this.Configuration["url"];
			}

			// The designer's sign-in through outside providers goes to the address of its own setting, where it has one.
			if (!string.IsNullOrEmpty(this.Configuration["system.oauth"]) && AppData.BuildServerEnvironment == null)
			{
				AppData.OAuthUrl = this.Configuration["system.oauth"];
			}

			// The addresses of the other services ("system.usage", "system.https.api.v1", ...) become the device's
			// settings, which the manager of the apps reads beside the web service address.
			foreach (var setting in this.Configuration.Where(kv => kv.Key.StartsWith("system.", StringComparison.OrdinalIgnoreCase)))
			{
				SystemInfo.SaveSetting(setting.Key, setting.Value);
			}
		}

		/// <summary>
		/// Keeps the files that the given app (or the designer) caches, its images among them, in the folder of
		/// that app, unless they are kept there already.
		/// </summary>
		internal override void InitImageCache(string drawingNumber)
		{
			var folder = System.IO.Path.Combine(SystemInfo.CacheFolder, (drawingNumber ?? string.Empty).ToUpperInvariant(), "images");
			new CacheObj(System.IO.Path.GetDirectoryName(folder));
			if (ApplicationInstance.ImageCache != null && ApplicationInstance.ImageCache.BaseDirectory == folder)
			{
				return;
			}

			ApplicationInstance.ImageCache = new ImageCache<Drawable>(new ColorDrawable(Color.Transparent), ImageUtils.FromRequest, ImageUtils.FromFile, folder);
		}

		protected override void ShowPelveDorSplash(bool shouldTimeOut = false, Action continueWith = null)
		{
			var main = ApplicationInstance.CurrentActivity as Main;
			if (main != null)
			{
				main.RunOnUiThread(() => main.ShowSplash(null));
			}

			this.ContinueAfterSplash(shouldTimeOut, continueWith);
		}

		protected override void ShowSplash(ApplicationInfo application, bool shouldTimeout = false, Action continueWith = null)
		{
			var main = ApplicationInstance.CurrentActivity as Main;
			if (main != null)
			{
				main.RunOnUiThread(() => main.ShowSplash(application.Splashscreen));
			}

			this.ContinueAfterSplash(shouldTimeout, continueWith);
		}

		private void ContinueAfterSplash(bool shouldTimeout, Action continueWith)
		{
			if (shouldTimeout && continueWith != null)
			{
				UIManager.PostDelayed(continueWith, SplashTime);
			}
		}

		/// <summary>Sets up push notifications for the launched app (its push token, once the push widget names a project).</summary>
		protected override void SetupNotification(ApplicationInfo app)
		{
			AppData.Services.INotificationService.SetupAsync(app);
		}

		/// <summary>
		/// Opens the app's first screen once the base class has prepared the app. A start location (a tapped
		/// notification's item) opens above the menu, so that back leads to the menu; a relaunch (after an
		/// update) opens in place of the screens of the app's former version.
		/// </summary>
		protected override void Launch(ApplicationItem mainMenu)
		{
			base.Launch(mainMenu);

			var menu = AppData.MitaDex.DreamApp.MainMenu ?? mainMenu;
			var intent = UIManager.CreateIntent(ApplicationInstance.CurrentActivity ?? Application.MainContext, menu);
			if (MainMenuLaunched)
			{
				intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
			}

			UIManager.StartActivity(intent);
			if (mainMenu != menu)
			{
				UIManager.StartActivity(mainMenu);
			}

			MainMenuLaunched = true;
		}
	}
}
