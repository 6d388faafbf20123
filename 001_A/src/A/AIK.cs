namespace A {
	using System;

	[Pelvedor.DataConnector("Voting")]
	[Pelvedor.Preserve(AllMembers = true)]
	internal sealed class AIK : SPI<Pelvedor.IDataSource> {
		public AIK() {
		}

		protected override String YZK(Pelvedor.ApplicationItem item) {
			return string.Format(MBZ.I(188560), item.Id);
		}

		protected override Pelvedor.IDataSource HZK(Pelvedor.ApplicationItem item) {
			// Unlike QIK, passes PB.CmsTypes.VotingQuestionList as the Guid argument. The cache key comes from the item
			// Id.
			return (new Pelvedor.BaseCMSDataSource(item, new System.Nullable<System.Guid>(Pelvedor.Environment.CmsTypes.VotingQuestionList), true));
		}
	}
}
