/*
 * One parameterless Refresh method that returns nothing.
 */
namespace A
{
	internal interface NTO
	{
		void Refresh();
	}
}
