/*
 * A data connector registered twice under the "RSS" name. It keys each source by its URL property
 * and builds a network-backed data source for each valid URL. Downloaded text is parsed first as
 * RSS and, if that fails, as Atom. Bytes reach the parser through the shared static cache, whose
 * ReadFeedText decodes them by the declared or guessed encoding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Foundation;

namespace Pelvedor
{
    [DataConnector("RSS")]
    [DataConnector("RSS", 1)]
    [Preserve(AllMembers = true)]
    class RssDataConnector : DataConnector<IDataSource>
    {
        protected override string MakeKey(ApplicationItem properties)
        {
            return properties["URL"] ?? "";
        }

        protected override IDataSource MakeDataSource(ApplicationItem properties)
        {
            string url;

            // If TryParseUrl rejects the key, including the empty key from a missing URL, this
            // method returns null.
            if (Validation.TryParseUrl(MakeKey(properties), out url, false, true))
            {
                WebHeaderCollection headers = null;

                // Only Facebook feed URLs, matched case-insensitively, get a custom User-Agent;
                // every other URL sends no extra headers.
                if (url.IndexOf("facebook.com/feeds/", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    headers = new WebHeaderCollection();
                    headers.Add(HttpRequestHeader.UserAgent, "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1; .NET CLR 2.0.50727; .NET4.0C; .NET4.0E)");
                }

                // The request id and the key lambda both derive the same string from the URL's
                // hash code.
                return new BaseDataSource<List<CMSListContent>, string, string>(new NetworkRequest(url, url.GetHashCode().ToString(), "RSS", null, headers), cache, request => {
                    return request.Url.GetHashCode().ToString();
                })
                {
                    ParseHandler = (content, ex) =>
                    {
                        if (string.IsNullOrEmpty(content))
                            return null;

                        // When the text deserializes as RSS, only the first channel's items are
                        // used. A feed with no channel or no items returns null without trying
                        // Atom.
                        var rssItems = XmlHelper.Deserialze<BaseRssFeed<BaseRssChannel<BaseRssItem>>>(content);

                        if (rssItems != null)
                        {
                            var channel = rssItems.Channels.FirstOrDefault();

                            if (channel == null || channel.Items == null)
                                return null;
                            else
                                return channel.Items.Select(x => x.ToCMSContent("")).ToList();
                        }

                        try
                        {
                            // For Atom, each child of the root whose local name is "entry", in any
                            // namespace, becomes an AtomItem. Parse errors are logged with the URL
                            // and then fall through to return null.
                            var document = XDocument.Parse(content);

                            if (document != null)
                            {
                                var atomItems = document.Root.Elements()
                                    .Where(item => item.Name.LocalName == "entry")
                                    .Select(item => new AtomItem(item));

                                if (atomItems != null)
                                    return atomItems.Select(x => x.ToCmsItem(null)).ToList();
                            }
                        }
                        catch (Exception exception)
                        {
                            Log.Trace("Error while parsing Atom feed for url [{1}]: {0}", exception, url);
                        }

                        return null;
                    },
                    ParseDataAsListHandler = (type, data) =>
                    {
                        // A null parse result becomes an empty list, so list consumers never
                        // receive null.
                        return data ?? new List<CMSListContent>();
                    }
                };
            }

            return null;
        }

        static string ReadFeedText(MemoryStream stream)
        {
            string text = "";
            byte[] bytes = stream.ToArray();
            // Only the first 128 bytes are decoded as UTF-8, just to find an encoding declaration;
            // the encoding name is the text up to the next quote.
            string header = Encoding.UTF8.GetString(bytes, 0, Math.Min(128, bytes.Length));
            string marker = "encoding=\"";
            int markerIndex = header.IndexOf(marker, StringComparison.InvariantCultureIgnoreCase);
            string encodingName = string.Empty;

            if (markerIndex >= 0)
            {
                encodingName = header.Substring(markerIndex + marker.Length);
                encodingName = encodingName.Substring(0, encodingName.IndexOf("\""));
            }

            // Disposing a StreamReader also closes the MemoryStream. After one read, CanRead is
            // false and the later branches skip.
            if (!string.IsNullOrEmpty(encodingName) && stream.CanRead)
            {
                try
                {
                    var encoding = Encoding.GetEncoding(encodingName);

                    using (var reader = new StreamReader(stream, encoding))
                    {
                        text = reader.ReadToEnd();
                    }
                }
                catch (Exception exception)
                {
                    Log.Debug("Error while parsing RSS with auto detect encoding='{0}'. Error: {1}", encodingName, exception);
                }
            }

            if (string.IsNullOrEmpty(text))
            {
                // The ISO-8859-1 fallback runs only when no text was produced. It applies when the
                // header names that encoding after position 0, or when ZXing guesses it.
                string guessedEncoding = ZXing.Common.StringUtils.guessEncoding(bytes, null);

                if (header.IndexOf("iso-8859-1", StringComparison.OrdinalIgnoreCase) > 0 || guessedEncoding.ToLowerInvariant().Equals("iso-8859-1", StringComparison.OrdinalIgnoreCase))
                {
                    if (stream.CanRead)
                    {
                        using (var reader = new StreamReader(stream, Encoding.GetEncoding("iso-8859-1")))
                        {
                            text = reader.ReadToEnd();
                        }
                    }
                }
            }

            if (stream.CanRead)
            {
                using (var reader = new StreamReader(stream))
                {
                    text = reader.ReadToEnd();
                }
            }

            if (string.IsNullOrEmpty(text))
                text = "";

            // Anything before "<?xml" is dropped. For example, "\r\n<?xml ..." gives xmlStart 2,
            // so the text is kept from there. Text without a declaration is returned whole.
            int xmlStart = text.IndexOf("<?xml");

            if (xmlStart <= -1)
                return text;

            return text.Substring(xmlStart);
        }

        /// <summary>
        /// Because the cache is static, every RSS data source shares it. ReadFeedText is passed as
        /// the function that turns each downloaded MemoryStream into text.
        /// </summary>
        internal static UrlCache<string, string> cache = new UrlCache<string, string>(10, "RSS", string.Empty, ReadFeedText, new TimeSpan(0, 15, 0), 8, null);
    }
}
