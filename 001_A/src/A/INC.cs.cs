/*
 * Part of a static constants class holding a regular expression for image src attributes and
 * string keys that name system services and device and language settings.
 */
using System;
namespace A
{
    internal static partial class AppConstants
    {
        /// <summary>
        /// Matches src=" followed by /Images/?applicationId= and any 36 characters, then &amp; or
        /// &amp;amp;, then imageId= and a GUID made of lowercase letters and digits, which is
        /// captured as group id. For example, a src with
        /// imageId=1a2b3c4d-5e6f-7a8b-9c0d-1e2f3a4b5c6d captures that GUID, while uppercase letters
        /// fail to match.
        /// </summary>
        internal const String ImageSourcePattern = "src=\"(/Images/\\?applicationId=.{36}(&amp;|&)imageId=(?<id>[a-z0-9]{8}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{4}-[a-z0-9]{12}))";
        public const String ImageService = "system.image";
        public const String DocumentsService = "system.documents";
        public const String UpdateService = "system.update";
        public const String UsageService = "system.usage";
        public const String WebDesignerService = "system.webdesigner";
        public const String OAuthService = "system.oauth";
        public const String DownloadService = "system.download";
        public const String LiveViewService = "system.liveview";
        public const String ServiceProviderService = "system.serviceprovider";
        public const String LiveService = "system.liveservice";
        public const String HttpsApiV1Service = "system.https.api.v1";
        /// <summary>
        /// The last two keys use a pelvedor. prefix instead of system., and the language key
        /// carries a v3 suffix.
        /// </summary>
        public const String DeviceKey = "pelvedor.device";
        public const String LanguageKey = "pelvedor.language.v3";
    }
}
