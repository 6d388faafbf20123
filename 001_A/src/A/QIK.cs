/*
 * Handles four RK registrations. YZK formats the item Id, and HZK builds a ZGI with no Guid.
 */
namespace A {
	using System;

	[RK("VideoNew", 3, "Losse videos")]
	[RK("VideoLosseVideosDataSource", 0)]
	[RK("VideoVimeoChannelDataSource", 0)]
	[RK("VideoUStreamDataSource", 0)]
	internal sealed class QIK : SPI<BGI> {
		protected override String YZK(DPI item) {
			return string.Format(MBZ.I(187096), item.Id);
		}

		protected override BGI HZK(DPI item) {
			return (new ZGI(item, default(Guid?), true));
		}
	}
}
