using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.AppData under the names that a copy of the framework in this folder gives its members: XJ is
	/// the environment (Environment, compared with AMEnvironment.Production); MitaDex keeps its name.
	/// </summary>
	internal static class CEI
	{
		internal static Manager MitaDex
		{
			get { return AppData.MitaDex == null ? null : new Manager(AppData.MitaDex); }
		}

		internal static AMEnvironment XJ
		{
			get { return AppData.Environment; }
			set { AppData.Environment = value; }
		}

		/// <summary>
		/// AppData.MitaDex under the copy's names: GI is the running application (DreamApp); the web
		/// addresses keep their names.
		/// </summary>
		internal sealed class Manager
		{
			readonly MitaDexManager manager;

			internal Manager(MitaDexManager manager)
			{
				this.manager = manager;
			}

			internal ApplicationInfo GI
			{
				get { return manager.DreamApp; }
			}

			internal string BaseUrl
			{
				get { return manager.BaseUrl; }
			}

			internal string WebDesignerUrl
			{
				get { return manager.WebDesignerUrl; }
			}
		}
	}
}
