using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// The answer to a permission check: per Android permission whether it is granted.
	/// </summary>
	internal sealed class PermissionsResult
	{
		internal PermissionsResult(Permissions permission, IDictionary<string, bool> grants)
		{
			Permission = permission;
			Grants = new Dictionary<string, bool>(grants);
		}

		internal Permissions Permission { get; private set; }

		internal IReadOnlyDictionary<string, bool> Grants { get; private set; }

		/// <summary>True when every permission is granted (also when the feature needs none).</summary>
		internal bool AllGranted
		{
			get { return Grants.Values.All(granted => granted); }
		}
	}
}
