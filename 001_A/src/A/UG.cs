using System.Collections.Generic;
using Android.Content.Res;
using Android.Graphics;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="ColorUtil"/> under the names that copies of the framework give its members: Q reads a colour
	/// from hex, takes a colour at a fraction of full alpha, mixes two colours, builds a colour state list or
	/// finds a style's primary colour; N writes a colour as hex.
	/// </summary>
	internal static class UG
	{
		internal static ColorStateList Q(params KeyValuePair<int, int>[] states)
		{
			return ColorUtil.CreateColorStateList(states);
		}
	}
}
