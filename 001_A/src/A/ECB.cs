/*
 * Implements a lock based on user groups. The constructor turns the item's comma-separated UGS
 * value into a list of Guids. V reports the content as locked unless the current user from storage
 * shares at least one of those groups. J, which unlocks, succeeds only when V reports unlocked.
 */
namespace A
{
	using static Pelvedor.Environment;
	using Pelvedor.DataModel;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	internal sealed class ECB : MCB
	{
		private List<Guid> userGroupIds;

		public ECB(Pelvedor.ApplicationItem applicationItem)
			: base(applicationItem)
		{
			this.userGroupIds = new List<Guid>();
			// A missing UGS value becomes empty text, so the group list ends up empty.
			string array = PHB.amu(applicationItem["UGS"]);
			if (array == null)
            {
				array = string.Empty;
			}
			string[] entries = array.Split(new string[]
			{
						","
			}, StringSplitOptions.RemoveEmptyEntries);

			this.userGroupIds = entries.Select(entry => PHB.amr(entry)).ToList<Guid>();
		}

		internal override bool I(KSB authUser)
		{
			return false;
		}

		internal override bool X
		{
			get
			{
				return false;
			}
		}

		internal override bool J(KSB authUser)
		{
			return !this.V();
		}

		internal override bool V()
		{
			EWB storage = ESB.OSB.W;
			ApplicationUser user = storage.J();
			if (user == null)
			{
				return true;
			}

			// An empty group list falls through to locked, so no user passes this lock.
			if (this.userGroupIds != null && this.userGroupIds.Any())
			{
				IEnumerable<Guid> enumerable = this.userGroupIds.Intersect(user.UserGroups);
				return enumerable.Count() == 0;
			}
			return true;
		}
	}
}
