/*
 * Looks up an artist on Last.fm and then fetches that artist's events, caching the JSON replies in
 * one file shared by every instance. The constructor chains two requests, the artist search
 * followed by the events query, and both report to the same completion and failure handlers. The
 * first completed reply becomes Result, and later replies only add events it does not yet contain.
 * IsUpdating gates Start so that no request is issued while one is pending unless Force is passed.
 */
using A;
using System;
using System.IO;
using System.Linq;
using Pelvedor.DataModels;
using System.Text;

namespace Pelvedor
{
    internal sealed class LastFMRequest : RWL<LastFMResult, string, LastFMResult>
    {
        private const string _ApiKey = "YOUR_LASTFM_API_KEY";
        private const string _Secret = "YOUR_LASTFM_SHARED_SECRET";
        /// <summary>
        /// Static, so the path is fixed once per process and sits under a folder named after the
        /// lower-cased drawing number.
        /// </summary>
        private static string _CachePath = Path.Combine(MOL.CacheFolder, UBL.MitaDex.QN.DrawingNo.ToLowerInvariant(), "LastFM.json");

        private LastFMResult _Result = null;
        private AAL _DataRequest = null;
        private AAL _ContinueWithRequest = null;

        private bool _IsUpdating = false;

        private string _ArtistToSearch;

        /// <summary>
        /// Replies are decoded from bytes received from the network or from the cache file on disk,
        /// both through ParseData.
        /// </summary>
        internal static HTL<string, LastFMResult> LastFMCache = new HTL<string, LastFMResult>(null,
            ParseData<LastFMResult>,
            (path, request) =>
            {
                return ParseFile<LastFMResult>(path);
            },
            _CachePath);

        /// <summary>
        /// Searches an artist through the Last.fm API, and then requests the events of that artist.
        /// </summary>
        public LastFMRequest(string ArtistToSearch) : base(LastFMCache)
        {
            _Init(ArtistToSearch);

            // Only the search request is handed to the base class; the events request runs through
            // DataRequest.ContinueWith.
            TTN = DataRequest;

            // The cached value is already a LastFMResult, so parsing passes it through unchanged.
            ParseHandler = r => r;
        }

        public string ArtistToSearch
        {
            get
            {
                return _ArtistToSearch;
            }
            set
            {
                _ArtistToSearch = value;
            }
        }

        /// <summary>
        /// Returns the result from this instance.
        /// </summary>
        public LastFMResult Result
        {
            get
            {
                return _Result;
            }
            private set
            {
                if (_Result != value)
                {
                    _Result = value;
                }
            }
        }

        private AAL DataRequest
        {
            get
            {
                return _DataRequest;
            }
            set
            {
                _DataRequest = value;
            }
        }

        private AAL ContinueWithRequest
        {
            get
            {
                return _ContinueWithRequest;
            }
            set
            {
                _ContinueWithRequest = value;
            }
        }

        private bool IsUpdating
        {
            get
            {
                return _IsUpdating;
            }
            set
            {
                _IsUpdating = value;
            }
        }

        private string SearchUrlFormat
        {
            get
            {
                return "https://ws.audioscrobbler.com/2.0/?method=artist.search&artist={0}&api_key={1}&limit=1&format=json";
            }
        }

        private string EventsUrlFormat
        {
            get
            {
                return "http://ws.audioscrobbler.com/2.0/?method=artist.getevents&artist={0}&api_key={1}&format=json";
            }
        }

        private void _Init(string ArtistToSearch)
        {
            this.ArtistToSearch = ArtistToSearch;
            // Set on the shared static cache, so every instance changes it for all others.
            LastFMCache.Timeout = new TimeSpan(0, 0, 1);
            // Because this stays true after construction, Start() without Force sends nothing
            // until a completion or failure handler has cleared it.
            IsUpdating = true;
            // Each cache key uses the encoded artist name; the "_2" suffix keeps the events reply
            // apart from the search reply for the same artist.
            DataRequest = new AAL("music.searchartists", string.Format(SearchUrlFormat, NDL.I(ArtistToSearch), _ApiKey), string.Concat(NDL.I(ArtistToSearch), "_music.getevents"), "");
            ContinueWithRequest = new AAL("eventlist", string.Format(EventsUrlFormat, NDL.I(ArtistToSearch), _ApiKey), string.Concat(NDL.I(ArtistToSearch), "_music.getevents_2"), "");
            ContinueWithRequest.H += ContinueWithRequest_OnRequestComplete;
            ContinueWithRequest.V += ContinueWithRequest_RequestFailed;
            DataRequest.ContinueWith = ContinueWithRequest;
            DataRequest.H += ContinueWithRequest_OnRequestComplete;
            DataRequest.V += ContinueWithRequest_RequestFailed;
        }

        /// <summary>
        /// Starts the request to the API.
        /// </summary>
        public void Start()
        {
            Start(false);
        }

        /// <summary>
        /// Starts the request to the API.
        /// </summary>
        /// <param name="Force">Forces the cache to update.</param>
        public void Start(bool Force)
        {
            if (LastFMCache != null)
            {
                if (DataRequest != null)
                {
                    if (IsUpdating == false || Force)
                    {
                        IsUpdating = true;
                        // The cache processes DataRequest, and the events request follows it
                        // through ContinueWith.
                        var response = LastFMCache.PL(DataRequest);
                    }
                }
            }
        }

        /// <summary>
        /// Occurs when a request is complete
        /// </summary>
        internal event EventHandler OnRequestComplete;

        public event EventHandler ResultChanged;

        private void ContinueWithRequest_OnRequestComplete(object sender, LAL<string> e)
        {
            // Both the search reply and the events reply arrive here and are read back from the
            // cache by their request.
            LastFMResult result = LastFMCache[e.Request];
            if (Result == null)
            {
                Result = result;
                IsUpdating = false;
            }
            else
            {
                // Only events not already contained in Result are appended; if Result holds events
                // {a, b} and the reply holds {b, c}, Result ends with {a, b, c}.
                Result.ResultWrapper.Events.AddRange(result.ResultWrapper.Events.Where(a => Result.ResultWrapper.Events.Contains(a) == false));
                IsUpdating = false;
            }

            if (OnRequestComplete != null)
                OnRequestComplete(this, e);
        }

        private void ContinueWithRequest_RequestFailed(object sender, LAL<string> e)
        {
            // A failure only clears IsUpdating, so a later Start can try again; Result is left
            // unchanged.
            var exception = YK.G(e.Exception);
            IsUpdating = false;
        }

        private static T ParseData<T>(byte[] Data, ICacheRequest<string> Request, out byte[] OverriddenData)
        {
            // The raw bytes are handed back as OverriddenData, so the cache stores them unchanged.
            OverriddenData = Data;
            return EZL.Q<T>(Encoding.UTF8.GetString(Data));
        }

        private static T ParseFile<T>(string FilePath)
        {
            byte[] x;
            // No request exists when reading from disk, so null is passed.
            return ParseData<T>(File.ReadAllBytes(FilePath), null, out x);
        }
    }
}
