/*
 * Registers the Voting controller, which builds the item's key from a format string and the item
 * id and supplies a UFI provider created from the item.
 */
using System;

namespace Pelvedor
{
    [PNU(AllMembers = true)]
    [RCU("Voting")]
    sealed class VotingController : GIU<WJI>
    {
        public VotingController()
        {
        }

        #region Helpers

        protected override String YVI(ApplicationItem item)
        {
            return String.Format(FBI.N(new Byte[] { 99, 97, 116, 101, 103, 111, 114, 121, 45, 48, 45, 37, 115, 45, 37, 115, 45, 37, 115 }), item.Id);
        }

        #endregion Helpers

        protected override WJI TVI(ApplicationItem item)
        {
            return new UFI(item, IL.OR.TU, true);
        }
    }
}
