/*
 * Anything that can be asked to refresh itself, with no arguments.
 */
namespace A
{
	internal interface IRefreshable
	{
		void Refresh();
	}
}
