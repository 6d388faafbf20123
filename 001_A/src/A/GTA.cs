using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.AppData under the names that a copy of the framework in this folder gives its members (the
	/// copies of the favourites store and of the HTML host): MitaDex keeps its name.
	/// </summary>
	internal static class GTA
	{
		internal static Manager MitaDex
		{
			get { return AppData.MitaDex == null ? null : new Manager(AppData.MitaDex); }
		}

		/// <summary>
		/// AppData.MitaDex under the copy's names: NA is the running application (DreamApp); the web
		/// addresses keep their names.
		/// </summary>
		internal sealed class Manager
		{
			readonly MitaDexManager manager;

			internal Manager(MitaDexManager manager)
			{
				this.manager = manager;
			}

			internal ApplicationInfo NA
			{
				get { return manager.DreamApp; }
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

			internal string ApiUrl
			{
				get { return manager.ApiUrl; }
			}
		}
	}
}
