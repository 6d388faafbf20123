/*
 * Accepts a single value of type T and returns nothing.
 */
namespace A
{
	internal interface IReceiver<T>
	{
		void Receive(T value);
	}
}
