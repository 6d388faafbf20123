/*
 * Works out a link item's target URL. It tries the item's "__url" value first, then "Url",
 * stripping HTML and validating each. If neither works, it takes the Url of the sole entry in the
 * nearest valid parent's CMS data, and otherwise returns an empty string.
 */
using System.Linq;

namespace Pelvedor
{
	static class LNKHelper
	{
	    internal const string URL_KEY = "__url";

	    internal static string GetUrl(ApplicationItem appItem)
	    {
            var result = Validation.CreateValidUrl((appItem[URL_KEY] ?? string.Empty).StripHtml());

            if (string.IsNullOrEmpty(result))
            {
                result = Validation.CreateValidUrl((appItem["Url"] ?? string.Empty).StripHtml());
            }

	        if (!string.IsNullOrWhiteSpace(result))
	        {
	            // A brace, raw or percent-encoded, marks a template, which is URL-decoded and
	            // expanded before it is returned.
	            if (result.Contains("{") || result.Contains("%7B"))
	            {
	                var template = new TextTemplate(result.UrlDecode());
	                return template.BuildText();
	            }
	            return result;
	        }
	        // Lookup switches to the parent here, so the data source and its single entry come
	        // from that parent, not from the original item.
	        appItem = Util.FindValidParent(appItem);
			var dataToLoad = DataConnectors.GetDataSource<IDataSource>(appItem.Widget, appItem);
			if (dataToLoad != null)
			{
			    // Force the data load.
			    var cmsList = (dataToLoad.DataObject as CMSList);
			    if (cmsList != null)
			    {
			        cmsList.Prepare();
			        if (cmsList.Count == 1)
			        {
			            return Validation.CreateValidUrl(cmsList.FirstOrDefault().Url);
			        }
			    }
			}
	        // Reached when no data source is found, the data is not a CMSList, or it does not hold
	        // exactly one entry.
	        return "";
		}

	    
	}
}
