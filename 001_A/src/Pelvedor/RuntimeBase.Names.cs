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
	}
}
