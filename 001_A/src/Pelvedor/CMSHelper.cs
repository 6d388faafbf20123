/*
 * Helpers that turn CMS or RSS results into list content and choose how a tapped entry opens,
 * using the widget id of the owning item. CreateChild builds a child item and UpdateChild fills it
 * from the chosen entry. PreInitializeWidget loads a widget's data early so that a list with a
 * single entry can open directly.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace Pelvedor
{
    static class CMSHelper
    {
        /// <summary>
        /// Returns a CMSList as a list, or the entries of the first RSS channel that has items; any
        /// other input type yields null.
        /// </summary>
        internal static List<CMSListContent> ProcessResult(Object input)
        {
            Arg.NotNull("input", input);
            var rtCmsList = input as CMSList;
            if (rtCmsList != null)
                return rtCmsList.ToList();

            var rssFeed = input as BaseRssFeed<BaseRssChannel<BaseRssItem>>;
            if (rssFeed != null)
                return ProcessAsRssFeed(rssFeed);

            return null;
        }

        private static List<CMSListContent> ProcessAsRssFeed(BaseRssFeed<BaseRssChannel<BaseRssItem>> rssContent)
        {
            // Channels with null or empty Items are skipped; when none qualify, the result is an
            // empty list rather than null.
            var firstChannel = rssContent.Channels.FirstOrDefault(chnl => chnl.Items != null && chnl.Items.Count > 0);
            if (firstChannel == null)
                return new List<CMSListContent>();
            return firstChannel.Items.Select(item => item.ToCMSContent()).ToList();
        }

        internal static ApplicationItem CreateChild(ApplicationItem parent)
        {
            // These three ids open the entry in a web view; every other widget opens the CMS
            // detail screen.
            switch (parent.WidgetId.ToUpper())
            {
                case "902C102E-FBD6-E111-BE16-00155D130A1E": //URL
                case "912C102E-FBD6-E111-BE16-00155D130A1E": // Webview
                case "922C102E-FBD6-E111-BE16-00155D130A1E": // Link *** Depricated ***
                    return parent.CreateChild(parent.Caption, typeof(WebViewActivity)) ;
                default:
                    return parent.CreateChild(parent.Caption, typeof (CMSDetail));
            }
        }

        internal static string GetSubtitle(CMSListContent item, ApplicationItem appItem)
        {
            // This one widget id never shows a subtitle.
            if (appItem.WidgetId.Equals("7F2C102E-FBD6-E111-BE16-00155D130A1E", StringComparison.OrdinalIgnoreCase))
            {
                return string.Empty;
            }
            if (!string.IsNullOrEmpty(item.Description))
            {
                // Entities are decoded and encoded break tags become newlines before tags are
                // stripped, so the first line can be cut at a newline.
                var decodedVal = (item.Description ?? string.Empty).Replace("&amp;", "&").Replace("&lt;br /&gt;", global::System.Environment.NewLine).HtmlDecode().RemoveHtmlTags();
                if (!string.IsNullOrEmpty(decodedVal))
                {
                    var idx = decodedVal.IndexOf(global::System.Environment.NewLine);
                    var length = decodedVal.Length;
                    // Keeps text up to the first newline, capped at 62 characters. An 80-character
                    // line with no newline is cut to 62, then trimmed back to its last space and
                    // given "..." below. A newline at position 40 gives 40 characters with no
                    // ellipsis.
                    decodedVal = decodedVal.Substring(0, Math.Min(idx == -1 ? decodedVal.Length : idx, 62));
                    if (length > 62 && (idx == -1 || idx > 62))
                    {
                        // If the 62 kept characters contain no space, all 62 are kept before
                        // "...".
                        decodedVal = decodedVal.Substring(0, decodedVal.LastIndexOf(" ") != -1 ? decodedVal.LastIndexOf(" ") : Math.Min(62, decodedVal.Length)) + "...";
                    }
                    return decodedVal;
                }
                return string.Empty;
            }
            return string.Empty;
        }

        internal static string GetSubtitleOnNewline(string input)
        {
            // Null gives an empty string; each break form becomes a newline and closing divs get
            // one appended, so after stripping tags only the first block of text is returned.
            var result = (input ?? string.Empty)
                .Replace("&amp;", "&")
                .HtmlDecode()
                .Replace("&lt;br /&gt;", global::System.Environment.NewLine)
                .Replace("<br />", global::System.Environment.NewLine)
                .Replace("&lt;br&gt;", global::System.Environment.NewLine)
                .Replace("<br>", global::System.Environment.NewLine)
                .Replace("</div>", "</div>" + global::System.Environment.NewLine)
                .RemoveHtmlTags()
                .Trim();

            if (!string.IsNullOrEmpty(result))
            {
                var idx = result.IndexOf(global::System.Environment.NewLine);
                result = result.Substring(0, idx == -1 ? result.Length : idx);
            }

            return result;
        }

        internal static void UpdateChild(ApplicationItem child, ApplicationItem parent, CMSListContent item)
        {
            // Only the link widget id gets a URL child; all others get the entry id as ActiveItem.
            switch (parent.WidgetId.ToUpper())
            {
                case "902C102E-FBD6-E111-BE16-00155D130A1E": //LINK
                    UpdateLinkChild(child, parent, item);
                    break;
                default:
                    UpdateDefaultChild(child, parent, item);
                    break;
            }
        }

        static void UpdateLinkChild(ApplicationItem child, ApplicationItem parent, CMSListContent item)
        {
            // Removing the key before Add leaves one value under it, rather than appending to the
            // value from an earlier entry.
            if (child.CustomProperties.AllKeys.Contains("__url"))
            {
                child.CustomProperties.Remove("__url");
            }
            child.Caption = item.Name;
            child.CustomProperties.Add("__url", item.Url);
            // IsSharingEnabled wins; the parent's Share is used only when it is null or empty.
            child["Share"] = parent["IsSharingEnabled"].OrWhenNullOrEmpty(parent["Share"]);
            child.Arguments["pelvedor.browser.AllowOpenInBrowser"] = true;
        }
        
        static void UpdateDefaultChild(ApplicationItem child, ApplicationItem parent, CMSListContent item)
        {
            if (child.CustomProperties.AllKeys.Contains("ActiveItem"))
            {
                child.CustomProperties.Remove("ActiveItem");
            }
            child.CustomProperties.Add("ActiveItem", item.Id.ToString());
            child["Share"] = parent["IsSharingEnabled"].OrWhenNullOrEmpty(parent["Share"]);
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        internal static void PreInitializeWidget(ApplicationItem appItem)
        {
            // Link and web-view ids are handled separately; any other widget has its data loaded
            // now to see how many entries it has.
            switch (appItem.WidgetId.ToUpper())
            {
                case "902C102E-FBD6-E111-BE16-00155D130A1E": // Link
                case "912C102E-FBD6-E111-BE16-00155D130A1E":
                    PreInitializeLinkWidget(appItem);
                    break;
                default:
                    var dataToLoad = DataConnectors.GetDataSource<IDataSource>(appItem.Widget, appItem);
                    if (dataToLoad != null)
                    {
                        // Force the data load.
                        var result = (dataToLoad.DataObject as CMSList);
                        if (result != null)
                        {
                            result.Prepare();
                            // With exactly one entry the widget skips the list and opens that
                            // entry in detail, reusing the loaded list as its data; with any other
                            // count the controller is left unchanged.
                            if (result.Count == 1)
                            {
                                appItem.ControllerType = typeof(CMSDetail);
			                    appItem.DataObject = result;
                                if (appItem.CustomProperties.AllKeys.Contains("ActiveItem"))
                                {
                                    appItem.CustomProperties.Remove("ActiveItem");
                                }
                                appItem.CustomProperties.Add("ActiveItem", result.First().Id.ToString());
                            }
                        }
                    }
                    break;
            }
        }

        static void PreInitializeLinkWidget(ApplicationItem appItem)
        {
            // This id needs no data and opens the web view at once.
            if (appItem.WidgetId.ToUpper().Equals("912C102E-FBD6-E111-BE16-00155D130A1E"))
            {
                // Webview can always directly navigate.
                appItem.ControllerType = typeof(WebViewActivity);
                return;
            }
            var dataToLoad = DataConnectors.GetDataSource<IDataSource>(appItem.Widget, appItem);
            if (dataToLoad != null)
            {
                // Force the data load.
                var result = dataToLoad.DataObject as CMSList;
                if (result != null)
                {
                    result.Prepare();
                    // With one entry, its Url becomes the page to open. With any other count the
                    // item returns here, with the controller left unchanged.
                    if (result.Count == 1)
                    {
                        appItem["__url"] = result[0].Url;
                        appItem.ControllerType = typeof(WebViewActivity);
                    }
                    return;
                }
            }
            // Reached when there is no data source or the data is not a CMSList; the item still
            // opens in a web view.
            appItem.ControllerType = typeof(WebViewActivity);
        }

        internal static string GetImage(CMSListContent item)
        {
            Arg.NotNull("item", item);
            // A non-empty ImageId wins; otherwise ImageUrl is used if it is a string, else an
            // empty string.
            return string.IsNullOrEmpty(item.ImageId) ? (item["ImageUrl"] as string ?? string.Empty) : item.ImageId;
        }
    }
}
