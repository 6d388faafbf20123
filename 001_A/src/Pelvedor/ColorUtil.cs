/*
 * Converts, mixes and derives Android colors, and builds ColorStateList objects from style and
 * theme colors. Hex parsing and formatting, alpha and HSV adjustments are standalone extension
 * methods. The lookups read named colors from a Style or an ApplicationItem's style, or resolve
 * theme attributes against a context. The state-list builders rely on Android choosing the first
 * state set that matches, so entries go from most specific to the catch-all empty set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Pelvedor.Droid;

namespace Pelvedor
{
    internal static class ColorUtil
    {
        /// <summary>
        /// Null or empty input gives the zero-valued default Color, which is fully transparent.
        /// Text that fails to parse is logged and gives opaque black.
        /// </summary>
        internal static Color FromHex(string hex)
        {
            if (hex.IsNullOrEmpty())
                return (default(Color));

            try
            {
                // Whitespace and any leading '#' are stripped before one '#' is added, so
                // "ff0000", "#ff0000" and " #ff0000" all parse as red.
                return global::Android.Graphics.Color.ParseColor((!string.IsNullOrEmpty(hex) ? "#" + hex.Trim().TrimStart('#') : "#ffffff"));
            }
            catch (Exception)
            {
                System.Log.Info("not a valid color: '{0}'", hex);
                return (global::Android.Graphics.Color.Black);
            }
        }

        internal static Color Color(this ApplicationItem item, string key)
        {
            return item.Style.Colors[key];
        }

        /// <summary>
        /// One to three keys are passed straight to the style's color indexer. An empty array or
        /// more than three keys yields black.
        /// </summary>
        internal static Color Color(this ApplicationItem item, params string[] keys)
        {
            switch (keys.Length)
            {
                case 1:
                    return item.Style.Colors[keys[0]];
                case 2:
                    return item.Style.Colors[keys[0], keys[1]];
                case 3:
                    return item.Style.Colors[keys[0], keys[1], keys[2]];
                default:
                    return global::Android.Graphics.Color.Black;
            }
        }

        /// <summary>
        /// The CSS form prints alpha in the 0-1 range that CSS rgba expects, e.g. 128 as 0.502.
        /// </summary>
        internal static string ToHex(this Color input, bool includeAlpha = true, bool forCss = false)
        {
            if (forCss)
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, "rgba({0},{1},{2},{3:0.###})", input.R, input.G, input.B, input.A / 255f);
            // The cast gives packed ARGB, so opaque red becomes "FFFF0000". Dropping alpha keeps
            // the last six digits, "FF0000".
            var hex = ((int)input).ToString("X8");
            return ("#" + (includeAlpha ? hex : hex.Substring(2, 6)));
        }

        /// <summary>
        /// Truncates toward zero and caps at 255 before narrowing to a byte.
        /// </summary>
        private static byte ToChannel(float v)
        {
            return (byte)Math.Min(255, (int)v);
        }

        /// <summary>
        /// Blends each channel linearly from cl1 at value 0 to cl2 at value 1, so red 0 and red 200
        /// at 0.5 give 100. A non-negative alpha replaces the blended alpha.
        /// </summary>
        internal static Color MixColor(this Color cl1, Color cl2, float value = 0.5f, int alpha = -1)
        {
            var a = ToChannel(alpha >= 0 ? alpha : (int)((cl2.A - cl1.A) * value) + cl1.A);
            return new Color(ToChannel((cl2.R - cl1.R) * value + cl1.R),
                ToChannel((cl2.G - cl1.G) * value + cl1.G),
                ToChannel((cl2.B - cl1.B) * value + cl1.B), a);
        }

        internal static Color FromAlpha(this Color input, int alpha)
        {
            return new Color(input.R, input.G, input.B, alpha);
        }

        internal static Color ColorWithAlpha(this Color input, int alpha)
        {
            return input.FromAlpha(alpha);
        }

        /// <summary>
        /// Maps a 0-1 fraction onto 0-255 by truncation, so 0.5 gives 127.
        /// </summary>
        internal static Color FromAlpha(this Color input, float alpha)
        {
            return input.FromAlpha((int)(255f * alpha));
        }

        internal static Color ColorWithAlpha(this Color input, float alpha)
        {
            return input.FromAlpha(alpha);
        }

        /// <summary>
        /// A key of 0 becomes an empty state set that matches every state, so such a pair belongs
        /// last.
        /// </summary>
        internal static ColorStateList CreateColorStateList(params KeyValuePair<int, int>[] states)
        {
            var statesSelect = states.Select(kvp => kvp.Key == 0 ? new int[] { } : new[] { kvp.Key }).ToArray();
            var colors = states.Select(kvp => kvp.Value).ToArray();
            return new ColorStateList(statesSelect, colors);
        }

        /// <summary>
        /// Scales the HSV value component by factor, and negative results are raised to zero. A
        /// factor of 0.5 roughly halves brightness while keeping hue and saturation.
        /// </summary>
        internal static Color FromBrightness(this Color color, float factor)
        {
            var hsv = new float[3];

            global::Android.Graphics.Color.ColorToHSV(color, hsv);

            hsv[2] = Math.Min(100, Math.Max(0f, hsv[2] * factor));

            return (global::Android.Graphics.Color.HSVToColor(hsv));
        }

        /// <summary>
        /// Works like FromBrightness on the saturation component, so a factor of 0 gives a gray of
        /// the same brightness.
        /// </summary>
        internal static Color FromSaturation(this Color color, float factor)
        {
            var hsv = new float[3];

            global::Android.Graphics.Color.ColorToHSV(color, hsv);

            hsv[1] = Math.Min(100, Math.Max(0f, hsv[1] * factor));

            return (global::Android.Graphics.Color.HSVToColor(hsv));
        }

        /// <summary>
        /// Takes the first color in key order that is visible (alpha above 0) and has luminance
        /// below 170, reading each from the given style or Style.Default. If none qualifies, the
        /// result is transparent.
        /// </summary>
        internal static Color GetPrimaryColor(Style style = null)
        {
            string[] keys = { "ThirdTextColor", "SelectionTextColor", "HeaderTextColor", "TextColor", "NavigationBarColor", "NavigationBarTextColor" };
            var primaryColor = global::Android.Graphics.Color.Transparent;
            style = style ?? Style.Default;
            foreach (var key in keys)
            {
                var color = style.ColorWithFallback(key, global::Android.Graphics.Color.Transparent);
                if (color.A > 0 && color.Luminance() < 170.0)
                {
                    primaryColor = color;
                    break;
                }
            }
            if (primaryColor.A < 0)
                primaryColor = global::Android.Graphics.Color.Transparent;
            return primaryColor;
        }

        internal static Color GetThemeAttrColor(int attr, global::Android.Content.Context context = null)
        {
            var value = new TypedValue();
            context = context ?? global::Android.App.Application.Context;
            // The true argument follows references to the final value. Data in the integer type
            // range, which includes color literals, is used directly. String data carries a
            // resource id that is loaded as a color, and anything else gives the default Color.
            if (context.Theme.ResolveAttribute(attr, value, true))
            {
                if (value.Type >= DataType.FirstInt && value.Type <= DataType.LastInt)
                    return new Color(value.Data);
                if (value.Type == DataType.String)
                    return global::Android.App.Application.Context.Resources.GetColor(value.ResourceId);
            }
            return (default(Color));
        }

        internal static ColorStateList GetColorStateList(Color @default, Color active, Color disabled)
        {
            // Order decides the result because the first matching set wins. A disabled item shows
            // the disabled color even when checked, and the empty set at the end catches
            // everything else.
            int[][] states = new int[3][];
            var colors = new int[3];

            states[0] = new int[] { -global::Android.Resource.Attribute.StateEnabled };
            colors[0] = (int)disabled;

            states[1] = new int[] { global::Android.Resource.Attribute.StateChecked };
            colors[1] = (int)active;

            states[2] = new int[] { };
            colors[2] = (int)@default;

            return new ColorStateList(states, colors);
        }
    }
}
