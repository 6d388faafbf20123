namespace A
{
	/// <summary>
	/// A screen that makes the state for showing one of its list's items (the framework's RewardFragment calls it
	/// IHasApplicationValue): RLN is NewStateForFragment.
	/// </summary>
	internal interface HWL
	{
		Pelvedor.ApplicationItem RLN(object item);
	}
}
