using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The device facts of <see cref="SystemInfo"/> under the names that a copy of the framework in A/ gives them
	/// (the copies of Log, of the settings and of the user's login): SystemInfo's own properties.
	/// </summary>
	internal static class JJB
	{
		internal static Version AppVersion
		{
			get { return SystemInfo.AppVersion; }
		}

		internal static string DataFolder
		{
			get { return SystemInfo.DataFolder; }
		}

		internal static string DeviceID
		{
			get { return SystemInfo.DeviceID; }
		}

		internal static string PlatformOS
		{
			get { return SystemInfo.PlatformOS; }
		}

		internal static string PlatformName
		{
			get { return SystemInfo.PlatformName; }
		}

		internal static string Model
		{
			get { return SystemInfo.Model; }
		}
	}
}
