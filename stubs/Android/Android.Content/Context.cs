// Stand-in for Mono.Android's Android.Content.Context: the app's access to the device. One device state serves
// every context of the process: its folders under Android.OS.Environment's folder of this machine, shared
// preferences kept in files there, the system services, broadcast receivers and the started activities.
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Runtime;

namespace Android.Content
{
	public abstract partial class Context : Java.Lang.Object
	{
		public const string ActivityService = "activity";
		public const string AlarmService = "alarm";
		public const string AudioService = "audio";
		public const string ConnectivityService = "connectivity";
		public const string InputMethodService = "input_method";
		public const string LayoutInflaterService = "layout_inflater";
		public const string PowerService = "power";
		public const string SensorService = "sensor";
		public const string TelephonyService = "phone";
		public const string VibratorService = "vibrator";
		public const string WifiService = "wifi";
		public const string WindowService = "window";

		static readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object>();
		static readonly Dictionary<string, ISharedPreferences> preferences = new Dictionary<string, ISharedPreferences>();

		protected Context()
		{
		}

		protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		static readonly Android.Content.PM.PackageManager packageManager = new Android.Content.PM.PackageManager();
		static readonly ContentResolver contentResolver = new ContentResolver();
		static readonly Android.Content.Res.AssetManager assets = new Android.Content.Res.AssetManager();

		public virtual Android.Content.Res.Resources Resources
		{
			get { return Android.Content.Res.Resources.System; }
		}

		Android.Content.Res.Resources.Theme theme;

		/// <summary>The context's theme: the style its activity's [Activity(Theme = ...)] names, else none of the app's.</summary>
		public virtual Android.Content.Res.Resources.Theme Theme
		{
			get { return theme ?? (theme = new Android.Content.Res.Resources.Theme(((ActivityAttribute)Attribute.GetCustomAttribute(GetType(), typeof(ActivityAttribute)))?.Theme)); }
		}

		public virtual Android.Content.Res.AssetManager Assets
		{
			get { return assets; }
		}

		public virtual Android.Content.PM.PackageManager PackageManager
		{
			get { return packageManager; }
		}

		public virtual ContentResolver ContentResolver
		{
			get { return contentResolver; }
		}

		public virtual Android.OS.Looper MainLooper
		{
			get { return Android.OS.Looper.MainLooper; }
		}

		public virtual string PackageName
		{
			get { return Application.PackageNameOfApp; }
		}

		public virtual Context ApplicationContext
		{
			get { return Application.Context; }
		}

		/// <summary>The app's private folder on the device: data/data/&lt;package&gt;.</summary>
		static string DataFolder(string name)
		{
			var path = Path.Combine(Android.OS.Environment.DataDirectory.Path, "data", Application.PackageNameOfApp, name);
			Directory.CreateDirectory(path);
			return path;
		}

		public virtual Java.IO.File FilesDir
		{
			get { return new Java.IO.File(DataFolder("files")); }
		}

		public virtual Java.IO.File CacheDir
		{
			get { return new Java.IO.File(DataFolder("cache")); }
		}

		public virtual Java.IO.File ExternalCacheDir
		{
			get { return GetExternalFolder("cache"); }
		}

		public virtual Java.IO.File GetExternalFilesDir(string type)
		{
			var files = GetExternalFolder("files");
			if (type == null)
				return files;
			var dir = new Java.IO.File(files, type);
			dir.Mkdirs();
			return dir;
		}

		static Java.IO.File GetExternalFolder(string name)
		{
			var dir = new Java.IO.File(Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, "Android", "data", Application.PackageNameOfApp, name));
			dir.Mkdirs();
			return dir;
		}

		public virtual bool DeleteFile(string name)
		{
			return new Java.IO.File(FilesDir, name).Delete();
		}

		public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
		{
			lock (preferences)
			{
				if (!preferences.TryGetValue(name, out var prefs))
					preferences[name] = prefs = new SharedPreferences(Path.Combine(DataFolder("shared_prefs"), name + ".xml"));
				return prefs;
			}
		}

		public virtual Java.Lang.Object GetSystemService(string name)
		{
			lock (services)
			{
				if (!services.TryGetValue(name, out var service))
				{
					service = CreateSystemService(name);
					if (service != null)
						services[name] = service;
				}
				return service;
			}
		}

		Java.Lang.Object CreateSystemService(string name)
		{
			Java.Lang.Object service = null;
			switch (name)
			{
				case ActivityService: return new ActivityManager();
				case AlarmService: return new AlarmManager();
				case AudioService: return new Android.Media.AudioManager();
				case ConnectivityService: return new Android.Net.ConnectivityManager();
				case PowerService: return new Android.OS.PowerManager();
				case SensorService: return new Android.Hardware.SensorManager();
				case TelephonyService: return new Android.Telephony.TelephonyManager();
				case VibratorService: return new Android.OS.Vibrator();
				case WifiService: return new Android.Net.Wifi.WifiManager();
			}
			CreateViewService(name, this, ref service);
			return service;
		}

		/// <summary>The services of the view side (window, input method, layout inflater) come from its part of this
		/// class, which implements this method.</summary>
		static partial void CreateViewService(string name, Context context, ref Java.Lang.Object service);

		static partial void CreateViewService(string name, Context context, ref Java.Lang.Object service)
		{
			service = GetViewService(context, name);
		}

		// The services of the view side, for GetSystemService: the layout inflater, the input method manager and
		// the window manager; null for any other name.
		internal static Java.Lang.Object GetViewService(Context context, string name)
		{
			switch (name)
			{
				case "layout_inflater":
					return Android.Views.LayoutInflater.From(context);
				case "input_method":
					return Android.Views.InputMethods.InputMethodManager.Instance;
				case "window":
					return Android.Views.WindowManagerImpl.Instance;
				default:
					return null;
			}
		}

		public virtual void StartActivity(Intent intent)
		{
			ActivityThread.Start(null, intent, -1);
		}

		public virtual ComponentName StartService(Intent service)
		{
			return Service.Start(this, service);
		}

		public virtual ComponentName StartForegroundService(Intent service)
		{
			return StartService(service);
		}

		public virtual void SendBroadcast(Intent intent)
		{
			BroadcastReceiver.Send(this, intent);
		}

		public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
		{
			BroadcastReceiver.Register(receiver, filter);
			return null;
		}

		public virtual void UnregisterReceiver(BroadcastReceiver receiver)
		{
			BroadcastReceiver.Unregister(receiver);
		}
	}
}
