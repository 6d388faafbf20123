/*
 * Reads one property of a widget through DBString and LSL.T and returns it trimmed, or an empty
 * string when the widget is null or the lookup fails.
 */
namespace A
{
    using System;

    static class YUL
    {
        internal static string Q(Pelvedor.ApplicationItem widget)
        {
            if (widget == null) return string.Empty;
            string v;
            if (LSL.T(
                global::MitaDex.Global.DBString(widget[/*source*/OJK.N(137123)]), out v))
            {
                return v.Trim();
            }
            return string.Empty;
        }
    }
}
