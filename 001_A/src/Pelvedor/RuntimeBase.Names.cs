namespace Pelvedor
{
	/// <summary>RuntimeBase's IsHosted under the name the copies in A/ call it (WP.IU).</summary>
	internal partial class RuntimeBase
	{
		/// <summary>Whether the app runs hosted in the previewer (IsHosted).</summary>
		internal bool IU
		{
			get { return IsHosted; }
		}
	}
}
