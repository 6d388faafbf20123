using System;

namespace Pelvedor
{
	/// <summary>
	/// The request's URL and Mark under the names that the image cache copies give them
	/// (JJ and GJ in ImageCache.2, LL and QL in A/BQL).
	/// </summary>
	internal partial interface ICacheRequest<TKey>
	{
		String JJ => URL;

		String LL => URL;

		void GJ(String action) => Mark(action);

		void QL(String action) => Mark(action);
	}
}
