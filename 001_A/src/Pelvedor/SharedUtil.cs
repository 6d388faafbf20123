/*
 * Gathers small helpers. They produce readable duration text, parse DWAlignment values and split
 * and recombine their horizontal and vertical parts, and look up titles and navbar logos for
 * ApplicationItem pages, falling back on the app-wide AppData.MitaDex.DreamApp settings. Others
 * search the ApplicationItem ancestor chain, extract video ids from Youtube and Vimeo links, and
 * compute a hex SHA-256 digest. The Duration and DurationSince overloads all lead into
 * Duration(long), which takes ticks of 100 ns. A page counts as an app start page when it has no
 * parent or no grandparent.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Android.Widget;
using Android.Content;
using Pelvedor.IoC;
using Pelvedor.Services;
using Android.Graphics;
using System.Net.Security;

namespace Pelvedor
{
    internal static class SharedUtil
    {
        public static string Duration(TimeSpan value)
        {
            return Duration(value.Ticks);
        }

        public static string Duration(int duration)
        {
            return Duration((long)duration);
        }

        /// <summary>
        /// Takes the absolute difference, so the order of the two arguments does not matter.
        /// </summary>
        public static string Duration(DateTime start, DateTime finish)
        {
            if (finish > start)
            {
                return Duration(finish - start);
            }
            else
            {
                return Duration(start - finish);
            }
        }

        /// <summary>
        /// Picks a unit by size. 2500 ticks give "250us", 12345678 ticks (1234 ms) give "1234ms",
        /// and 123456789 ticks (12345 ms) give "12.3s". 1250000000 ticks (125000 ms) give "2m
        /// 5.0s". Negative input always falls into the microsecond branch, and the F1 decimal
        /// separator follows the current culture.
        /// </summary>
        public static string Duration(long duration)
        {
            // 1 ticks = 100ns

            if (duration < 10000)
            {
                // < 1000us
                return string.Format("{0}us", (int)(duration / 10));
            }

            long durationMs = duration / 10000;
            if (durationMs < 5000)
            {
                // < 5000ms
                return string.Format("{0}ms", durationMs);
            }
            else if (durationMs < 60000)
            {
                // < 1m
                return string.Format("{0:F1}s", durationMs / 1000.0);
            }

            // minute(s)
            return string.Format("{0}m {1:F1}s", durationMs / 60000, (durationMs % 60000) / 1000.0);
        }

        /// <summary>
        /// The value's ticks are compared with DateTime.UtcNow without conversion, so the start
        /// time must be in UTC for the result to be right.
        /// </summary>
        public static string DurationSince(this DateTime value)
        {
            return DurationSince(value.Ticks);
        }

        public static string DurationSince(int ticks)
        {
            return DurationSince((long)ticks);
        }

        public static string DurationSince(long ticks)
        {
            return Duration(DateTime.UtcNow.Ticks - ticks);
        }

        /// <summary>
        /// An empty value gives Default, "middle" is an alias for Center, and enum names match
        /// case-insensitively. Enum.TryParse also accepts numeric strings and comma lists, so the
        /// integer fallback only sees text that Enum.TryParse rejects. The integer cast keeps
        /// values that name no member.
        /// </summary>
        public static DWAlignment AlignmentFromString(this string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return DWAlignment.Default;
            }

            if (value.Equals("middle", StringComparison.OrdinalIgnoreCase))
            {
                return DWAlignment.Center;
            }

            DWAlignment alignment;
            if (Enum.TryParse<DWAlignment>(value, true, out alignment))
            {
                return alignment;
            }

            int intValue;
            if (Validation.TryParseInt(value, out intValue))
            {
                return (DWAlignment)intValue;
            }

            return DWAlignment.Default;
        }

        /// <summary>
        /// Reduces an alignment to its horizontal part. Corners keep their side, while Top, Bottom
        /// and Center become Center; anything else, including Default, gives Default.
        /// </summary>
        public static DWAlignment HorizontalAlignment(this DWAlignment align)
        {
            switch (align)
            {
                case DWAlignment.Left: return DWAlignment.Left;
                case DWAlignment.TopLeft: return DWAlignment.Left;
                case DWAlignment.BottomLeft: return DWAlignment.Left;

                case DWAlignment.Right: return DWAlignment.Right;
                case DWAlignment.TopRight: return DWAlignment.Right;
                case DWAlignment.BottomRight: return DWAlignment.Right;

                case DWAlignment.Center: return DWAlignment.Center;
                case DWAlignment.Top: return DWAlignment.Center;
                case DWAlignment.Bottom: return DWAlignment.Center;
            }

            return DWAlignment.Default;
        }

        /// <summary>
        /// Reduces an alignment to its vertical part. Plain Left and Right have no case here and
        /// give Default, while Top, Bottom and Center keep their value.
        /// </summary>
        public static DWAlignment VerticalAlignment(this DWAlignment align)
        {
            switch (align)
            {
                case DWAlignment.TopLeft: return DWAlignment.Top;
                case DWAlignment.BottomLeft: return DWAlignment.Bottom;

                case DWAlignment.TopRight: return DWAlignment.Top;
                case DWAlignment.BottomRight: return DWAlignment.Bottom;

                case DWAlignment.Center: return DWAlignment.Center;
                case DWAlignment.Top: return DWAlignment.Top;
                case DWAlignment.Bottom: return DWAlignment.Bottom;
            }

            return DWAlignment.Default;
        }

        /// <summary>
        /// Takes the horizontal part of hor and the vertical part of ver and merges them. A zero or
        /// Center vertical part returns the horizontal part alone; next, a zero or Center
        /// horizontal part returns the vertical part; otherwise a corner is built. For example, hor
        /// TopLeft and ver BottomRight reduce to Left and Bottom and give BottomLeft, while hor
        /// Center and ver Top give Top.
        /// </summary>
        public static DWAlignment CombineAlignment(DWAlignment hor, DWAlignment ver)
        {
            hor = HorizontalAlignment(hor);
            ver = VerticalAlignment(ver);

            if (ver == default(DWAlignment) || ver == DWAlignment.Center)
            {
                return hor;
            }

            if (hor == default(DWAlignment) || hor == DWAlignment.Center)
            {
                return ver;
            }

            if (ver == DWAlignment.Top)
            {
                if (hor == DWAlignment.Left)
                {
                    return DWAlignment.TopLeft;
                }
                else if (hor == DWAlignment.Right)
                {
                    return DWAlignment.TopRight;
                }
            }

            if (ver == DWAlignment.Bottom)
            {
                if (hor == DWAlignment.Left)
                {
                    return DWAlignment.BottomLeft;
                }
                else if (hor == DWAlignment.Right)
                {
                    return DWAlignment.BottomRight;
                }
            }

            return DWAlignment.Default;
        }

        internal static string GetDisplayTileForAppitem(this ApplicationItem ApplicationItem)
        {
            if (ApplicationItem == null)
                return String.Empty;

            // When either parent or parent of parent is not set, then it is a start page for an app, and it is hidden
            if ((ApplicationItem.Parent == null || ApplicationItem.Parent.Parent == null) && AppData.MitaDex.DreamApp != null && !AppData.MitaDex.DreamApp.ShowTitle)
                return String.Empty;

            // The theme's ShowTitle value is parsed with true as its default. The caption is
            // HTML-decoded and stripped of tags before it is shown.
            if (Validation.TryParseBoolDefault(Theme.GetValueAsString("ShowTitle", ApplicationItem), true))
                return ApplicationItem.Caption.HtmlDecode().RemoveHtmlTags() ?? String.Empty;

            return string.Empty;
        }

        /// <summary>
        /// Checks only ancestors, not instance itself, recursing upward. The walk returns false at
        /// the first ancestor whose WidgetId is blank, even if a matching ancestor lies above it.
        /// WidgetId is compared case-insensitively with the Guid's default hyphenated text. With
        /// skipClientOnlyItems set, a matching client-only parent is passed over and the search
        /// goes on above it.
        /// </summary>
        internal static bool HasParentOfWidgetType(ApplicationItem instance, Guid widgetId, bool skipClientOnlyItems)
        {
            Arg.NotNull("instance", instance);
            Arg.NotNullOrEmpty("widgetId", widgetId);

            ApplicationItem parent = instance.Parent;

            if (parent == null || string.IsNullOrWhiteSpace(parent.WidgetId))
                return false;

            if (parent.WidgetId.Equals(widgetId.ToString(), StringComparison.OrdinalIgnoreCase) && (!skipClientOnlyItems || (skipClientOnlyItems && !parent.IsClientOnly)))
            {
                return true;
            }

            return HasParentOfWidgetType(parent, widgetId, skipClientOnlyItems);
        }

        /// <summary>
        /// Tests start itself first, then its ancestors. It stops with null at the first item whose
        /// Widget is empty, so an item without a widget cuts off everything above it.
        /// </summary>
        internal static ApplicationItem FindParent(this ApplicationItem start, Func<ApplicationItem, bool> condition)
        {
            if (start == null || condition == null)
            {
                return null;
            }

            // Loop the ancestors of start, and return the first one
            // that fullfils condition.

            for (ApplicationItem item = start; item != null && !String.IsNullOrEmpty(item.Widget); item = item.Parent)
            {
                if (condition(item))
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the navbar logo image for the appitem. It is checked if the appitem is a starting page, if it is this image
        /// is overwritten with the image of the dreamapp.
        /// </summary>
        /// <returns>The image to display in the navbar.</returns>
        /// <param name="ApplicationItem">App item.</param>
        internal static string GetNavbarLogoImageForAppitem(ApplicationItem ApplicationItem)
        {
            // The page's own NavigationBarLogo style value takes precedence. Only a start page
            // without such a value takes the DreamApp title image; otherwise the style's value is
            // returned as is.
            if (ApplicationItem == null)
                return string.Empty;

            // Check if it is startpage of app
            bool isStartPage = ApplicationItem.Parent == null || ApplicationItem.Parent.Parent == null;

            // First check if the navbar logo is entered
            string logoImage = ApplicationItem.Style.GetValueAsString("NavigationBarLogo");

            // If navbar logo is empty and it is a startpage, then display logo of the whole app
            if (isStartPage && string.IsNullOrEmpty(logoImage) && AppData.MitaDex.DreamApp != null)
                logoImage = AppData.MitaDex.DreamApp.TitleImage;

            return logoImage;
        }

        internal static bool GetVideoIDFromYoutubeUrl(string url, out string videoid)
        {
            string id = string.Empty;
            try
            {
                // Captures the 11 characters that follow youtu.be/, youtube.com/v/, /e/ or
                // /embed/, any two path segments, or a v= query parameter. The capture stops at a
                // quote, &, ?, / or space.
                string pattern = @"(?:youtube\.com\/(?:[^\/]+\/.+\/|(?:v|e(?:mbed)?)\/|.*[?&]v=)|youtu\.be\/)([^""&?\/ ]{11})";
                if (System.Text.RegularExpressions.Regex.IsMatch(url, pattern))
                {
                    id = System.Text.RegularExpressions.Regex.Match(url, pattern).Groups[1].Value;
                }
            }
            catch (Exception ex)
            {
                // A null url makes Regex throw; the error is logged, and the method returns false
                // with an empty id.
                Log.Warning("Error while parsing youtube url '{0}' to video id '{1}'. Error: '{2}'", url, id, ex.ToString());
                id = string.Empty;
            }
            videoid = id;
            return !string.IsNullOrEmpty(videoid);
        }

        internal static bool GetVideoIDFromVimeoUrl(string url, out string videoid)
        {
            string id = string.Empty;
            try
            {
                // Captures the run of digits right after vimeo.com/ or after a later / or #. The
                // greedy prefix prefers the last such position that is followed by digits.
                string pattern = @"vimeo\.com/(?:.*#|.*/)?([0-9]+)";

                if (System.Text.RegularExpressions.Regex.IsMatch(url, pattern))
                {

                    id = System.Text.RegularExpressions.Regex.Match(url, pattern).Groups[1].Value;
                }
            }
            catch (Exception ex)
            {
                Log.Warning("Error while parsing vimeo url '{0}' to video id '{1}'. Error: '{2}'", url, id, ex.ToString());
                id = string.Empty;
            }

            videoid = id;
            return !string.IsNullOrEmpty(videoid);
        }

        /// <summary>
        /// Hashes the UTF-8 bytes and writes each byte as two lowercase hex digits, giving a
        /// 64-character string. A null input throws from GetBytes.
        /// </summary>
        internal static string SHA256Hash(string inputValue)
        {
            SHA256Managed crypt = new SHA256Managed();
            Byte[] crypto = crypt.ComputeHash(Encoding.UTF8.GetBytes(inputValue));
            string hashValue = string.Empty;
            foreach (byte bit in crypto)
            {
                hashValue += bit.ToString("x2");
            }

            return hashValue;
        }
    }
}
