/*
 * Steps forward or back through items of type T, with a current item and reset.
 */
using Pelvedor;

namespace A
{
	internal interface ISequenceNavigator<T>
	{
		T Next(T item);
		T Previous(T item);
		T Current { get; set; }
		int Count { get; }
		int Capacity { get; }
		void Reset();
	}
}
