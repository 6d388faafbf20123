/*
 * Gates view access on the current user's authorization level against a level read once at
 * construction; validation and edit mode always report false.
 */
using Pelvedor.DataModel;

namespace A
{
	internal sealed class HCD : ECD
	{
		private int requiredLevel;

		public HCD(NID ap)
		{
			this.requiredLevel = FFD.ana(ap[RMB.C(184038)]);
		}

		internal override bool ValidateInputValue(PXD trust)
		{
			return false;
		}

		internal override bool ExecuteInEditMode
		{
			get
			{
				return false;
			}
		}

		internal override bool HasViewAccess(PXD trust)
		{
			return !this.SubmitIfPassAuthorizationLevel();
		}

		internal override bool SubmitIfPassAuthorizationLevel()
		{
			ApplicationUser user = LXD.TXD.W.Z();
			// With a required level of 3 and a user level of 2 this returns true, so HasViewAccess
			// denies.
			if (user == null || user.AuthorizationLevel < requiredLevel)
			{
				return true;
			}

			return false;
		}
	}
}
