/*
 * Shared constants: regular expressions that capture image ids from HTML src attributes, storage
 * directory names, keys for preview, list, contact, event and push notification values, and a
 * default coordinate pair.
 */
namespace Pelvedor
{
	internal static class Native
	{
		/// <summary>
		/// Matches the older image URL inside a src attribute: an applicationId of any 36
		/// characters, an ampersand that may be HTML-escaped as &amp;amp;, then the imageId
		/// captured as group id, lowercase letters or digits in 8-4-4-4-12 groups.
		/// </summary>
		internal const string RegexImageTag = "src=\"(/Images/\\?applicationId=.{36}(&amp;|&)imageId=(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";
		/// <summary>
		/// Matches newer URLs containing /api/Image/, one slash-free segment, then the same id
		/// shape captured as group id; the leading .* allows any host or path before it.
		/// </summary>
		internal const string RegexNewImageTag = "src=\"(.*/api/Image/[^/]*/(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";

		/// <summary>
		/// Directory names use system. or pelvedor. prefixes; version markers such as v1 and v3 are
		/// part of the names, so changing them points to different directories.
		/// </summary>
		public const string EsImageResourceDirectoryName = "system.image";
		public const string EsCacheDirectoryThumbs = "system.documents";
		public const string EsFileTableCacheDirectory = "system.update";
		public const string EsUsageDirectory = "system.usage";
		public const string EsWEBDesignerDirectory = "system.webdesigner";
		public const string EsOAuthDirectory = "system.oauth";
		public const string EsDownloadDirectory = "system.download";
		public const string EsLiveviewDirectory = "system.liveview";
		public const string EsServiceProviderDirectory = "system.serviceprovider";
		public const string EsLiveServiceDirectory = "system.liveservice";
		public const string EsHttpsApi1Directory = "system.https.api.v1";
		public const string EsDeviceCacheDirectory = "pelvedor.device";
		public const string EsLanguagePreferenceDirectory = "pelvedor.language.v3";

		public const string Opacity = "preview.opacity";
		public const string YesNo = "preview.login";
		public const string AppCode = "preview.appcode";

		public const string ActiveListItemId = "datalist.activeitem";
		public const string ActiveGenericListId = "datalist.activelist";
		/// <summary>
		/// Composite format: string.Format(ActiveGenericListFormat, "orders") gives
		/// "orders.ActiveItemId", one key per list.
		/// </summary>
		public const string ActiveGenericListFormat = "{0}.ActiveItemId";
		public const string TemplateItem = "datalist.template";

		public const string AllowOpenInBrowser = "pelvedor.browser.AllowOpenInBrowser";

		internal const string LinkedInUserIdKey = "LinkedInUserId";
		internal const string LinkedInUserNameKey = "LinkedInUserName";
		internal const string LinkedInUserProfileImageUrlKey = "LinkedInUserProfileImageUrl";
		internal const string DidUserRegisterKey = "DidUserRegister";
		internal const string LinkedInUserProfileKey = "LinkedInUserProfile";

		internal const string ScanResultBarcodeFormatKey = "__qr_scan_filter";
		public const string CloudListFilters = "FilterFields";
		public const string CloudListOperators = "FilterOperators";
		public const string CloudListValues = "FilterValues";
		public const string ShakeTargetId = "ShakeTargetId";
		public const string ShakeTargetField = "ShakeTargetField";

		public const string EenIsGeen = "EenIsGeen";
		public const string EenIsGeenInitiator = "EenIsGeen.Initiator";
		internal const string UserIdTokenParameter = "TargetUserIdentifier";
		internal const string DidRegisterForExternalIdKey = "DidRegisterForExternalId";

		/// <summary>
		/// Contact and event field keys are lowercase and dot-separated by record type.
		/// </summary>
		internal const string ContactFirstName = "contact.firstname";
		internal const string ContactMiddleName = "contact.middlename";
		internal const string ContactLastName = "contact.lastname";
		internal const string ContactCompany = "contact.organization";
		internal const string ContactDepartment = "contact.department";
		internal const string ContactPhoneNumber = "contact.phonenumber";
		internal const string ContactEmailAddress = "contact.emailaddress";
		internal const string ContactWebsite = "contact.website";
		internal const string ContactNotes = "contact.notes";

		internal const string EventTitle = "event.title";
		internal const string EventNotes = "event.notes";
		internal const string EventStartdate = "event.startdate";
		internal const string EventEnddate = "event.enddate";
		internal const string EventLocation = "event.location";
		internal const string EventUrl = "event.url";

		internal const string PushNotificationMessage = "pushnotification.message";
		internal const string PushNotificationApplicationItemId = "pushnotification.applicationitemid";
		/// <summary>
		/// Default latitude and longitude, both doubles like the coordinates MapMarkerBinding
		/// passes to AddAnnotation.
		/// </summary>
		internal const double DefaultLatitude = 37.7577;
		internal const double DefaultLongitude = -122.4376;
	}
}
