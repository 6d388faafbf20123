/*
 * Loads events for one artist through a shared, file-backed static cache. The constructor wires
 * two linked requests, DataRequest and its ContinueWith follow-up, and both report to OnDataLoaded
 * or OnDataFailed. The first successful load becomes Result; each later one appends only events
 * Result does not already contain, and then DataUpdated fires. IsUpdating makes an unforced Load
 * do nothing while a fetch is outstanding. Saved files come back through LoadCachedResult and
 * Parse, which decodes UTF-8 bytes and hands the text to BUY.O.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
namespace A
{
	internal sealed class LastFmEventsRequest : ANY<Pelvedor.DataModels.LastFMResult, string, Pelvedor.DataModels.LastFMResult>
	{
		private const string ApiKey = "YOUR_LASTFM_API_KEY";
		private const string ApiSecret = "YOUR_LASTFM_API_SECRET";
		private static string cacheFolder;
		private static VIO<string, Pelvedor.DataModels.LastFMResult> cache;
		private Pelvedor.DataModels.LastFMResult result;
		private EventHandler dataUpdated;
		private EventHandler changed;
		private GIO dataRequest;
		private GIO continueWithRequest;
		private bool isUpdating;
		private string artistToSearch;
		private static ANY<Pelvedor.DataModels.LastFMResult, string, Pelvedor.DataModels.LastFMResult>.WNY parseHandler;
		private static OIO<string, Pelvedor.DataModels.LastFMResult> loadHandler;
		internal event EventHandler DataUpdated
		{
			add
			{
				// Lock-free add: the combined delegate is stored only if the field still holds the
				// value read; otherwise the loop retries with the newer value, so concurrent
				// subscriptions are not lost.
				EventHandler eventHandler = this.dataUpdated;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.dataUpdated, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler eventHandler = this.dataUpdated;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.dataUpdated, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}
		public event EventHandler Changed
		{
			add
			{
				EventHandler eventHandler = this.changed;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.changed, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler eventHandler = this.changed;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.changed, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}
		/// <summary>
		/// The base receives the shared static cache, which the static constructor has built before
		/// this instance constructor runs.
		/// </summary>
		public LastFmEventsRequest(string artist) : base(LastFmEventsRequest.cache)
		{
			this.Initialize(artist);
			// JHY gets DataRequest, so Initialize must have created it first.
			this.JHY = this.DataRequest;
			ANY<Pelvedor.DataModels.LastFMResult, string, Pelvedor.DataModels.LastFMResult>.WNY handler;
			if ((handler = LastFmEventsRequest.parseHandler) == null)
			{
				handler = (LastFmEventsRequest.parseHandler = new ANY<Pelvedor.DataModels.LastFMResult, string, Pelvedor.DataModels.LastFMResult>.WNY(LastFmEventsRequest.Parse<Pelvedor.DataModels.LastFMResult>));
			}
			this.ParseHandler = handler;
		}
		static LastFmEventsRequest()
		{
			// The folder is the global cache folder, then the lower-cased
			// OKY.MitaDex.QY.DrawingNo, then a fixed subfolder, so each distinct DrawingNo gets
			// separate cache files.
			LastFmEventsRequest.cacheFolder = Path.Combine(TCY.CacheFolder, OKY.MitaDex.QY.DrawingNo.ToLowerInvariant(), SWQ.Y(498593));
			PIO<string, Pelvedor.DataModels.LastFMResult> parser = new PIO<string, Pelvedor.DataModels.LastFMResult>(LastFmEventsRequest.Parse<Pelvedor.DataModels.LastFMResult>);
			if (LastFmEventsRequest.loadHandler == null)
			{
				LastFmEventsRequest.loadHandler = new OIO<string, Pelvedor.DataModels.LastFMResult>(LastFmEventsRequest.LoadCachedResult);
			}
			// The cache is given null, the Parse delegate, LoadCachedResult and the folder.
			LastFmEventsRequest.cache = new VIO<string, Pelvedor.DataModels.LastFMResult>((Pelvedor.DataModels.LastFMResult)null, parser, LastFmEventsRequest.loadHandler, LastFmEventsRequest.cacheFolder);
		}
		private GIO DataRequest
		{
			get
			{
				return this.dataRequest;
			}
			set
			{
				this.dataRequest = value;
			}
		}
		private GIO ContinueWithRequest
		{
			get
			{
				return this.continueWithRequest;
			}
			set
			{
				this.continueWithRequest = value;
			}
		}
		private bool IsUpdating
		{
			get
			{
				return this.isUpdating;
			}
			set
			{
				this.isUpdating = value;
			}
		}
		public string ArtistToSearch
		{
			get
			{
				return this.artistToSearch;
			}
			set
			{
				this.artistToSearch = value;
			}
		}
		public Pelvedor.DataModels.LastFMResult Result
		{
			get
			{
				return this.result;
			}
			private set
			{
				if (this.result != value)
				{
					this.result = value;
				}
			}
		}
		private string SearchUrlFormat
		{
			get
			{
				return SWQ.Y(498042);
			}
		}
		private string ContinueUrlFormat
		{
			get
			{
				return SWQ.Y(498232);
			}
		}
		internal static VIO<string, Pelvedor.DataModels.LastFMResult> ResultCache
		{
			get
			{
				return LastFmEventsRequest.cache;
			}
		}
		private void Initialize(string artist)
		{
			this.ArtistToSearch = artist;
			// Timeout is set on the shared static cache, so each new instance resets it to one
			// second for every instance.
			LastFmEventsRequest.cache.Timeout = new TimeSpan(0, 0, 1);
			// Starting with IsUpdating true means the first fetch needs Load(true). Example: on a
			// new request, Load() sees IsUpdating true and does nothing, while Load(true) calls
			// cache.VO(DataRequest).
			this.IsUpdating = true;
			// Both URLs and both cache keys use SAY.H of the artist; the keys differ only in their
			// suffix, so the first and follow-up results are cached separately.
			this.DataRequest = new GIO(SWQ.Y(498432), string.Format(this.SearchUrlFormat, SAY.H(this.ArtistToSearch), SWQ.Y(498461)), SAY.H(this.ArtistToSearch) + SWQ.Y(498526), "");
			this.ContinueWithRequest = new GIO(SWQ.Y(498553), string.Format(this.ContinueUrlFormat, SAY.H(this.ArtistToSearch), SWQ.Y(498461)), SAY.H(this.ArtistToSearch) + SWQ.Y(498574), "");
			this.ContinueWithRequest.V += this.OnDataLoaded;
			this.ContinueWithRequest.Z += this.OnDataFailed;
			// The follow-up is linked to DataRequest, and both share the same handlers, so a
			// completion from either request updates Result.
			this.DataRequest.ContinueWith = this.ContinueWithRequest;
			this.DataRequest.V += this.OnDataLoaded;
			this.DataRequest.Z += this.OnDataFailed;
		}
		public void Load()
		{
			this.Load(false);
		}
		public void Load(bool force)
		{
			// Nothing happens while the cache or DataRequest is missing.
			if (LastFmEventsRequest.cache != null && this.DataRequest != null && (!this.IsUpdating || force))
			{
				this.IsUpdating = true;
				LastFmEventsRequest.cache.VO(this.DataRequest);
			}
		}
		private void OnDataLoaded(object sender, DIO<string> e)
		{
			// The loaded value is read from the cache by the completed request.
			Pelvedor.DataModels.LastFMResult loaded = LastFmEventsRequest.cache[e.Request];
			if (this.result == null)
			{
				this.result = loaded;
				this.IsUpdating = false;
			}
			else
			{
				List<Pelvedor.DataModels.LastFMEventData> events = this.result.ResultWrapper.Events;
				IEnumerable<Pelvedor.DataModels.LastFMEventData> loadedEvents = loaded.ResultWrapper.Events;
				// Keeps only loaded events for which Contains, using the event type's equality,
				// finds no match in Result's list.
				events.AddRange(loadedEvents.Where(new Func<Pelvedor.DataModels.LastFMEventData, bool>(this.IsNewEvent)));
				this.IsUpdating = false;
			}
			if (this.dataUpdated != null)
			{
				// Raised with the completed request's event arguments after Result has been
				// updated.
				this.dataUpdated(this, e);
			}
		}
		private void OnDataFailed(object sender, DIO<string> e)
		{
			BNY.U(e.Exception);
			// Clearing IsUpdating lets a later unforced Load start again.
			this.IsUpdating = false;
		}
		private static T Parse<T>(byte[] data, AIO<string> request, out byte[] raw)
		{
			// raw hands back the same byte array it received.
			raw = data;
			return BUY.O<T>(Encoding.UTF8.GetString(data));
		}
		private static T LoadFromFile<T>(string path)
		{
			byte[] raw;
			// Saved files are parsed with a null request.
			return LastFmEventsRequest.Parse<T>(File.ReadAllBytes(path), null, out raw);
		}
		private static Pelvedor.DataModels.LastFMResult Identity(Pelvedor.DataModels.LastFMResult value)
		{
			return value;
		}
		private bool IsNewEvent(Pelvedor.DataModels.LastFMEventData eventData)
		{
			return !this.result.ResultWrapper.Events.Contains(eventData);
		}
		private static Pelvedor.DataModels.LastFMResult LoadCachedResult(string path, AIO<string> request)
		{
			return LastFmEventsRequest.LoadFromFile<Pelvedor.DataModels.LastFMResult>(path);
		}
	}
}
