namespace A
{
	internal interface PSU<N>
	{
		/// <summary>
		/// Single-method consumer of an item of type N.
		/// </summary>
		void AKI(N item);
	}
}
