/*
 * Creates a CmsListDataSource over a GPL item. The item's key is its id in an Item{id:...} form,
 * so an id of 5 gives Item{id:5}.
 */
namespace A {
	using System;
	using Pelvedor;

	[ON("VideoVimeoChannelDataSource", 0)]
	[ON("VideoUStreamDataSource", 0)]
	[ON("VideoLosseVideosDataSource", 0)]
	[ON("VideoNew", 3, "Losse videos")]
	internal sealed class VideoLosseVideosDataSource : YPL<IDataSource>
	{
		public VideoLosseVideosDataSource() { }
		
		protected override string CKN(GPL Q){ return string.Format("Item{{id:{0}}}", Q.Id); }

		protected override IDataSource RKN(GPL Q){ return new CmsListDataSource(Q, default(Guid?), true); }
	}
}
