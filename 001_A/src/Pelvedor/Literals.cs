using A;

namespace Pelvedor
{
	/// <summary>
	/// Look-up of a hidden string by its number in the string table; the number goes to
	/// <see cref="UXG.I"/>.
	/// </summary>
	internal static class Literals
	{
		internal static string Get(int offset)
		{
			return UXG.I(offset);
		}
	}
}
