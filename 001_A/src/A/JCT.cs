/*
 * Three values, 0 to 2. PCT's OT property and one NT overload use it.
 */
using Android.Media;
using Java.Lang;
using Android.Content;
using Pelvedor;

namespace A
{
	internal enum JCT
	{
		H = 0,
		T = 1,
		O = 2
	}
}
