/*
 * Gives a direction as a sign: Forward is plus one, Backward minus one.
 */
namespace A
{
	enum Direction
	{
		Forward = 1,
		Backward = -1
	}
}
