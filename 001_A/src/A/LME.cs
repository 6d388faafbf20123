/*
 * Central store of constant strings. It holds two regular expressions that pull image GUIDs out of
 * src attributes, and dotted keys for system services, device, language, preview, data-list,
 * contact and event fields. It also holds plain setting names and two double constants. All are
 * compile-time constants, so code using them embeds the values at build time.
 */
namespace A
{
	internal static class LME
	{
		/// <summary>
		/// Matches src="/Images/?applicationId= followed by any 36 characters, then &amp; or
		/// &amp;amp; and imageId=, with the named group id capturing a GUID such as
		/// 1a2b3c4d-0000-1111-2222-33334444aaaa. The id class allows only lowercase letters and
		/// digits, so an uppercase GUID matches only under case-insensitive options.
		/// </summary>
		internal const string I = @"src=""(/Images/\?applicationId=.{36}(&amp;|&)imageId=(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";
		/// <summary>
		/// The leading .* is greedy, so the regex backtracks to the last /api/Image/ that is
		/// followed by one path segment and a GUID; group id again holds that GUID.
		/// </summary>
		internal const string W = @"src=""(.*/api/Image/[^/]*/(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";

		/// <summary>
		/// Declared public, but the enclosing class is internal, so these keys are visible only
		/// within this assembly.
		/// </summary>
		public const string V = "system.image";
		public const string J = "system.documents";
		public const string Q = "system.update";
		public const string R = "system.usage";
		public const string D = "system.webdesigner";
		public const string Z = "system.oauth";
		public const string O = "system.download";
		public const string T = "system.liveview";
        public const string H = "system.serviceprovider";
        public const string N = "system.liveservice";
		public const string U = "system.https.api.v1";

		public const string X = "pelvedor.device";
		public const string C = "pelvedor.language.v3";

		public const string G = "preview.opacity";
		public const string Y = "preview.login";
		public const string IE = "preview.appcode";

		public const string EE = "datalist.activeitem";
		public const string WE = "datalist.activelist";
		/// <summary>
		/// Contains a {0} placeholder, so string.Format with "list" gives "list.ActiveItemId".
		/// </summary>
		public const string VE = "{0}.ActiveItemId";
		public const string JE = "datalist.template";

		public const string KE = "pelvedor.browser.AllowOpenInBrowser";

		internal const string SE = "LinkedInUserId";
		internal const string QE = "LinkedInUserName";
		internal const string RE = "LinkedInUserProfileImageUrl";
		internal const string DE = "DidUserRegister";
		internal const string ZE = "LinkedInUserProfile";
		internal const string ME = "__qr_scan_filter";

		public const string OE = "FilterFields";
		public const string TE = "FilterOperators";
		public const string HE = "FilterValues";

		public const string PE = "ShakeTargetId";
		public const string LE = "ShakeTargetField";

		public const string NE = "EenIsGeen";
		public const string AE = "EenIsGeen.Initiator";

        internal const string BE = "TargetUserIdentifier";

        internal const string UE = "DidRegisterForExternalId";

		internal const string XE = "contact.firstname";
		internal const string CE = "contact.middlename";
		internal const string FE = "contact.lastname";
		internal const string GE = "contact.organization";
		internal const string YE = "contact.department";
		internal const string IW = "contact.phonenumber";
		internal const string EW = "contact.emailaddress";
		internal const string WW = "contact.website";
		internal const string VW = "contact.notes";
		internal const string JW = "event.title";
		internal const string KW = "event.notes";
		internal const string SW = "event.startdate";
		internal const string QW = "event.enddate";
		internal const string RW = "event.location";
		internal const string DW = "event.url";

		internal const string ZW = "pushnotification.message";
		internal const string MW = "pushnotification.applicationitemid";

		internal const double OW = 37.7577;
		internal const double TW = -122.4376;
	}
}
