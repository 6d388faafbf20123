namespace Pelvedor
{
    public static class FacebookHelper
    {
        static string ApiVersion = "v2.9";
        /// <summary>
        /// Ensures the result begins with "v", adding it only when missing: "2.9" becomes "v2.9".
        /// </summary>
        public static string GetCurrentApiVersion()
        {
            if (ApiVersion.StartsWith("v")) return ApiVersion;
            return "v" + ApiVersion;
        }
    }
}
