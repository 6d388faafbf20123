using System.Collections.Generic;
using Android.Content.Res;
using Android.Graphics;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="ColorUtil"/> under the name that copies of the framework give one of its members: Q builds a
	/// colour state list.
	/// </summary>
	internal static class UG
	{
		internal static ColorStateList Q(params KeyValuePair<int, int>[] states)
		{
			return ColorUtil.CreateColorStateList(states);
		}
	}
}
