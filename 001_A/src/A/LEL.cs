/*
 * Loads a video feed from the URL found in the request parameters and turns it into a list of CMS
 * entries. RKN builds a cached network request, a text decoder for the raw bytes and a parser. The
 * parser tries a typed RSS model first and falls back to reading the "item" elements of the XML.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;
using Pelvedor;
using ZXing.Common;

namespace A
{
	[Android.Runtime.Preserve(AllMembers = true)]
	[BaseRssItemExtentions.RSSElementParsingLogic("RSS", 1)]
	[BaseRssItemExtentions.RSSElementParsingLogic("RSS")]
	internal sealed class LEL : YPL<TCL>
	{
		public LEL()
        {
		}

		/// <summary>
		/// Shared cache settings for these feeds, keyed by the hash of the request URL, the same
		/// key that RKN gives each NetworkRequest.
		/// </summary>
		internal static NPL<string, string> IC = new NPL<string, string>(
														10, 
														"RSSVideoFeedCacheDependency", 
														string.Empty,
														delegate (NetworkRequest request)
		{
			return request.Url.GetHashCode().ToString();
		},
														new TimeSpan(0, 15, 0),
														8,
														null
        );

		protected override string CKN(GPL parameters)
		{
			string text;
			// A missing "RSSSourceUrl" parameter becomes an empty string instead of null.
			if ((text = parameters["RSSSourceUrl"]) == null)
			{
				text = "";
			}
			return text;
		}
		protected override TCL RKN(GPL parameters)
		{
			string feedUrl;
			// Returns no loader when LSL.N rejects the configured URL, and otherwise uses the URL
			// it outputs.
			if (!LSL.N(this.CKN(parameters), out feedUrl, false, true))
			{
				return null;
			}
			WebHeaderCollection webHeaderCollection = null;
			if (feedUrl.IndexOf("me-tube.net", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				webHeaderCollection = new WebHeaderCollection();
				webHeaderCollection.Add(HttpRequestHeader.UserAgent, "http://m.m-tube.net/view");
			}
			return new ICL<List<CMSListContent>, string, string>
				(webHeaderCollection != null ? new NetworkRequest(feedUrl, feedUrl.GetHashCode ().ToString (), "RSSVideoFeedCacheDependency", (NetworkCredential)null, webHeaderCollection) : new NetworkRequest(feedUrl, feedUrl.GetHashCode ().ToString(), "RSSVideoFeedCacheDependency", (NetworkCredential)null, (WebHeaderCollection)null), LEL.IC, new ICL<List<CMSListContent>, string, string>.PCL(delegate (Type type, List<CMSListContent> list)
			{
				if (list == null)
				{
					return new List<CMSListContent>();
				}
				return list;
			}))
			{
				ParseHandler = new ICL<List<CMSListContent>, string, string>.ACL(delegate (string data, KCL context)
				{
					// Empty or null downloaded text yields null, so nothing is parsed.
					if (string.IsNullOrEmpty(data))
					{
						return null;
					}
					BaseRssFeed<BaseRssChannel<BaseRssItem>> baseRssFeed = EZL.Q<BaseRssFeed<BaseRssChannel<BaseRssItem>>>(data);
					if (baseRssFeed != null)
					{
						BaseRssChannel<BaseRssItem> baseRssChannel = baseRssFeed.Channels.FirstOrDefault<BaseRssChannel<BaseRssItem>>();
						if (baseRssChannel == null || baseRssChannel.Items == null)
						{
							return null;
						}
						// Only the first channel is read, and each item is mapped to a CMS entry.
						return baseRssChannel.Items.Select((BaseRssItem item) => item.D("")).ToList<CMSListContent>();
					}
					else
					{
						try
						{
							XDocument xDocument = XDocument.Parse(data);
							if (xDocument != null)
							{
								// Only direct children of the root named "item" are used, whatever
								// their namespace.
								IEnumerable<GVL> source = from e in xDocument.Root.Elements()
														 where e.Name.LocalName == "item"
														 select new GVL(e);
								if(source != null)
								{
									return source.Select((GVL entry) => entry.R(null)).ToList<CMSListContent>();
								}
							}
						}
						catch (Exception ex)
						{
							// A parse failure is logged with the URL and ends in a null result.
							YK el = YK.V("Feed ist gecached und wird nicht als XML geparsed. E:{0} - Url:{1}", new object[]
							{
								ex,
								feedUrl
							});
						}
						return null;
					}
				}),
				ParseDataAsListHandler = new ICL<List<CMSListContent>, string, string>.JCL(delegate (MemoryStream stream)
				{
					string text = "";
					byte[] array = stream.ToArray();
					string text2 = "encoding=\"";
					// Only the first 128 bytes are checked for an XML encoding declaration, so for
					// encoding="ISO-8859-1" text4 becomes ISO-8859-1.
					string text3 = Encoding.UTF8.GetString(array, 0, Math.Min(128, array.Length));
					int num = text3.IndexOf(text2, StringComparison.InvariantCultureIgnoreCase);
					string text4 = string.Empty;
					if (num >= 0)
					{
						text4 = text3.Substring(num + text2.Length);
						text4 = text4.Substring(0, text4.IndexOf("\""));
					}
					if (!string.IsNullOrEmpty(text4) && stream.CanRead)
					{
						try
						{
							Encoding encoding = Encoding.GetEncoding(text4);
							using (StreamReader streamReader = new StreamReader(stream, encoding))
							{
								text = streamReader.ReadToEnd();
							}
						}
						catch (Exception ex)
						{
							YK.H("Unbekannte Encoding im Feed. {0} => {1}", new object[]
							{
								text4,
								ex
							});
						}
					}
					if (string.IsNullOrEmpty(text))
					{
						// When no usable declaration was found, the bytes are read as UTF-8 if
						// "utf-8" appears in the header or is the guessed encoding.
						string text5 = StringUtils.guessEncoding(array, null);
						if (text3.IndexOf("utf-8", StringComparison.OrdinalIgnoreCase) > 0 || text5.ToLowerInvariant().Equals("utf-8", StringComparison.OrdinalIgnoreCase))
						{
							if (stream.CanRead)
							{
								using (StreamReader streamReader2 = new StreamReader(stream, Encoding.GetEncoding("utf-8")))
								{
									text = streamReader2.ReadToEnd();
								}
							}
						}
					}
					// Disposing a StreamReader closes the stream, so this default read runs only
					// when neither earlier read did.
					if (stream.CanRead)
					{
						using (StreamReader streamReader3 = new StreamReader(stream))
						{
							text = streamReader3.ReadToEnd();
						}
					}
					if (string.IsNullOrEmpty(text))
					{
						text = "";
					}
					int num2;
					// Drops anything before the XML declaration, so "  <?xml" is cut from index 2.
					num2 = text.IndexOf("<?xml");
					if (num2 > -1)
					{
						return text.Substring(num2);
					}
					return text;
				})
			};
		}
    }
}
