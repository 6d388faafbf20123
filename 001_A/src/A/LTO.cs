/*
 * OverScrolled passes an int, OverScrollCanceled passes nothing, and there is one cancel method.
 */
using System;

namespace A
{
	internal interface LTO
	{
		event Action<int> OverScrolled;
		event Action OverScrollCanceled;
		void CancelCurrentOverscroll();
	}
}
