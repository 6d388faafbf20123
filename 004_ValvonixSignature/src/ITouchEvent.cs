/*
 * Platform-neutral touch input; TouchAction must keep the order Down, Up, Move.
 */
using System.Collections.Generic;

namespace Valvonix.Signature
{
	internal enum TouchAction
	{
		Down,
		Up,
		Move
	}

	internal interface ITouchEvent
	{
		TouchAction Action { get; }
		float X { get; }
		float Y { get; }
		IEnumerable<Point> TouchHistory { get; }
	}
}
