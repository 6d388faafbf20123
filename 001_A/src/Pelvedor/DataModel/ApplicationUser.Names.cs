namespace Pelvedor.DataModel
{
	internal partial class ApplicationUser
	{
		/// <summary>IsInRole under the name of A/A.MessagesPanel.</summary>
		internal bool IfRole(Environment.AuthorizationLevel level)
		{
			return IsInRole(level);
		}

		/// <summary>IsInRole under the name of A/XUJ.</summary>
		internal bool WL(Environment.AuthorizationLevel level)
		{
			return IsInRole(level);
		}

		/// <summary>Update under the name of A/EWN.</summary>
		internal System.Threading.Tasks.Task OT()
		{
			return Update();
		}
	}
}
