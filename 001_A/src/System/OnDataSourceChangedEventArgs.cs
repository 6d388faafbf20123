/*
 * Carries the previous and the new value of type T for a change notification.
 */
using System;

namespace System {
	internal class OnDataSourceChangedEventArgs<T>:EventArgs
	{

		public T Old{get; set;}
		public T New{get; set;}
	}
}
