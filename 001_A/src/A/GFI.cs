namespace A
{
	/// <summary>
	/// Look-up of a hidden string by its number in the string table; the number goes to
	/// <see cref="UXG.I"/>.
	/// </summary>
	internal static class GFI
	{
		internal static string H(int offset)
		{
			return UXG.I(offset);
		}
	}
}
