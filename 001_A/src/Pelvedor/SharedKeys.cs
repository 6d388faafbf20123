/*
 * Defines string keys and two regex patterns shared across the app, plus a default coordinate.
 * Every member is const, so its value is copied into each piece of code that uses it at compile
 * time, and changing a value means rebuilding every user.
 */
namespace Pelvedor
{
    internal static class SharedKeys
    {
        /// <summary>
        /// Matches an image src of the form src="/Images/?applicationId= followed by exactly 36
        /// characters, then &amp; or &amp;amp;, then imageId=. The id group takes an 8-4-4-4-12 run
        /// of lowercase letters and digits, for example 0123abcd-4567-89ef-0123-456789abcdef. The
        /// \\? escapes the question mark.
        /// </summary>
        internal const string CmsImageV1 = "src=\"(/Images/\\?applicationId=.{36}(&amp;|&)imageId=(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";
        /// <summary>
        /// Accepts any text before /api/Image/, then one segment without a slash and another slash,
        /// then the same id group. Uppercase ids match only if the regex runs case-insensitively.
        /// </summary>
        internal const string CmsImage = "src=\"(.*/api/Image/[^/]*/(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";

        /// <summary>
        /// Keys with the system. prefix; ApiUrl's value ends in a v1 segment.
        /// </summary>
        public const string ImageUrl = "system.image";
        public const string DocumentsUrl = "system.documents";
        public const string UpdateUrl = "system.update";
        public const string UsageUrl = "system.usage";
        public const string WebDesignerUrl = "system.webdesigner";
        public const string OAuthUrl = "system.oauth";
        public const string AppDownloadUrl = "system.download";
        public const string LiveViewUrl = "system.liveview";
        public const string ServiceProviderUrl = "system.serviceprovider";
        public const string LiveServiceUrl = "system.liveservice";
        public const string ApiUrl = "system.https.api.v1";
        public const string InitialDeployment = "system.initialdeployment";

        /// <summary>
        /// Keys with the pelvedor. prefix; Language carries its own v3 suffix.
        /// </summary>
        public const string DeviceCode = "pelvedor.device";
        public const string Language = "pelvedor.language.v3";

        /// <summary>
        /// Keys with the preview. prefix.
        /// </summary>
        public const string PreviewOpacity = "preview.opacity";
        public const string PreviewLogin = "preview.login";
        public const string PreviewAppCode = "preview.appcode";

        public const string DataListActiveItem = "datalist.activeitem";
        public const string DataListActiveList = "datalist.activelist";
        /// <summary>
        /// A composite format string rather than a fixed key: string.Format with an id replaces
        /// {0}, so "abc" gives abc.ActiveItemId.
        /// </summary>
        public const string DataList2ActiveItem = "{0}.ActiveItemId";
        public const string DataListTemplate = "datalist.template";

        public const string AllowOpInBrowser = "pelvedor.browser.AllowOpenInBrowser";

        /// <summary>
        /// Plain keys with no prefix, unlike the dotted groups.
        /// </summary>
        internal const string LinkedInUserId = "LinkedInUserId";
        internal const string LinkedInUserName = "LinkedInUserName";
        internal const string LinkedInUserProfileImageUrl = "LinkedInUserProfileImageUrl";
        /// <summary>
        /// The value DidUserRegister differs from the constant's name, so stored data sits under
        /// that value.
        /// </summary>
        internal const string LinkedInUserRegistered = "DidUserRegister";
        internal const string LinkedInUserProfile = "LinkedInUserProfile";

        /// <summary>
        /// A key beginning with a double underscore.
        /// </summary>
        internal const string QRScanFilter = "__qr_scan_filter";

        /// <summary>
        /// Three keys for filter fields, operators and values.
        /// </summary>
        public const string FilterFields = "FilterFields";
        public const string FilterOperators = "FilterOperators";
        public const string FilterValues = "FilterValues";

        /// <summary>
        /// Two keys that name a target id and a target field.
        /// </summary>
        public const string ShakeTargetId = "ShakeTargetId";
        public const string ShakeTargetField = "ShakeTargetField";

        /// <summary>
        /// The initiator key extends the base key with a dot suffix.
        /// </summary>
        public const string EenIsGeen = "EenIsGeen";
        public const string EenIsGeenInitiator = "EenIsGeen.Initiator";

        /// <summary>
        /// The value TargetUserIdentifier does not repeat the word Chat from the constant's name.
        /// </summary>
        internal const string TargetChatUserIdentifier = "TargetUserIdentifier";
        internal const string DidRegisterForExternalId = "DidRegisterForExternalId";

        /// <summary>
        /// Contact keys use the contact. prefix and event keys the event. prefix, all in lowercase.
        /// </summary>
        internal const string KeyFirstName = "contact.firstname";
        internal const string KeyMiddleName = "contact.middlename";
        internal const string KeyLastName = "contact.lastname";
        internal const string KeyOrganization = "contact.organization";
        internal const string KeyDepartment = "contact.department";
        internal const string KeyPhoneNumber = "contact.phonenumber";
        internal const string KeyEmailAddress = "contact.emailaddress";
        internal const string KeyWebsite = "contact.website";
        internal const string KeyNotes = "contact.notes";

        internal const string EventTitle = "event.title";
        internal const string EventNotes = "event.notes";
        internal const string EventStartDate = "event.startdate";
        internal const string EventEndDate = "event.enddate";
        internal const string EventLocation = "event.location";
        internal const string EventUrl = "event.url";

        /// <summary>
        /// Two keys with the pushnotification. prefix.
        /// </summary>
        internal const string PushNotificationMessage = "pushnotification.message";
        internal const string PushNotificationApplicationItemId = "pushnotification.applicationitemid";

        /// <summary>
        /// A default latitude and longitude as doubles in decimal degrees.
        /// </summary>
        internal const double DefaultLatitude = 37.7577;
        internal const double DefaultLongitude = -122.4376;
    }
}
