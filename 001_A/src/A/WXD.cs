namespace A
{
	// WXD is Pelvedor.IUrlDataUpdated<TKey> under the name of the UrlCache copies of OCD and FlickrFeed (YYD): WGJ is
	// UrlDataUpdated, so a WXD can be the notify of a YYD request (as OAL for NPL).
	internal interface WXD<N> : global::Pelvedor.IUrlDataUpdated<N>
	{
		/// <summary>
		/// Called when the data for the key has been downloaded and stored in the cache.
		/// </summary>
		void WGJ(N key);

		void global::Pelvedor.IUrlDataUpdated<N>.UrlDataUpdated(N id) => WGJ(id);
	}
}
