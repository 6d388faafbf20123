namespace Pelvedor
{
	/// <summary>
	/// Look-up of a hidden string by its number in the string table; the number goes to
	/// <see cref="A.UXG.I"/>.
	/// </summary>
	internal static class StringResources
	{
		internal static string Get(int offset)
		{
			return A.UXG.I(offset);
		}
	}
}
