/*
 * Loads an artist's upcoming Last.fm events and then the past ones through a static cache that
 * every instance shares and that stores replies as files under the app's cache folder. Update
 * starts the upcoming request; that request names the past request as its ContinueWith, and both
 * report to LastFMRequestCompleted. The first completion after an Update becomes ParsedResult, and
 * later ones add their events to it. ConvertFromBlob decodes raw replies as UTF-8 XML into
 * LastFMResult, both for network bytes and for files read back.
 */
using System;
using System.Collections.Generic;
using Pelvedor.DataModels;
using System.Text;
using System.IO;
using System.Linq;

namespace Pelvedor.Dataconnectors
{
	class LastFMDataSource : GenericDataSource<LastFMResult, string, LastFMResult>
	{
		private const string API_KEY = "YOUR_LASTFM_API_KEY";
		private const string SECRET = "YOUR_LASTFM_SECRET";

        private string GetArtistEventFeed => @"http://ws.audioscrobbler.com/2.0/?method=artist.getevents&artist={0}&autocorrect=1&api_key={1}";
        private string GetArtistPastEventFeed => @"http://ws.audioscrobbler.com/2.0/?method=artist.getpastevents&artist={0}&autocorrect=1&api_key={1}&";
		
		internal event EventHandler OnEventRequestCompleted;
		public event EventHandler OnUpdateCompleted;

		private LastFMResult parsedResult;
		/// <summary>
		/// Hides the base ParsedResult with new, so code holding a base-typed reference reads the
		/// base property, not this one.
		/// </summary>
		public new LastFMResult ParsedResult
		{
			get
			{
				return parsedResult;
			}
			private set
			{
				if (parsedResult != value)
				{
					parsedResult = value;
				}
			}
		}
		private static string baseDirectory = Path.Combine(SystemInfo.CacheFolder, AppData.MitaDex.DreamApp.DrawingNo.ToLowerInvariant(), "files/lastfmData/lastfm");
		
		/// <summary>
		/// Static, so every LastFMDataSource shares one cache and one directory; the per-artist
		/// file names keep their entries apart.
		/// </summary>
		private static Cache<string, LastFMResult> lastFMCache = 
			new Cache<string, LastFMResult>(null,
		                                    new DynamicConvertorDelegate<string, LastFMResult>(ConvertFromBlob<LastFMResult>),
		                                    new DynamicFromFileDelegate<string, LastFMResult>((path, request) => ReadFromFile<LastFMResult>(path)),
		                                    baseDirectory);
		
		internal static Cache<string, LastFMResult> LastFMCache
		{
			get
			{
				return lastFMCache;
			}
		}
		
		public string ArtistToSearch { get; set; }
		
		private InternalDataRequest DataRequest { get; set; }
		private InternalDataRequest ContinueWithRequest { get; set; }
		
		private bool IsUpdating { get; set; }
		public LastFMDataSource(string artistToSearch) : base(lastFMCache)
		{
			Initialize(artistToSearch);
            // Runs after Initialize because DataRequest is only created there.
            CacheRequest = DataRequest;
            ParseHandler = result => result;
		}
		
		private void Initialize(string artistToSearch)
		{
			ArtistToSearch = artistToSearch;
			// Sets the timeout on the shared cache, so each new instance resets it for all
			// instances.
			lastFMCache.Timeout = new TimeSpan(0, 0, 1);
			IsUpdating = false;
            // File names take the decoded, URL-escaped artist, e.g. "Foo_upcoming.dat" and
            // "Foo_past.dat"; two artists decoding to the same text share files.
            DataRequest = new InternalDataRequest("LastFMUpcoming", string.Format(GetArtistEventFeed, Uri.EscapeDataString(ArtistToSearch.HtmlDecode()), API_KEY), Uri.EscapeDataString(ArtistToSearch.HtmlDecode()) + "_upcoming.dat", string.Empty);
            ContinueWithRequest = new InternalDataRequest("LastFMPast", string.Format(GetArtistPastEventFeed, Uri.EscapeDataString(ArtistToSearch.HtmlDecode()), API_KEY), Uri.EscapeDataString(ArtistToSearch.HtmlDecode()) + "_past.dat", string.Empty);
			ContinueWithRequest.RequestCompleted += LastFMRequestCompleted;
			ContinueWithRequest.RequestFailed += LastFMRequestFailed;
			DataRequest.ContinueWith = ContinueWithRequest;
			DataRequest.RequestCompleted += LastFMRequestCompleted;
			DataRequest.RequestFailed += LastFMRequestFailed;
		}
		
		public void Update()
		{
			Update(false);
		}
		
		public void Update(bool forceUpdate)
		{
			// Skips while a request is running unless forced.
			if (lastFMCache != null && DataRequest != null && (!IsUpdating || forceUpdate))
			{
				IsUpdating = true;
				// Clearing ParsedResult makes the next completion replace the result instead of
				// merging into an old one.
				ParsedResult = null;
				lastFMCache.RequestData(DataRequest);
			}
		}

        private void LastFMRequestCompleted(object sender, CacheRequestCompletedEventArgs<string> e)
		{
			var dataResult = lastFMCache[e.Request];
			if (ParsedResult == null)
			{
				ParsedResult = dataResult;
				// IsUpdating is cleared on the first completion as well, so a new Update may start
				// before the past-events request has finished.
				IsUpdating = false;
			}
			else
			{
                // LastFMEventData does not override Equals, so Contains compares references, and
                // every event from a separately deserialized result is appended.
                ParsedResult.ResultWrapper.Events.AddRange(dataResult.ResultWrapper.Events.Where(i => !ParsedResult.ResultWrapper.Events.Contains(i)));

                IsUpdating = false;
			}
            OnEventRequestCompleted?.Invoke(this, e);
		}
		
		private void LastFMRequestFailed(object sender, CacheRequestCompletedEventArgs<string> e)
		{
			// A failure is logged and clears the flag but raises no event.
			System.Log.Error(e.Exception);
			IsUpdating = false;
		}
		
		private static TObject ConvertFromBlob<TObject>(byte[] data, ICacheRequest<string> request, out byte [] dataOut)
		{
			dataOut = data;
			return XmlHelper.Deserialze<TObject>(Encoding.UTF8.GetString(data)); 
		}
		
		private static TObject ReadFromFile<TObject>(string path)
		{
            byte[] data;
			return ConvertFromBlob<TObject>(File.ReadAllBytes(path), null, out data);
		}
	}
}
