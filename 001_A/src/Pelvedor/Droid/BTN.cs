/*
 * Content lock that opens only when the loaded application user belongs to at least one group
 * listed in the item's stored group-id string. No initial user setup is ever required.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.DataModel;

namespace Pelvedor.Droid
{
	internal sealed class BTN : UserBoundContentLock
	{
		private List<Guid> allowedGroups;

		public BTN(Pelvedor.ApplicationItem dyn)
		{
			allowedGroups = new List<Guid>();
			var tmp = MitaDex.Global.DBString(dyn[OJK.N(199429)]);
			// A null value becomes empty, so Split yields no groups and the lock stays closed.
			if (tmp == null)
			{
				tmp = string.Empty;
			}
			var groupsString = tmp;
			allowedGroups = groupsString.Split(new[] { OJK.N(88275) }, StringSplitOptions.RemoveEmptyEntries)
			                .Select(group => MitaDex.Global.DBGuid(group)).ToList();
		}

		internal override bool PerformInitialSetup(Pelvedor.ArgumentStore Q)
		{
			return false;
		}

		internal override bool RequiredInitialUserSetup
		{
			get { return false; }
		}

		internal override bool TryToUnlock(Pelvedor.ArgumentStore Q)
		{
			// TryToUnlock is always the negation of IsLocked.
			return IsLocked() == false;
		}

		internal override bool IsLocked()
		{
			ApplicationUser user = AppData.Services.IApplicationSettingsService.LoadApplicationUser();
			if (user == null)
			{
				return true;
			}
			// With no allowed groups, the lock stays closed for every user.
			if (allowedGroups != null && allowedGroups.Any())
			{
				// Locked when no groups are shared. For example, allowed {g1, g2} and user {g3}
				// gives a count of 0, so it is locked.
				return allowedGroups.Intersect(user.UserGroups).Count() == 0;
			}

			return true;
		}
	}
}
