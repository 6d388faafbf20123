/*
 * Turns CMS list data and RSS feeds into lists of CMSListContent and prepares application items
 * for showing that content. Q(object) is the entry point for list data and hands RSS feeds to its
 * private overload. The other Q overloads pick the activity a widget opens, build a one-line
 * preview of a description, copy content details into an item, and choose an image id. N(string)
 * reduces HTML text to its first plain line. The copy step branches on the source widget id to N
 * or T, and each of them removes a custom property before adding it again.
 */
namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Android.Support.V4.App;
    using Android.Content;
    using Android.Graphics;
    using Android.Views;
    using Android.Widget;
    using Android.OS;
    using Environment = System.Environment;

    using Android.Support.V4.Content;

    using Pelvedor;    

    static class DUL
    {
        /// <summary>
        /// Returns null, not an empty list, when data is neither a CMSList nor an RSS feed of
        /// exactly this generic type; an RSS feed with no items gives an empty list.
        /// </summary>
        internal static List<CMSListContent> Q(object data)
        {
            Guard.NotNull(/*data*/OJK.N(42661), data);
            if (data is Pelvedor.CMSList list) return list.ToList();

            if (data is BaseRssFeed<BaseRssChannel<BaseRssItem>> feed) return Q(feed);

            return null;
        }

        // for RSS feeds
        private static List<CMSListContent> Q(BaseRssFeed<BaseRssChannel<BaseRssItem>> feed)
        {
            // Only the first channel with at least one item is used, so items in later channels
            // are ignored; each item is converted with an empty string argument.
            var channel = feed.Channels.
                FirstOrDefault(c => c.Items != null && c.Items.Count > 0);

            return (channel == null)
                ? new List<CMSListContent>()
                : channel.Items.Select(item => item.ToCMSContent("")).ToList();
        }

        internal static Pelvedor.ApplicationItem Q(Pelvedor.ApplicationItem widget)
        {
            // Upper-casing makes the match case-insensitive. The three listed widgets open
            // WebViewActivity and every other widget opens CMSDetail, both with the caption and no
            // extra key/value pairs.
            switch (widget.WidgetId.ToUpper())
            {
                case /*introduction*/"GB_INTRODUCTORYTEXT":
                case /*newsgeneric*/"GB_NEWSGENERIC":
                case /*purple record*/"GB_PURPLENEWS":
                    return widget.BT(widget.Caption, typeof(WebViewActivity), true, default(object), new KeyValuePair<string, string>[0]);

                default:
                    return widget.BT(widget.Caption, typeof(CMSDetail), true, default(object), new KeyValuePair<string, string>[0]);
            }
        }

        /// <summary>
        /// Builds a single-line preview of at most 62 characters from the content's description.
        /// Items of the dynamic-list widget always get an empty preview, as does a description that
        /// is empty or becomes empty after cleaning.
        /// </summary>
        internal static string Q(Pelvedor.CMSListContent content, Pelvedor.ApplicationItem widget)
        {
            if (widget.WidgetId.Equals(/*GB_PELVEDORCMSDYNAMICLIST*/OJK.N(137736), StringComparison.OrdinalIgnoreCase))
            {
                return string.Empty;
            }

            if (!string.IsNullOrEmpty(content.Description))
            {
                // Tabs are replaced and \n becomes the platform newline before entities are
                // decoded and tags stripped, so the first-line search below sees real line breaks.
                string text = DataExtensions.RemoveHtmlTags(
                        DataExtensions.HtmlDecode((content.Description ?? string.Empty).Replace(/*\t*/OJK.N(137809), OJK.N(126474))
                        .Replace(/*\n*/OJK.N(137820), Environment.NewLine))
                        );
                if (!string.IsNullOrEmpty(text))
                {
                    int newLine = text.IndexOf(Environment.NewLine);
                    int length = text.Length;
                    // Keeps the text up to the first newline, capped at 62 characters. For
                    // example, a description whose first line is 30 characters yields those 30
                    // characters unchanged.
                    text = text.Substring(0,
                        Math.Min((newLine == -1) ? text.Length : newLine, 62));
                    // When the text was cut at 62 characters, it is shortened
                    // back to the last space and an ellipsis is added. For example, a
                    // 100-character line whose last space within the first 62 is at 58 keeps 58
                    // characters plus the ellipsis.
                    if (length > 62 && (newLine == -1 || newLine > 62))
                    {
                        // If the cut text has no space, it keeps its cut length and only the
                        // ellipsis is appended.
                        return text.Substring(0, (text.LastIndexOf(' ') != -1)
                            ? text.LastIndexOf(' ') : Math.Min(62, text.Length)) + /*&#8230;*/OJK.N(7625);
                    }
                    else
                    {
                        return text;
                    }
                }
                else return string.Empty;
            }
            else return string.Empty;
        }

        /// <summary>
        /// Reduces a possibly null HTML string to its first plain-text line. Tabs are replaced,
        /// entities decoded, the listed line-break forms turned into the platform newline and tags
        /// removed. One further string also gets a newline after it, so the first line ends there
        /// too. The result is trimmed and cut at its first newline; null gives an empty string.
        /// </summary>
        internal static string N(string value)
        {
            string tu = DataExtensions.RemoveHtmlTags(
                        DataExtensions.HtmlDecode((value ?? string.Empty).Replace(/*\t*/OJK.N(137809), OJK.N(126474)))
                        .Replace(/*\n*/OJK.N(137820), Environment.NewLine)
                        .Replace(/*\r*/OJK.N(2757), Environment.NewLine)
                        .Replace(/*\r\n*/OJK.N(137845), Environment.NewLine)
                        .Replace(/*\n\r*/OJK.N(137866), Environment.NewLine)
                        .Replace(/* */OJK.N(99085), /* */OJK.N(99085) + Environment.NewLine)
                        ).Trim();
            if (!string.IsNullOrEmpty(tu))
            {
                int ch = tu.IndexOf(Environment.NewLine);
                tu = tu.Substring(0, (ch == -1) ? tu.Length : ch);
            }
            return tu;
        }

        /// <summary>
        /// Copy Id or Information (source link) into the item widget.
        /// </summary>
        internal static void Q(Pelvedor.ApplicationItem item, Pelvedor.ApplicationItem source, Pelvedor.CMSListContent content)
        {
            // The introduction widget takes the URL-based copy in N, and every other source widget
            // takes the id-based copy in T.
            switch (source.WidgetId.ToUpper())
            {
                case /*introduction*/"GB_INTRODUCTORYTEXT":
                    N(item, source, content);
                    break;

                default:
                    T(item, source, content);
                    break;
            }
        }

        /// <summary>
        /// The existing entry is removed before Add, so the item ends with only the content's URL
        /// under that key. It also takes the content name as caption and gets the preview-mode
        /// argument set to true.
        /// </summary>
        private static void N(Pelvedor.ApplicationItem item, Pelvedor.ApplicationItem source, Pelvedor.CMSListContent content)
        {
            if (item.CustomProperties.AllKeys.Contains(/*URL*/OJK.N(20424)))
            {
                item.CustomProperties.Remove(/*URL*/OJK.N(20424));
            }
            item.Caption = content.Name;

            item.CustomProperties.Add(/*URL*/OJK.N(20424), content.Url);

            // The item's image comes from the source's first indexed property when that is
            // non-empty, and otherwise from the source's Image property.
            item[/*Image*/OJK.N(25037)] = BasicExtensions.OrWhenNullOrEmpty(source[OJK.N(45131)], source[/*Image*/OJK.N(25037)]);
            item.Arguments[/*preview mode*/OJK.N(20466)] = true;
        }

        /// <summary>
        /// Same remove-then-add pattern as N, but stores the content id as text and leaves the
        /// caption and arguments untouched.
        /// </summary>
        private static void T(Pelvedor.ApplicationItem item, Pelvedor.ApplicationItem source, Pelvedor.CMSListContent content)
        {
            if (item.CustomProperties.AllKeys.Contains(/*IP_ID*/OJK.N(62139)))
            {
                item.CustomProperties.Remove(/*IP_ID*/OJK.N(62139));
            }

            item.CustomProperties.Add(/*IP_ID*/OJK.N(62139), content.Id.ToString());

            item[/*Image*/OJK.N(25037)] = BasicExtensions.OrWhenNullOrEmpty(source[OJK.N(45131)], source[/*Image*/OJK.N(25037)]);
        }

        /// <summary>
        /// Prefers the content's own ImageId. When that is null or empty, one indexed property is
        /// read and returned only if it is a string, otherwise an empty string, so the result is
        /// never null.
        /// </summary>
        internal static string Q(Pelvedor.CMSListContent content)
        {
            Guard.NotNull("imageId", content);
            return (string.IsNullOrEmpty(content.ImageId)) ? (content[OJK.N(34195)] as string ?? string.Empty) : content.ImageId;
        }
    }
}
