namespace A
{
	// OAL is Pelvedor.IUrlDataUpdated<TKey> under the name of the UrlCache copies (NPL, QCache): WFN is UrlDataUpdated,
	// so an OAL can be the notify of a UrlCache request (as A.PSU with AKI).
	internal interface OAL<N> : global::Pelvedor.IUrlDataUpdated<N>
	{
		/// <summary>
		/// Called when the data for the key has been downloaded and stored in the cache.
		/// </summary>
		void WFN(N key);

		void global::Pelvedor.IUrlDataUpdated<N>.UrlDataUpdated(N id) => WFN(id);
	}
}
