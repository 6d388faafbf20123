/*
 * Two-state switch; Off is zero, so the default is Off.
 */
namespace A
{
	internal enum ToggleState : int
	{
		Off,
		On,
	}
}
