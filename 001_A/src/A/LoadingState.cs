/*
 * Marks a load as idle, loading or loaded; Idle is zero, the default.
 */
namespace A
{
	internal enum LoadingState : int
	{
		Idle,
		Loading,
		Loaded,
	}
}
