using A;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.DataModel;

namespace Pelvedor.Droid
{
	internal sealed class BTN : XTN
	{
		private List<Guid> allowedGroups;

		public BTN(GPL dyn)
		{
			allowedGroups = new List<Guid>();
			var tmp = BN.aeo(dyn[OJK.N(199429)]);
			if (tmp == null)
			{
				tmp = string.Empty;
			}
			var groupsString = tmp;
			// Empty pieces are dropped, so a missing or empty setting leaves the list empty.
			allowedGroups = groupsString.Split(new[] { OJK.N(88275) }, StringSplitOptions.RemoveEmptyEntries)
			                .Select(group => BN.ael(group)).ToList();
		}

		internal override bool G(VBL Q)
		{
			return false;
		}

		internal override bool W
		{
			get { return false; }
		}

		internal override bool Z(VBL Q)
		{
			// Z is always the negation of O.
			return O() == false;
		}

		internal override bool O()
		{
			ApplicationUser user = AppData.Services.IApplicationSettingsService.LoadApplicationUser();
			if (user == null)
			{
				return true;
			}
			if (allowedGroups != null && allowedGroups.Any())
			{
				// True only when the user shares no group with the list; membership in any listed
				// group gives false.
				return allowedGroups.Intersect(user.UserGroups).Count() == 0;
			}

			return true;
		}
	}
}
