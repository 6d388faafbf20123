using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.AppData under the names that a copy of the framework in this folder gives its members:
	/// MitaDex keeps its name.
	/// </summary>
	internal static class MRT
	{
		internal static Manager MitaDex
		{
			get { return AppData.MitaDex == null ? null : new Manager(AppData.MitaDex); }
		}

		/// <summary>
		/// AppData.MitaDex under the copy's names: UT is the running application (DreamApp); the web
		/// addresses keep their names.
		/// </summary>
		internal sealed class Manager
		{
			readonly MitaDexManager manager;

			internal Manager(MitaDexManager manager)
			{
				this.manager = manager;
			}

			internal ApplicationInfo UT
			{
				get { return manager.DreamApp; }
			}

			internal string AppDownloadUrl
			{
				get { return manager.AppDownloadUrl; }
			}

			internal string ApiUrl
			{
				get { return manager.ApiUrl; }
			}
		}
	}
}
