using System.Collections.Generic;
using A;

namespace A {
    /// <summary>Represents a function to be called when the task list has changed.</summary>
    internal delegate void TasksChangedHandler();

    /// <summary>Represents a function that starts a web API request.</summary>
    /// <typeparam name="TValue">The type of the request.</typeparam>
    /// <param name="completedHandler">The function to call when the request has completed.</param>
    internal delegate void WebApiRequestAction<TValue>(WebApiRequestCompleted<TValue> completedHandler);

    /// <summary>
    ///     Represents a function to be called to obtain a collection containing the records
    ///     that are nested to the given data object.
    /// </summary>
    /// <typeparam name="TDataObject">The type of the data object.</typeparam>
    /// <typeparam name="TOut">The type of the objects returned by this function.</typeparam>
    /// <param name="dataObject">The data object for which the nested records should be returned.</param>
    /// <returns>
    ///     An <see cref="IList{TOut}"/> containing all entities that are nested to the given
    ///     data object, or empty if there are no such entities.
    /// </returns>
    internal delegate IList<TOut> NestedRecordsProvider<TDataObject, TOut>(TDataObject dataObject);

    /// <summary>
    /// Integer values are fixed explicitly, so renumbering members would change the meaning of any
    /// stored or exchanged value.
    /// </summary>
    internal enum PathKind
    {
        None = 0,
        Directory = 1,
        File = 2,
        Volume = 3
    }

    /// <summary>
    /// Operation is 0, so a default-initialized value means Operation rather than Filter.
    /// </summary>
    internal enum FilterKind
    {
        Operation = 0,
        Filter = 1
    }

    /// <summary>Contains constant keys, patterns and defaults used throughout the application.</summary>
    internal static class Constants
    {
        /// <summary>
        ///     The regular expression used to scan for images in strings
        ///     representing a HTML document. Just the URL will be retrieved,
        ///     w/o additional HTML tags. (Deprecated, but maintained
        ///     for backwards compatibility.)
        /// </summary>
        internal const string INCLUDE_HOSTED_IMAGE_OLD = @"src=""(/Images/\?applicationId=.{36}(&amp;|&)imageId=(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";

        /// <summary>
        ///     The regular expression used to scan for images in strings
        ///     representing a HTML document. Just the URL will be retrieved,
        ///     w/o additional HTML tags.
        /// </summary>
        internal const string INCLUDE_HOSTED_IMAGE = @"src=""(.*/api/Image/[^/]*/(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";

        /// <summary>
        /// Service keys share the "system." prefix; changing a value breaks lookups that match on
        /// the exact string.
        /// </summary>
        public const string SERVICE_IMAGE = "system.image";
        public const string SERVICE_DOCUMENTS = "system.documents";
        public const string SERVICE_UPDATE = "system.update";
        public const string SERVICE_USAGE = "system.usage";
        public const string SERVICE_WEBDESIGNER = "system.webdesigner";
        public const string SERVICE_OAUTH = "system.oauth";
        public const string SERVICE_DOWNLOAD = "system.download";
        public const string SERVICE_LIVEVIEW = "system.liveview";
        public const string SERVICE_SERVICEPROVIDER = "system.serviceprovider";
        public const string SERVICE_LIVESERVICE = "system.liveservice";
        public const string SERVICE_HTTPS_API_V1 = "system.https.api.v1";
        /// <summary>
        /// The ".v3" suffix is part of the key, so settings saved under a different suffix are not
        /// read back.
        /// </summary>
        public const string SETTING_DEVICE = "pelvedor.device";
        public const string SETTING_LANGUAGE = "pelvedor.language.v3";
        public const string PREVIEW_OPACITY = "preview.opacity";
        public const string PREVIEW_LOGIN = "preview.login";
        public const string PREVIEW_APPCODE = "preview.appcode";
        public const string DATALIST_ACTIVE_ITEM = "datalist.activeitem";
        public const string DATALIST_ACTIVE_LIST = "datalist.activelist";
        /// <summary>
        /// Composite format string; formatting it with "News" gives "News.ActiveItemId".
        /// </summary>
        public const string DATALIST_ACTIVE_ITEM_ID_FORMAT = "{0}.ActiveItemId";
        public const string DATALIST_TEMPLATE = "datalist.template";
        public const string BROWSER_ALLOW_OPEN_IN_BROWSER = "pelvedor.browser.AllowOpenInBrowser";
        internal const string LINKEDIN_USER_ID = "LinkedInUserId";
        internal const string LINKEDIN_USER_NAME = "LinkedInUserName";
        internal const string LINKEDIN_USER_PROFILE_IMAGE_URL = "LinkedInUserProfileImageUrl";
        internal const string DID_USER_REGISTER = "DidUserRegister";
        internal const string LINKEDIN_USER_PROFILE = "LinkedInUserProfile";
        /// <summary>
        /// The leading double underscore is part of the key and must be kept for lookups to match.
        /// </summary>
        internal const string QR_SCAN_FILTER = "__qr_scan_filter";
        public const string FILTER_FIELDS = "FilterFields";
        public const string FILTER_OPERATORS = "FilterOperators";
        public const string FILTER_VALUES = "FilterValues";
        public const string SHAKE_TARGET_ID = "ShakeTargetId";
        public const string SHAKE_TARGET_FIELD = "ShakeTargetField";
        /// <summary>
        /// Used as a key name as it stands; it is not a translation to be changed.
        /// </summary>
        public const string EEN_IS_GEEN = "EenIsGeen";
        public const string EEN_IS_GEEN_INITIATOR = "EenIsGeen.Initiator";
        internal const string TARGET_USER_IDENTIFIER = "TargetUserIdentifier";
        internal const string DID_REGISTER_FOR_EXTERNAL_ID = "DidRegisterForExternalId";
        /// <summary>
        /// Contact keys share the "contact." prefix and are matched as exact strings.
        /// </summary>
        internal const string CONTACT_FIRSTNAME = "contact.firstname";
        internal const string CONTACT_MIDDLENAME = "contact.middlename";
        internal const string CONTACT_LASTNAME = "contact.lastname";
        internal const string CONTACT_ORGANIZATION = "contact.organization";
        internal const string CONTACT_DEPARTMENT = "contact.department";
        internal const string CONTACT_PHONENUMBER = "contact.phonenumber";
        internal const string CONTACT_EMAILADDRESS = "contact.emailaddress";
        internal const string CONTACT_WEBSITE = "contact.website";
        internal const string CONTACT_NOTES = "contact.notes";
        /// <summary>
        /// Event keys share the "event." prefix and are matched as exact strings.
        /// </summary>
        internal const string EVENT_TITLE = "event.title";
        internal const string EVENT_NOTES = "event.notes";
        internal const string EVENT_STARTDATE = "event.startdate";
        internal const string EVENT_ENDDATE = "event.enddate";
        internal const string EVENT_LOCATION = "event.location";
        internal const string EVENT_URL = "event.url";
        /// <summary>
        /// Push message keys are matched as exact strings against incoming payload names.
        /// </summary>
        internal const string PUSH_MESSAGE = "pushnotification.message";
        internal const string PUSH_APPLICATION_ITEM_ID = "pushnotification.applicationitemid";
        /// <summary>
        /// Latitude in degrees, used with DEFAULT_LONGITUDE as the fallback map position.
        /// </summary>
        internal const double DEFAULT_LATITUDE = 37.7577;
        /// <summary>
        /// Longitude in degrees; negative values lie west of Greenwich.
        /// </summary>
        internal const double DEFAULT_LONGITUDE = -122.4376;
    }
}
