/*
 * Declares a pager over items of T, stepping forward or back, and resettable.
 */
using Android.Views;

namespace A
{
	internal interface IPager<T>
	{
		T Next(T item);
		T Previous(T item);
		T Current { get; set; }
		int Count {get;}
		int Position {get;}
		void Reset();
	}
}
