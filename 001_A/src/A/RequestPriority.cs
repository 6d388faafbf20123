/*
 * Ranks request priority from 1 (low) to 3 (high); zero names no member.
 */
using Pelvedor;

namespace A
{
	internal enum RequestPriority : int
	{
		Low = 1,
		Normal = 2,
		High = 3,
	}
}
