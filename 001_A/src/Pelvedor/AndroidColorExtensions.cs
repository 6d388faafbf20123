/*
 * Converts between the color forms the Android UI code uses: hex and CSS-style strings, palette
 * keys, theme attributes, HSV adjustments, alpha changes and two-color blends. It also builds
 * ColorStateList objects that map view states to colors. The methods are separate static helpers.
 * The only calls between them are the alpha overloads, which all lead to the integer WithAlpha,
 * and MixWith, which truncates each channel through ClampToByte. Conversion failures return fixed
 * colors (black or default) instead of throwing, and HexToColor reports the bad input through
 * StaticSender first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;

namespace Pelvedor
{
    #region UI EXTENSIONS - drawable & colors
    /// <summary>
    /// Color extenstion
    /// </summary>
    internal static class AndroidColorExtensions
    {
        #region Methods
        /// <summary>
        /// Accepts hex with or without a leading '#' and with surrounding whitespace, so " ff0000 "
        /// is trimmed to "ff0000" and parsed as "#ff0000".
        /// </summary>
        internal static Color HexToColor(string hex)
        {
            if (hex.IsEmpty())
            {
                return default(Color);
            }

            try
            {
                string resultHex;
                if (string.IsNullOrEmpty(hex))
                {
                    resultHex = "#ffffff";
                }
                else
                {
                    string prefix = "#";
                    string color = hex.Trim().TrimStart('#');
                    resultHex = prefix + color;
                }
                // Color.ParseColor throws on text it cannot read, such as "#12", and the catch
                // turns that into black.
                return Color.ParseColor(resultHex);
            }
            catch (Exception)
            {
                StaticSender report = StaticSender.OK("Wrong Color Conversion", hex);
                return Color.Black;
            }
        }

        internal static Color Resolve(this PaletteOld pal, string key)
        {
            return pal.Style.Colors[key];
        }

        /// <summary>
        /// One to three keys go to the matching indexer of the style's color table; an empty array
        /// or more than three keys give black without any lookup.
        /// </summary>
        internal static Color Resolve(this PaletteOld pal, params string[] keys)
        {
            switch (keys.Length)
            {
                case 1: return pal.Style.Colors[keys[0]];
                case 2: return pal.Style.Colors[keys[0], keys[1]];
                case 3: return pal.Style.Colors[keys[0], keys[1], keys[2]];
            }
            return Color.Black;
        }

        internal static string ToHexString(Color c, bool addPrefix = true, bool returnARGB = false)
        {
            // With returnARGB, opaque red becomes "rgba(255, 0, 0, 1)" because 255 / 255 is
            // formatted as 1.
            if (returnARGB)
            {
                // In this form the alpha is written as a 0-1 fraction, as CSS reads it.
                var newHex = string.Format(System.Globalization.CultureInfo.InvariantCulture, "rgba({0}, {1}, {2}, {3:0.###})", c.R, c.G, c.B, c.A / 255f);
                return newHex;
            }
            else
            {
                // Casting the color to int gives packed ARGB, so opaque red becomes "FFFF0000".
                // With addPrefix the whole string is kept; with false the alpha pair is dropped,
                // leaving "FF0000". A '#' is prepended in both cases.
                var uglyHex = ((int)c).ToString("X8");
                return "#" + (addPrefix ? uglyHex : uglyHex.Substring(2, 6));
            }
        }

        /// <summary>
        /// Return the color mixed with the secondary color
        /// </summary>
        /// <param name="fColor">.</param>
        /// <param name="color">.</param>
        /// <param name="ratio">.</param>
        /// <returns>.</returns>
        /// <param name="alph">.</param>
        internal static Color MixWith(this Color fColor,Color color, float ratio = 0.5f , int alph = -1)
        {
            // Each channel moves ratio of the way from fColor toward color: blending 0 with 255 at
            // 0.5 gives 127.5, which is truncated to 127. A non-negative alph replaces the blended
            // alpha.
            byte alpha = ClampToByte(alph >= 0 ? alph : (int)((color.A - fColor.A) * ratio) + fColor.A);
            return new Color(ClampToByte((color.R - fColor.R) * ratio + fColor.R), ClampToByte((color.G - fColor.G) * ratio + fColor.G), ClampToByte((color.B - fColor.B) * ratio + fColor.B),
                alpha);
        }

        /// <summary>
        /// Truncates toward zero and caps at 255, so 300.7 becomes 255.
        /// </summary>
        private static byte ClampToByte(float value)
        {
            return (byte)Math.Min(255, (int)value);
        }

        /// <summary>
        /// Opacity as ratio of 255
        /// </summary>
        /// <param name="colors"></param>
        /// <param name="alpha"></param>
        /// <returns></returns>
        internal static Color WithAlpha(this Color colors, int alpha)
        {
            return new Color((int)colors.R, (int)colors.G, (int)colors.B, alpha);
        }

        /// <summary>
        /// Opacity as ratio of 255
        /// </summary>
        /// <param name="colors"></param>
        /// <param name="alpha"></param>
        /// <returns></returns>
        internal static Color WithOpacity(this Color colors, int alpha)
        {
            return WithAlpha(colors, alpha);
        }

        /// <summary>
        /// Opacity as ratio (0-1)
        /// </summary>
        /// <param name="colors"></param>
        /// <param name="alpha"></param>
        /// <returns></returns>
        internal static Color WithAlpha(this Color colors, float alpha)
        {
            // Scales a 0-1 fraction to 0-255 with truncation, so 0.5 becomes 127.
            return WithAlpha(colors, (int)(255 * alpha));
        }

        /// <summary>
        /// Opacity as ratio (0-1)
        /// </summary>
        /// <param name="colors"></param>
        /// <param name="alpha"></param>
        /// <returns></returns>
        internal static Color WithOpacity(this Color colors, float alpha)
        {
            return WithAlpha(colors, alpha);
        }

        internal static global::Android.Content.Res.ColorStateList ColorStateList(params KeyValuePair<int, int>[] map)
        {
            var stateList = map.Select(
               kv =>
               {
                   // If the attr value is 0 then we match the default
                   // state (empty set), otherwise this is a 'matched' state
                   if (kv.Key != 0)
                       return new int[] { kv.Key };
                   else
                       return new int[0];
               }).ToArray();

            // Colors are taken in the same order as the states, so each pair's Value goes with the
            // state built from its Key. ColorStateList uses the first matching state, so a Key 0
            // pair matches everything and hides any pairs after it.
            var colorList = map.Select(kv => kv.Value).ToArray();

            return new global::Android.Content.Res.ColorStateList(stateList, colorList);
        }

        /// <summary>
        /// Converts to HSV and multiplies only the value component by scale, leaving hue and
        /// saturation as they were.
        /// </summary>
        internal static Color ScaleLum(this Color color, float scale)
        {
            float[] hsv = new float[3];
            Color.ColorToHSV(color, hsv);
            hsv[2] = Math.Min(100, Math.Max(0, hsv[2] * scale));
            return Color.HSVToColor(hsv);
        }

        /// <summary>
        /// Same approach as ScaleLum, but it multiplies the saturation component instead.
        /// </summary>
        internal static Color ScaleSat(this Color color, float scale)
        {
            float[] hsv = new float[3];
            Color.ColorToHSV(color, hsv);
            hsv[1] = Math.Min(100, Math.Max(0, hsv[1] * scale));
            return Color.HSVToColor(hsv);
        }

        /// <summary>
        /// Resolves a Theme color attribute to a color.
        /// </summary>
        internal static Color Resolve(int attr, Context context = null)
        {
            var typevalue = new TypedValue();

            // Uses the application context when none is given; the final true makes the theme
            // follow references to their final value.
            if ((context ?? global::Android.App.Application.Context).Theme.ResolveAttribute(attr, typevalue, true))
            {
                // Integer-typed results, which include color literals, carry the color directly in
                // Data.
                if (typevalue.Type >= DataType.FirstInt && typevalue.Type <= DataType.LastInt)
                {
                    return new Color(typevalue.Data);
                }
                // A string-typed result is read as a color resource through its ResourceId.
                if (typevalue.Type == DataType.String)
                {
                    return global::Android.App.Application.Context.Resources.GetColor(typevalue.ResourceId);
                }
            }

            // An unresolved attribute or any other value type gives default(Color).
            return default(Color);
        }

        internal static global::Android.Content.Res.ColorStateList GetColorStateList(Color normal, Color pressed, Color disabled)
        {
            // States are checked in order: disabled (the negated enabled attribute) first, then
            // checked, which gets the pressed color, then the empty set for everything else. A
            // disabled view therefore shows the disabled color even when it is checked.
            var states = new int[3][];
            states[0] = new int[] { -global::Android.Resource.Attribute.StateEnabled };
            var colors = new int[3];
            colors[0] = disabled;
            states[1] = new int[] { global::Android.Resource.Attribute.StateChecked };
            colors[1] = pressed;
            states[2] = new int[0];
            colors[2] = normal;

            return new global::Android.Content.Res.ColorStateList(states, colors);
        }
        #endregion

        /// <summary>
        /// Gets the primary color.
        /// </summary>
        /// <returns>The primary color.</returns>
        internal static Color GetPrimaryColor(Style app = null)
        {
            // Candidate keys are tried in this order. The first visible color with luminance below
            // 170 wins, so a light color is skipped in favor of a later, darker one.
            string[] keys = { StringTable.Get(83265), StringTable.Get(84273), StringTable.Get(92247), StringTable.Get(83047), StringTable.Get(92210), StringTable.Get(107069) };
            Color result = Color.Transparent;
            // With no style given, one is built from a null palette.
            app = app ?? new Style((PaletteOld)null);

            foreach (var k in keys)
            {
                // A key the style lacks comes back as the transparent fallback, and the alpha
                // check below skips it.
                var s = app.GetColor(k, Color.Transparent);
                if (s.A > 0)
                {
                    if (
                        AndroidExtensions.Luminance(s) < 170)
                    {
                        result = s;
                        break;
                    }
                }
            }

            if (result.A < 0)
            {
                result = Color.Transparent;
            }

            // If no key passes both checks, the transparent starting value is returned.
            return result;
        }
    }
    #endregion
}
