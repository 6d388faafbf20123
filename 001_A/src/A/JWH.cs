/*
 * One internal const string. Being const, its value is compiled into each place that uses it.
 */
namespace A
{
	internal static class JWH
	{
		internal const string H = "__url";
	}
}
