/*
 * Prepares RSS and Atom item descriptions for display in a web view. ParsHTML is the entry point.
 * It strips object elements and passes iframes through FixYoutubePlayerInHtml, which keeps known
 * video hosts shrunk by ResizeEmbeddedVideo and drops the rest. It then picks a lead image from
 * the feed item or from img tags found by ImagesFromHtml. Images go to a caller-supplied download
 * delegate, and the page is pushed through LoadHtml, possibly more than once when downloads finish
 * later. StripImageFromHtml and ConvertRelativeToAbsoluteUri are standalone helpers.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using System.Text.RegularExpressions;

namespace Pelvedor
{
    internal class RssHelper
    {
        #region Private members

        /// <summary>
        /// Caps width and height attributes of an embed at 310 by 170, accepting single or double
        /// quotes. The first width attribute decides: if Validation.TryGetNumbersFromString
        /// succeeds and the value parses above 310, every matching width attribute is rewritten
        /// with double quotes. Height is handled the same way. Example: width="640" height="360"
        /// becomes width="310" height="170", while width="300" is left as is.
        /// </summary>
        private static string ResizeEmbeddedVideo(string source)
        {
            Arg.NotNullOrEmpty("source", source);
            const string pattern_width = "width=(\\\"|\')(?<width>\\w+)(\\\"|\')";
            const string pattern_height = "height=(\\\"|\')(?<height>\\w+)(\\\"|\')";
            const int maxWidth = 310;
            const int maxheight = 170;
            Match m = Regex.Match(source, pattern_width, RegexOptions.IgnoreCase);
            if (m.Success)
            {
                var value = m.Groups["width"].Value;
                if (!string.IsNullOrEmpty(value))
                {
                    if (Validation.TryGetNumbersFromString(value, out value))
                    {
                        int width;
                        if (int.TryParse(value, out width) && width > maxWidth)
                        {
                            source = Regex.Replace(source, pattern_width, "width=\"" + maxWidth + "\"");
                        }
                    }
                }
            }
            m = Regex.Match(source, pattern_height, RegexOptions.IgnoreCase);
            if (m.Success)
            {
                var value = m.Groups["height"].Value;
                if (!string.IsNullOrEmpty(value))
                {
                    if (Validation.TryGetNumbersFromString(value, out value))
                    {
                        int height;
                        if (int.TryParse(value, out height) && height > maxheight)
                        {
                            source = Regex.Replace(source, pattern_height, "height=\"" + maxheight + "\"");
                        }
                    }
                }
            }
            source = source.Replace("src=\"//", "src=\"http://");
            return source;
        }

        #endregion

        /// <summary>
        /// Returns the src of every img tag in html in document order, leaving out tiny images.
        /// Null or empty input yields an empty list. Lazy quantifiers keep each match to one tag,
        /// and Singleline lets a tag span line breaks.
        /// </summary>
        public static List<string> ImagesFromHtml(string html)
        {
            var imageList = new List<string>();
            if (string.IsNullOrEmpty(html))
            {
                return imageList;
            }
            var imgSrc = @"<img.+?src=[""'](.+?)[""'].+?>";
            foreach (Match m in Regex.Matches(html, imgSrc, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline))
            {
                if (m.Success && m.Groups.Count >= 2)
                {
                    // -1 marks a dimension that is missing or not a double-quoted number of one to
                    // four digits.
                    var width = -1;
                    var height = -1;
                    var m2 = Regex.Match(m.Groups[0].Value, "width=\\\"([0-9]{1,4})\\\"", RegexOptions.IgnoreCase);
                    if (m2.Success && !string.IsNullOrEmpty(m2.Groups[1].Value) && !int.TryParse(m2.Groups[1].Value, out width))
                    {
                        width = -1;
                    }
                    m2 = Regex.Match(m.Groups[0].Value, "height=\\\"([0-9]{1,4})\\\"", RegexOptions.IgnoreCase);
                    if (m2.Success && !string.IsNullOrEmpty(m2.Groups[1].Value) && !int.TryParse(m2.Groups[1].Value, out height))
                    {
                        height = -1;
                    }
                    // An image is dropped only when both width and height are known and between 0
                    // and 5. Example: width="1" height="1" is skipped, but width="1" with no
                    // height keeps height at -1, so the image is listed.
                    if (height < 0 || height > 5 || width < 0 || width > 5)
                    {
                        var imageURL = m.Groups[1].Value;
                        if (imageURL.StartsWith("//"))
                            imageList.Add("http:"+imageURL);
                        imageList.Add(imageURL);
                    }
                }
            }
            return imageList;
        }

        /// <summary>
        /// Removes every img tag whose src equals imageurl, ignoring case, and leaves other tags as
        /// they are. html must not be null, because Replace is called on it directly.
        /// </summary>
        public static string StripImageFromHtml(string html, string imageurl)
        {
            // Without Singleline the dot does not cross line breaks, so a newline right after <img
            // is first turned into a space to let such tags match.
            html = Regex.Replace(html.Replace("<img\n", "<img "), "<img.+?src=[\"'](.+?)[\"'].+?>", m => string.Equals(imageurl, m.Groups[1].Value, StringComparison.OrdinalIgnoreCase) ? string.Empty : m.Value);
            return html;
        }

        /// <summary>
        /// Keeps iframes whose markup mentions one of the listed video hosts, resized through
        /// ResizeEmbeddedVideo, and deletes every other iframe element together with its content.
        /// Null or empty input comes back unchanged.
        /// </summary>
        public static string FixYoutubePlayerInHtml(string html)
        {
            if (string.IsNullOrEmpty(html))
                return html;
            var text = html;
            // Matches are taken from the original string, and each replacement swaps every
            // identical copy of that iframe text in the working copy. Without Singleline, an
            // iframe whose opening and closing tags sit on different lines is not matched and
            // stays.
            var matches = Regex.Matches(text, "<(?<t>iframe)(\\s+.*?)?>.*?</\\k<t>>", RegexOptions.IgnoreCase);
            foreach (Match match in matches)
            {
                if (match.Success)
                {
                    if (match.Groups[0].Value.Contains(".youtube.com") || match.Groups[0].Value.Contains(".vimeo.com") || match.Groups[0].Value.Contains(".pbs.org") || match.Groups[0].Value.Contains(".ustream.tv") || match.Groups[0].Value.Contains("brightcove.net"))
                    {
                        var fixedPlayer = ResizeEmbeddedVideo(match.Groups[0].Value);
                        text = text.Replace(match.Groups[0].Value, fixedPlayer);
                    }
                    else
                    {
                        text = text.Replace(match.Groups[0].Value, string.Empty);
                    }
                }
            }
            return text;
        }


        /// <summary>
        /// Download contract as used by ParsHTML: fetch url, then call onDone with the original url
        /// and the local file to show in its place.
        /// </summary>
        internal delegate void DownloadImageToCacheDelegate(string url, Action<string, string> onDone);

        /// <summary>
        /// Source of the lead image: the item's Image field, an image enclosure, or img tags inside
        /// the description. None means no image handling.
        /// </summary>
        internal enum RssImageTypes
        {
            None,
            NormalImage,
            EnclosureImage,
            HTMLImage
        }

        /// <summary>
        /// Builds the page for activeItem and hands it to LoadHtml. With showImage off, all img
        /// tags are removed first. With showImage on, atom items load as they are, and any type
        /// other than atom or rss loads nothing. For rss items LoadHtml may run several times: once
        /// right away, and again when downloads started through makeImageLocal complete.
        /// </summary>
        public static void ParsHTML(CMSListContent activeItem, bool showImage, DownloadImageToCacheDelegate makeImageLocal, Action<string> LoadHtml, bool isClickable = true)
        {
            Arg.NotNull("active item", activeItem);
            Arg.NotNull("makeImageLocal", makeImageLocal);
            Arg.NotNull("LoadHtml", LoadHtml);
            var webviewAlreadyLoaded = false;
            var html = activeItem.Description ?? string.Empty;
            isClickable = false;
            // The first pattern removes paired object elements with their content; the second
            // removes any remaining opening or self-closing object tags.
            html = Regex.Replace(html, "<(?<t>object)(\\s+.*?)?>.*?</\\k<t>>", "", RegexOptions.IgnoreCase);
            html = Regex.Replace(html, "<object(\\s+.*?)?/?>", "", RegexOptions.IgnoreCase);

            html = FixYoutubePlayerInHtml(html);

            if (showImage)
            {
                var type = MitaDex.Global.DBString(activeItem.GetValue("type"));
                switch (type)
                {
                    case "atom":
                        LoadHtml(string.Format("<p style=\"'margin: 0;'\">{0}</p>", html));
                        return;
                    case "rss":
                        var item = activeItem.GetValue("originalobject") as BaseRssItem;
                        var imageUrl = string.Empty;
                        var mediaVideoUrl = string.Empty;
                        var rssImageType = RssImageTypes.None;
                        var bestBeschikbareImageType = RssImageTypes.None;
                        var iframeMediaVideo = string.Empty;
                        
                        // A non-image media URL becomes a fixed 310x170 iframe that is later
                        // placed above the text.
                        if (item.MediaContent != null && !string.IsNullOrEmpty(item.MediaContent.Url) && item.MediaContent.Medium != "image")
                        {
                            mediaVideoUrl = item.MediaContent.Url;
                            iframeMediaVideo = string.Format("<iframe frameborder='0' marginwidth='0' marginheight='0' scrolling='no' width='310px' height='170px' src='{0}'></iframe>", mediaVideoUrl);
                        }
                        // Feed-level choice: item.Image wins over an enclosure whose type mentions
                        // image. The description scan below may change rssImageType, while
                        // bestBeschikbareImageType keeps this first choice for the HTMLImage
                        // branch. An enclosure of another type leaves both at None.
                        if (!string.IsNullOrEmpty(item.Image))
                        {
                            bestBeschikbareImageType = rssImageType = RssImageTypes.NormalImage;
                            imageUrl = item.Image;
                        }
                        else if (item.Enclosure != null && !string.IsNullOrEmpty(item.Enclosure.URL) && item.Enclosure.Type != null && item.Enclosure.Type.ToLowerInvariant().Contains("image"))
                        {
                            bestBeschikbareImageType = rssImageType = RssImageTypes.EnclosureImage;
                            imageUrl = item.Enclosure.URL;
                        }
                        else if (string.IsNullOrEmpty(item.Image) && item.Enclosure == null)
                        {
                            rssImageType = RssImageTypes.HTMLImage;

                        }
                        if (string.Equals(imageUrl, mediaVideoUrl))
                        {
                            iframeMediaVideo = string.Empty; //GEEN EMBED ALS ER ALREADY AL EEN IMAGE URL MEEGEGEVEN WORDT
                        }

                        // The description's own images can override the feed-level choice.
                        // Example: item.Image is a%20b.jpg and the description holds one img with
                        // src a b.jpg. After %20 is decoded they match, so HTMLImage is used and
                        // the picture is not shown twice. A single feedburner.com image, or one
                        // differing from a non-empty imageUrl, becomes the lead image. Two or more
                        // images always select HTMLImage.
                        var images = ImagesFromHtml(html);
                        if (images.Count() >= 1)
                        {
                            if (images.Count() == 1 && !string.IsNullOrEmpty(images.FirstOrDefault()))
                            {
                                if (images.FirstOrDefault().Contains("feedburner.com") || (!string.IsNullOrEmpty(imageUrl) && images.FirstOrDefault() != imageUrl.Replace("%20", " ")))
                                {
                                    rssImageType = RssImageTypes.EnclosureImage;
                                    imageUrl = images.FirstOrDefault();
                                }
                                else
                                {
                                    rssImageType = RssImageTypes.HTMLImage;
                                }

                            }
                            else
                            {
                                rssImageType = RssImageTypes.HTMLImage;
                            }
                        }

                        switch (rssImageType)
                        {
                            case RssImageTypes.EnclosureImage:
                            case RssImageTypes.NormalImage:
                                if (!string.IsNullOrEmpty(imageUrl) && html.IndexOf(imageUrl, StringComparison.OrdinalIgnoreCase) < 0)
                                {
                                    makeImageLocal(imageUrl, (url, imageFile) =>
                                    {
                                        webviewAlreadyLoaded = true;
                                        LoadHtml(isClickable ?
                                            string.Format("<a href=\"{2}\"><img src=\"{0}\" style=\"display: block;margin-left: auto;margin-right: auto\"></a>{3}<p style=\"'margin: 0;'\">{1}</p>", imageFile, html, imageUrl, iframeMediaVideo) :
                                            string.Format("<img src=\"{0}\" style=\"display: block;margin-left: auto;margin-right: auto\">{2}<p style=\"'margin: 0;'\">{1}</p>", imageFile, html, iframeMediaVideo));
                                    });
                                }
                                // If makeImageLocal completed synchronously, the callback has
                                // already loaded the page with the image, and this plain load is
                                // skipped. If it completes later, the text is shown now and
                                // replaced by the image version when the callback runs.
                                if (!webviewAlreadyLoaded)
                                {
                                    LoadHtml(string.Format("<p style=\"'margin: 0;'\">{0}</p>", html));
                                }
                                break;
                            case RssImageTypes.HTMLImage:
                                // teller counts outstanding work and starts at 1 for this method.
                                // Example with two images and asynchronous downloads: it reaches 3
                                // after the loop, and the decrement below brings it to 2, so the
                                // text is shown with img tags stripped. The last callback then
                                // brings it to 0 and loads the page with local files. With
                                // synchronous downloads each callback undoes its own increment, so
                                // the decrement below reaches 0 and loads the finished page once.
                                var teller = 1;
                                var mediaAdded = false;
                                var imageURL = string.Empty;

                                // imageURL holds the feed-level image. It is cleared below if the
                                // description already shows it, so it is only prepended when
                                // missing.
                                switch (bestBeschikbareImageType)
                                {
                                    case RssImageTypes.NormalImage:
                                        imageURL = item.Image;
                                        break;
                                    case RssImageTypes.EnclosureImage:
                                        imageURL = item.Enclosure.URL;
                                        break;
                                }
                                foreach (Match m in Regex.Matches(html, @"<img.+?src=[""'](.+?)[""'].+?>", RegexOptions.Singleline | RegexOptions.Compiled | RegexOptions.IgnoreCase))
                                {
                                    if (m.Success && m.Groups.Count >= 2 && !string.IsNullOrEmpty(m.Groups[1].Value))
                                    {
                                        imageUrl = m.Groups[1].Value;
                                        var imageClickableLink = m.Groups[0].Value;
                                        if (!string.IsNullOrEmpty(imageUrl))
                                        {
                                            teller++;
                                            if (!string.IsNullOrEmpty(imageURL))
                                            {
                                                // Compares against the raw feed URL and against a
                                                // form with %20 turned into spaces, HTML-decoded and
                                                // passed through RemoveHtmlTags.
                                                if (imageUrl == imageURL || imageUrl == imageURL.Replace("%20", " ").HtmlDecode().RemoveHtmlTags())
                                                {
                                                    imageURL = string.Empty;
                                                }
                                            }
                                            // Each callback swaps the remote URL for the local
                                            // file, and only the first one to run puts the media
                                            // iframe in front of the text.
                                            makeImageLocal(imageUrl, (oldUrl, newFile) =>
                                            {
                                                if (isClickable)
                                                {
                                                    html = html.Replace(imageClickableLink, string.Format("<a href=\"{0}\"><img src=\"{1}\"/></a>", oldUrl, newFile));
                                                }
                                                else
                                                {
                                                    html = html.Replace(oldUrl, newFile);
                                                }
                                                if (!mediaAdded)
                                                {
                                                    html = string.Format("{0}{1}", iframeMediaVideo, html);
                                                    mediaAdded = true;
                                                }
                                                if (--teller == 0)
                                                    LoadHtml(string.Format("<p style=\"'margin: 0;'\">{0}</p>", html));
                                            });
                                        }
                                    }
                                }

                                if (!string.IsNullOrEmpty(imageURL))
                                {
                                    //HAS IMAGE BUT COULD NOT BE LOCALLY LOADED ALREADY OR EXTERNAL
                                    makeImageLocal(imageURL, (url, imageFile) =>
                                    {
                                        webviewAlreadyLoaded = true;
                                        // This callback only rewrites html and does not call
                                        // LoadHtml, so its result is seen only by loads that
                                        // happen after it runs.
                                        html = isClickable ?  
                                            string.Format("<a href=\"{2}\"><img src=\"{0}\" style=\"display: block;margin-left: auto;margin-right: auto\"></a>{3}<p style=\"'margin: 0;'\">{1}</p>", imageFile, html, url, iframeMediaVideo) :
                                            string.Format("<img src=\"{0}\" style=\"display: block;margin-left: auto;margin-right: auto\">{2}<p style=\"'margin: 0;'\">{1}</p>", imageFile, html, iframeMediaVideo);
                                    });
                                }
                                if (--teller <= 0)
                                {
                                    LoadHtml(string.Format("<p style=\"'margin: 0;'\">{0}</p>", html));
                                }
                                else
                                {
                                    LoadHtml(string.Format("<p style=\"'margin: 0;'\">{0}</p>", Regex.Replace(html, "<img\\s[^>]*>(?:\\s*?</img>)?", "", RegexOptions.IgnoreCase)));
                                }
                                break;
                            // None remains when the item has an enclosure that is not a usable
                            // image and the description has no img tags.
                            case RssImageTypes.None:
                            default:
                                LoadHtml(string.Format("<p style=\"'margin: 0;'\">{0}</p>", html));
                                break;
                        }
                        break;
                }
            }
            else
            {
                html = Regex.Replace(html, "<img\\s[^>]*>(?:\\s*?</img>)?", "", RegexOptions.IgnoreCase);
                LoadHtml(string.Format("<p style=\"'margin: 0;'\">{0}</p>", html));
            }

        }

        public static string ConvertRelativeToAbsoluteUri(string baseUrl, string relativeUrl)
        {
            if (string.IsNullOrEmpty(baseUrl))
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(relativeUrl))
            {
                return baseUrl;
            }
            var absoluteUrl = string.Empty;
            Uri unused;
            var isRelative = Uri.TryCreate(relativeUrl, UriKind.Relative, out unused);
            if (!isRelative)
            {
                return relativeUrl;
            }
            // A failure, for example a baseUrl that is not absolute, is only logged, and
            // relativeUrl is then returned as it was.
            try
            {
                absoluteUrl = (new Uri(new Uri(baseUrl), relativeUrl)).ToString();
            }
            catch (Exception e)
            {
                Log.Info("Url convert from relative to absolute failed. Reason: {0} (baseurl: {1}, relativeurl: {2}", e.Message, baseUrl, relativeUrl);
            }
            return !string.IsNullOrEmpty(absoluteUrl) ? absoluteUrl : relativeUrl;
        }
    }
}
