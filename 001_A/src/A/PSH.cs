/*
 * Holds shared constants: two regular expressions that capture an image GUID from an HTML src
 * attribute, and dotted names grouped by prefixes such as system., pelvedor., preview., datalist.,
 * contact., event. and pushnotification. It also holds plain names, the composite format string
 * OH, and two double values.
 */
using System;
using DateTime = System.DateTime;

namespace A
{
	internal static class PSH
	{
		/// <summary>
		/// The doubled quotes stand for one quote in this verbatim string. H matches
		/// src="/Images/?applicationId= and any 36 characters, then &amp; or &amp;amp;, then
		/// imageId= and an 8-4-4-4-12 value captured as group id. For
		/// src="/Images/?applicationId=&lt;36
		/// chars&gt;&amp;amp;imageId=1234abcd-5678-90ab-cdef-1234567890ab, id is that last value.
		/// [a-z0-9] takes only lowercase letters and digits, so an uppercase GUID fails unless the
		/// match is case-insensitive.
		/// </summary>
		internal const string H = @"src=""(/Images/\?applicationId=.{36}(&amp;|&)imageId=(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";
		/// <summary>
		/// T matches src=" and then, greedily, any text up to /api/Image/, one slash-free segment
		/// and a slash, and captures the GUID as id. For
		/// src="/a/api/Image/seg/1234abcd-5678-90ab-cdef-1234567890ab, id is the trailing value and
		/// group 1 covers the whole path.
		/// </summary>
		internal const string T = @"src=""(.*/api/Image/[^/]*/(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";
		public const string O = "system.image";
		public const string Q = "system.documents";
		public const string X = "system.update";
		public const string G = "system.usage";
		public const string U = "system.webdesigner";
		public const string Y = "system.oauth";
		public const string C = "system.download";
		public const string V = "system.liveview";
		public const string J = "system.serviceprovider";
		public const string R = "system.liveservice";
		public const string N = "system.https.api.v1";
		public const string Z = "pelvedor.device";
		public const string I = "pelvedor.language.v3";
		public const string W = "preview.opacity";
		public const string D = "preview.login";
		public const string BH = "preview.appcode";
		public const string HH = "datalist.activeitem";
		public const string TH = "datalist.activelist";
		/// <summary>
		/// Composite format string: string.Format(OH, "list") gives "list.ActiveItemId".
		/// </summary>
		public const string OH = "{0}.ActiveItemId";
		public const string QH = "datalist.template";
		public const string XH = "pelvedor.browser.AllowOpenInBrowser";
		internal const string GH = "LinkedInUserId";
		internal const string AH = "LinkedInUserName";
		internal const string UH = "LinkedInUserProfileImageUrl";
		internal const string YH = "DidUserRegister";
		internal const string CH = "LinkedInUserProfile";
		internal const string SH = "__qr_scan_filter";
		public const string VH = "FilterFields";
		public const string JH = "FilterOperators";
		public const string PH = "FilterValues";
		public const string RH = "ShakeTargetId";
		public const string LH = "ShakeTargetField";
		public const string NH = "EenIsGeen";
		public const string KH = "EenIsGeen.Initiator";
		internal const string ZH = "TargetUserIdentifier";
		internal const string IH = "DidRegisterForExternalId";
		internal const string MH = "contact.firstname";
		internal const string FH = "contact.middlename";
		internal const string WH = "contact.lastname";
		internal const string EH = "contact.organization";
		internal const string DH = "contact.department";
		internal const string BT = "contact.phonenumber";
		internal const string HT = "contact.emailaddress";
		internal const string TT = "contact.website";
		internal const string OT = "contact.notes";
		internal const string QT = "event.title";
		internal const string XT = "event.notes";
		internal const string GT = "event.startdate";
		internal const string AT = "event.enddate";
		internal const string UT = "event.location";
		internal const string YT = "event.url";
		internal const string CT = "pushnotification.message";
		internal const string ST = "pushnotification.applicationitemid";
		internal const double VT = 37.7577;
		internal const double JT = -122.4376;

	}
}
