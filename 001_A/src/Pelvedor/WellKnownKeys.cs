/*
 * Holds string constants used as setting, dictionary and format keys, two regex patterns for
 * pulling image identifiers out of HTML src attributes, and a default coordinate pair; const
 * values are copied into each use at compile time.
 */
namespace Pelvedor
{
	/// <summary>
	/// Well-known keys, patterns and defaults used throughout the application.
	/// </summary>
	internal static class WellKnownKeys
	{
		/// <summary>
		/// Matches src="/Images/?applicationId= followed by any 36 characters, then &amp; or its
		/// HTML form &amp;amp;, then imageId= and a GUID-shaped id captured in the group id;
		/// [a-z0-9] matches lowercase only unless the regex runs with IgnoreCase.
		/// </summary>
		internal const string ImageSourcePattern = "src=\"(/Images/\\?applicationId=.{36}(&amp;|&)imageId=(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";
		/// <summary>
		/// .* is greedy, so with several /api/Image/ segments the match starts from the last; one
		/// slash-free segment must sit between it and the captured id.
		/// </summary>
		internal const string ApiImageSourcePattern = "src=\"(.*/api/Image/[^/]*/(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";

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
		public const string Device = "pelvedor.device";
		public const string LanguageV3 = "pelvedor.language.v3";
		public const string PreviewOpacity = "preview.opacity";
		public const string PreviewLogin = "preview.login";
		public const string PreviewAppCode = "preview.appcode";
		public const string DataListActiveItem = "datalist.activeitem";
		public const string DataListActiveList = "datalist.activelist";
		/// <summary>
		/// A composite format: string.Format(ActiveItemIdFormat, "list1") yields
		/// "list1.ActiveItemId".
		/// </summary>
		public const string ActiveItemIdFormat = "{0}.ActiveItemId";
		public const string DataListTemplate = "datalist.template";
		public const string AllowOpenInBrowser = "pelvedor.browser.AllowOpenInBrowser";

		internal const string LinkedInUserId = "LinkedInUserId";
		internal const string LinkedInUserName = "LinkedInUserName";
		internal const string LinkedInUserProfileImageUrl = "LinkedInUserProfileImageUrl";
		internal const string DidUserRegister = "DidUserRegister";
		internal const string LinkedInUserProfile = "LinkedInUserProfile";
		internal const string QrScanFilter = "__qr_scan_filter";

		public const string FilterFields = "FilterFields";
		public const string FilterOperators = "FilterOperators";
		public const string FilterValues = "FilterValues";
		public const string ShakeTargetId = "ShakeTargetId";
		public const string ShakeTargetField = "ShakeTargetField";
		public const string EenIsGeen = "EenIsGeen";
		/// <summary>
		/// The EenIsGeen key with ".Initiator" appended.
		/// </summary>
		public const string EenIsGeenInitiator = "EenIsGeen.Initiator";

		internal const string TargetUserIdentifier = "TargetUserIdentifier";
		internal const string DidRegisterForExternalId = "DidRegisterForExternalId";

		/// <summary>
		/// The contact, event and push notification keys share dotted prefixes, which groups
		/// related entries under one name stem.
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

		internal const string EventTitle = "event.title";
		internal const string EventNotes = "event.notes";
		internal const string EventStartDate = "event.startdate";
		internal const string EventEndDate = "event.enddate";
		internal const string EventLocation = "event.location";
		internal const string EventUrl = "event.url";

		internal const string PushNotificationMessage = "pushnotification.message";
		internal const string PushNotificationApplicationItemId = "pushnotification.applicationitemid";

		/// <summary>
		/// Decimal degrees within valid ranges (latitude ±90, longitude ±180); the negative
		/// longitude lies west of the prime meridian.
		/// </summary>
		internal const double DefaultLatitude = 37.7577;
		internal const double DefaultLongitude = -122.4376;
	}
}
