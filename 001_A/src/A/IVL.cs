/*
 * Downloads a configured news feed through a shared disk cache and turns the cached text into a
 * list of CMSListContent. FilterXml handles the raw bytes. It decodes them as ISO-8859-15 or with
 * the reader's default and drops any text before the XML declaration. RKN builds a request keyed
 * by the hash of the configured source and sets ParseItems as the parse step. ParseItems first
 * tries a typed feed model. It falls back to walking channel elements with XDocument only when the
 * typed call returns null or throws.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using Pelvedor;

namespace A
{
    [ON("News", 2, "RSS")]
    internal sealed class IVL : YPL<TCL>
    {
        /// <summary>
        /// One cache is shared by every IVL instance. Its files go in an RSS folder under
        /// JEL.Current.BaseDir, and FilterXml is passed in to handle the downloaded bytes.
        /// </summary>
        private static readonly HTL<string, string> cache = new HTL<string, string>(string.Empty, FilterXml, null, System.IO.Path.Combine(JEL.Current.BaseDir, "RSS"));

        /// <summary>
        /// Replaced on every RKN call, so it holds only the data source created most recently.
        /// </summary>
        internal RWL<List<CMSListContent>, string, string> CurrentDataSource { get; private set; }

        protected override string CKN(GPL configuration)
        {
            // A missing caption gives the text "Rss Request: " with nothing after it.
            var caption = configuration[CEL.XxPP];
            return $"Rss Request: {caption ?? ""}";
        }

        protected override TCL RKN(GPL configuration)
        {
            // The new data source reads and writes the shared cache and is marked refreshable.
            // ParseItems turns its cached string into the list.
            CurrentDataSource = new RWL<List<CMSListContent>, string, string>(cache, CreateRequest(configuration)) { ParseHandler = ParseItems, CanRefresh = true };
            return CurrentDataSource;
        }

        internal AAL CreateRequest(GPL configuration)
        {
            var source = configuration[CEL.XxPP];
            // A null result from LSL.J becomes an empty string, so the GetHashCode calls below
            // never run on null.
            source = LSL.J(source) ?? string.Empty;

            // The key and the file name both come from the source's string hash. For example, a
            // hash of 12345 gives key "12345" and file "12345.rss" in the RSS folder.
            return new AAL($"{source.GetHashCode()}", source, $"{source.GetHashCode()}.rss", "RSS");
        }
        private List<CMSListContent> ParseItems(string content)
        {
            // Null content returns null without trying either parser.
            if (content == null)
                return null;

            try
            {
                var rssFeedDwzCross = EZL.Q<BaseRssFeed<BaseRssChannel<BaseRssItem>>>(content);
                if (rssFeedDwzCross != null)
                {
                    var baseRssChannel = (rssFeedDwzCross.Channels.FirstOrDefault());
                    // A feed with no channel, or a first channel without items, returns null here
                    // and never reaches the XDocument fallback.
                    if(baseRssChannel ==null || baseRssChannel.Items ==null)
                        return null;
                    
                    // The typed path yields one entry per item of the first channel only.
                    return baseRssChannel.Items.Select(a => a.D("")).ToList();
                }
            }
            catch (Exception ex)
            {
                // The exception is passed to YK.V and then swallowed, so control moves on to the
                // XDocument attempt.
                YK.V("RSS Parser Achtung 10-16.", new object[] { ex });
            }

            try
            {
                var xmlRssFeed = XDocument.Parse(content);
                if (xmlRssFeed != null)
                {
                    // Only direct children of the root whose local name is "channel" are used,
                    // whatever their namespace. Each one becomes one GVL, so this path gives one
                    // list entry per channel rather than per item.
                    var rssSourceItems =
                        xmlRssFeed.Root.Elements().Where(i => i.Name.LocalName == "channel")
                            .Select(i => new GVL(i));

                    // If the root has no channel children, the result is an empty list, not null.
                    if (rssSourceItems != null)
                        return rssSourceItems.Select(a => a.R(null)).ToList();
                }
            }
            catch (Exception ex)
            {
                YK.V("RSS Parser Achtung 10-17. ", new object[] { ex });
            }

            // Null is returned only when both parsers fail or the XDocument is null.
            return null;
        }

        internal static string FilterXml(byte[] data, ICacheRequest<string> request, out byte[] output)
        {
            // The bytes are stored unchanged; only the returned string is filtered.
            output = data;
            PEL.Q("FilterXML", data);
            string stringM = "";

            // At most the first 128 bytes are decoded, only to look for the encoding name in the
            // prolog.
            string qString = System.Text.Encoding.UTF8.GetString(data, 0, Math.Min(128, data.Length));

            string guessEncoding = ZXing.Common.StringUtils.guessEncoding(data, null);

            // IndexOf must be greater than 0, so the name has to appear after the first character,
            // as it does inside a prolog like <?xml ... encoding="ISO-8859-15"?>. The guessed
            // encoding is compared ignoring case.
            if (qString.IndexOf("ISO-8859-15", StringComparison.OrdinalIgnoreCase) > 0 || guessEncoding.ToLowerInvariant().Equals("iso-8859-15", StringComparison.OrdinalIgnoreCase))
            {
                using (var stream = new System.IO.StreamReader(new System.IO.MemoryStream(data), System.Text.Encoding.GetEncoding("iso-8859-15")))
                    stringM = stream.ReadToEnd();
            }
            else
            {
                // With no explicit encoding, StreamReader reads UTF-8 and honours a byte order
                // mark.
                using (var stream = new System.IO.StreamReader(new System.IO.MemoryStream(data)))
                    stringM = stream.ReadToEnd();
            }

            if (string.IsNullOrEmpty(stringM))
                stringM = "";

            // Text before the declaration is cut away. For "  <?xml ...", num is 2, so the two
            // leading characters are removed. Text with no declaration is returned whole.
            var num = stringM.IndexOf("<?xml");
            if (num <= -1)
                return stringM;

            return stringM.Substring(num);
        }
    }
}
