/*
 * Holds compile-time constants: two regular expressions that find image ids in HTML src
 * attributes, dotted string keys for services, settings, list state, contact, event and push
 * fields, a format string for per-list active item keys, and a default latitude and longitude.
 * Because these are const, the compiler copies each value into every place that uses it, so code
 * built against an old value keeps that value until it is rebuilt.
 */
namespace A
{
	internal static partial class Constants
	{
		/// <summary>
		/// Matches src=" followed by /Images/?applicationId= and any 36 characters, then either
		/// &amp;amp; or &amp;, then imageId= and an id of lowercase letters and digits in
		/// 8-4-4-4-12 groups, captured as the named group id. The character classes are lowercase
		/// only, so an uppercase id matches only if the caller adds a case-insensitive option.
		/// </summary>
		internal const string LegacyImageSourcePattern = "src=\"(/Images/\\?applicationId=.{36}(&amp;|&)imageId=(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";

		/// <summary>
		/// Matches src=" followed by any text, then /api/Image/, one segment without a slash, a
		/// slash, and an 8-4-4-4-12 id captured as id. For example,
		/// src="/x/api/Image/thumb/1234abcd-1234-abcd-1234-1234567890ab yields that id. Because .*
		/// is greedy, one match on a long string can start at an earlier src=".
		/// </summary>
		internal const string ImageSourcePattern = "src=\"(.*/api/Image/[^/]*/(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";

		public const string ImageServiceKey = "system.image";

		public const string DocumentServiceKey = "system.documents";

		public const string UpdateServiceKey = "system.update";

		public const string UsageServiceKey = "system.usage";

		public const string WebDesignerServiceKey = "system.webdesigner";

		public const string OAuthServiceKey = "system.oauth";

		public const string DownloadServiceKey = "system.download";

		public const string LiveViewServiceKey = "system.liveview";

		public const string ServiceProviderKey = "system.serviceprovider";

		public const string LiveServiceKey = "system.liveservice";

		public const string HttpsApiKey = "system.https.api.v1";

		public const string DeviceKey = "pelvedor.device";

		public const string LanguageKey = "pelvedor.language.v3";

		public const string PreviewOpacityKey = "preview.opacity";

		public const string PreviewLoginKey = "preview.login";

		public const string PreviewAppCodeKey = "preview.appcode";

		public const string ActiveItemKey = "datalist.activeitem";

		public const string ActiveListKey = "datalist.activelist";

		/// <summary>
		/// Composite format string: string.Format(ActiveItemIdFormat, "orders") gives
		/// "orders.ActiveItemId".
		/// </summary>
		public const string ActiveItemIdFormat = "{0}.ActiveItemId";

		public const string TemplateKey = "datalist.template";

		public const string AllowOpenInBrowserKey = "pelvedor.browser.AllowOpenInBrowser";

		internal const string LinkedInUserIdKey = "LinkedInUserId";

		internal const string LinkedInUserNameKey = "LinkedInUserName";

		internal const string LinkedInUserProfileImageUrlKey = "LinkedInUserProfileImageUrl";

		internal const string DidUserRegisterKey = "DidUserRegister";

		internal const string LinkedInUserProfileKey = "LinkedInUserProfile";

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

		internal const string PushMessageKey = "pushnotification.message";

		internal const string PushApplicationItemIdKey = "pushnotification.applicationitemid";

		/// <summary>
		/// Default coordinates; this value pairs with DefaultLongitude below.
		/// </summary>
		internal const double DefaultLatitude = 37.7577;

		internal const double DefaultLongitude = -122.4376;
	}
}
