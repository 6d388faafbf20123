/*
 * Loads a news feed from a block's url through a disk cache and turns it into CMS list items. Raw
 * bytes pass through Process, which decodes them to text and drops anything before the XML
 * declaration; ParseAsCMSContent then reads that text as RSS and, if that fails, as Atom through
 * AtomItem. Requests are keyed by the hash of the checked url, and the latest data source is kept
 * in CurrentDataSource.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Linq;
using System.Text;
using ZXing.Common;
using System.Xml.Linq;

namespace Pelvedor
{
	[DataConnector("News", 2, "RSS")]
	internal class NEWSDataConnector: DataConnector<IDataSource> {
		
		private static readonly Cache<string, string> cache = new Cache<string, string>(string.Empty, // default object
		                                                                                 Process,
		                                                                                 null,
		                                                                                 Path.Combine(CacheObj.Current.BaseDir, "News/RSS"));
		                                                                                                  
		internal GenericDataSource<List<CMSListContent>, string, string> CurrentDataSource { get; private set; }
		protected override string MakeKey(ApplicationItem properties) {
			// A missing url gives the key "News ".
			return string.Format("News {0}", properties["url"] ?? "");
		}

		protected override IDataSource MakeDataSource(ApplicationItem properties) {
			CurrentDataSource = new GenericDataSource<List<CMSListContent>, string, string>(cache, CreateRequest(properties)) {
					ParseHandler = ParseAsCMSContent,
					CanRefresh = true,
				};
				return CurrentDataSource;
		}

		internal InternalDataRequest CreateRequest(ApplicationItem properties) {
			var url = properties["url"];
					
			// Check input
			url = Validation.CreateValidUrl(url) ?? string.Empty;
			// An invalid url becomes an empty string, so all invalid urls share one id and one
			// .dat file name.
			return new InternalDataRequest(url.GetHashCode().ToString(),
			                               url,
			                               string.Format(url.GetHashCode().ToString() + ".dat"),
			                               "News/RSS");
		}

		#region parse
		private List<CMSListContent> ParseAsCMSContent(string data) {
			if( data == null ) {
				return null;
			}

			try {
				// try processing as RSS
				var rssFeed = XmlHelper.Deserialze<BaseRssFeed<BaseRssChannel<BaseRssItem> > >(data);
				if(rssFeed != null) {
					// get first
					var channel = rssFeed.Channels.FirstOrDefault();
					// A feed that parses as RSS but has no channel or no items returns null
					// without trying Atom.
					if(channel == null || channel.Items == null) {
						return null;
					}
					return channel.Items.Select(item => item.ToCMSContent(string.Empty)).ToList();
				}

			} catch(Exception ex) {
				// proceed with atom
				Log.Trace("Error while parsing RSS feed for url: {0}", ex);
			}

			// Reached when RSS parsing threw or returned null; entries are matched by local name,
			// so a namespace on entry does not matter.
			try {
				var document = XDocument.Parse(data);
				if(document != null) {
					var xItems = document.Root.Elements().Where(item => item.Name.LocalName == "entry");
					if(xItems != null) {
						var items = xItems.Select(item => new AtomItem(item));
						if(items != null) {
							return items.Select(x => x.ToCmsItem(null)).ToList();
						}
					}
				}
			} catch(Exception ex) {
				Log.Trace("Error while parsing Atom feed for url: {0}", ex);
			}

			return null;


		}

		#endregion

		internal static string Process(byte[] input, ICacheRequest<string> request, out byte[] compressed) {
			// The stored bytes are the input unchanged; only the returned text is decoded.
			compressed = input;
			Arg.NotNull("input", input);

			string text = "";

			// Only the first 128 bytes, or fewer, are scanned for an iso-8859-1 declaration; a
			// match at index 0 is not counted because IndexOf must be above 0.
			string four = Encoding.UTF8.GetString(input, 0, Math.Min(128, input.Length));
			var encoding = StringUtils.guessEncoding(input, null);
			int i;
			if(four.IndexOf("iso-8859-1", StringComparison.OrdinalIgnoreCase) > 0 ||
					encoding.ToLowerInvariant().Equals("iso-8859-1", StringComparison.OrdinalIgnoreCase)) {
					
				using(var reader = new StreamReader(new MemoryStream(input), Encoding.GetEncoding("iso-8859-1"))) {
					text = reader.ReadToEnd();
				}
			} else {
				// Other input is read with StreamReader's default UTF-8 decoding and
				// byte-order-mark detection.
				using(var reader = new StreamReader(new MemoryStream(input))) {
					text = reader.ReadToEnd();
				}
			}
			if(string.IsNullOrEmpty(text)) {
				text = "";
			}
			// Text before the XML declaration, such as leading whitespace, is dropped; without a
			// declaration the text is returned whole.
			i = text.IndexOf("<?xml");
			if(i > -1) {
				text = text.Substring(i);
			}
			
			return text;
		}
	}
}
