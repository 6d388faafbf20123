/*
 * Enumerates the states a sliding menu can be in, including dragging and disabled.
 */
namespace A
{
	internal enum SlidingMenuState : int
	{
		Closed,
		Opening,
		Open,
		Closing,
		Dragging,
		Disabled,
	};
}
