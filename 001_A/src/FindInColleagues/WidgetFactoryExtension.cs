/*
 * Static helpers for list widgets. ConvertToCMSItems turns a loaded data object into
 * CMSListContent items, taken either from a CMS collection or from the first non-empty RSS
 * channel. CreateDetailItem picks the child fragment type that shows one item.
 * GetDescriptionPreview and GetFirstLine reduce HTML text to a short plain line. ApplySelectedItem
 * copies a chosen item into a target widget's custom properties and title, using the item's URL
 * for map widgets and its Id for all others.
 */
using Environment = System.Environment;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pelvedor;
using Pelvedor.Droid;
using Android.Support.V7.App;

namespace FindInColleagues
{
    static class WidgetFactoryExtension
    {
        #region methows
        /// <summary>
        /// A CMSListContentCollection is returned as a list, and only the exact type
        /// BaseRssFeed&lt;BaseRssChannel&lt;BaseRssItem&gt;&gt; is converted. Any other object,
        /// including null, yields null rather than an empty list, so callers must check the result.
        /// </summary>
        internal static List<CMSListContent> ConvertToCMSItems(object DataObject)
        {
            Tracer.Write("ConvertToCMSItems", DataObject);

            var lst = DataObject as CMSListContentCollection;
            if (lst != null)
            {
                return lst.ToList();
            }

            var lstRssItem = DataObject as BaseRssFeed<BaseRssChannel<BaseRssItem>>;
            if (lstRssItem != null)
            {
                return ConvertRssFeed(lstRssItem);
            }

            return null;
        }

        private static List<CMSListContent> ConvertRssFeed(BaseRssFeed<BaseRssChannel<BaseRssItem>> feed)
        {
            var rssChannels = feed.Channels;
            // Only the first channel with at least one item is used, so items in later channels
            // are dropped. If no channel has items, an empty list is returned rather than null.
            var defaultChannel = rssChannels.FirstOrDefault(channel => channel.Items != null && channel.Items.Count > 0);
            if (defaultChannel != null)
            {
                var rssItems = defaultChannel.Items;
                return rssItems.Select(item => item.ToCMSListContent("")).ToList();
            }

            return new List<CMSListContent>();
        }

        internal static WidgetData CreateDetailItem(WidgetData widget)
        {
            // The id is upper-cased first, so "MapView" and "mapview" both match. Three ids get a
            // FragmentMoreWithCaption child and every other id gets an UnEditableListFragment,
            // with the same caption and arguments.
            switch (widget.WidgetId.ToUpper())
            {
                case "MAPVIEW": //NON-LOCALIZABLE
                case "CONTACT_US": //NON-LOCALIZABLE
                case "WEB-BROWSER"://NON-LOCALIZABLE
                    return widget.CreateChild(widget.Caption, typeof(FragmentMoreWithCaption), true, null, new KeyValuePair<string, string>[0]);
                default:
                    return widget.CreateChild(widget.Caption, typeof(UnEditableListFragment), true, null, new KeyValuePair<string, string>[0]);
            }
        }

        internal static String GetDescriptionPreview(CMSListContent content, WidgetData widget)
        {
            // Image widgets never show a text preview, whatever their description holds.
            if (widget.WidgetId.Equals("Image", StringComparison.OrdinalIgnoreCase))
            {
                return string.Empty;
            }
            else if (!string.IsNullOrEmpty(content.Description))
            {
                // Breaks become newlines before tags are stripped, so the first line break
                // survives as the cut point used below. Only the lower-case "<br>" form is
                // replaced here.
                var preview = HtmlUtils.StripTags(HtmlUtils.Decode((content.Description ?? string.Empty).Replace("<p>", "").Replace("<br>", Environment.NewLine)));
                if (!string.IsNullOrEmpty(preview))
                {
                    var newLineIndex = preview.IndexOf(Environment.NewLine);
                    // Text is cut at the first newline or at 62 characters, whichever comes first.
                    preview = preview.Substring(0, Math.Min((newLineIndex == -1 ? preview.Length : newLineIndex), 62));
                    // With no newline, or a newline past 62, the text is trimmed back to its last
                    // space and "..." is added, even if it is short. For example, "Hello brave new
                    // world" becomes "Hello brave new...". If there is no space, the text is kept
                    // whole and "..." is still added.
                    if (newLineIndex == -1 || newLineIndex > 62)
                    {
                        return preview = preview.Substring(0, preview.LastIndexOf(" ") != -1 ? preview.LastIndexOf(" ") : Math.Min(62, preview.Length)) + "...";
                    }

                    return preview;
                }

                return string.Empty;
            }
            else
            {
                return string.Empty;
            }

        }

        internal static String GetFirstLine(String text)
        {
            // "<p>" is removed before decoding, and the break forms are replaced after it, so an
            // encoded "&lt;br&gt;" also becomes a newline. "</div>" gets a newline so each block
            // ends a line. Trim keeps leading breaks from producing an empty first line.
            var firstLine = HtmlUtils.StripTags(HtmlUtils.Decode((text ?? string.Empty).Replace("<p>", string.Empty)).Replace("<br>", Environment.NewLine).Replace("<BR>", Environment.NewLine).Replace("<BR />", Environment.NewLine).Replace("<BR/>", Environment.NewLine).Replace("</div>", "</div>" + Environment.NewLine)).Trim();
            if (!string.IsNullOrEmpty(firstLine))
            {
                var newLineIndex = firstLine.IndexOf(Environment.NewLine);
                // Unlike the preview, no length limit is applied here.
                firstLine = firstLine.Substring(0, (newLineIndex == -1 ? firstLine.Length : newLineIndex));
            }

            return firstLine;
        }

        internal static void ApplySelectedItem(WidgetData target, WidgetData source, CMSListContent item)
        {
            switch (source.WidgetId.ToUpper())
            {
                case "MAPVIEW": //NON-LOCALIZABLE
                    ApplyUrlItem(target, source, item);
                    break;
                default:
                    ApplyIdItem(target, source, item);
                    break;
            }
        }

        private static void ApplyUrlItem(WidgetData target, WidgetData source, CMSListContent item)
        {
            // The old key is removed first so that after Add the property holds only this item's
            // value.
            if (target.CustomProperties.AllKeys.Contains(ScrollableTextFragment.UrlCustomProperty))//NON-LOCALIZABLE
                target.CustomProperties.Remove(ScrollableTextFragment.UrlCustomProperty);
            target.Caption = item.Name;
            target.CustomProperties.Add(ScrollableTextFragment.UrlCustomProperty, item.Url);
            // Both paths take the title from the source's resource key, passing the source's plain
            // title as the second argument.
            target[FragmentBase.TitleArgument] = StringResource.GetString(source[FragmentBase.TitleResourceKeyArgument], source[FragmentBase.TitleArgument]);
            // Only the URL path sets this flag and replaces the caption; ApplyIdItem leaves both
            // unchanged.
            target.Arguments[ScrollableTextFragment.OpenUrlArgument] = true;
        }

        private static void ApplyIdItem(WidgetData target, WidgetData source, CMSListContent item)
        {
            if (target.CustomProperties.AllKeys.Contains(ScrollableTextFragment._ItemIdCustomProperty))//NON-LOCALIZABLE
                target.CustomProperties.Remove(ScrollableTextFragment._ItemIdCustomProperty);
            target.CustomProperties.Add(ScrollableTextFragment._ItemIdCustomProperty, item.Id.ToString());
            target[FragmentBase.TitleArgument] = StringResource.GetString(source[FragmentBase.TitleResourceKeyArgument], source[FragmentBase.TitleArgument]);
        }

        internal static String GetThumbnailImageId(CMSListContent content)
        {
            Tracer.Write("GetThumbnailImageId", content);//NON-LOCALIZABLE

            // ImageId is preferred. Otherwise the ThumbnailImageIdKey entry is used when it is a
            // string, and the result is empty rather than null.
            return string.IsNullOrEmpty(content.ImageId) ? ((content[CMSListContent.ThumbnailImageIdKey] as String) ?? string.Empty) : content.ImageId;
        }
        #endregion
    }
}
