using System.Collections.Generic;
using Android.Content.Res;
using Android.Graphics;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="ColorUtil"/> under the names that copies of the framework in this folder call it by (the files whose
	/// hidden strings are BWU's): T with colour states is CreateColorStateList.
	/// </summary>
	internal static class DCJ
	{
		internal static ColorStateList T(params KeyValuePair<int, int>[] states)
		{
			return ColorUtil.CreateColorStateList(states);
		}
	}
}
