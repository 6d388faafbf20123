/*
 * Lets an object detach its event handlers through one call.
 */
namespace A
{
	internal interface IEventUnwirer
	{
		void DoUnwireEvents();
	}
}
