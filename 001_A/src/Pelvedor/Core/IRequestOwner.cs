/*
 * Exposes a settable download request whose id type matches TId.
 */
namespace Pelvedor.Core
{
	internal interface IRequestOwner<TId>
	{
		IDownloadRequest<TId> DownloadRequest { get; set; }
	}
}
