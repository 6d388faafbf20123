using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.AppData under the names that other copies (the framework's Widgets/Views/DataListView and CmsPhotoSource,
	/// LocationMapViewHandler) give its members, as <see cref="MRT"/> and <see cref="UBL"/> do for theirs: MitaDex the
	/// app manager.
	/// </summary>
	internal static class TFL
	{
		internal static Manager MitaDex
		{
			get { return AppData.MitaDex == null ? null : new Manager(AppData.MitaDex); }
		}

		/// <summary>
		/// AppData.MitaDex under the copies' names: OL is the running application (DreamApp, as the AppInfo screen reads
		/// its name, description, icon and deployment, where ZVE reads OL's); ApiUrl keeps its name.
		/// </summary>
		internal sealed class Manager
		{
			readonly MitaDexManager manager;

			internal Manager(MitaDexManager manager)
			{
				this.manager = manager;
			}

			internal ApplicationInfo OL
			{
				get { return manager.DreamApp; }
			}

			internal string ApiUrl
			{
				get { return manager.ApiUrl; }
			}
		}
	}
}
