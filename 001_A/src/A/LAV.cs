namespace A
{
	/// <summary>
	/// Look-up of a hidden string by its number in the string table; the number goes to
	/// <see cref="UXG.I"/>.
	/// </summary>
	internal static class LAV
	{
		internal static string T(int offset)
		{
			return UXG.I(offset);
		}
	}
}
