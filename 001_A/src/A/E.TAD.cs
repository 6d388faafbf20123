/*
 * Holds a single internal string constant in a static class.
 */
namespace A {
	internal static class YCI {
		internal const string I = "__url";
	}
}
