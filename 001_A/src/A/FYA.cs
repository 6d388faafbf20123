/*
 * Holds stateless helpers. Elapsed-time text is built from ticks, spans or date pairs, and
 * alignment strings are turned into DWAlignment, which can be split into horizontal and vertical
 * parts and merged again. Other helpers find titles, title images and matching ancestors on BPA
 * widgets, check http(s) URLs and IPv4 addresses with regular expressions, and produce a SHA-256
 * hex digest. Every time overload funnels into J(long). The alignment merge first reduces each
 * input with the two single-axis reducers.
 */
using System;

using Pelvedor;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace A
{
	/// <summary>
	/// Implementation helper functions
	/// </summary>
	internal static class FYA
    {
        /// <summary>
        /// Format elapsed time
        /// </summary>
        /// <returns></returns>
        /// <param name="span">Span.</param>
        public static string J(TimeSpan span)
        {
            // Span ticks are already a long, so this goes straight to J(long).
            return FYA.J(span.Ticks);
        }

        /// <summary>
        /// Format elapsed time from number of ticks
        /// </summary>
        /// <returns>The string.</returns>
        /// <param name="ticks">Ticks.</param>
        public static string J(int ticks)
        {
            return FYA.J((long)ticks);
        }

        public static string J(DateTime from, DateTime to)
        {
            // The earlier value is always subtracted from the later one, so argument order does
            // not change the result.
            if (to > from)
            {
                return FYA.J(to - from);
            }
            return FYA.J(from - to);
        }

        /// <summary>
        /// Below 1 ms, the value is printed as a fraction of a millisecond; for example, 5000
        /// ticks prints "0.500ms".
        /// </summary>
        public static string J(long ticks)
        {
            // 1ミリ秒未満
            if (ticks < TimeSpan.TicksPerMillisecond)
            {
                return string.Format("{0:0.000}ms", ticks / (double)TimeSpan.TicksPerMillisecond);
            }
            // Integer division truncates, so 12,999 ticks count as 1 ms. Below 5000 ms the whole
            // milliseconds print, such as "1234ms".
            var milliseconds = ticks / TimeSpan.TicksPerMillisecond;
            if (milliseconds < 5000)
            {
                return string.Format("{0}ms", milliseconds);
            }
            // 1分未満
            if (milliseconds < 60000)
            {
                // 12,345 ms prints "12.3s". From one minute up, minutes and seconds print as
                // "2:5.0" for 125,000 ms, with the seconds not zero-padded.
                return string.Format("{0:0.0}s", milliseconds / 1000.0);
            }
            // その他
            return string.Format("{0}:{1:0.0}", milliseconds / 60000, milliseconds % 60000 / 1000.0);
        }


        public static string J(DateTime time)
        {
            // Measures from time to DateTime.UtcNow with raw ticks, so the text reflects real
            // elapsed time only when time holds UTC. A later time gives negative ticks, which land
            // in the sub-millisecond branch, such as -20,000 ticks printing "-2.000ms".
            return FYA.N(time.Ticks);
        }

        public static string N(int ticks)
        {
            return FYA.N((long)ticks);
        }

        public static string N(long ticks)
        {
            return FYA.J(DateTime.UtcNow.Ticks - ticks);
        }

        public static DWAlignment J(string value)
        {
            // デフォルトの配置を返す
            if (string.IsNullOrEmpty(value))
            {
                return DWAlignment.Default;
            }
            if (value.Equals("center", StringComparison.OrdinalIgnoreCase))
            {
                return DWAlignment.Center;
            }
            // Enum文字列解析
            DWAlignment result;
            // Enum.TryParse with ignoreCase accepts member names in any case, and numeric strings
            // as well.
            if (Enum.TryParse(value, true, out result))
            {
                return result;
            }
            // 数値による変換
            int index;
            // Reached only when the enum parse fails; a number accepted by WCA.O is cast straight
            // to DWAlignment.
            if (WCA.O(value, out index))
            {
                return (DWAlignment)index;
            }

            return DWAlignment.Default;
        }

        public static DWAlignment J(DWAlignment alignment)
        {
            // Keeps only the horizontal part: left variants become Left, right variants Right, and
            // Center, Top and Bottom become Center. Any other value gives Default.
            switch (alignment)
            {
                case DWAlignment.Left:
                case DWAlignment.TopLeft:
                case DWAlignment.BottomLeft:
                    {
                        return DWAlignment.Left;
                    }
                case DWAlignment.Right:
                case DWAlignment.TopRight:
                case DWAlignment.BottomRight:
                    {
                        return DWAlignment.Right;
                    }
                case DWAlignment.Center:
                case DWAlignment.Top:
                case DWAlignment.Bottom:
                    {
                        return DWAlignment.Center;
                    }
                default:
                    {
                        break;
                    }
            }
            return DWAlignment.Default;
        }

        public static DWAlignment N(DWAlignment alignment)
        {
            // Keeps only the vertical part: top variants become Top, bottom variants Bottom, and
            // Center stays Center. Everything else, including Left and Right, gives Default.
            switch (alignment)
            {
                case DWAlignment.Top:
                case DWAlignment.TopLeft:
                case DWAlignment.TopRight:
                    return DWAlignment.Top;

                case DWAlignment.Bottom:
                case DWAlignment.BottomLeft:
                case DWAlignment.BottomRight:
                    return DWAlignment.Bottom;

                case DWAlignment.Center:
                    return DWAlignment.Center;

                default:
                    break;
            }
            return DWAlignment.Default;
        }

        public static DWAlignment J(DWAlignment horizontal, DWAlignment vertical)
        {
            // Both inputs are reduced first, so corner values are accepted: horizontal TopLeft and
            // vertical BottomRight reduce to Left and Bottom, which gives BottomLeft.
            horizontal = FYA.J(horizontal);
            vertical = FYA.N(vertical);

            // A missing or centred vertical part yields the horizontal part alone, and the reverse
            // also holds, so horizontal Center with vertical Top gives Top. A corner results only
            // when both sides are set.
            if (DWAlignment.Default == vertical || DWAlignment.Center == vertical)
            {
                return horizontal;
            }
            if (DWAlignment.Default == horizontal || DWAlignment.Center == horizontal)
            {
                return vertical;
            }

            if (DWAlignment.Top == vertical)
            {
                if (DWAlignment.Left == horizontal)
                {
                    return DWAlignment.TopLeft;
                }
                if (DWAlignment.Right == horizontal)
                {
                    return DWAlignment.TopRight;
                }
            }
            if (DWAlignment.Bottom == vertical)
            {
                if (DWAlignment.Left == horizontal)
                {
                    return DWAlignment.BottomLeft;
                }
                if (DWAlignment.Right == horizontal)
                {
                    return DWAlignment.BottomRight;
                }
            }

            return DWAlignment.Default;

        }

        /// <summary>
        /// 表示するタイトルを取得する
        /// </summary>
        /// <param name="widget"></param>
        /// <returns></returns>
        internal static string J(BPA widget)
        {
            if (widget == null)
            {
                return string.Empty;
            }
            // A widget counts as root when it has no parent or its parent has none, so the top two
            // levels are treated alike.
            var isRoot = (widget.Parent == null || widget.Parent.Parent == null);
            if (isRoot)
            {
                // For those levels, ShowTitle false on GTA.MitaDex.NA hides the title; when NA is
                // null this check is skipped.
                if (GTA.MitaDex.NA != null)
                {
                    if (!GTA.MitaDex.NA.ShowTitle)
                    {
                        return string.Empty;
                    }
                }
            }
            // Otherwise the title shows when WCA.I returns true for the ZL.vf result for
            // "show_title" with true. The caption then goes through HMA.T and HMA.V, and a null
            // from them becomes an empty string.
            return (WCA.I(ZL.vf("show_title", widget), true) ? (HMA.V(HMA.T(widget.Caption)) ?? string.Empty) : string.Empty);
        }


        internal static bool J(BPA widget, Guid widgetId, bool includeClientOnly)
        {
            YEA.J("FA#J(WDWidget, string) wdWidget is null.", widget);
            YEA.J("FA#J(WDWidget, string) widgetId is null.", widgetId);

            // The search starts at the parent, so the widget's own id is never compared. It ends
            // with false at the first ancestor that is missing or has a blank WidgetId.
            var parent = widget.Parent;
            if (parent == null || string.IsNullOrWhiteSpace(parent.WidgetId))
            {
                return false;
            }

            // Guid.ToString gives the hyphenated form, and the ordinal case-insensitive compare
            // lets stored ids in either case match. A matching client-only ancestor is passed over
            // unless includeClientOnly is true, and the search goes on above it.
            if (parent.WidgetId.Equals(widgetId.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                if (includeClientOnly || !includeClientOnly && !parent.IsClientOnly)
                {
                    return true;
                }
            }

            return FYA.J(parent, widgetId, includeClientOnly);
        }

        /// <summary>
        /// WDWidgetの親を再帰的に取得する
        /// </summary>
        /// <returns>The predicate.</returns>
        /// <param name="widget">WD widget.</param>
        /// <param name="predicate">Function.</param>
        internal static BPA J(BPA widget, Func<BPA, bool> predicate)
        {
            if (null == widget || null == predicate)
            {
                // エラー
                return null;
            }
            // 親がいなくなるまで巡回
            var parent = widget;
            // Unlike the Guid search, the widget itself is tested first. The walk stops with null
            // at the first widget whose Widget value is null or empty, even if higher ancestors
            // exist.
            while (parent != null && !string.IsNullOrEmpty(parent.Widget))
            {
                if (predicate(parent))
                {
                    return parent;
                }
                // 次の親を探す
                parent = parent.Parent;
            }
            // 無
            return null;
        }


        /// <summary>
        /// WDWidgetのタイトルイメージを取得する
        /// </summary>
        /// <returns>The title image URL.</returns>
        /// <param name="widget">WD widget.</param>
        internal static string N(BPA widget)
        {
            if (widget == null)
            {
                return string.Empty;
            }
            var isRoot = (widget.Parent == null || widget.Parent.Parent == null);
            var titleImage = widget.WL.uu("title_image");

            // Only root-level widgets without a title image of their own fall back to
            // GTA.MitaDex.NA.TitleImage. Deeper widgets return their own value, which may be null
            // or empty.
            if (isRoot)
            {
                if (string.IsNullOrEmpty(titleImage))
                {
                    if (GTA.MitaDex.NA != null)
                    {
                        titleImage =  GTA.MitaDex.NA.TitleImage;
                    }
                }
            }
            return titleImage;
        }


        /// <summary>
        /// On a match, out match receives the whole matched URL, so http and https URLs that match
        /// return true.
        /// </summary>
        internal static bool J(string url, out string match)
        {
            string result = string.Empty;
            try
            {
                // The pattern is anchored at both ends, so the whole input must form an http or
                // https URL. The pattern runs twice, once to test and once to read group 0.
                var validationPattern = @"^http(s?)\:\/\/[0-9a-zA-Z]([-.\w]*[0-9a-zA-Z])?(:(0-9)*)*(\/?)([a-zA-Z0-9\-\.\?\,\'\/\\\+&amp;%\$#_]*)?$";
                if (Regex.IsMatch(url, validationPattern))
                {
                    result = Regex.Match(url, validationPattern).Groups[0].Value;
                }               
            }
            catch (Exception ex)
            {
                // A null url makes Regex throw, and the error is logged through WDA.R. match is
                // then reset to empty, so the method returns false instead of throwing.
                WDA.R("PA#IsValidUrl({0}) => checklol : [{1}] / Error : '{2}'", new object[] { url, result, ex.ToString() });
                result = string.Empty;
            }
            match = result;
            return (!string.IsNullOrEmpty(match));
        }


        /// <summary>
        /// IP(v4)アドレス形式か検証する
        /// </summary>
        /// <returns></returns>
        /// <param name="address">Address.</param>
        internal static bool N(string address, out string match)
        {
            string result = string.Empty;
            try
            {
                // Accepts an optional http or https prefix and four dot-separated octets from 0 to
                // 255, each allowing leading zeros. An optional colon with one to five digits and
                // optional trailing slashes may follow.
                var validationPattern = @"^(http(s?)://)?(0*(1?[0-9]{1,2}|2([0-4][0-9]|5[0-5]))\.)(0*(1?[0-9]{1,2}|2([0-4][0-9]|5[0-5]))\.){2}0*(1?[0-9]{1,2}|2([0-4][0-9]|5[0-5]))(\:[0-9]{1,5})?(/*)?$";
                if (Regex.IsMatch(address, validationPattern))
                {
                    result = Regex.Match(address, validationPattern).Groups[0].Value;
                }
            }
            catch (Exception ex)
            {
                // As with the URL check, any exception is logged and turns into an empty match and
                // a false result.
                WDA.R("PA#IsValidIpAddress({0}) => checkpass : [{1}] / Error : '{2}'", new object[] { address, result, ex.ToString() });
                result = string.Empty;
            }
            match = result;
            return (!string.IsNullOrEmpty(match));
        }

        internal static string W(string text)
        {
            // Hashes the UTF-8 bytes of text with SHA-256 and returns 64 lowercase hex characters,
            // two per byte. A null text makes GetBytes throw.
            var sha256 = new SHA256Managed();
            var passBytes = System.Text.Encoding.UTF8.GetBytes(text);
            var passBytesHash = sha256.ComputeHash(passBytes);
            var passHash = string.Empty;
            foreach (var b in passBytesHash)
            {
                passHash += b.ToString("x2");
            }
            return passHash;
        }
    }
}
