namespace A
{
	/// <summary>
	/// Look-up of a hidden string by its number in the string table; the number goes to
	/// <see cref="UXG.I"/>.
	/// </summary>
	internal static class KFP
	{
		internal static string U(int offset)
		{
			return UXG.I(offset);
		}
	}
}
