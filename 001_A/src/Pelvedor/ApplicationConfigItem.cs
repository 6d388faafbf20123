/*
 * Holds one ApplicationItem reference behind a get/set property and exposes two internal string
 * key constants; the object starts empty and gets its item only when a caller assigns the
 * property.
 */
using System.Net.Http;
using System.Web.Services.Protocols;
using Android.Graphics;
using Pelvedor.IxvoVo;

namespace Pelvedor
{
    /// <summary>
    /// Application config item
    /// </summary>
    [CN("MenuStyling")]
    [CN("Webservice")]
    [CN("Entity")]
    [CN("Sjabloonkeuze")]
    [CN("Application")]
    [CN("ServiceProvider")]
    [CN("Pushberichten")]
    [CN("GoogleSpreadsheet")]
    [CN("Web service")]
    [CN("Custom")]
    [CN("Excel")]
    [CN("AmazonStore")]
    [CN("iOS")]
    [CN("HtmlPublish")]
    [CN("GooglePlay")]
    [CN("LikeProvider")]
    [CN("WindowsPhone")]
    [CN("Amazon")]
    [CN("WindowsPhoneNew")]
    [CN("WP7MarketPlace")]
    internal sealed class ApplicationConfigItem : Pelvedor.ISupportsApplicationItem
    {
        internal const string LoginDescriptionKey = "LoginDescription";
        internal const string EnableGeoPushKey = "EnableGeoPush";
        /// <summary>
        /// Stays null from construction until the setter runs, so the getter can return null.
        /// </summary>
        Pelvedor.ApplicationItem _ApplicationItem;
        public ApplicationConfigItem()
        {
        }
        public Pelvedor.ApplicationItem ApplicationItem
        {
            get
            {
                return _ApplicationItem;
            }
            set
            {
                // Stores the given reference as is, with no null check or copy.
                _ApplicationItem = value;
            }
        }
    }
}
