// Stand-in for Mono.Android's Android.App.ActivityManager: the device's view of running processes. The only
// process is the app's, in the foreground while one of its activities is resumed.
using System.Collections.Generic;

namespace Android.App
{
	public partial class ActivityManager : Java.Lang.Object
	{
		internal ActivityManager()
		{
		}

		public IList<RunningAppProcessInfo> RunningAppProcesses
		{
			get
			{
				var top = ActivityThread.Top;
				return new List<RunningAppProcessInfo>
				{
					new RunningAppProcessInfo(Application.PackageNameOfApp, top != null && top.State == 2 ? Importance.Foreground : Importance.Background),
				};
			}
		}

		public partial class RunningAppProcessInfo : Java.Lang.Object
		{
			internal RunningAppProcessInfo(string processName, Importance importance)
			{
				ProcessName = processName;
				Importance = importance;
			}

			public string ProcessName { get; }

			public Importance Importance { get; }
		}
	}
}
