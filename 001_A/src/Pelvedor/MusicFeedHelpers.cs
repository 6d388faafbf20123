/*
 * Fetches an audio RSS feed from a URL set on the widget, caches the feed text, and splits track
 * or album titles into three display lines. The data connector caches by URL; MSTitle holds parsed
 * title parts.
 */
using System;
using System.IO;

namespace Pelvedor
{
	[DataConnector("Muziek", AppNetworkProtocols.AudioRSS, "AudioRSS")]
	class MRDataConnector : DataConnector<IDataSource>
	{
		/// <summary>
		/// The cache loader reads the whole response stream into one string. The TimeSpan passed
		/// here is one hour.
		/// </summary>
		internal static UrlCache<string, string> cache = new UrlCache<string, string>(10, "AudioRssCache", string.Empty, s =>
			{
				using (StreamReader sr = new StreamReader (s))
				{
					return sr.ReadToEnd ();
				}
			}, new TimeSpan (1, 0, 0));

		protected override string MakeKey (ApplicationItem properties)
		{
			return properties["URL"] ?? "";
		}

		protected override IDataSource MakeDataSource (ApplicationItem properties)
		{
			string url;  
			// An item without a URL gets the empty key. A URL that fails validation gives no data
			// source.
			if (Validation.TryParseUrl (MakeKey (properties), out url, false, true))
			{
				return new BaseDataSource<BaseRssFeed<MediaRssChannel>, string, string> 
					(new NetworkRequest (url, url.GetHashCode ().ToString (), "Muziek/AudioRss"), cache, 
					r => r.Url.GetHashCode().ToString ());
			}
			 
			return null;
		}
	}

	class MSTitle
	{
		internal string TextOne {
			get;
			set;
		}
		internal string TextTwo {
			get;
			set;
		}
		internal string TextThree {
			get;
			set;
		}

		MSTitle ()
		{}

		public MSTitle (DWTrack track)
		{
			string textOne, textTwo;
			string textThree = string.Empty;

			// The track parses its own title into three parts.
			track.ParseTrackTitle (out textOne, out textTwo, out textThree);

			TextOne = textOne;
			TextTwo = textTwo;
			TextThree = textThree;
		}

		public MSTitle (MediaRssChannel channel)
		{
			string textOne, textTwo;
			string textThree = string.Empty;

			DataExtensions.ParseAlbumTitle (channel.Title, channel.ItunesAuthor, channel.Copyright, out textOne, out textTwo, out textThree);

			// Channel titles are HTML-decoded first, and their tags are removed afterwards.
			TextOne = DataExtensions.RemoveHtmlTags (DataExtensions.HtmlDecode(textOne));
			TextTwo = DataExtensions.RemoveHtmlTags (DataExtensions.HtmlDecode(textTwo));
			TextThree = DataExtensions.RemoveHtmlTags (DataExtensions.HtmlDecode(textThree));
		}
	}

	class RDTrack : DWTrack
	{}
}
