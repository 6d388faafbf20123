using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.AppData under the names that a copy of the framework in this folder gives its members: the
	/// copy of MitaDexManager.SwitchEnvironment (AppEngine) shows IL for Environment, J and I for Url and
	/// OAuthUrl. Latitude, Longitude and IsStoreUpdateRequired keep their names.
	/// </summary>
	internal static class UBL
	{
		internal static Manager MitaDex
		{
			get { return AppData.MitaDex == null ? null : new Manager(AppData.MitaDex); }
		}

		internal static AMEnvironment IL
		{
			get { return AppData.Environment; }
			set { AppData.Environment = value; }
		}

		internal static string J
		{
			get { return AppData.Url; }
			set { AppData.Url = value; }
		}

		internal static string I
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

		internal static bool IsStoreUpdateRequired
		{
			get { return AppData.IsStoreUpdateRequired; }
			set { AppData.IsStoreUpdateRequired = value; }
		}

		/// <summary>
		/// AppData.MitaDex under the copy's names: QN (and CurrentApplication) is the running application
		/// (DreamApp); the web addresses keep their names.
		/// </summary>
		internal sealed class Manager
		{
			readonly MitaDexManager manager;

			internal Manager(MitaDexManager manager)
			{
				this.manager = manager;
			}

			internal ApplicationInfo QN
			{
				get { return manager.DreamApp; }
				set { manager.DreamApp = value; }
			}

			internal ApplicationInfo CurrentApplication
			{
				get { return manager.DreamApp; }
			}

			internal string BaseUrl
			{
				get { return manager.BaseUrl; }
			}

			internal string UpdateUrl
			{
				get { return manager.UpdateUrl; }
				set { manager.UpdateUrl = value; }
			}

			internal string UsageUrl
			{
				get { return manager.UsageUrl; }
				set { manager.UsageUrl = value; }
			}

			internal string ImageUrl
			{
				get { return manager.ImageUrl; }
				set { manager.ImageUrl = value; }
			}

			internal string WebDesignerUrl
			{
				get { return manager.WebDesignerUrl; }
			}

			internal string DocumentsUrl
			{
				get { return manager.DocumentsUrl; }
			}

			internal string AppDownloadUrl
			{
				get { return manager.AppDownloadUrl; }
			}

			internal string LiveServiceUrl
			{
				get { return manager.LiveServiceUrl; }
			}

			internal string ApiUrl
			{
				get { return manager.ApiUrl; }
			}
		}
	}
}
