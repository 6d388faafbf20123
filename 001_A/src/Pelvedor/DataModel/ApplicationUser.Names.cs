namespace Pelvedor.DataModel
{
	internal partial class ApplicationUser
	{
		/// <summary>IsInRole under the name of A/A.MessagesPanel.</summary>
		internal bool IfRole(Environment.AuthorizationLevel level)
		{
			return IsInRole(level);
		}
	}
}
