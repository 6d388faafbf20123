using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// The answer to a permission check: the Android permissions that were granted and those that
	/// were not.
	/// </summary>
	internal class PermissionsResult
	{
		internal PermissionsResult(Permissions permission, IEnumerable<string> granted, IEnumerable<string> denied)
		{
			Permission = permission;
			Granted = granted.ToList();
			Denied = denied.ToList();
		}

		internal Permissions Permission { get; private set; }

		internal IList<string> Granted { get; private set; }

		internal IList<string> Denied { get; private set; }

		internal bool AllGranted
		{
			get { return Denied.Count == 0; }
		}
	}
}
