/*
 * Loads a news feed through a static disk cache, decodes the raw bytes to text and parses the text
 * into a CMSListContent list. TVI builds an NWI from CreateCacheIdentifier, sets ParseFeed as the
 * parser, allows refresh and keeps the source in CurrentDataSource. DecodeFeed chooses an encoding
 * and trims text before a marker. ParseFeed tries typed RSS deserialisation first and falls back
 * to scanning the root's elements with XDocument.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using ZXing.Common;
using Pelvedor;
namespace A
{
	[RCU("News", 2, "RSS")]
	internal sealed class RssContentModuleProvider: GIU<WJI>
	{
		/// <summary>
		/// Holds the data source from the latest TVI call; each call replaces it.
		/// </summary>
		NWI<List<CMSListContent>, string, string> mCurrentDataSource;
		public RssContentModuleProvider ()
		{
		}

		static readonly Cache<string, string> FeedCache = new Cache<string, string>(string.Empty, DecodeFeed, null, Path.Combine(RHI.Current.BaseDir, WEB.U(566398)));

		internal NWI<List<CMSListContent>, string, string> CurrentDataSource {
			get {
				return mCurrentDataSource;
			}
			private set {
				mCurrentDataSource = value;
			}
		}
		protected override string YVI (ApplicationItem config)
		{
			string url = config[WEB.U(102010)];
			if (url == null)
			{
				url = "";
			}
			// Uses the raw configured URL, not the ZGI.V form that CreateCacheIdentifier keys on.
			return string.Format(WEB.U(566381), url);
		}
		protected override WJI TVI (ApplicationItem config)
		{
			NWI<List<CMSListContent>, string, string> dataSource = new NWI<List<CMSListContent>, string, string>(FeedCache, CreateCacheIdentifier(config));
			dataSource.ParseHandler = ParseFeed;
			dataSource.CanRefresh = true;
			CurrentDataSource = dataSource;
			return CurrentDataSource;
		}
		internal CXU CreateCacheIdentifier (ApplicationItem config)
		{
			string url = config[WEB.U(102010)];
			// A null result becomes empty, so an item without a URL gets the hash of the empty
			// string.
			string queryUrl = ZGI.V(url);
			if (queryUrl == null)
			{
				queryUrl = string.Empty;
			}
			url = queryUrl;
			CXU identifier;
			int hash = url.GetHashCode();
			// Key and local name share one hash: a hash of 12345 gives key "12345" and a local
			// name starting "12345".
			identifier = new CXU(hash.ToString(), url, string.Format(string.Concat(url.GetHashCode().ToString(), WEB.U(251939)), new object[0]), WEB.U(566398));
			return identifier;
		}
		static List<CMSListContent> ParseFeed (string content)
		{
			if (content == null)
			{
				return null;
			}
			BaseRssFeed<BaseRssChannel<BaseRssItem>> feed;
			BaseRssChannel<BaseRssItem> channel;
			try
			{
				feed = ZPI.N<BaseRssFeed<BaseRssChannel<BaseRssItem>>>(content);
				if (feed != null)
				{
					// Only the first channel is used; a missing channel or item list returns null
					// at once, without trying the XDocument fallback.
					channel = feed.Channels.FirstOrDefault();
					if (channel == null || channel.Items == null)
					{
						return null;
					}
					return channel.Items.Select(item => item.X("")).ToList ();
				}
			}
			catch (Exception ex)
			{
				ZWI.UU(WEB.U(566415), new object[]{ ex });
			}
			try
			{
				XDocument document = XDocument.Parse(content);
				if (document != null)
				{
					// Only direct children of the root are scanned, keeping those whose local name
					// matches IsItemElement.
					IEnumerable<HRB> items = document.Root.Elements().Where(IsItemElement).Select(element => new HRB(element));
					if (items != null)
					{
						return items.Select(item => item.W(null)).ToList();
					}
				}
			}
			catch (Exception ex)
			{
				ZWI.UU(WEB.U(566498), new object[]{ ex });
			}
			return null;
		}
		internal static string DecodeFeed (byte[] data, ICacheRequest<string> identifier, out byte[] output)
		{
			// Output is the input bytes unchanged; only the returned string is decoded.
			output = data;
			BHI.N(WEB.U(120871), data);
			string text = "";
			// Only the first 128 bytes, read as UTF-8, are searched for the encoding name, and a
			// match at index 0 is not counted.
			string header = Encoding.UTF8.GetString (data, 0, Math.Min(128, data.Length));
			string guessedEncoding = StringUtils.guessEncoding (data, null);
			if (header.IndexOf (WEB.U(502006), StringComparison.OrdinalIgnoreCase) > 0 ||
				guessedEncoding.ToLowerInvariant ().Equals (WEB.U(502006), StringComparison.OrdinalIgnoreCase))
			{
				using (StreamReader reader = new StreamReader (new MemoryStream (data), Encoding.GetEncoding (WEB.U(502006))))
				{
					text = reader.ReadToEnd ();
				}
			}
			else
			{
				// Without a detected match, StreamReader reads UTF-8 and honours any byte order
				// mark.
				using (StreamReader reader1 = new StreamReader (new MemoryStream (data)))
				{
					text = reader1.ReadToEnd ();
				}
			}
			if (string.IsNullOrEmpty (text))
			{
				text = "";
			}
			// Text before the first occurrence of the marker is dropped; with the marker at index
			// 3, the first three characters go, and without it the whole text is returned.
			int start = text.IndexOf (WEB.U(502027));
			if (start > - 1)
			{
				return text.Substring(start);
			}
			return text;
		}
		static bool IsItemElement (XElement element)
		{
			return element.Name.LocalName == WEB.U(501550);
		}
	}
}
