/*
 * Ranks importance from 1 to 3; the default value 0 names no member.
 */
namespace A
{
	internal enum MessageImportance : int
	{
		Low = 1,
		Medium = 2,
		High = 3,
	}
}
