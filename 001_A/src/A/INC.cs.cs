using System;
namespace A
{
    /// <summary>
    /// Shared string keys, service names and default values.
    /// </summary>
    internal static class AppConstants
    {
        /// <summary>
        /// Matches both "&amp;amp;" and "&amp;", so HTML-encoded and raw image URLs are captured;
        /// the "id" group holds a lowercase GUID of 36 characters.
        /// </summary>
        internal const String ImageSourcePattern = "src=\"(/Images/\\?applicationId=.{36}(&amp;|&)imageId=(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";
        /// <summary>
        /// The "id" group takes the GUID from the last path segment after /api/Image/, whatever
        /// segment comes before it.
        /// </summary>
        internal const String ApiImageSourcePattern = "src=\"(.*/api/Image/[^/]*/(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";
        /// <summary>
        /// Service names share the "system." prefix.
        /// </summary>
        public const String ImageService = "system.image";
        public const String DocumentsService = "system.documents";
        public const String UpdateService = "system.update";
        public const String UsageService = "system.usage";
        public const String WebDesignerService = "system.webdesigner";
        public const String OAuthService = "system.oauth";
        public const String DownloadService = "system.download";
        public const String LiveViewService = "system.liveview";
        public const String ServiceProviderService = "system.serviceprovider";
        public const String LiveService = "system.liveservice";
        public const String HttpsApiV1Service = "system.https.api.v1";
        /// <summary>
        /// Changing a key's string value leaves anything stored under the old string unreachable;
        /// LanguageKey already carries a ".v3" suffix.
        /// </summary>
        public const String DeviceKey = "pelvedor.device";
        public const String LanguageKey = "pelvedor.language.v3";
        public const String PreviewOpacityKey = "preview.opacity";
        public const String PreviewLoginKey = "preview.login";
        public const String PreviewAppCodeKey = "preview.appcode";
        public const String ActiveItemKey = "datalist.activeitem";
        public const String ActiveListKey = "datalist.activelist";
        /// <summary>
        /// Used as a format string: for example, string.Format with "list" produces
        /// "list.ActiveItemId".
        /// </summary>
        public const String ActiveItemIdFormat = "{0}.ActiveItemId";
        public const String TemplateKey = "datalist.template";
        public const String AllowOpenInBrowserKey = "pelvedor.browser.AllowOpenInBrowser";
        internal const String LinkedInUserIdKey = "LinkedInUserId";
        internal const String LinkedInUserNameKey = "LinkedInUserName";
        internal const String LinkedInUserProfileImageUrlKey = "LinkedInUserProfileImageUrl";
        internal const String DidUserRegisterKey = "DidUserRegister";
        internal const String LinkedInUserProfileKey = "LinkedInUserProfile";
        internal const String QrScanFilterKey = "__qr_scan_filter";
        public const String FilterFieldsKey = "FilterFields";
        public const String FilterOperatorsKey = "FilterOperators";
        public const String FilterValuesKey = "FilterValues";
        public const String ShakeTargetIdKey = "ShakeTargetId";
        public const String ShakeTargetFieldKey = "ShakeTargetField";
        public const String EenIsGeenKey = "EenIsGeen";
        public const String EenIsGeenInitiatorKey = "EenIsGeen.Initiator";
        internal const String TargetUserIdentifierKey = "TargetUserIdentifier";
        internal const String DidRegisterForExternalIdKey = "DidRegisterForExternalId";
        internal const String ContactFirstNameKey = "contact.firstname";
        internal const String ContactMiddleNameKey = "contact.middlename";
        internal const String ContactLastNameKey = "contact.lastname";
        internal const String ContactOrganizationKey = "contact.organization";
        internal const String ContactDepartmentKey = "contact.department";
        internal const String ContactPhoneNumberKey = "contact.phonenumber";
        internal const String ContactEmailAddressKey = "contact.emailaddress";
        internal const String ContactWebsiteKey = "contact.website";
        internal const String ContactNotesKey = "contact.notes";
        internal const String EventTitleKey = "event.title";
        internal const String EventNotesKey = "event.notes";
        internal const String EventStartDateKey = "event.startdate";
        internal const String EventEndDateKey = "event.enddate";
        internal const String EventLocationKey = "event.location";
        internal const String EventUrlKey = "event.url";
        internal const String PushNotificationMessageKey = "pushnotification.message";
        internal const String PushNotificationApplicationItemIdKey = "pushnotification.applicationitemid";
        /// <summary>
        /// Given in degrees; the negative longitude lies west of Greenwich.
        /// </summary>
        internal const double DefaultLatitude = 37.7577;
        internal const double DefaultLongitude = -122.4376;
    }
}
