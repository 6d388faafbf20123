/*
 * Single parameterless DoUnwireEvents operation that returns nothing.
 */
namespace A
{
	internal interface XYA
	{
		void DoUnwireEvents();
	}
}
