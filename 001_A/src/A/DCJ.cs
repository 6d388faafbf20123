using System.Collections.Generic;
using Android.Content.Res;
using Android.Graphics;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="ColorUtil"/> under the names that copies of the framework in this folder call it by (the files whose
	/// hidden strings are BWU's): T is FromAlpha (a fraction), FromHex and CreateColorStateList; U is ToHex and
	/// ColorWithAlpha (a fraction).
	/// </summary>
	internal static class DCJ
	{
		internal static Color T(Color input, float alpha)
		{
			return ColorUtil.FromAlpha(input, alpha);
		}

		internal static Color T(string hex)
		{
			return ColorUtil.FromHex(hex);
		}

		internal static ColorStateList T(params KeyValuePair<int, int>[] states)
		{
			return ColorUtil.CreateColorStateList(states);
		}

		internal static string U(Color input, bool includeAlpha, bool forCss)
		{
			return ColorUtil.ToHex(input, includeAlpha, forCss);
		}

		internal static Color U(Color input, float alpha)
		{
			return ColorUtil.ColorWithAlpha(input, alpha);
		}
	}
}
