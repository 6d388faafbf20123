// Stand-in for Mono.Android's Android.OS.Build: what this device says about itself. The device is this
// machine, so model and product come from its OS, and the API level is the one the app was made for.
using System;
using System.Runtime.InteropServices;

namespace Android.OS
{
	public static partial class Build
	{
		public static string Model
		{
			get { return System.Environment.MachineName; }
		}

		public static string Product
		{
			get { return RuntimeInformation.OSDescription; }
		}

		public static string Fingerprint
		{
			get { return RuntimeInformation.OSDescription + "/" + RuntimeInformation.OSArchitecture + "/" + System.Environment.OSVersion.VersionString; }
		}

		public static partial class VERSION
		{
			public static BuildVersionCodes SdkInt
			{
				get { return BuildVersionCodes.O; }
			}

			public static string Release
			{
				get { return "8.0"; }
			}
		}
	}
}
