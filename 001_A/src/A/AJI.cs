using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.AppData under the names that a copy of the framework in this folder gives its members: the
	/// copies of MitaDexManager.SwitchEnvironment (SBI.EnvironmentChanged) and of Log (DebugLog) show EU for
	/// Environment, G and D for Url and OAuthUrl.
	/// </summary>
	internal static class AJI
	{
		internal static Manager MitaDex
		{
			get { return AppData.MitaDex == null ? null : new Manager(AppData.MitaDex); }
		}

		internal static AMEnvironment EU
		{
			get { return AppData.Environment; }
			set { AppData.Environment = value; }
		}

		internal static string G
		{
			get { return AppData.Url; }
			set { AppData.Url = value; }
		}

		internal static string D
		{
			get { return AppData.OAuthUrl; }
			set { AppData.OAuthUrl = value; }
		}

		internal static double? Latitude
		{
			get { return AppData.Latitude; }
			set { AppData.Latitude = value; }
		}

		internal static double? Longitude
		{
			get { return AppData.Longitude; }
			set { AppData.Longitude = value; }
		}

		/// <summary>
		/// AppData.MitaDex under the copy's names: BI (and CurrentApplication) is the running application
		/// (DreamApp), VI sends the logs to the server (SaveLogs, as the framework's Log does where the copy
		/// calls VI); the web addresses keep their names.
		/// </summary>
		internal sealed class Manager
		{
			readonly MitaDexManager manager;

			internal Manager(MitaDexManager manager)
			{
				this.manager = manager;
			}

			internal ApplicationInfo BI
			{
				get { return manager.DreamApp; }
			}

			internal ApplicationInfo CurrentApplication
			{
				get { return manager.DreamApp; }
			}

			internal string UsageUrl
			{
				get { return manager.UsageUrl; }
			}

			internal string DocumentsUrl
			{
				get { return manager.DocumentsUrl; }
			}

			internal string AppDownloadUrl
			{
				get { return manager.AppDownloadUrl; }
			}

			internal void VI()
			{
				manager.SaveLogs();
			}
		}
	}
}
