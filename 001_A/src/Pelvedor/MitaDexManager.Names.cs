namespace Pelvedor
{
	/// <summary>
	/// The names that Addins/LocalService gives to the manager: the running manager itself, and its application.
	/// </summary>
	internal partial class MitaDexManager
	{
		/// <summary>The running manager (AppData.MitaDex).</summary>
		internal static MitaDexManager MitaDex
		{
			get { return AppData.MitaDex; }
		}

		/// <summary>DreamApp under LocalService's name: the current application or ApplicationInfo.Empty.</summary>
		internal ApplicationInfo Application
		{
			get { return DreamApp; }
		}
	}
}
