namespace A
{
    using System.Net;
    using System.Linq;
    using System.Text;
    using Android.Views;
    using Android.Widget;
    using Android.Util;
    using Pelvedor;
    using System.IO;
    using System;

    internal static class ViewLayoutHelper
    {
        /// <summary>
        /// The width is read once, on first use, and kept for the rest of the process, so later
        /// rotations do not change it.
        /// </summary>
        private static readonly System.Lazy<float> ScreenWidth =
            new System.Lazy<float>(() => Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels);

        private static readonly StringBuilder Builder = new StringBuilder();

        internal static float ToPixels(float value, ComplexUnitType unit = ComplexUnitType.Dip)
        {
            return TypedValue.ApplyDimension(unit, value, AD.W.Resources.DisplayMetrics);
        }

        internal static int ScaleToScreenWidth(int value)
        {
            // Scales a value given for a 320-unit-wide layout to the real screen width, rounding
            // half up. With a 1080-pixel screen, 100 gives 100 / 320 * 1080 + 0.5 = 338.
            return (int)((value / 320f) * ScreenWidth.Value + 0.5f);
        }

        internal static void ApplyImageLayout(ImageView image, DWPadding padding, DWAlignment alignment, FrameLayout.LayoutParams layoutParams)
        {
            if (image != null)
            {
                image.SetAdjustViewBounds(true);
                // layoutParams is used without a null check, unlike in ApplyLayout. The margins
                // are set before the parameters are assigned to the image.
                layoutParams.SetMargins(padding.Left, padding.Top, padding.Right, padding.Bottom);
                image.LayoutParameters = layoutParams;
                switch (alignment)
                {
                    // Hide only sets visibility; the margins and layout parameters above are still
                    // applied.
                    case DWAlignment.Hide:
                        image.Visibility = ViewStates.Gone;
                        break;
                    case DWAlignment.ScaleToFill:
                    case DWAlignment.ScaleAspectFit:
                    case DWAlignment.ScaleAspectFill:
                        image.SetScaleType(ToScaleType(alignment, ImageView.ScaleType.FitCenter));
                        var parent = image.GetParent();
                        // With the scale alignments, the parent is set to clip its children so a
                        // cropped or stretched image does not draw outside it.
                        parent.NotDestroyed(ClipChildren);
                        break;
                    default:
                        // For any other alignment the image keeps its natural size, and gravity
                        // inside the FrameLayout decides where it sits.
                        layoutParams.Gravity = ToGravity(alignment);
                        image.SetScaleType(ImageView.ScaleType.FitCenter);
                        if (image is DWImageView)
                            (image as DWImageView).ImageScaleType = MRT.ZJ ? DWImageView.PB.Z : DWImageView.PB.W;
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the same object it was given. A null padding leaves the existing margins as they
        /// are.
        /// </summary>
        internal static ViewGroup.LayoutParams ApplyLayout(LinearLayout.LayoutParams layoutParams, DWPadding padding, DWAlignment alignment, GravityFlags fallback = GravityFlags.Center)
        {
            if (layoutParams != null)
            {
                if (padding != null)
                    layoutParams.SetMargins(padding.Left, padding.Top, padding.Right, padding.Bottom);
                layoutParams.Gravity = ToGravity(alignment, fallback);
            }
            return layoutParams;
        }

        internal static ViewGroup.LayoutParams ApplyLayout(FrameLayout.LayoutParams layoutParams, DWPadding padding, DWAlignment alignment, GravityFlags fallback = GravityFlags.Center)
        {
            if (layoutParams != null)
            {
                if (padding != null)
                    layoutParams.SetMargins(padding.Left, padding.Top, padding.Right, padding.Bottom);
                layoutParams.Gravity = ToGravity(alignment, fallback);
            }
            return layoutParams;
        }

        /// <summary>
        /// Every corner and edge value is combined with centring on the other axis. Alignments with
        /// no gravity, such as the scale values, return fallback.
        /// </summary>
        internal static GravityFlags ToGravity(DWAlignment alignment, GravityFlags fallback = GravityFlags.Center)
        {
            switch (alignment)
            {
                case DWAlignment.Bottom:
                    return GravityFlags.Bottom | GravityFlags.CenterHorizontal;
                case DWAlignment.BottomLeft:
                    return GravityFlags.Bottom | GravityFlags.Left;
                case DWAlignment.BottomRight:
                    return GravityFlags.Bottom | GravityFlags.Right;
                case DWAlignment.Center:
                    return GravityFlags.Center;
                case DWAlignment.Left:
                    return GravityFlags.CenterVertical | GravityFlags.Left;
                case DWAlignment.Right:
                    return GravityFlags.CenterVertical | GravityFlags.Right;
                case DWAlignment.Top:
                    return GravityFlags.Top | GravityFlags.CenterHorizontal;
                case DWAlignment.TopLeft:
                    return GravityFlags.Top | GravityFlags.Left;
                case DWAlignment.TopRight:
                    return GravityFlags.Top | GravityFlags.Right;
                default:
                    return fallback;
            }
        }
        internal static ImageView.ScaleType ToScaleType(DWAlignment alignment, ImageView.ScaleType fallback)
        {
            switch (alignment)
            {
                case DWAlignment.ScaleToFill:
                    return ImageView.ScaleType.FitXy;
                case DWAlignment.ScaleAspectFill:
                    return ImageView.ScaleType.CenterCrop;
                case DWAlignment.ScaleAspectFit:
                    return ImageView.ScaleType.FitCenter;
                default:
                    return fallback;
            }
        }
        /// <summary>
        /// Unlike ToScaleType, this also maps edge alignments: Top and Left map to FitStart, Bottom
        /// and Right to FitEnd.
        /// </summary>
        internal static ImageView.ScaleType ToEdgeScaleType(DWAlignment alignment, ImageView.ScaleType fallback)
        {
            switch (alignment)
            {
                case DWAlignment.ScaleToFill:
                    return ImageView.ScaleType.FitXy;
                case DWAlignment.ScaleAspectFill:
                    return ImageView.ScaleType.CenterCrop;
                case DWAlignment.ScaleAspectFit:
                    return ImageView.ScaleType.FitCenter;
                case DWAlignment.Top:
                case DWAlignment.Left:
                    return ImageView.ScaleType.FitStart;
                case DWAlignment.Bottom:
                case DWAlignment.Right:
                    return ImageView.ScaleType.FitEnd;
                default:
                    return fallback;
            }
        }
        public static void D()
        {
        }
        internal static string[] ToSnakeCaseAll(string[] values)
        {
            return values.Select(ConvertName).ToArray();
        }

        private static void ClipChildren(ViewGroup group)
        {
            group.SetClipChildren(true);
        }

        internal static string ToSnakeCase(string value)
        {
            if (string.IsNullOrEmpty(value)) return value;

            // Every call shares the one static builder, so the lock keeps concurrent calls from
            // mixing their output. The string is built before the lock is released.
            lock (Builder)
            {
                var builder = Builder.Clear();
                // A leading underscore is dropped. Every later underscore, and every character
                // that is not lower case, is written with a separator in front of it, so digits
                // get a separator as well.
                if (!value[0].Equals('_'))
                    builder.Append(value[0]);
                for (var i = 1; i < value.Length; i++)
                {
                    // An underscore becomes a separator, so a run of underscores becomes a run of
                    // separators.
                    if (value[i].Equals('_')) builder.Append(BWU.J(140838));
                    else if (char.IsLower(value, i)) builder.Append(value[i]);
                    else
                    {
                        builder.Append(BWU.J(140838));
                        builder.Append(char.ToLowerInvariant(value[i]));
                    }
                }

                return builder.ToString();
            }
        }

        internal static string FormatByteSize(long size)
        {
            string[] units = {
                    BWU.J(145904),
                    BWU.J(145907),
                    BWU.J(145912),
                    BWU.J(145917),
                    BWU.J(145922),
                    BWU.J(145927),
                    BWU.J(145932)
                };

            var unitIndex = 0;
            long fraction = 0;
            // The sign is taken off before scaling and handed to the format string as a separate
            // argument. long.MinValue stays negative after negation.
            var negative = size < 0;

            if (negative)
                size = -size;

            // Each pass divides by 1024 and keeps one decimal digit of the remainder: (size %
            // 1024) / 103 maps 0..1023 to 0..9. For 1536, the remainder 512 gives 512 / 103 = 4
            // and size becomes 1, so the parts are 1 and 4. A value of exactly 1024 does not enter
            // the loop and stays in the first unit.
            while (size > 1024 && unitIndex < units.Length)
            {
                fraction = ((size % 1024) / 103);
                size /= 1024;
                unitIndex++;
            }

            var fm = string.Format(BWU.J(145937), size, fraction, units[unitIndex], negative ? BWU.J(145972) : string.Empty);

            return fm;
        }

        private static string ConvertName(string value)
        {
            return ToSnakeCase(value);
        }

        public static string D(string text, int maxLength)
        {
            // Texts shorter than maxLength, and any maxLength below 4, come back unchanged. A null
            // text throws here.
            if (text.Length < maxLength || maxLength < 4)
            {
                return text;
            }
            else
            {
                // The result keeps maxLength - 2 characters of the original and inserts a marker
                // at index maxLength / 2 - 1. For a 20-character text and maxLength 10, 12
                // characters are removed starting at index 4.
                return text.Remove(maxLength / 2 - 1, 2 + text.Length - maxLength).Insert(maxLength / 2 - 1, BWU.J(145975));
            }
        }

        public static string D(string text, bool alternative = false)
        {
            var empty = text ?? string.Empty;

            // A null text is treated as empty. The flag picks which set of characters is trimmed
            // from both ends.
            return empty.Trim((alternative ? BWU.J(145989) : BWU.J(145980)).ToCharArray());
        }

        /// <summary>
        /// Skips client-only and data-source nodes by walking up through their parents. The result
        /// is null if no ancestor qualifies.
        /// </summary>
        internal static XGT GetEffectiveNode(XGT node)
        {
            if (node == null)
                return null;
            else if (node.IsClientOnly || node.IsDataSource)
                return GetEffectiveNode(node.Parent);
            else
                return node;
        }
        /// <summary>
        /// Every failure while reading, including a missing response, yields an empty string
        /// instead of an exception.
        /// </summary>
        internal static string ReadResponseBody(this WebException exception)
        {
            try
            {
                return new StreamReader(exception.Response.GetResponseStream()).ReadToEnd();
            }
            catch
            {
            }
            return string.Empty;
        }
    }
    internal sealed class ItemViewCache<TItem>
    {
        internal System.Collections.Generic.IList<TItem> Items;

        internal System.Collections.Concurrent.ConcurrentDictionary<int, int> Positions =
            new System.Collections.Concurrent.ConcurrentDictionary<int, int>();

        internal System.Collections.Concurrent.ConcurrentDictionary<int, WeakReference<Android.Views.View>> Views =
            new System.Collections.Concurrent.ConcurrentDictionary<int, WeakReference<Android.Views.View>>();
    }
}
