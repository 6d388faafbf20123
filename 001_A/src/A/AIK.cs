namespace A {
	using System;

	[RK("Voting")]
	[WZ(AllMembers = true)]
	internal sealed class AIK : SPI<BGI> {
		public AIK() {
		}

		protected override String YZK(DPI item) {
			return string.Format(MBZ.I(188560), item.Id);
		}

		protected override BGI HZK(DPI item) {
			// Unlike QIK, passes PB.CmsTypes.VotingQuestionList as the Guid argument. The cache key comes from the item
			// Id.
			return (new Pelvedor.BaseCMSDataSource(item, new System.Nullable<System.Guid>(PB.CmsTypes.VotingQuestionList), true));
		}
	}
}
