/*
 * Attaches twenty Widget names, including both "Webservice" and "Web service", to one class that
 * carries only an ApplicationItem through ISupportsApplicationItem, plus two property-name
 * constants.
 */
namespace Pelvedor
{
    [Widget("WP7MarketPlace")]
	[Widget("GooglePlay")]
	[Widget("iOS")]
	[Widget("HtmlPublish")]
    [Widget("WindowsPhoneNew")]
    [Widget("WindowsPhone")]
	[Widget("Amazon")]
	[Widget("AmazonStore")]
    [Widget("Sjabloonkeuze")]
    [Widget("Application")]
    [Widget("Entity")]
    [Widget("MenuStyling")]
    [Widget("Webservice")]
    [Widget("ServiceProvider")]
    [Widget("Custom")]
    [Widget("Excel")]
    [Widget("Web service")]
    [Widget("LikeProvider")]
    [Widget("GoogleSpreadsheet")]
    [Widget("Pushberichten")]
    internal class ApplicationWidget : ISupportsApplicationItem
    {
        /// <summary>
        /// Each constant holds its key as a plain string, equal to the constant's name without the
        /// Property suffix.
        /// </summary>
        internal const string LoginDescriptionProperty = "LoginDescription";
        internal const string EnableGeoPushProperty = "EnableGeoPush";
        public ApplicationItem ApplicationItem { get; set; }
    }
}
