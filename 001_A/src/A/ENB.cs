namespace A
{
	/// <summary>
	/// How the dialog service (HVU) shows a message; DialogService shows every kind the same way, and I is what
	/// its callers pass when they name none.
	/// </summary>
	internal enum ENB
	{
		N,
		U,
		I
	}
}
