/*
 * Holds the single constant key "__url" that stores a URL value.
 */
namespace A
{
	internal static class UrlKeys
	{
		internal const string Url = "__url";
	}
}
