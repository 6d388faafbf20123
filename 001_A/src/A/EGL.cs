using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// The gallery contract under the names of FlickrManager, GoogleImageLibrary and CmsPhotoAlbum (as A.IGallerySource):
	/// QP fills ATN, then VNL or QKL reports how it went.
	/// </summary>
	internal interface EGL<I> where I : IGalleryItem
	{
		List<I> ATN { get; }

		void QP();

		event A.ItemsLoadedHandler VNL;

		event Pelvedor.DataSourceUpdateFailedEventHandler QKL;
	}
}
