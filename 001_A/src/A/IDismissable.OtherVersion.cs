/*
 * Declares a single Dismiss method, with no state and no events.
 */
namespace A
{
	internal interface IDismissable
	{
		void Dismiss();
	}
}
