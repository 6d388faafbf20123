using System;
using Android.Graphics;
using Pelvedor;
using System.Linq;
using Android.Content.Res;
using System.Collections.Generic;
using Android.Util;
using Android.App;
using Application = Android.App.Application;
using System.Diagnostics.Contracts;

using Color = Android.Graphics.Color;
namespace A{
	internal static class ColorUtils{
		
		/// <summary>
		/// Returns a default (all-zero) color when the ICF.Z check matches, and Black when parsing
		/// throws, so callers always get a color back and never an exception.
		/// </summary>
		internal static Android.Graphics.Color ParseColor(string value) {
			if (ICF.Z(value)) return new Android.Graphics.Color();
			
			try
			{
				string s;
				if (string.IsNullOrEmpty(value))
				{
					s = IPC.D(138913);
				}
				else
				{
					string t = IPC.D(83343);
					// Any leading hash and surrounding spaces are removed before the fixed prefix
					// is added, so values written with or without a hash parse the same way.
					string t2 = value.Trim().TrimStart('#');
					s = t + t2;
				}
				return Android.Graphics.Color.ParseColor(s);
			}
			catch (System.Exception)
			{
				IIL.R(IPC.D(138928), new object[] { value });
				return Android.Graphics.Color.Black;
			}
		}

		/// <summary>
		/// Allows setting a Color from a color in PelveDor styles. For instance styles["primary3"].ToColor() -- gives Color of primary3
		/// </summary>
		internal static Android.Graphics.Color GetColor(this JAF styles, string name)	{
			return styles.R.D[name];
		}
		
		/// <summary>
		/// Accepts one to three names; any other count, including none, returns Black instead of
		/// indexing the style table.
		/// </summary>
		internal static Android.Graphics.Color GetColor(this JAF styles, params string[] names) {
			switch (names.Length) {
				case 1:
					return styles.R.D[names[0]];
				case 2:
					return styles.R.D[names[0], names[1]];
				case 3:
					return styles.R.D[names[0], names[1], names[2]];
				default:
					return Color.Black;
			}
		}
		/// <summary>
		/// With asComponents the four channels are formatted separately; otherwise the packed ARGB
		/// int is formatted and, without alpha, characters 2 to 7 are kept, which drops the first
		/// two alpha digits.
		/// </summary>
		internal static string ToHex (Android.Graphics.Color color, bool includeAlpha = true, bool asComponents = false) {
			if (asComponents) {
				string formatted = string.Format (IPC.D (138977), color.R, color.G, color.B, color.A);
				return formatted;
			}
			var hex = ((int)color).ToString (IPC.D (139020));
			return IPC.D (83343) + (includeAlpha ? hex : hex.Substring (2, 6));
		}

		/// <summary>
		/// Clamps only the upper end at 255; a negative input is cast to byte without being
		/// clamped.
		/// </summary>
		private static byte ToByte (float value)	{
			return (byte)Math.Min (255, (int)value);
		}
		
		/// <summary>
		/// Interpolate between two colors. Note that result color is always of the specificed alpha value.
		/// (Set alpha to -1 to interpolate the alpha value)
		/// </summary>
		internal static Android.Graphics.Color Interpolate(this Android.Graphics.Color from, Android.Graphics.Color to, float amount = 0.5f, int alpha = -1) {
			
			// A non-negative alpha wins; otherwise alpha is interpolated like the other channels.
			// From A=0 to A=200 at amount 0.5 gives 100.
			var a = ColorUtils.ToByte (alpha >= 0 ? alpha : (int)((to.A - from.A) * amount) + from.A);
			var color = new Android.Graphics.Color (ColorUtils.ToByte ((to.R - from.R) * amount + from.R), ColorUtils.ToByte ((to.G - from.G) * amount + from.G), ColorUtils.ToByte ((to.B - from.B) * amount + from.B), a);
			return color;
		}

		/// <summary>
		/// Create another color object with specified alpha value.
		/// </summary>
		internal static Android.Graphics.Color WithAlpha(this Android.Graphics.Color color, int alpha)	{
			return new Android.Graphics.Color(color.R, color.G, color.B, alpha);
		}

		/// <summary>
		/// Create another color object with another alpha value.
		/// </summary>
		internal static Android.Graphics.Color ChangeAlpha(this Android.Graphics.Color color, int alpha) {
			return color.WithAlpha(alpha);
		}

		/// <summary>
		/// Return a color with opacity 0.0 (fully transparent) through 1.0 (opaque)
		/// </summary>
		internal static Android.Graphics.Color WithOpacity(this Android.Graphics.Color color, float opacity) {
			// Opacity 0.5 gives alpha 127, because the cast truncates 127.5.
			return color.WithAlpha((int)(255 * opacity));
		}

		/// <summary>
		/// Return a color with opacity 0.0 (fully transparent) through 1.0 (opaque)
		/// </summary>
		internal static Android.Graphics.Color ChangeOpacity(this Android.Graphics.Color color, float opacity) {
			return color.WithOpacity(opacity);
		}
		
		/// <summary>
		/// Create a Android ColorStateList instance based on an unspecified amount of
		/// KeyValuePair statements.
		/// </summary>
		/// <param name="stateList">A list of states.</param>
		internal static Android.Content.Res.ColorStateList CreateColorStateList(params KeyValuePair<int, int>[] stateList) {
			// A key of 0 becomes an empty state set, which matches every state, so that pair
			// should come last or it hides the entries after it.
			var states = stateList.Select(pair => pair.Key == 0 ? 
				new int[]{} : 
				new[] { pair.Key }).ToArray();
			var colors = stateList.Select(pair => pair.Value).ToArray();
			return new ColorStateList (states, colors);
		}
		
		/// <summary>
		/// Returns a new color tone.
		/// </summary>
		/// <returns>The tone.</returns>
		/// <param name="color">Color.</param>
		/// <param name="factorLightness">A value to multiply the lightness with.</param>
		internal static Android.Graphics.Color ChangeLightness(this Android.Graphics.Color color, float factorLightness)	{
			float[] hsv = new float[3];
			Android.Graphics.Color.ColorToHSV (color, hsv);
			// HSV value from ColorToHSV lies in 0 to 1, so the upper clamp at 100 has no effect; a
			// factor of 2 on value 0.6 gives 1.2.
			hsv [2] = Math.Min (100, Math.Max (0, hsv [2] * factorLightness));
			return Android.Graphics.Color.HSVToColor (hsv);
		}

		/// <summary>
		/// Alters the saturation of the color, smaller value, less colorfull.
		/// </summary>
		/// <param name="color">Color.</param>
		/// <param name="factorSaturation">A value to multiply the saturation with.</param>
		internal static Android.Graphics.Color ChangeSaturation(this Android.Graphics.Color color, float factorSaturation) {
			float[] hsv = new float[3];
			Android.Graphics.Color.ColorToHSV (color, hsv);
			// Saturation also lies in 0 to 1, so the clamp at 100 does not limit results above 1.
			hsv [1] = Math.Min (100, Math.Max (0, hsv [1] * factorSaturation));
			return Android.Graphics.Color.HSVToColor (hsv);
		}

		internal static Android.Graphics.Color GetTextColor(Style style = null) {
			string[] colorNames = new string[] { IPC.D (83789), IPC.D (84797), IPC.D (93251), IPC.D (83580), IPC.D (93214), IPC.D (108190) };

			Android.Graphics.Color textColor = Android.Graphics.Color.Transparent;
			style = style ?? new Style (null);
			// Picks the first listed style color that is at least partly visible and whose
			// AndroidExtensions.D result is below 170; the order of colorNames sets the priority.
			for (int i = 0; i < colorNames.Length; i++) {
				var tmptextColor = style.D(colorNames [i], Android.Graphics.Color.Transparent);
				if (tmptextColor.A > 0) {
					if(Pelvedor.AndroidExtensions.D(tmptextColor) < 170)
					{
						textColor = tmptextColor;
						break;
					}

				}
			}

			//If the textColor has still not been found, fallback to the android defined color
			if (textColor.A < 0)
				textColor = Android.Graphics.Color.Transparent;

			return textColor;
		}

		internal static Android.Graphics.Color ResolveColorAttribute(int attribute, Android.Content.Context context = null) {
			var outValue = new TypedValue();
			// Falls back to the application context when no context is given; integer-typed
			// attributes are used as a direct color value.
			if ((context ?? Application.Context).Theme.ResolveAttribute(attribute, outValue, true)) {
				if (outValue.Type >= DataType.FirstInt && outValue.Type <= DataType.LastInt)
					return new Color(outValue.Data);

				if (outValue.Type == DataType.String)
					return Application.Context.Resources.GetColor(outValue.ResourceId);
			}

			// An unresolved attribute gives an all-zero color.
			return new Android.Graphics.Color();
 		}

		//There's probably a reason why this method exists in Java, but not in NET. Apparently ColorStateLists just dont have their constructor for a reason.
		internal static ColorStateList CreateColorStateList(Color defaultColor, Color checkedColor, Color disabledColor) {
			// ColorStateList takes the first matching entry, so the disabled state must come
			// first, then checked, then the empty set as the catch-all default.
			int[][] states = new[]
			{
			    new[] { -Android.Resource.Attribute.StateEnabled },
			    new[] { Android.Resource.Attribute.StateChecked },
			    new int[0],
			};

			int[] colors = {
				disabledColor,
				checkedColor,
				defaultColor
			};
			return new ColorStateList (states, colors);
		}
	}
}
