/*
 * Central set of string constants used as keys, plus two regex patterns and default coordinates.
 * Public constants are visible outside the assembly and internal ones only inside it. Being const,
 * their values are compiled into every caller, so changing a public value requires callers to be
 * rebuilt.
 */
namespace A
{
    static class KeyRegistry
    {
        #region ImageReplacers
        /// <summary>
        /// Matches an src attribute pointing at /Images/?applicationId= followed by exactly 36
        /// characters of any kind, then &amp; or its HTML-escaped form &amp;amp;, then imageId=
        /// with a lowercase GUID-shaped value captured in the named group id; uppercase hex digits
        /// only match if the regex runs case-insensitively.
        /// </summary>
        internal const string ImageSourcePattern = "src=\"(/Images/\\?applicationId=.{36}(&amp;|&)imageId=(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";
        /// <summary>
        /// Matches an src attribute whose URL contains /api/Image/, one segment without slashes,
        /// then a GUID-shaped id captured as group id; the leading .* is greedy, so when one line
        /// holds several such URLs the match ends at the last one.
        /// </summary>
        internal const string ApiImageSourcePattern = "src=\"(.*/api/Image/[^/]*/(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";
        #endregion
        #region System.
        /// <summary>
        /// Keys with the system. prefix, lowercase and dot-separated; the last carries a version
        /// suffix.
        /// </summary>
        public const string SystemImage = "system.image";
        public const string SystemDocuments = "system.documents";
        public const string SystemUpdate = "system.update";
        public const string SystemUsage = "system.usage";
        public const string SystemWebDesigner = "system.webdesigner";
        public const string SystemOAuth = "system.oauth";
        public const string SystemDownload = "system.download";
        public const string SystemLiveView = "system.liveview";
        public const string SystemServiceProvider = "system.serviceprovider";
        public const string SystemLiveService = "system.liveservice";
        public const string SystemHttpsApiV1 = "system.https.api.v1";
        #endregion
        #region applicationinfo.
        /// <summary>
        /// Language includes a .v3 suffix, so changing that suffix turns it into a different key.
        /// </summary>
        public const string Device = "pelvedor.device";
        public const string Language = "pelvedor.language.v3";
        #endregion
        #region preview.
        public const string PreviewOpacity = "preview.opacity";
        public const string PreviewLogin = "preview.login";
        public const string PreviewAppCode = "preview.appcode";
        #endregion
        #region datalist.
        /// <summary>
        /// AllowOpenInBrowser sits in this group but uses its own prefix rather than datalist.
        /// </summary>
        public const string DataListActiveItem = "datalist.activeitem";
        public const string DataListActiveList = "datalist.activelist";
        /// <summary>
        /// Composite format string for string.Format: with an id of list7 it yields
        /// list7.ActiveItemId.
        /// </summary>
        public const string ActiveItemIdFormat = "{0}.ActiveItemId";
        public const string DataListTemplate = "datalist.template";
        public const string AllowOpenInBrowser = "pelvedor.browser.AllowOpenInBrowser";
        #endregion
        /// <summary>
        /// These keys use PascalCase without a prefix rather than the dotted lowercase style above.
        /// </summary>
        internal const string LinkedInUserId = "LinkedInUserId";
        internal const string LinkedInUserName = "LinkedInUserName";
        internal const string LinkedInUserProfileImageUrl = "LinkedInUserProfileImageUrl";
        internal const string DidUserRegister = "DidUserRegister";
        internal const string LinkedInUserProfile = "LinkedInUserProfile";
        /// <summary>
        /// The double underscore prefix sets this key apart from every other key here.
        /// </summary>
        internal const string QrScanFilter = "__qr_scan_filter";
        public const string FilterFields = "FilterFields";
        public const string FilterOperators = "FilterOperators";
        public const string FilterValues = "FilterValues";
        public const string ShakeTargetId = "ShakeTargetId";
        public const string ShakeTargetField = "ShakeTargetField";
        /// <summary>
        /// EenIsGeenInitiator extends EenIsGeen with a dot-separated suffix.
        /// </summary>
        public const string EenIsGeen = "EenIsGeen";
        public const string EenIsGeenInitiator = "EenIsGeen.Initiator";
        internal const string TargetUserIdentifier = "TargetUserIdentifier";
        internal const string DidRegisterForExternalId = "DidRegisterForExternalId";
        #region ContactReplacers
        /// <summary>
        /// Contact placeholder keys, each the contact. prefix plus a lowercase field name.
        /// </summary>
        internal const string ContactFirstName = "contact.firstname";
        internal const string ContactMiddleName = "contact.middlename";
        internal const string ContactLastName = "contact.lastname";
        internal const string ContactOrganization = "contact.organization";
        internal const string ContactDepartment = "contact.department";
        internal const string ContactPhoneNumber = "contact.phonenumber";
        internal const string ContactEmailAddress = "contact.emailaddress";
        internal const string ContactWebsite = "contact.website";
        internal const string ContactNotes = "contact.notes";
        #endregion
        #region EventReplacers
        /// <summary>
        /// Event placeholder keys with the event. prefix; start and end dates are separate keys.
        /// </summary>
        internal const string EventTitle = "event.title";
        internal const string EventNotes = "event.notes";
        internal const string EventStartDate = "event.startdate";
        internal const string EventEndDate = "event.enddate";
        internal const string EventLocation = "event.location";
        internal const string EventUrl = "event.url";
        #endregion
        #region Push Notifications
        /// <summary>The text of the notification.</summary>
        internal const string PushNotificationMessage = "pushnotification.message";
        /// <summary>
        /// Key for the id of the application item tied to a notification.
        /// </summary>
        internal const string PushNotificationApplicationItemId = "pushnotification.applicationitemid";
        #endregion
        /// <summary>
        /// Fallback coordinates in decimal degrees, inside the valid ranges of -90 to 90 and -180
        /// to 180.
        /// </summary>
        internal const double DefaultLatitude = 37.7577;
        internal const double DefaultLongitude = -122.4376;
    }
}
