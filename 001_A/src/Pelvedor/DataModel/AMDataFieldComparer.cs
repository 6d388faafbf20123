/*
 * Adapts a two-argument compare delegate to IComparer<object>, passing each Compare call to it
 * unchanged.
 */
using System;
using System.Collections.Generic;

namespace Pelvedor.DataModel
{
	class AMDataFieldComparer : IComparer<object>
	{
		Func<object, object, int> func;

		public AMDataFieldComparer(Func<object, object, int> func)
		{
			this.func = func;
		}

		public int Compare(object x, object y)
		{
			return func(x, y);
		}
	}
}
