/*
 * Gathers string constants: two regular expressions that pull image ids out of HTML src
 * attributes, and dotted keys grouped by prefix (system., preview., datalist., contact., event.,
 * pushnotification.). It also holds plain key names, a format string and two double constants.
 */
namespace A
{
    internal static class VPL
    {
        /// <summary>
        /// Matches src="/Images/?applicationId= followed by exactly 36 characters of any kind, then
        /// &amp; or &amp;amp;, then imageId=; the named group id captures a lowercase GUID-shaped
        /// value.
        /// </summary>
        internal const string H = "src=\"(/Images/\\?applicationId=.{36}(&amp;|&)imageId=(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";
        /// <summary>
        /// The greedy .* lets any prefix come before /api/Image/; the pattern then skips one path
        /// segment and captures the GUID-shaped segment after it as id.
        /// </summary>
        internal const string O = "src=\"(.*/api/Image/[^/]*/(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";
        /// <summary>
        /// Keys from here to R share the "system." prefix.
        /// </summary>
        public const string I = "system.image";
        public const string D = "system.documents";
        public const string V = "system.update";
        public const string C = "system.usage";
        public const string W = "system.webdesigner";
        public const string N = "system.oauth";
        public const string Q = "system.download";
        public const string Y = "system.liveview";
        public const string U = "system.serviceprovider";
        public const string X = "system.liveservice";
        public const string R = "system.https.api.v1";
        public const string T = "pelvedor.device";
        public const string J = "pelvedor.language.v3";
        public const string G = "preview.opacity";
        public const string Z = "preview.login";
        public const string HE = "preview.appcode";
        public const string EE = "datalist.activeitem";
        public const string LE = "datalist.activelist";
        /// <summary>
        /// Format string: string.Format with "list" gives "list.ActiveItemId".
        /// </summary>
        public const string OE = "{0}.ActiveItemId";
        public const string IE = "datalist.template";
        public const string ME = "pelvedor.browser.AllowOpenInBrowser";
        internal const string DE = "LinkedInUserId";
        internal const string PE = "LinkedInUserName";
        internal const string VE = "LinkedInUserProfileImageUrl";
        internal const string CE = "DidUserRegister";
        internal const string BE = "LinkedInUserProfile";
        /// <summary>
        /// Key name that begins with a double underscore, like the "__url" key.
        /// </summary>
        internal const string WE = "__qr_scan_filter";
        public const string SE = "FilterFields";
        public const string NE = "FilterOperators";
        public const string KE = "FilterValues";
        public const string FE = "ShakeTargetId";
        public const string QE = "ShakeTargetField";
        public const string YE = "EenIsGeen";
        public const string UE = "EenIsGeen.Initiator";
        internal const string XE = "TargetUserIdentifier";
        internal const string AE = "DidRegisterForExternalId";
        /// <summary>
        /// Contact field keys, followed by event field keys.
        /// </summary>
        internal const string RE = "contact.firstname";
        internal const string TE = "contact.middlename";
        internal const string JE = "contact.lastname";
        internal const string GE = "contact.organization";
        internal const string ZE = "contact.department";
        internal const string HL = "contact.phonenumber";
        internal const string EL = "contact.emailaddress";
        internal const string LL = "contact.website";
        internal const string OL = "contact.notes";
        internal const string IL = "event.title";
        internal const string ML = "event.notes";
        internal const string DL = "event.startdate";
        internal const string PL = "event.enddate";
        internal const string VL = "event.location";
        internal const string CL = "event.url";
        /// <summary>
        /// Push notification keys for the message and the application item id.
        /// </summary>
        internal const string BL = "pushnotification.message";
        internal const string WL = "pushnotification.applicationitemid";
        internal const double SL = 37.7577;

        internal const double KL = -122.4376;
    }
}
