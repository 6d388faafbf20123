using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.AppData under the names that a copy of the framework in this folder gives its members:
	/// MitaDex keeps its name.
	/// </summary>
	internal static class AVL
	{
		internal static Manager MitaDex
		{
			get { return AppData.MitaDex == null ? null : new Manager(AppData.MitaDex); }
		}

		/// <summary>
		/// AppData.MitaDex under the copy's names: D is the running application (DreamApp).
		/// </summary>
		internal sealed class Manager
		{
			readonly MitaDexManager manager;

			internal Manager(MitaDexManager manager)
			{
				this.manager = manager;
			}

			internal ApplicationInfo D
			{
				get { return manager.DreamApp; }
			}
		}
	}
}
