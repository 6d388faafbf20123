/*
 * Values 1 and -1. default(XAO), which is 0, names neither.
 */
using static Android.Views.GestureDetector;

namespace A
{
	internal enum XAO
	{
		H = 1,
		T = -1
	}
}
