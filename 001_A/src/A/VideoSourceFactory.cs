/*
 * A single factory is registered under four LWC attributes. For each source item it derives a
 * string key from the item's Id and builds a VSB with no Guid and true.
 */
using Pelvedor.DataModel;
using Pelvedor.Scripting;
using System;

namespace A
{
	[LWC("VideoUStreamDataSource", 0)]
	[LWC("VideoNew", 3, "Losse videos")]
	[LWC("VideoVimeoChannelDataSource", 0 )]
	[LWC("VideoLosseVideosDataSource", 0 )]
	internal sealed class VideoSourceFactory : GBC<NSB>
	{
		protected override String NMB(Pelvedor.ApplicationItem source)
		{
			return String.Format(KOZ.Z(575923), source.Id);
		}

		protected override NSB QMB(Pelvedor.ApplicationItem source)
		{
			return new VSB(source, default(Guid?), true);
		}
	}
}
