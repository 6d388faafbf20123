namespace Pelvedor
{
	/// <summary>RuntimeBase's members under the names the copies in A/ call them (WP.IU).</summary>
	internal partial class RuntimeBase
	{
		/// <summary>Whether the app runs hosted in the previewer (IsHosted).</summary>
		internal bool IU
		{
			get { return IsHosted; }
		}

		/// <summary>Shows the progress of an update in the status bar (ShowStatusBarProgressMessage).</summary>
		internal void RU(int percentage, string message)
		{
			ShowStatusBarProgressMessage(percentage, message);
		}
	}
}
