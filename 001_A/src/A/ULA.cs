/*
 * Holds shared string keys and two regular-expression patterns as compile-time constants, grouped
 * by dotted prefixes such as system., preview., datalist., contact., event. and pushnotification.
 * Some are public and some internal to the assembly. The class has no logic, so callers refer to
 * each key by name and every use spells it the same way.
 */
using Pelvedor;
namespace A{
internal static class ULA{
/// <summary>
/// J matches a src attribute pointing at a relative /Images/ query whose applicationId is any 36
/// characters, accepting both the HTML-encoded &amp;amp; and a raw &amp; before imageId. The next
/// pattern, N, matches any src path ending in /api/Image/&lt;segment&gt;/&lt;guid&gt;. Both capture
/// the guid in a group named id, so one reader of that group works for either pattern.
/// </summary>
internal const string J="src=\"(/Images/\\?"+
"applicationId=.{36}(&amp;|&)imageId=(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{" +
"12}))";internal const string N="src=\"(.*/api/Image/[^/]*/(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{" +
"4}-[a-z0-9]{4}-[a-z0-9]{12}))";public const string W="system.image";public const string O=
"system.documents";public const string I="system.update";public const string C="system.usage";
public const string G="system.webdesigner";public const string H="system.oauth";
public const string V="system.download";public const string T="system.liveview";public const string Z="system.serviceprovider";
public const string U="system.liveservice";public const string Q="system.https.api.v1";
public const string D="pelvedor.device";public const string Y="pelvedor.language.v3";
public const string X="preview.opacity";public const string R="preview.login";
public const string PJ="preview.appcode";public const string JJ="datalist.activeitem";public const string AJ="datalist.activelist";
/// <summary>
/// NJ is a format string, not a key: string.Format(NJ, "list") gives "list.ActiveItemId".
/// </summary>
public const string NJ="{0}.ActiveItemId";public const string WJ="datalist.template";
public const string KJ="pelvedor.browser.AllowOpenInBrowser";internal const string OJ="LinkedInUserId";
internal const string LJ="LinkedInUserName";internal const string IJ="LinkedInUserProfileImageUrl";
internal const string CJ="DidUserRegister";internal const string MJ="LinkedInUserProfile";
internal const string GJ="__qr_scan_filter";public const string HJ="FilterFields";
public const string FJ="FilterOperators";public const string VJ="FilterValues";public const string BJ="ShakeTargetId";
public const string TJ="ShakeTargetField";public const string ZJ="EenIsGeen";
/// <summary>
/// UJ is ZJ with ".Initiator" appended, so the two keys stay paired.
/// </summary>
public const string UJ="EenIsGeen.Initiator";internal const string QJ="TargetUserIdentifier";
internal const string DJ="DidRegisterForExternalId";internal const string YJ="contact.firstname";
internal const string SJ="contact.middlename";internal const string EJ="contact.lastname";
internal const string XJ="contact.organization";internal const string RJ="contact.department";
internal const string PA="contact.phonenumber";internal const string JA="contact.emailaddress";
internal const string AA="contact.website";internal const string NA="contact.notes";internal const string WA="event.title";
internal const string KA="event.notes";internal const string OA="event.startdate";
internal const string IA="event.enddate";internal const string CA="event.location";
internal const string MA="event.url";internal const string GA="pushnotification.message";
internal const string HA="pushnotification.applicationitemid";internal const double FA=37.7577;internal const double VA=-122.4376;}}
