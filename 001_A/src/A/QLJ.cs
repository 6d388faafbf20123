/*
 * Declares a class derived from LH with twenty FLJ attributes, two string constants and a settable
 * XGT item.
 */
namespace A
{
    /// <summary>
    /// Each FLJ carries one string; both "Web service" and "Webservice" are applied as separate
    /// values.
    /// </summary>
    [FLJ("Pushberichten")]
    [FLJ("LikeProvider")]
    [FLJ("AmazonStore")]
    [FLJ("WP7MarketPlace")]
    [FLJ("Amazon")]
    [FLJ("WindowsPhone")]
    [FLJ("ServiceProvider")]
    [FLJ("Web service")]
    [FLJ("Application")]
    [FLJ("GoogleSpreadsheet")]
    [FLJ("GooglePlay")]
    [FLJ("HtmlPublish")]
    [FLJ("Entity")]
    [FLJ("iOS")]
    [FLJ("Excel")]
    [FLJ("Custom")]
    [FLJ("WindowsPhoneNew")]
    [FLJ("Sjabloonkeuze")]
    [FLJ("Webservice")]
    [FLJ("MenuStyling")]
    internal sealed class QLJ : LH
    {
        internal const string JSJ = "LoginDescription";

        internal const string TSJ = "EnableGeoPush";

        private XGT CF;

        /// <summary>
        /// Reads and writes CF with no checks, so it is null until set.
        /// </summary>
        public XGT ApplicationItem
        {
            get
            {
                return CF;
            }
            set
            {
                CF = value;
            }
        }
    }
}
