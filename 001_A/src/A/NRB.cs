/*
 * Reads the NAME, LogoutResponseAction and IMAGE values of an application item, passing each
 * through MitaDex.Global.DBString and trimming it. A null item yields an empty string instead of a
 * lookup.
 */
namespace A
{
    internal static class NRB
    {
        internal static string N(Pelvedor.ApplicationItem item)
        {
            if (null == item)
            {
                return string.Empty;
            }

            return global::MitaDex.Global.DBString(item["NAME"]).Trim();
        }

        internal static string U(Pelvedor.ApplicationItem item)
        {
            if (null == item)
            {
                return string.Empty;
            }

            return global::MitaDex.Global.DBString(item["LogoutResponseAction"]).Trim();
        }

        internal static string I(Pelvedor.ApplicationItem item)
        {
            if (null == item)
            {
                return string.Empty;
            }

            return global::MitaDex.Global.DBString(item["IMAGE"]).Trim();
        }
    }
}
