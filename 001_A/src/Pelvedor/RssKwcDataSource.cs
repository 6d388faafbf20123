/*
 * Downloads RSS widget feeds through one file cache shared by every instance and turns them into
 * CMSListContent lists. The static cache is built with refrehHandlerinternal, which turns the
 * downloaded bytes into text. The connector keys requests by the URL's hash code. Its parse
 * handler tries a standard RSS feed first, then falls back to item elements directly under the
 * root. ParseDataAsListHandler turns a null result into an empty list.
 */
using A;
using System;
using System.IO;
using System.Xml.Linq;
using Android.Mtp;
using Android.OS;
using System.Net;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pelvedor
{
	[KwcWidget("RSS")]
	[KwcWidget("RSS", 1)]
    [Preserve(AllMembers = true)]
	sealed class RssKwcDataSource : OnlineKwcDataSource<OnlineConnector>

	{

		internal static FileCache<string, string> CacheSettings;

		static RssKwcDataSource()
		{
			CacheSettings = new FileCache<string, string>(10, "Rss", String.Empty, refrehHandlerinternal, new TimeSpan(0, 15, 0), 8, null);
		}

		protected override string GetCacheKey(KwcDataSource kwc)
		{
			// The raw, unnormalized URL property is the key, and a missing URL maps to the empty
			// string.
			return kwc[KwcPropertyCollection.KEY_URL] ?? "";
		}
		protected override OnlineConnector CreateOnlineConnector(KwcDataSource kwc)
		{
			string url;

			if (UrlHelper.TryNormalizeUrl(GetCacheKey(kwc), out url, false, true))
			{
				WebHeaderCollection urlHeaders = null;
				// Only URLs containing "hookit", in any letter case, carry the app's own
				// User-Agent header; every other request goes out with null headers.
				if (url.IndexOf("hookit", StringComparison.OrdinalIgnoreCase) >= 0)
				{
					urlHeaders = new WebHeaderCollection();
					urlHeaders.Add(HttpRequestHeader.UserAgent, RequestBaseKWC.USER_AGENT);

				}

				var con = new FileDownloadWithCache<List<CMSListContent>, string, string>(urlHeaders == null ? new FileDownloadRequest(url, url.GetHashCode().ToString(), "Rss", null, null) : new FileDownloadRequest(url, url.GetHashCode().ToString(), "Rss", null, urlHeaders), CacheSettings, getRequestKey);
				con.ParseHandler = (s, enc) =>
				{
					if (string.IsNullOrEmpty(s)) return null;

					// Пробуем распарсить как BaseRssFeed

					var feed = s.DeserializeXml<BaseRssFeed<BaseRssChannel<BaseRssItem>>>();
					// Once deserialization gives a feed, the method returns here even when the
					// first channel is missing or has no items, so the fallback below runs only
					// for a null feed.
					if (feed != null)
					{
						var channel = feed.Channels.FirstOrDefault();
						if (channel == null || channel.Items == null)
							return null;

                        return channel.Items.Select(i => i.ToCMSListContent(string.Empty)).ToList();
					}

					// Не вышло. Возможно, это Amazon. Пробкем.
					try
					{
						var doc = XDocument.Parse(s);
						if (doc != null)
						{
							// Only direct children of the root whose local name is item are read,
							// ignoring namespace. For example, a root with three item children and
							// one header child yields three entries.
							return (from item in doc.Root.Elements()
									where item.Name.LocalName == "item"
									select new RssXmlItem(item)).Select(el => el.ToCMSListContent(null))
								.ToList();
						}
					}
					catch(Exception ex)
					{
						AppLog.Error("Rss Parse Error, uri: {0}", ex, url);
					}

					return null;

				};
				// A null parse result, from an empty body or a failed parse, becomes an empty
				// list, so consumers never receive null.
				con.ParseDataAsListHandler = (type, listContents) => listContents ?? new List<CMSListContent>();

				return con;
			}

			return null;
		}

		static string getRequestKey(FileDownloadRequest request)
		{
			return request.Url.GetHashCode().ToString();
		}

		static string refrehHandlerinternal(MemoryStream stream)
		{
			var sb = new StringBuilder();
			var ar = stream.ToArray();

			// Only the first 128 bytes, read as UTF-8, are searched for a declaration such as
			// encoding="ISO-8859-1". The name is taken up to the next double quote.
			var xmlStart = Encoding.UTF8.GetString(ar, 0, Math.Min(128, ar.Length));

			const string regxString = "encoding=\"";
			var encodingStart = xmlStart.IndexOf(regxString, StringComparison.InvariantCultureIgnoreCase);

			string detectedEncoding = string.Empty;
			if (encodingStart >= 0)
			{
				detectedEncoding = xmlStart.Substring(encodingStart + regxString.Length);
				detectedEncoding = detectedEncoding.Substring(0, detectedEncoding.IndexOf('"'));
			}

			if (!string.IsNullOrEmpty(detectedEncoding))
			{
				if (stream.CanRead)
				{
					try
					{
						Encoding encoder = Encoding.GetEncoding(detectedEncoding);
						// Disposing the reader also disposes the stream, so CanRead turns false
						// and every later reader is skipped once one has run.
						using(var sr = new StreamReader(stream, encoder))
						{
							sb.Append(sr.ReadToEnd());
						}
					}
					catch(Exception ex)
					{
						AppLog.Warn("Unable to convert Rss string from '{0}' encoding, trying defaults...", detectedEncoding, ex);
					}
				}
			}
			// If the declared encoding failed or was absent, cp1251 is tried when the header
			// mentions it after its first character or the byte guess names it.
			if (string.IsNullOrEmpty(sb.ToString()))
			{
				var guessEncoding = ZXing.Common.StringUtils.guessEncoding(ar, null);
				if (xmlStart.IndexOf("cp1251", StringComparison.OrdinalIgnoreCase) > 0 || guessEncoding.ToLowerInvariant().Equals("cp1251", StringComparison.OrdinalIgnoreCase))
				{
					if (stream.CanRead)
					{
						using(var sr = new StreamReader(stream, Encoding.GetEncoding("cp1251")))
						{
							sb.Append(sr.ReadToEnd());
						}
					}
				}
			}
			// This default read runs only if no earlier reader has consumed and closed the stream.
			if (stream.CanRead)
			{
				using(var sr = new StreamReader(stream))
				{
					sb.Append(sr.ReadToEnd());
				}
			}

			string ss = sb.ToString();
			if (string.IsNullOrEmpty(ss))
			{
				ss = string.Empty;
			}


			// Anything before the first "<?" is cut, such as stray characters ahead of the XML
			// declaration. Text without "<?" is returned whole.
			var index = ss.IndexOf("<?");
			if (index > -1)
			{
				return ss.Substring(index);
			}

			return ss;
		}
	}
}
