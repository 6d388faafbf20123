/*
 * Central string keys and patterns shared across the app: two regexes that capture an image GUID
 * as the group named id from HTML src attributes, dotted setting and argument keys, and a default
 * coordinate pair. Constants are inlined into each use at compile time.
 */
namespace A {
	internal static class KnownKeys {
		/// <summary>
		///     The regex pattern for finding the image src with the imageId in it
		/// </summary>
		internal const string ImageSrcPattern =
			"src=\"(/Images/\\?applicationId=.{36}(&amp;|&)imageId=(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";

		/// <summary>
		///     The regex pattern for finding the image src with the version's ID
		/// </summary>
		internal const string ImageApiSrcPattern =
			"src=\"(.*/api/Image/[^/]*/(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";

		/// <summary>
		/// Keys with the system. prefix, one for each feature named by its constant.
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
		/// <summary>
		/// Keys with the pelvedor. prefix at application level.
		/// </summary>
		public const string AppDevice = "pelvedor.device";
		public const string AppLanguageV3 = "pelvedor.language.v3";
		/// <summary>
		/// Keys with the preview. prefix.
		/// </summary>
		public const string PreviewOpacity = "preview.opacity";
		public const string PreviewLogin = "preview.login";
		public const string PreviewAppCode = "preview.appcode";
		/// <summary>
		/// Keys with the datalist. prefix for the active item, the active list and the template.
		/// </summary>
		public const string DataListActiveItem = "datalist.activeitem";
		public const string DataListActiveList = "datalist.activelist";
		/// <summary>
		/// Composite format string: string.Format(ActiveItemIdFormat, "news") gives
		/// "news.ActiveItemId".
		/// </summary>
		public const string ActiveItemIdFormat = "{0}.ActiveItemId";
		public const string DataListTemplate = "datalist.template";
		/// <summary>
		/// A full dotted key kept as one string; unlike most keys here it mixes case.
		/// </summary>
		public const string AllowOpenInBrowser = "pelvedor.browser.AllowOpenInBrowser";
		/// <summary>
		/// Bare identifiers without a dotted prefix; these are internal while many neighbours are
		/// public, but the class is internal, so every key stays inside the assembly.
		/// </summary>
		internal const string LinkedInUserId = "LinkedInUserId";
		internal const string LinkedInUserName = "LinkedInUserName";
		internal const string LinkedInUserProfileImageUrl = "LinkedInUserProfileImageUrl";
		internal const string DidUserRegister = "DidUserRegister";
		internal const string LinkedInUserProfile = "LinkedInUserProfile";
		/// <summary>
		/// Has a double-underscore prefix, like EditViewKeys.UrlPropertyName.
		/// </summary>
		internal const string QrScanFilter = "__qr_scan_filter";
		/// <summary>
		/// Filter keys come as a trio of fields, operators and values.
		/// </summary>
		public const string FilterFields = "FilterFields";
		public const string FilterOperators = "FilterOperators";
		public const string FilterValues = "FilterValues";
		/// <summary>
		/// Shake target keys name an ID and a field.
		/// </summary>
		public const string ShakeTargetId = "ShakeTargetId";
		public const string ShakeTargetField = "ShakeTargetField";
		public const string EenIsGeen = "EenIsGeen";
		/// <summary>
		/// Extends the EenIsGeen key with a .Initiator suffix.
		/// </summary>
		public const string EenIsGeenInitiator = "EenIsGeen.Initiator";
		internal const string TargetUserIdentifier = "TargetUserIdentifier";
		internal const string DidRegisterForExternalId = "DidRegisterForExternalId";
		/// <summary>
		/// Keys with the contact. prefix, one for each contact field.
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
		/// <summary>
		/// Keys with the event. prefix for title, notes, start and end dates, location and URL.
		/// </summary>
		internal const string EventTitle = "event.title";
		internal const string EventNotes = "event.notes";
		internal const string EventStartDate = "event.startdate";
		internal const string EventEndDate = "event.enddate";
		internal const string EventLocation = "event.location";
		internal const string EventUrl = "event.url";
		/// <summary>
		/// Keys with the pushnotification. prefix for the message and the linked application item
		/// ID.
		/// </summary>
		internal const string PushNotificationMessage = "pushnotification.message";
		internal const string PushNotificationApplicationItemId = "pushnotification.applicationitemid";
		/// <summary>
		/// Default coordinate pair, held as double constants.
		/// </summary>
		internal const double DefaultLatitude = 37.7577;
		internal const double DefaultLongitude = -122.4376;
	}
}
