using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.AppData under the names that a copy of the framework in this folder gives its members:
	/// MitaDex keeps its name.
	/// </summary>
	internal static class ILE
	{
		internal static Manager MitaDex
		{
			get { return AppData.MitaDex == null ? null : new Manager(AppData.MitaDex); }
		}

		/// <summary>
		/// AppData.MitaDex under the copy's names: YE is the running application (DreamApp); the web
		/// addresses keep their names.
		/// </summary>
		internal sealed class Manager
		{
			readonly MitaDexManager manager;

			internal Manager(MitaDexManager manager)
			{
				this.manager = manager;
			}

			internal ApplicationInfo YE
			{
				get { return manager.DreamApp; }
			}

			internal string BaseUrl
			{
				get { return manager.BaseUrl; }
				set { manager.BaseUrl = value; }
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
				set { manager.WebDesignerUrl = value; }
			}

			internal string LiveServiceUrl
			{
				get { return manager.LiveServiceUrl; }
				set { manager.LiveServiceUrl = value; }
			}

			internal string ApiUrl
			{
				get { return manager.ApiUrl; }
				set { manager.ApiUrl = value; }
			}
		}
	}
}
