using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The device facts and stored settings of <see cref="SystemInfo"/> under the names that a copy of the
	/// framework in A/ gives them: KU with a list of keys clears those settings, the rest are SystemInfo's own
	/// properties.
	/// </summary>
	internal static class USI
	{
		internal static string AppName
		{
			get { return SystemInfo.AppName; }
		}

		internal static string AppTitle
		{
			get { return SystemInfo.AppTitle; }
		}

		internal static Version AppVersion
		{
			get { return SystemInfo.AppVersion; }
		}

		internal static string BuildConfiguration
		{
			get { return SystemInfo.BuildConfiguration; }
		}

		internal static string CacheFolder
		{
			get { return SystemInfo.CacheFolder; }
		}

		internal static string Country
		{
			get { return SystemInfo.Country; }
		}

		internal static string DataFolder
		{
			get { return SystemInfo.DataFolder; }
		}

		internal static string DeviceID
		{
			get { return SystemInfo.DeviceID; }
		}

		internal static string DeviceName
		{
			get { return SystemInfo.DeviceName; }
		}

		internal static string Language
		{
			get { return SystemInfo.Language; }
		}

		internal static string Platform
		{
			get { return SystemInfo.Platform; }
		}

		internal static string PlatformOS
		{
			get { return SystemInfo.PlatformOS; }
		}

		internal static string PlatformVersion
		{
			get { return SystemInfo.PlatformVersion; }
		}

		internal static void KU(string[] names)
		{
			SystemInfo.ClearSetting(names);
		}
	}
}
