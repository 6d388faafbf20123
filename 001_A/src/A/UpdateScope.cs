/*
 * Scope for CheckForUpdates and GetCacheSize; Default is zero.
 */
namespace A {
	internal enum UpdateScope {
	    Default = 0,
		Full = 1,
		ApplicationItem = 2,
	}
}
