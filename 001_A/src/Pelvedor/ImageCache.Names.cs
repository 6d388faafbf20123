namespace Pelvedor
{
	/// <summary>
	/// The names that copies of other builds in A/ call the image cache's members by (through A.JM.EN.ImageCache and
	/// A.YV.SB.ImageCache). The twins say which: MitaDexManager (Unsubscribe of the item that was left), MusicControllers
	/// and CMSDetail (LocalFile of an image id), BaseFragmentActivity.OnPause (CancelPending) and ImageUtils (WriteToDisk of
	/// the decoded bytes).
	/// </summary>
	partial class ImageCache<TImage>
	{
		internal string WL(string id, ImageRequestSize size) => LocalFile(id, size);

		internal void WL(ApplicationItem appItem) => Unsubscribe(appItem);

		internal string FU(string id, ImageRequestSize size) => LocalFile(id, size);

		internal void FU(ApplicationItem appItem) => Unsubscribe(appItem);

		internal void FU() => CancelPending();

		internal void OU(ICacheRequest<string> request, byte[] buffer) => WriteToDisk(request, buffer);
	}
}
