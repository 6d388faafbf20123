/*
 * Sync states Idle, Running and Finished; Idle is the zero value.
 */
namespace A
{
	internal enum SyncState
	{
		Idle,
		Running,
		Finished
	}
}
