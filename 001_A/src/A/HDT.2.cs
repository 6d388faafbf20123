/*
 * Marks SOAP members so the web services runtime applies the ZDT extension, and exposes the
 * alternate URL that WDT has whitelisted under this attribute's key.
 */
using System;
using System.Web.Services.Protocols;

namespace A
{
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class HDT : SoapExtensionAttribute
    {
        private string key = string.Empty;

        /// <summary>
        /// With no key, AlternateUrl always returns null.
        /// </summary>
        public HDT()
            : this(null)
        {
        }

        public HDT(string G)
        {
            key = G;
        }

        public string AlternateUrl
        {
            get
            {
                return WDT.AlternateUrl(key);
            }
        }

        public override Type ExtensionType
        {
            get
            {
                return typeof(ZDT);
            }
        }

        public override int Priority { get; set; }
    }
}
