/*
 * Provider that keeps nothing: saves are dropped, loads return null or the given default, the
 * device id is the fixed text "Unknown", both folders are the user's personal folder, and the
 * screen reports 0 by 0.
 */
using System;
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace Pelvedor
{
	class NullSystemInfoProvider : ISystemInfoProvider
	{
		public void Startup()
		{
		}

		public void SaveSetting( string name, string value )
		{
		}

		public string LoadSetting( string name )
		{
			return null;
		}

		public string LoadSetting( string name, string defaultValue )
		{
			return defaultValue;
		}


		public string DeviceID
		{
			get
			{
				return "Unknown";
			}
		}

		public string CacheFolder
		{
			get
			{
				return global::System.Environment.GetFolderPath( global::System.Environment.SpecialFolder.Personal );
			}
		}

		public string DataFolder
		{
			get
			{
				return global::System.Environment.GetFolderPath( global::System.Environment.SpecialFolder.Personal );
			}
		}

		public void ScreenResolution(
			out int width, out int height )
		{
			width = height = 0;
		}
	}
}
