/*
 * Cursor over T items: neighbours, the current item, count, index and reset.
 */
using System;

namespace A
{
	internal interface IItemCursor<T>
	{
		T GetNext(T item);

		T GetPrevious(T item);

		T Current { get; set; }

		int Count { get; }

		int Index { get; }

		void Reset();
	}
}
