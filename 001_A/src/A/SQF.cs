/*
 * Holds a single JAF value behind the ApplicationItem property required by
 * Pelvedor.ISupportsApplicationItem, and declares two string constants, D and C.
 */
namespace A
{
    /// <summary>
    /// MQF is applied twenty times, each time with one string. This compiles only because its
    /// AttributeUsage allows multiple instances.
    /// </summary>
    [MQF("Webservice")]
    [MQF("LikeProvider")]
    [MQF("GooglePlay")]
    [MQF("Pushberichten")]
    [MQF("GoogleSpreadsheet")]
    [MQF("Excel")]
    [MQF("Web service")]
    [MQF("MenuStyling")]
    [MQF("Custom")]
    [MQF("HtmlPublish")]
    [MQF("WindowsPhone")]
    [MQF("WP7MarketPlace")]
    [MQF("AmazonStore")]
    [MQF("Amazon")]
    [MQF("Sjabloonkeuze")]
    [MQF("Application")]
    [MQF("ServiceProvider")]
    [MQF("iOS")]
    [MQF("Entity")]
    [MQF("WindowsPhoneNew")]
    internal sealed class SQF : Pelvedor.ISupportsApplicationItem
	{
		internal const string D = "LoginDescription";

		internal const string C = "EnableGeoPush";

		public JAF ApplicationItem
		{
			get
			{
				return applicationItem;
			}
			set
			{
				applicationItem = value;
			}
		}

        private JAF applicationItem;
	}
}
