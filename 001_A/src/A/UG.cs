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
		internal static Color Q(string hex)
		{
			return ColorUtil.FromHex(hex);
		}

		internal static Color Q(Color input, float alpha)
		{
			return ColorUtil.FromAlpha(input, alpha);
		}

		internal static Color Q(Color first, Color second, float value = 0.5f, int alpha = -1)
		{
			return ColorUtil.MixColor(first, second, value, alpha);
		}

		internal static ColorStateList Q(params KeyValuePair<int, int>[] states)
		{
			return ColorUtil.CreateColorStateList(states);
		}

		internal static Color Q(Style style)
		{
			return ColorUtil.GetPrimaryColor(style);
		}

		internal static string N(Color input, bool includeAlpha = true, bool forCss = false)
		{
			return ColorUtil.ToHex(input, includeAlpha, forCss);
		}
	}
}
