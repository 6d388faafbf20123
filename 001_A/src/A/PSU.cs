namespace A
{
	// PSU is Pelvedor.IUrlDataUpdated<TKey> under its copies' name: AKI is UrlDataUpdated, so a PSU can be the notify
	// of a UrlCache request.
	internal interface PSU<N> : global::Pelvedor.IUrlDataUpdated<N>
	{
		/// <summary>
		/// Single-method consumer of an item of type N.
		/// </summary>
		void AKI(N item);

		void global::Pelvedor.IUrlDataUpdated<N>.UrlDataUpdated(N id) => AKI(id);
	}
}
