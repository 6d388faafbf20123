/*
 * Holds shared constants: two regular-expression patterns for image references in HTML src
 * attributes, dotted key names grouped by prefix, a composite format string, plain field names and
 * two double values. Const values are copied into each use site at compile time, so a change takes
 * effect only in code that is recompiled.
 */
namespace A {
  internal static class HWI {
    /// <summary>
    /// Matches src=" then /Images/?applicationId= and exactly 36 characters, then &amp; or its
    /// escaped form &amp;amp;, then imageId= and an id captured as group "id" in 8-4-4-4-12 groups
    /// of lowercase letters and digits. For example, src="/Images/?applicationId=&lt;36
    /// chars&gt;&amp;amp;imageId=0a1b2c3d-0000-1111-2222-333344445555 captures the id; without
    /// IgnoreCase, uppercase ids do not match.
    /// </summary>
    internal const string I= "src=\"(/Images/\\?applicationId=.{36}(&amp;|&)imageId=(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";
    /// <summary>
    /// Matches src=" then any text, greedily, up to /api/Image/, one slash-free segment and a
    /// slash, then captures the same 8-4-4-4-12 id as group "id", whatever host or path comes
    /// before.
    /// </summary>
    internal const string V= "src=\"(.*/api/Image/[^/]*/(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";
    public const string G= "system.image";
    public const string T= "system.documents";
    public const string J= "system.update";
    public const string O= "system.usage";
    public const string W= "system.webdesigner";
    public const string Q= "system.oauth";
    public const string Y= "system.download";
    public const string H= "system.liveview";
    public const string R= "system.serviceprovider";
    public const string U= "system.liveservice";
    public const string Z= "system.https.api.v1";
    public const string N= "pelvedor.device";
    public const string X= "pelvedor.language.v3";
    public const string C= "preview.opacity";
    public const string D= "preview.login";
    public const string EI= "preview.appcode";
    public const string II= "datalist.activeitem";
    public const string VI= "datalist.activelist";
    /// <summary>
    /// Composite format with one placeholder: string.Format(BI, "orders") yields
    /// "orders.ActiveItemId".
    /// </summary>
    public const string BI= "{0}.ActiveItemId";
    public const string SI= "datalist.template";
    public const string GI= "pelvedor.browser.AllowOpenInBrowser";
    internal const string FI= "LinkedInUserId";
    internal const string MI= "LinkedInUserName";
    internal const string TI= "LinkedInUserProfileImageUrl";
    internal const string JI= "DidUserRegister";
    internal const string OI= "LinkedInUserProfile";
    internal const string WI= "__qr_scan_filter";
    public const string AI= "FilterFields";
    public const string PI= "FilterOperators";
    public const string QI= "FilterValues";
    public const string YI= "ShakeTargetId";
    public const string HI= "ShakeTargetField";
    public const string RI= "EenIsGeen";
    public const string UI= "EenIsGeen.Initiator";
    internal const string ZI= "TargetUserIdentifier";
    internal const string NI= "DidRegisterForExternalId";
    internal const string LI= "contact.firstname";
    internal const string XI= "contact.middlename";
    internal const string CI= "contact.lastname";
    internal const string KI= "contact.organization";
    internal const string DI= "contact.department";
    internal const string EV= "contact.phonenumber";
    internal const string IV= "contact.emailaddress";
    internal const string VV= "contact.website";
    internal const string BV= "contact.notes";
    internal const string SV= "event.title";
    internal const string GV= "event.notes";
    internal const string FV= "event.startdate";
    internal const string MV= "event.enddate";
    internal const string TV= "event.location";
    internal const string JV= "event.url";
    internal const string OV= "pushnotification.message";
    internal const string WV= "pushnotification.applicationitemid";
    internal const double AV= 37.7577;
    internal const double PV= -122.4376;
  }
}
