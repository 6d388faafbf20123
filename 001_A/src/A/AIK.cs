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
			// Unlike QIK, passes PB.YP.WI as the Guid argument. The cache key comes from the item
			// Id.
			return (new ZGI(item, new System.Nullable<System.Guid>(PB.YP.WI), true));
		}
	}
}
