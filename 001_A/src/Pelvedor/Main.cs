using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace Pelvedor
{
	/// <summary>
	/// The launcher. It creates the runtime, which reads the app's settings. A branded build starts its
	/// app here, behind the splash, and this screen closes once the app's first screen is open; the
	/// previewer goes on to the list of installed apps.
	/// </summary>
	[Activity(MainLauncher = true)]
	internal class Main : Activity
	{
		private ImageView splash;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			this.splash = new ImageView(this);
			this.splash.SetScaleType(ImageView.ScaleType.CenterCrop);
			this.SetContentView(this.splash);

			Pelvedor.Application.AssetManager = this.Assets;
			UIManager.MainScheduler = System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext();
			Runtime.ApplicationInstance.CurrentActivity = this;

			// The runtime outlives this screen: it is made once, as on a change of environment.
			if (Runtime.Instance == null)
			{
				new Runtime();
				Session.Current = new Session();
				AppData.Services.RegisterServices();
			}

			// A tapped push notification starts this screen with the message's data (MyFirebaseMessagingService): the
			// running app handles it at once, an app that starts now (or that the previewer starts next) as it
			// launches.
			if (this.Intent.GetBooleanExtra("push_notification", false))
			{
				IoC.ServiceLocator.Default.Resolve<Services.INotificationServiceAndroid>().ProcessNotification(this.Intent.Extras, !Runtime.MainMenuLaunched);
				if (Runtime.MainMenuLaunched)
				{
					this.Finish();
					return;
				}
			}

			if (!Runtime.Instance.SingleAppMode)
			{
				this.StartActivity(new Intent(this, typeof(InstalledAppsActivity)));
				this.Finish();
				return;
			}

			Runtime.Instance.ApplicationLaunched += this.HandleApplicationLaunched;
			Runtime.Instance.ApplicationLaunchFailed += this.HandleApplicationLaunchFailed;
			Runtime.Instance.InvalidDrawingNumber += this.HandleInvalidDrawingNumber;

			// A branded build ships its app as the asset resources.zip: it is copied into the cache folder once, where
			// the runtime unpacks it on the first start (RuntimeBase.StartApplication, MitaDexManager.UnpackApplication).
			try
			{
				Utils.CopyResources(this.Assets.Open("resources.zip"));
			}
			catch (Java.IO.FileNotFoundException)
			{
				Log.Trace("Resource zip file not found");
			}

			Runtime.StartApplication(Runtime.Instance["drawing"], this);
		}

		protected override void OnDestroy()
		{
			Runtime.Instance.ApplicationLaunched -= this.HandleApplicationLaunched;
			Runtime.Instance.ApplicationLaunchFailed -= this.HandleApplicationLaunchFailed;
			Runtime.Instance.InvalidDrawingNumber -= this.HandleInvalidDrawingNumber;
			base.OnDestroy();
		}

		/// <summary>Shows the image with the given name as the splash, or the runtime's own when there is none.</summary>
		internal void ShowSplash(string image)
		{
			if (string.IsNullOrEmpty(image))
			{
				this.splash.SetImageResource(Resource.Drawable.ic_pelvedor_bw2);
				return;
			}

			DrawableCache.LoadDrawable(this.splash, image, drawable => this.splash.SetImageDrawable(drawable), null, CacheMode.Persistent);
		}

		private void HandleApplicationLaunched(ApplicationInfo application)
		{
			this.RunOnUiThread(this.Finish);
		}

		private void HandleApplicationLaunchFailed(ApplicationInfo application)
		{
			this.ShowFailure();
		}

		private void HandleInvalidDrawingNumber(string drawingNumber)
		{
			this.ShowFailure();
		}

		private void ShowFailure()
		{
			UIManager.Execute(() =>
			{
				DWAlertView.Show(
					this,
					L.S["Something went wrong"],
					L.S["We couldn't start your application, please make sure you have an active internet connection."],
					this.Finish);
			});
		}
	}
}
