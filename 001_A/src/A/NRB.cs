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

            // A missing or null NAME value yields an empty string after trimming, like a null
            // item.
            return ZRI.amv(item["NAME"]).Trim();
        }

        internal static string U(Pelvedor.ApplicationItem item)
        {
            if (null == item)
            {
                return string.Empty;
            }

            return ZRI.amv(item["LogoutResponseAction"]).Trim();
        }

        internal static string I(Pelvedor.ApplicationItem item)
        {
            if (null == item)
            {
                return string.Empty;
            }

            return ZRI.amv(item["IMAGE"]).Trim();
        }
    }
}
