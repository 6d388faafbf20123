using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="AppData"/> under the names that a copy of the framework in this folder gives its members
	/// (IMI is a copy of DataManager, RUI of the content lock checks): MitaDex is the manager, whose running
	/// application that copy calls VI (DreamApp).
	/// </summary>
	internal static class QGI
	{
		internal static Manager MitaDex
		{
			get
			{
				MitaDexManager manager = AppData.MitaDex;
				return manager == null ? null : new Manager(manager);
			}
		}

		/// <summary>
		/// The manager's members under that copy's names.
		/// </summary>
		internal sealed class Manager
		{
			private readonly MitaDexManager manager;

			internal Manager(MitaDexManager manager)
			{
				this.manager = manager;
			}

			internal ApplicationInfo VI
			{
				get { return this.manager.DreamApp; }
				set { this.manager.DreamApp = value; }
			}
		}
	}
}
