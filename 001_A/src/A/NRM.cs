/*
 * Looks up events for one artist through two request objects that share a static on-disk cache of
 * parsed results. The constructor builds both requests and wires their handlers; EI hands the
 * first request to the cache, and each completion reads the parsed result back from the cache,
 * merges its events into the instance result and raises HCD. IsUpdating lets a new load start only
 * after the previous one completed or failed, unless forced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pelvedor.DataModels;
using System.IO;
using Pelvedor;

namespace A
{
    internal sealed class NRM : QSM<Pelvedor.DataModels.LastFMResult, string, Pelvedor.DataModels.LastFMResult>
	{
        private const string LastFmApiKey = "YOUR_LASTFM_API_KEY";
        private const string LastFmApiSecret = "YOUR_LASTFM_API_SECRET";

		private static string cacheFolder;
        private static ZWD<string, Pelvedor.DataModels.LastFMResult> eventCache;

	    private LastFMResult result;

        public NRM(string D) : base(eventCache)
		{
            Setup(D);
            UZM = DataRequest;
            ParseHandler = Parse;
        }

        /// <summary>
        /// Runs once, so every instance shares this cache and its folder under the common cache
        /// root.
        /// </summary>
        static NRM()
        {
            cacheFolder = Path.Combine(ZXM.CacheFolder, FLM.MitaDex.FM.DrawingNo.ToLowerInvariant(), KHJ.J(502438));
            eventCache = new ZWD<string, LastFMResult>(default(LastFMResult),
                new PWD<string, LastFMResult>(Parse<LastFMResult>),
                new HWD<string, LastFMResult>(Parse),
                cacheFolder);
        }

        private RWD DataRequest { get; set; }
	    private RWD ContinueWithRequest { get; set; }

		private bool IsUpdating { get; set; }
	    public string ArtistToSearch { get; set; }

	    public LastFMResult NZM
	    {
	        get { return result; }
	        private set
	        {
	            if (result != value)
	            {
	                result = value;
	            }
	        }
	    }

	    private string EventSearchUrlFormat
	    {
	        get { return KHJ.J(501887); }
	    }

	    private string ArtistEventsUrlFormat
	    {
	        get { return KHJ.J(502077); }
	    }

	    internal static ZWD<string, Pelvedor.DataModels.LastFMResult> EventCache
	    {
	        get { return eventCache; }
	    }

	    internal event EventHandler HCD;
        public event EventHandler GXD;

        private void Setup(string D)
        {
            ArtistToSearch = D;

            // Timeout belongs to the static cache, so each new instance resets it to one second
            // for all instances.
            eventCache.Timeout = new TimeSpan(0, 0, 1);
            // Leaves IsUpdating true, so a plain EI() does nothing until a completion or failure
            // clears it; EI(true) loads anyway.
            IsUpdating = true;

			// Both requests put the encoded artist name in URL and key, with different key
			// suffixes, so their results are cached apart.
			DataRequest = new RWD(KHJ.J(502277), string.Format(EventSearchUrlFormat, A.TYM.I(ArtistToSearch), KHJ.J(502306)),
                A.TYM.I(ArtistToSearch) + KHJ.J(502371), "");
			ContinueWithRequest = new RWD(KHJ.J(502398), string.Format(ArtistEventsUrlFormat, A.TYM.I(ArtistToSearch), KHJ.J(502306)),
                 A.TYM.I(ArtistToSearch) + KHJ.J(502419), "");
            // Both requests share these handlers, so OnRequestCompleted can run once for each.
            ContinueWithRequest.D += this.OnRequestCompleted;
            ContinueWithRequest.J += OnRequestFailed;

            DataRequest.ContinueWith = ContinueWithRequest;
            DataRequest.D += this.OnRequestCompleted;
            DataRequest.J += OnRequestFailed;
        }

		public void EI()
		{
			EI(false);
		}
		public void EI(bool D)
		{
			if (eventCache == null)
				return;

			if (this.DataRequest == null)
				return;

			if (!IsUpdating || D)
			{
				IsUpdating = true;

				var cached = eventCache.VD(this.DataRequest);
			}
		}

		private void OnRequestCompleted(object sender, NWD<string> args)
		{
            var data = eventCache[args.Request];
		    // The first completion keeps the parsed object; later ones append only events it does
		    // not already contain, as judged by Contains.
		    if (this.result == null)
		    {
                this.result = data;
		        IsUpdating = false;
		    }
            else
            {
                this.result.ResultWrapper.Events.AddRange(
                    from d in data.ResultWrapper.Events 
                    where false == this.result.ResultWrapper.Events.Contains(d)
                    select d);
                IsUpdating = false;
            }

		    if (this.HCD != null)
		    {
		        this.HCD(this, args);
		    }
		}

		private void OnRequestFailed(object sender, NWD<string> args)
		{
			var logEntry = KSM.W(args.Exception);
			IsUpdating = false;
		}

        /// <summary>
        /// Hands the raw bytes back unchanged through H and passes their UTF-8 text to KOM.D.
        /// </summary>
        private static T Parse<T>(byte[] a, GWD<string> J, out byte[] H)
        {
            H = a;
            return KOM.D<T>(Encoding.UTF8.GetString(H));
        }
        private static T Parse<T>(string a)
        {
            byte[] data;
            return Parse<T>(File.ReadAllBytes(a), null, out data);
        }

        private static LastFMResult Parse(LastFMResult D)
		{
			return D;
		}

		/// <summary>
		/// Treats D as a file path and parses that file's bytes.
		/// </summary>
		private static Pelvedor.DataModels.LastFMResult Parse(string D, GWD<string> J)
		{
			return Parse<Pelvedor.DataModels.LastFMResult>(D);
		}
	}
}
