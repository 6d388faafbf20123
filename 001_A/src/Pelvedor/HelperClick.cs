using System;
using global::Android.Text;
using global::Android.Text.Style;

namespace Pelvedor
{
    /// <summary>
    /// Helpers for the links of a text.
    /// </summary>
    internal static class HelperClick
    {
        /// <summary>
        /// Returns a copy of the text in which each URLSpan is replaced by the span that replace makes of
        /// it, over the same range and with the same flags (the video detail screens make ClickableStrings
        /// so that a tapped link opens in the app). A null span from replace leaves the link as it was.
        /// </summary>
        internal static SpannableString ReplaceSpans<TSpan>(SpannableString text, Func<URLSpan, TSpan> replace)
            where TSpan : Java.Lang.Object
        {
            if (text == null)
                return null;
            var result = new SpannableString(text);
            foreach (var found in result.GetSpans(0, result.Length(), Java.Lang.Class.FromType(typeof(URLSpan))))
            {
                var link = (URLSpan)found;
                var span = replace(link);
                if (span == null)
                    continue;
                int start = result.GetSpanStart(link);
                int end = result.GetSpanEnd(link);
                var flags = result.GetSpanFlags(link);
                result.RemoveSpan(link);
                result.SetSpan(span, start, end, flags);
            }
            return result;
        }
    }
}
