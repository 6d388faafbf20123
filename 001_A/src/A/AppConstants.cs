/*
 * Keeps the app's shared constants in a partial static class, so other partial parts can add
 * members to the same AppConstants type. The constants are two regexes that capture an image GUID
 * from HTML src attributes, module names, and keys for device, language, preview, list state,
 * filters, LinkedIn, contacts, events and push notifications, plus a default coordinate pair.
 * Because they are const, every use compiles the value in, so a change needs a rebuild of every
 * user.
 */
namespace A
{
    internal static partial class AppConstants
    {
        /// <summary>
        /// This is a regular string literal, so each backslash-quote becomes a quote and the
        /// doubled backslash reaches the regex as a single one, which makes the ? literal. The
        /// pattern matches src="/Images/?applicationId= plus any 36 characters, then
        /// &amp;amp;imageId= or &amp;imageId=, then the id group of 8-4-4-4-12 lowercase letters or
        /// digits. An uppercase GUID fails unless the match is case-insensitive.
        /// </summary>
        internal const string LegacyImageSourcePattern = "src=\"(/Images/\\?applicationId=.{36}(&amp;|&)imageId=(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";
        internal const string ApiImageSourcePattern = "src=\"(.*/api/Image/[^/]*/(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";
        public const string ImageModule = "system.image";
        public const string DocumentsModule = "system.documents";
        public const string UpdateModule = "system.update";
        public const string UsageModule = "system.usage";
        public const string WebDesignerModule = "system.webdesigner";
        public const string OAuthModule = "system.oauth";
        public const string DownloadModule = "system.download";
        public const string LiveViewModule = "system.liveview";
        public const string ServiceProviderModule = "system.serviceprovider";
        public const string LiveServiceModule = "system.liveservice";
        public const string HttpsApiV1Module = "system.https.api.v1";
        public const string DeviceModule = "pelvedor.device";
        public const string LanguageModule = "pelvedor.language.v3";
        public const string PreviewOpacityKey = "preview.opacity";
        public const string PreviewLoginKey = "preview.login";
        public const string PreviewAppCodeKey = "preview.appcode";
        public const string ActiveItemKey = "datalist.activeitem";
        public const string ActiveListKey = "datalist.activelist";
        /// <summary>
        /// string.Format(ActiveItemIdFormat, "news") gives "news.ActiveItemId", giving each list
        /// its own key.
        /// </summary>
        public const string ActiveItemIdFormat = "{0}.ActiveItemId";
        public const string TemplateKey = "datalist.template";
        public const string AllowOpenInBrowserKey = "pelvedor.browser.AllowOpenInBrowser";
        internal const string LinkedInUserIdKey = "LinkedInUserId";
        internal const string LinkedInUserNameKey = "LinkedInUserName";
        internal const string LinkedInUserProfileImageUrlKey = "LinkedInUserProfileImageUrl";
        internal const string DidUserRegisterKey = "DidUserRegister";
        internal const string LinkedInUserProfileKey = "LinkedInUserProfile";
        /// <summary>
        /// This is the only key in this class with a leading double underscore.
        /// </summary>
        internal const string QrScanFilterKey = "__qr_scan_filter";
        public const string FilterFieldsKey = "FilterFields";
        public const string FilterOperatorsKey = "FilterOperators";
        public const string FilterValuesKey = "FilterValues";
        public const string ShakeTargetIdKey = "ShakeTargetId";
        public const string ShakeTargetFieldKey = "ShakeTargetField";
        public const string EenIsGeenKey = "EenIsGeen";
        public const string EenIsGeenInitiatorKey = "EenIsGeen.Initiator";
        internal const string TargetUserIdentifierKey = "TargetUserIdentifier";
        internal const string DidRegisterForExternalIdKey = "DidRegisterForExternalId";
        internal const string ContactFirstNameKey = "contact.firstname";
        internal const string ContactMiddleNameKey = "contact.middlename";
        internal const string ContactLastNameKey = "contact.lastname";
        internal const string ContactOrganizationKey = "contact.organization";
        internal const string ContactDepartmentKey = "contact.department";
        internal const string ContactPhoneNumberKey = "contact.phonenumber";
        internal const string ContactEmailAddressKey = "contact.emailaddress";
        internal const string ContactWebsiteKey = "contact.website";
        internal const string ContactNotesKey = "contact.notes";
        internal const string EventTitleKey = "event.title";
        internal const string EventNotesKey = "event.notes";
        internal const string EventStartDateKey = "event.startdate";
        internal const string EventEndDateKey = "event.enddate";
        internal const string EventLocationKey = "event.location";
        internal const string EventUrlKey = "event.url";
        internal const string PushNotificationMessageKey = "pushnotification.message";
        internal const string PushNotificationApplicationItemIdKey = "pushnotification.applicationitemid";
        /// <summary>
        /// A default position in decimal degrees. Latitude must stay within -90 to 90 and longitude
        /// within -180 to 180.
        /// </summary>
        internal const double DefaultLatitude = 37.7577;
        internal const double DefaultLongitude = -122.4376;
    }
}
