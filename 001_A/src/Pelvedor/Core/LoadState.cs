/*
 * Load states; Idle is zero and so is the default.
 */
namespace Pelvedor.Core
{
	internal enum LoadState
	{
		Idle = 0,
		Loading = 1,
		Loaded = 2,
		Failed = 3,
		Cancelled = 4
	}
}
