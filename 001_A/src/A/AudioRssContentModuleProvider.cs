using System;
using System.IO;
using Pelvedor;
namespace A
{
	[RCU("Muziek", 3, "AudioRSS")]
	internal sealed class AudioRssContentModuleProvider: GIU<WJI>
	{
		/// <summary>
		/// Shared across instances, entries kept for one hour: the downloaded stream is read as text and the reader is
		/// disposed even if reading throws.
		/// </summary>
		internal static UrlCache<string, string> FeedCache = new UrlCache<string, string>(10, WEB.U(566208), string.Empty, (MemoryStream stream) => {
			StreamReader reader = new StreamReader(stream);
			try
			{
				return reader.ReadToEnd();
			}
			finally
			{
				reader.Dispose();
			}
		}, new TimeSpan(1, 0, 0), 8, null);
		public AudioRssContentModuleProvider ()
		{
		}
		protected override string YVI (ApplicationItem config)
		{
			string url = config[WEB.U(228550)];
			if (url == null)
			{
				url = "";
			}
			return url;
		}
		protected override WJI TVI (ApplicationItem config)
		{
			string url;
			// A null or unusable URL makes this return null, so no data source is created.
			if (Pelvedor.Validation.TryParseUrl(YVI(config), out url, false, true))
			{
				NetworkRequest request = new NetworkRequest(url, url.GetHashCode().ToString(), WEB.U(566177), null, null);
				UrlCache<string, string> cache = AudioRssContentModuleProvider.FeedCache;
				// Entries are keyed by the request URL's hash.
				return new DFI<BaseRssFeed<MediaRssChannel>, string, string>(request, cache, (request) => {
					return ((object)request.Url).GetHashCode().ToString();
				});
			}
			return null;
		}
	}
}
