/*
 * Stateless helpers used by widget code: readable durations, splitting DWAlignment values into
 * horizontal and vertical parts and joining them again, caption and title-image lookup with a
 * top-level fallback to QGI.MitaDex.VI, walks up the Pelvedor.ApplicationItem parent chain, regex
 * extraction of URL parts, and a SHA-256 hex digest. The duration overloads all feed into
 * FormatDuration(long), and CombineAlignment builds on the two Get*Alignment projections.
 */
using System;
using System.Text;
using Pelvedor;

namespace A 
{
    internal static class Utilities 
    {
        public static string FormatDuration(TimeSpan duration) 
        { 
            return Utilities.FormatDuration(duration.Ticks); 
        }
        public static string FormatDuration(int ticks) 
        { 
            return Utilities.FormatDuration((long)ticks); 
        }
        /// <summary>
        /// Argument order does not matter, because the larger value minus the smaller keeps the
        /// span non-negative.
        /// </summary>
        public static string FormatDuration(DateTime first, DateTime second) 
        { 
            if(second > first) 
            { 
                return Utilities.FormatDuration(second - first); 
            } 
            return Utilities.FormatDuration(first - second); 
        }
        public static string FormatDuration(long ticks) 
        { 
            // Ticks are 100 ns each, so anything under 10,000 ticks (1 ms) is shown in
            // microseconds, e.g. 5,000 ticks gives 500µs. Negative spans also land here.
            if(ticks < 10000L) 
            { 
                return string.Format(@"{0:N0}µs", (int)(ticks / 10L)); 
            } 
            long 
            milliseconds = ticks / 10000L; 
            if(milliseconds < 5000) 
            { 
                return string.Format(@"{0:N0}ms", milliseconds); 
            } 
            if(milliseconds < 60000) 
            { 
                // Between 5 and 60 seconds the fractional seconds are printed with the current
                // culture, e.g. 7,500 ms gives 7.5s.
                return string.Format(@"{0}s", milliseconds / 1000.0); 
            } 
            // From one minute up, e.g. 65,000 ms gives 1m 5s.
            return string.Format(@"{0}m {1}s", milliseconds / 60000, (milliseconds % 60000) / 1000.0); 
        }
        public static string FormatElapsedSince(DateTime start) 
        { 
            return Utilities.FormatElapsedSince(start.Ticks); 
        }
        public static string FormatElapsedSince(int startTicks) 
        { 
            return Utilities.FormatElapsedSince((long)startTicks); 
        }
        public static string FormatElapsedSince(long startTicks) 
        { 
            // Subtracts the raw start ticks from DateTime.UtcNow.Ticks without looking at the Kind
            // of the start value.
            return Utilities.FormatDuration(DateTime.UtcNow.Ticks - startTicks); 
        }
        public static DWAlignment ParseAlignment(string value) 
        { 
            if(string.IsNullOrEmpty(value)) 
            { 
                return DWAlignment.Default; 
            } 
            if(value.Equals("center", StringComparison.OrdinalIgnoreCase)) 
            { 
                return DWAlignment.Center; 
            } 
            DWAlignment
            alignment; 
            // Enum.TryParse matches names case-insensitively and also accepts numeric strings, so
            // Validation.TryParseInt below only sees input it rejects. That result is cast without
            // checking that it is a defined member.
            if(Enum.TryParse<DWAlignment>(value, true, out alignment)) 
            { 
                return alignment; 
            } 
            int 
            number; 
            if(Validation.TryParseInt(value, out number)) 
            { 
                return (DWAlignment)number; 
            } 
            return DWAlignment.Default; 
        }
        public static DWAlignment GetHorizontalAlignment(DWAlignment alignment) 
        { 
            // Keeps only the left, right or centre part. Center, Top and Bottom count as
            // horizontally centred, and any other value, including Default, gives Default.
            switch(alignment) 
            { 
                case DWAlignment.Left: 
                case DWAlignment.TopLeft: 
                case DWAlignment.BottomLeft: 
                     
                    return DWAlignment.Left; 
                case DWAlignment.Right: 
                case DWAlignment.TopRight: 
                case DWAlignment.BottomRight: 
                     
                    return DWAlignment.Right; 
                case DWAlignment.Center: 
                case DWAlignment.Top: 
                case DWAlignment.Bottom: 
                     
                    return DWAlignment.Center; 
            } 
            return DWAlignment.Default; 
        }
        public static DWAlignment GetVerticalAlignment(DWAlignment alignment) 
        { 
            // Keeps only the top, bottom or centre part. Left and Right have no vertical part and
            // give Default, like any other unlisted value.
            switch(alignment) 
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
            } 
            return DWAlignment.Default; 
        }
        public static DWAlignment CombineAlignment(DWAlignment horizontal, DWAlignment vertical) 
        { 
            // Only the horizontal part of the first argument and the vertical part of the second
            // are used. For example, TopRight with BottomLeft gives Right and Bottom, hence
            // BottomRight. A Default or Center on either side returns the other side alone.
            horizontal = Utilities.GetHorizontalAlignment(horizontal); 
            vertical = Utilities.GetVerticalAlignment(vertical); 
            if(DWAlignment.Default == vertical || DWAlignment.Center == vertical) 
            { 
                return horizontal; 
            } 
            if(DWAlignment.Default == horizontal || DWAlignment.Center == horizontal) 
            { 
                return vertical; 
            } 
            if(vertical == DWAlignment.Top) 
            { 
                if(horizontal == DWAlignment.Left) 
                { 
                    return DWAlignment.TopLeft; 
                } 
                if(horizontal == DWAlignment.Right) 
                { 
                    return DWAlignment.TopRight; 
                } 
            } 
            if(vertical == DWAlignment.Bottom) 
            { 
                if(horizontal == DWAlignment.Left) 
                { 
                    return DWAlignment.BottomLeft; 
                } 
                if(horizontal == DWAlignment.Right) 
                { 
                    return DWAlignment.BottomRight; 
                } 
            } 
            return DWAlignment.Default; 
        }
        internal static string GetCaption(Pelvedor.ApplicationItem widget) 
        { 
            if(null == widget) 
            { 
                return string.Empty; 
            } 
            // A widget with no parent or no grandparent counts as top level, and there the caption
            // is hidden when QGI.MitaDex.VI exists and its ShowTitle is false.
            if(null == widget.Parent || null == widget.Parent.Parent) 
            { 
                if(QGI.MitaDex.VI != null && (false == QGI.MitaDex.VI.ShowTitle)) 
                { 
                    return string.Empty; 
                } 
            } 
            // The theme's caption flag is read with true as the default. The caption is then
            // stripped of HTML tags and decoded, with null mapped to an empty string.
            if(Validation.TryParseBoolDefault(Theme.GetValueAsString(@"caption", widget), true)) 
            { 
                return DataExtensions.HtmlDecode(DataExtensions.RemoveHtmlTags(widget.Caption)) ?? string.Empty; 
            } 
            return string.Empty; 
        }
        internal static bool HasAncestor(Pelvedor.ApplicationItem widget, Guid ancestorId, bool includeClientOnly) 
        { 
            BHI.Q(@"widget", widget); 
            BHI.Q(@"guid", ancestorId); 
            Pelvedor.ApplicationItem 
            parent = widget.Parent; 
            // The walk ends at the first parent without a WidgetId, so ancestors above that parent
            // are never examined.
            if(null == parent || string.IsNullOrWhiteSpace(parent.WidgetId)) 
            { 
                return false; 
            } 
            // WidgetId is compared with the Guid's hyphenated ToString form, ignoring case.
            if(parent.WidgetId.Equals(ancestorId.ToString(), StringComparison.OrdinalIgnoreCase)) 
            { 
                // This test is equivalent to includeClientOnly or not IsClientOnly. An excluded
                // client-only match does not end the search, which goes on to the next parent.
                if(includeClientOnly || ( !includeClientOnly && !parent.IsClientOnly)) 
                { 
                    return true; 
                } 
            } 
            return Utilities.HasAncestor(parent, ancestorId, includeClientOnly); 
        }
        internal static Pelvedor.ApplicationItem FindWidget(Pelvedor.ApplicationItem widget, Func<Pelvedor.ApplicationItem, bool> predicate) 
        { 
            if(null == widget || null == predicate) 
            { 
                return null; 
            } 
            // Tests the starting widget itself before its parents and stops at the first item
            // whose Widget is empty, returning null if nothing matched.
            for(Pelvedor.ApplicationItem current = widget; null != current && !string.IsNullOrEmpty(current.Widget); current = current.Parent) 
            { 
                if(predicate(current)) 
                { 
                    return current; 
                } 
            } 
            return null; 
        }
        internal static string GetTitleImage(Pelvedor.ApplicationItem widget) 
        { 
            if(null == widget) 
            { 
                return string.Empty; 
            } 
            bool 
            isRoot = null == widget.Parent || null == widget.Parent.Parent ? true : false; 
            string 
            titleImage = widget.Style.GetValueAsString("titleImage"); 
            // Only top-level widgets, judged as in GetCaption, fall back to the VI title image
            // when their style gives none.
            if(isRoot && string.IsNullOrEmpty(titleImage)) 
            { 
                if(null != QGI.MitaDex.VI) 
                { 
                    titleImage = QGI.MitaDex.VI.TitleImage; 
                } 
            } 
            return titleImage; 
        }
        internal static bool TryGetUrlPath(string url, out string path) 
        { 
            string 
            result = string.Empty; 
            try 
            { 
                const
                string 
                pattern = @".+?:\/\/.+?(\/.+?)(?=[#\?;]|$)"; 
                if(System.Text.RegularExpressions.Regex.IsMatch(url, pattern)) 
                { 
                    result = System.Text.RegularExpressions.Regex.Match(url, pattern).Groups[1].Value; 
                } 
            } 
            catch(Exception 
                exception) 
            { 
                // Errors, such as a null url, are logged through CZ.J and become an empty path and
                // a false result.
                CZ.J("Error getting path for url:{0}:{1}:{2}", url, result, exception.ToString()); 
                result = string.Empty; 
            } 
            path = result; 
            return !string.IsNullOrEmpty(path); 
        }
        internal static bool TryGetUrlDomain(string url, out string domain) 
        { 
            string 
            result = string.Empty; 
            try 
            { 
                const
                string 
                pattern = @".+?:\/\/(?!www)(.+?)\/(?=.+?)"; 
                if(System.Text.RegularExpressions.Regex.IsMatch(url, pattern)) 
                { 
                    result = System.Text.RegularExpressions.Regex.Match(url, pattern).Groups[1].Value; 
                } 
            } 
            catch(Exception 
                exception) 
            { 
                CZ.J("Error getting domain for url:{0}:{1}:{2}", url, result, exception.ToString()); 
                result = string.Empty; 
            } 
            domain = result; 
            return !string.IsNullOrEmpty(domain); 
        }
        internal static string ComputeSha256(string text) 
        { 
            System.Security.Cryptography.SHA256Managed
            sha = new System.Security.Cryptography.SHA256Managed(); 
            byte[] 
            bytes = System.Text.Encoding.UTF8.GetBytes(text); 
            byte[] 
            hash = sha.ComputeHash(bytes);  
            string 
            hex = string.Empty; 
            foreach(byte 
                value in hash) 
            { 
                hex += value.ToString(@"x2"); 
            } 
            return hex; 
        }
    }
}
