/*
 * Fetches upcoming events for one artist as JSON through a shared static cache provider, chaining
 * a second-page request onto the first. The static constructor builds the provider once, over a
 * cache file path and JSON loaders. Each instance then sets up two RestDataRequests that share the
 * same success and failure handlers. PerformSearch sends the first request unless one is pending.
 * The first successful result becomes ArtistResult, later results add only events not already
 * present, and SearchComplete or Failed is raised for each response.
 */
using System;
using System.IO;
using Pelvedor.DataModels;
using Newtonsoft.Json;
using System.Linq;
using Pelvedor.DataSource;
using System.Text;
using System.Collections.Generic;
using Pelvedor.IoC;

namespace Pelvedor
{
	/// <summary>
	/// Last FM search task.
	/// <para>Will try to get upcoming events for the defined artist, store it locally, and get it from the local store if we are using it again and it hasn't timed out.</para>
	/// </summary>
	internal sealed class LastFmSearchTask : IoCInstanceRequest<LastFMResult, string, LastFMResult>
	{
		private static readonly string CachePath;
		private const string LastFmApiKey = "YOUR_LASTFM_API_KEY";
		private const string LastFmApiSecret = "YOUR_LASTFM_API_SECRET";
		private static IoCCacheProvider<string, LastFMResult> _cacheProvider;
		private LastFMResult _artistResult;
		private RestDataRequest _dataRequest;
		private bool _isUpdating;
		private string _artistToSearch;
		internal event EventHandler SearchComplete;
		public event EventHandler Failed;

		public LastFmSearchTask (string artist) : base (_cacheProvider)
		{
			InitializeSearch (artist);

			ParseHandler = (a) => a;
		}

		static LastFmSearchTask ()
		{
			CachePath = Path.Combine (Settings.CacheFolder, PelvedorLite.MitaDex.Artist.DrawingNo.ToLowerInvariant (), Constants.LastFMFile);
			_cacheProvider = new IoCCacheProvider<string, LastFMResult> (null, Load<LastFMResult>, (path, request) => Load<LastFMResult> (path), CachePath);
		}

		private RestDataRequest DataRequest {
			get {
				return _dataRequest;
			}
			set {
				_dataRequest = value;
			}
		}

		private RestDataRequest ContinueWithRequest {
			get;
			set;
		}

		private bool IsUpdating {
			get {
				return _isUpdating;
			}
			set {
				_isUpdating = value;
			}
		}

		public string ArtistToSearch {
			get {
				return _artistToSearch;
			}
			set {
				_artistToSearch = value;
			}
		}

		/// <summary>
		/// Results
		/// </summary>
		/// <value>The artist result.</value>
		public LastFMResult ArtistResult {
			get {
				return _artistResult;
			}

			private set {
				if (_artistResult != value) {
					_artistResult = value;
				}
			}
		}

		string SearchUrl {
			get {
				return "http://ws.audioscrobbler.com/2.0/?method=artist.getevents&artist={0}&location=droylsden&api_key={1}&format=json";
			}
		}

		string NextPageUrl {
			get {
				return "http://ws.audioscrobbler.com/2.0/?method=artist.getevents&artist={0}&location=droylsden&api_key={1}&format=json&page=2";
			}
		}

		internal static IoCCacheProvider<string, LastFMResult> CacheProvider {
			get {
				return _cacheProvider;
			}
		}

		private void InitializeSearch (string artist)
		{
			ArtistToSearch = artist;
			// The timeout is set on the static provider, so all instances share it, and every new
			// task resets it to one second.
			_cacheProvider.Timeout = TimeSpan.FromSeconds (1);
			IsUpdating = false;
			// Cache keys are the escaped artist name plus _1 or _2, so the two pages are cached
			// separately for each artist.
			DataRequest = new RestDataRequest ("lastfm", string.Format (SearchUrl, ArtistToSearch.EscDataString (), LastFmApiKey), ArtistToSearch.EscDataString () + "_1", "");
			ContinueWithRequest = new RestDataRequest ("Lastfm2", string.Format (NextPageUrl, ArtistToSearch.EscDataString (), LastFmApiKey), ArtistToSearch.EscDataString () + "_2", "");
			ContinueWithRequest.SuccessEventHandler += _successTask;
			ContinueWithRequest.FailEventHandler += _failureTask;
			// The second-page request is attached as ContinueWith of the first and registers the
			// same handlers, so _successTask may run once for each page.
			DataRequest.ContinueWith = ContinueWithRequest;
			DataRequest.SuccessEventHandler += _successTask;
			DataRequest.FailEventHandler += _failureTask;
		}

		public void PerformSearch ()
		{
			PerformSearch (false);
		}

		public void PerformSearch (bool forceRefresh)
		{
			if (_cacheProvider != null) {
				if (DataRequest != null) {
					// Non-short-circuit | evaluates both sides. IsUpdating starts false from
					// InitializeSearch; while a request is in flight only a forced search sends until a callback clears it.
					if (!IsUpdating | forceRefresh) {
						IsUpdating = true;

						var val = _cacheProvider.Request (DataRequest);
					}
				}
			}
		}

		void _successTask (object s, DataRequestEventArgs<string> e)
		{
			// The result is read back from the provider by request rather than taken from the
			// event args.
			var value = _cacheProvider[e.Request];
			if (value != null) {
				if (ArtistResult == null) {
					ArtistResult = value;
					IsUpdating = false;
				} else {
					// Events that List.Contains finds in the current list by Equals are skipped;
					// every other second-page event is appended.
					ArtistResult.ResultWrapper.Events.AddRange (value.ResultWrapper.Events.Where (evt => !ArtistResult.ResultWrapper.Events.Contains (evt)));
					IsUpdating = false;
					System.Diagnostics.Debug.Write ("added data");
				}
			}
			// SearchComplete is raised even when the provider held no value for the request.
			if (SearchComplete != null) {
				SearchComplete (this, e);
			}
		}

		void _failureTask (object s, DataRequestEventArgs<string> e)
		{
			// Failed is raised after IsUpdating is cleared.
			Failure.FromException (e.Exception);
			IsUpdating = false;
			if (Failed != null) {
				Failed (this, e);
			}
		}

		/// <summary>
		/// rawObject is the input bytes unchanged; the bytes are decoded as UTF-8 and deserialized
		/// with Json.NET.
		/// </summary>
		private static T Load<T> (byte[] rawData, IDataRequest<string> request, out byte[] rawObject)
		{
			rawObject = rawData;
			var stringData = Encoding.UTF8.GetString (rawData);
			return Newtonsoft.Json.JsonConvert.DeserializeObject<T> (stringData);
		}

		private static T Load<T> (string fileName)
		{
			// The file overload passes a null request and discards the raw bytes.
			byte[] dunsky = null;
			return Load<T> (File.ReadAllBytes (fileName), null, out dunsky);
		}
	}
}
