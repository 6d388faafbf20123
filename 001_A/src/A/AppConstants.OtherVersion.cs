/*
 * Holds compile-time constants shared across the app. They cover two regexes that pull an image
 * GUID out of HTML src attributes, module names under the system. prefix, and keys for settings,
 * preview, list state, filters, contacts, events and push notifications. A default coordinate pair
 * closes the set. Because these are const, each value is copied into every place that uses it at
 * compile time, so a change needs a rebuild of every user.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Pelvedor;

namespace A
{
	internal static class AppConstants
		{
			/// <summary>
			/// In this verbatim string a doubled quote is one quote character. The pattern matches
			/// src=" then /Images/?applicationId= and any 36 characters, then &amp;amp;imageId= or
			/// &amp;imageId=, then 8-4-4-4-12 characters, which are captured in group id. The
			/// escaped question mark is literal. The id group allows only lowercase letters and
			/// digits, so an uppercase GUID matches only with case-insensitive options.
			/// </summary>
			internal const string OldImageSourcePattern = @"src=""(/Images/\?applicationId=.{36}(&amp;|&)imageId=(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))"; // old-style
			/// <summary>
			/// The pattern matches src=" then anything up to /api/Image/, then one path segment
			/// without a slash, then a GUID captured as id. The greedy .* backtracks to the last
			/// /api/Image/ on the line. Nothing after the GUID is required, so a query string or
			/// closing quote may follow.
			/// </summary>
			internal const string NewImageSourcePattern = @"src=""(.*/api/Image/[^/]*/(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))"; // new-style

			/// <summary>
			/// Module names in this group share the system. prefix.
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
			
			public const string DeviceKey = "pelvedor.device";
			
			public const string LanguageKey = "pelvedor.language.v3";

			public const string PreviewOpacity = "preview.opacity";

			public const string PreviewLogin = "preview.login";
			
			public const string PreviewAppCode = "preview.appcode";
			
			public const string DataListActiveItem = "datalist.activeitem";
			
			public const string DataListActiveList = "datalist.activelist";

			/// <summary>
			/// This is a composite format string: string.Format(ActiveItemIdFormat, "news") yields
			/// "news.ActiveItemId".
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
			
			public const string EenIsGeenInitiator = "EenIsGeen.Initiator";

			internal const string TargetUserIdentifier = "TargetUserIdentifier";

			internal const string DidRegisterForExternalId = "DidRegisterForExternalId";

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
			/// A default position in decimal degrees, latitude first. The longitude is negative,
			/// meaning west of the prime meridian.
			/// </summary>
			internal const double DefaultLatitude = 37.7577;
			internal const double DefaultLongitude = -122.4376;
		}
}
