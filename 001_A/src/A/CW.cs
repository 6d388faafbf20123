namespace A
{
	/// <summary>
	/// An item view that can be bound again to another application item (MRI), so that a held
	/// neighbor can be reused when moving between siblings (see Pelvedor.Core.FWI).
	/// </summary>
	internal interface CW
	{
		void MRI(Pelvedor.ApplicationItem item);
	}
}
