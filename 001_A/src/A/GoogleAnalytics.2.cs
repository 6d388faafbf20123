/*
 * Sends page-view hits for an account over HTTP and keeps visit counters between runs. Start reads
 * the key, site and SSL flag from a property bag. It restores the visitor id, first visit,
 * previous visit and session count from a semicolon-separated saved string, then builds a Tracker.
 * LogPageView, LogData and Stop send hits through TrackPage, which does nothing until Start has
 * created a tracker. Each time the Tracker raises Commit for a new session, CommitCall saves the
 * counters under the same key so the next Start can restore them.
 */
using System;
using System.Net;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using PreserveAttribute = Pelvedor.PreserveAttribute;

namespace A
{
	[Preserve (AllMembers = true)]
	[Service ("a538c4eb-0ec0-4889-8f4d-a9e85285a0c7", "GoogleAnalytics")]
	sealed class GoogleAnalytics : ITracking
	{
		Tracker tracker;
		string f_key;
		public GoogleAnalytics ()
		{

		}

		public void Start (PropertyBag bag)
		{
			string key = bag [RStrings.Get (477179)];
			string site = bag [RStrings.Get (503002)] ?? RStrings.Get (144596);
			// Any non-empty value turns SSL on, while an absent or empty value leaves it off.
			bool ssl = !string.IsNullOrEmpty (bag [RStrings.Get (503015)] ?? string.Empty);
			int uval2test = 0, visit1entered = 0, visit2before = 0, sessnum = 0;
			// An invalid key returns before a tracker exists, so every later tracking call
			// silently does nothing.
			if (!Keys.IsValid (key)) {
				Log.Write (RStrings.Get (503028), key ?? RStrings.Get (83248));
				return;
			}
			f_key = String.Format (RStrings.Get (503079), key);
			string sharedPrefs = AppInfo.Text (f_key, string.Empty);
			var parts = sharedPrefs.Split (new char[] { ';' });
			// Restoring needs at least four fields. The empty default splits into one part, so all
			// counters stay zero, and a failed parse also leaves its counter at zero.
			if (parts.Length > 3) {
				bool t = int.TryParse (parts [0], out uval2test);
				bool u = int.TryParse (parts [1], out visit1entered);
				bool v = int.TryParse (parts [2], out visit2before);
				bool w = int.TryParse (parts [3], out sessnum);
			}
			// Counters restored as zero make the first TrackPageView call fill them in as a first
			// visit.
			tracker = new Tracker (key, site) {
				Medium = AppInfo.AppName,
				Source = string.Format (RStrings.Get (503090), AppInfo.AppVersion),
				Campaign = string.Format (RStrings.Get (503103), AppInfo.Platform, AppInfo.PlatformVersion),
				FirstVisit = visit1entered,
				PrevVisit = visit2before,
				SessionCount = sessnum,
				UseSSL = ssl
			};
			// A saved visitor id of zero keeps the random id chosen in the Tracker constructor.
			if (uval2test != 0) {
				tracker.VisitorID = uval2test;
			}
			// The handler is attached only after the restored counters are in place.
			tracker.Commit += HandleGAStatCommit;
		}

		void TrackPage (string uri)
		{
			if (tracker == null) {
				return;
			}
			tracker.TrackPageView (uri);
		}

		void CommitCall ()
		{
			if (tracker == null) {
				return;
			}
			string key = f_key;
			// The arguments follow the order in which Start parses parts 0 to 3.
			string value = string.Format (RStrings.Get (503122), tracker.VisitorID, tracker.FirstVisit, tracker.PrevVisit, tracker.SessionCount);
			AppInfo.SaveString (key, value);
		}

		public void Pause ()
		{
		}

		public void LogPageView ()
		{
			TrackPage (RStrings.Get (475098));
		}

		public void Stop ()
		{
			TrackPage (RStrings.Get (503169));
		}
		public void LogData (string data)
		{
			TrackPage (data ?? RStrings.Get (503178));
		}

		public void Resume ()
		{
		}

		/// <summary>
		/// Called when a new session is started in the tracking class.
		/// </summary>
		void HandleGAStatCommit (object sender, EventArgs e)
		{
			CommitCall ();
		}

		/// <summary>
		/// Keeps visit timestamps as seconds since the epoch in local time, plus a per-session hit
		/// counter. It sends each hit with one WebClient and queues URLs while that client is busy.
		/// </summary>
		sealed class Tracker
		{
			static readonly DateTime s_GAEpochLocal = new DateTime (1970, 1, 1, 0, 0, 0, 0);
			Random _r;
			WebClient _WebClient;
			readonly string _accountId;
			/// <summary>
			/// Seconds measured from the start of the current visit, not from the last hit.
			/// </summary>
			int SessionTimeout = 1800;
			int _visitStep;
			readonly Queue<string> downloadQueue = new Queue<string> ();

			static int ConvertToUnixEpochTimestamp (DateTime dt)
			{
				// Both sides are in local time, so a moment 90 seconds past the epoch yields 90;
				// the cast drops fractions.
				return (int)(dt - s_GAEpochLocal.ToLocalTime ()).TotalSeconds;
			}


			public string PageDomain { get; set; }
			public string Campaign { get; set; }
			public string Source { get; set; }
			public string Medium { get; set; }
			public int VisitorID { get; set; }
			public int FirstVisit { get; set; }
			public int PrevVisit { get; set; }
			public int ThisVisit { get; set; }
			public int SessionCount { get; set; }
			internal int SessionStep { get; set; }
			public bool UseSSL { get; set; }

			/// <summary>
			/// Walks PageDomain from its last character to its first. At each step it shifts the
			/// running value left 6 bits under the mask and adds the character and the character
			/// shifted left 14 bits. If any of bits 21 to 27 are then set, they are XORed back in
			/// shifted right 21. A null domain gives 0.
			/// </summary>
			int Hash {
				get {
					if (PageDomain != null) {
						var array = PageDomain;
						var h = 1;
						var g = 0;
						h = 0;
						for (var i = array.Length - 1; i >= 0; i--) {
							var c = array [i];
							int w = c;
							h = (h << 6 & 268435455) + w + (w << 14);
							g = h & 0xfe00000;
							h = g != 0 ? h ^ g >> 21 : h;
						}
						return h;
					}
					return 0;
				}
			}

			public Tracker (string accountId, string pageDomain)
			{
				FirstVisit = PrevVisit = ThisVisit = VisitorID = SessionCount = SessionStep = 0;
				// Gives VisitorID a random value from 0 to 999999999, which Start may replace with
				// a saved id.
				_r = new Random (Environment.TickCount);
				VisitorID = _r.Next (1000000000);

				_accountId = accountId;
				PageDomain = pageDomain;

				_WebClient = new WebClient ();
				_WebClient.DownloadStringCompleted += DwnLoadCmplc;
			}

			public event EventHandler Commit;

			public void Track (string uri)
			{
				TrackPageView (uri);
			}
			/// <summary>
			/// Example: ThisVisit is 1000 and now is 2801, so the difference of 1801 exceeds 1800.
			/// PrevVisit becomes 1000, ThisVisit becomes 2801 and SessionCount rises by one.
			/// </summary>
			public void TrackPageView (string uri)
			{
				bool newSession = false;
				if (ThisVisit == 0) {
					// first visit
					ThisVisit = ConvertToUnixEpochTimestamp (DateTime.Now);
					_visitStep = 1;
					SessionCount++;
					newSession = true;
				} else {
					_visitStep++;
					if (ConvertToUnixEpochTimestamp (DateTime.Now) - ThisVisit > SessionTimeout) {
						// new session
						PrevVisit = ThisVisit;
						ThisVisit = ConvertToUnixEpochTimestamp (DateTime.Now);
						_visitStep = 1;
						SessionCount++;
						newSession = true;
					}
				}

				// When nothing was restored, the first hit copies ThisVisit into both PrevVisit
				// and FirstVisit, and each copy forces a Commit.
				if (PrevVisit == 0) {
					// Second visit
					PrevVisit = ThisVisit;
					newSession = true;
				}
				if (FirstVisit == 0) {
					FirstVisit = ThisVisit;
					newSession = true;
				}

				if (newSession) {
					SessionStep = 0;
					// Exceptions from the handler are swallowed so that a failed save does not
					// stop the hit.
					try {
						if (Commit != null)
							Commit (this, null);
					} catch {
					}
				}
				try {
					var _part3 = GetTrackingUrl (uri);
					// A WebClient runs one request at a time, so while it is busy the URL waits
					// for DwnLoadCmplc.
					if (_WebClient.IsBusy) {
						lock (downloadQueue) {
							downloadQueue.Enqueue (_part3);
						}
					} else {
						_WebClient.DownloadStringAsync (new Uri (_part3));
					}
				} catch (WebException) {
				} catch (ThreadAbortException) {
				} catch (System.Net.Sockets.SocketException) {
				}
				catch {
					Log.Write (RStrings.Get (503191));
					// Other failures replace the client and subscribe the new one, so later hits
					// and queued URLs still have a completion handler.
					_WebClient = new WebClient ();
					_WebClient.DownloadStringCompleted += DwnLoadCmplc;
				}
			}

			/// <summary>
			/// Each completion starts at most one queued URL, so the queue drains one request at a
			/// time in first-in, first-out order.
			/// </summary>
			internal void DwnLoadCmplc (object _, DownloadStringCompletedEventArgs __)
			{
				string track2Url = null;
				lock (downloadQueue) {
					if (downloadQueue.Count > 0)
						track2Url = downloadQueue.Dequeue ();
				}
				if (track2Url == null) {
					return;
				}
				try {
					_WebClient.DownloadStringAsync (new Uri (track2Url));
				} catch (Exception) {
				}
			}

			public string BuildTrackingUrl (string uri, PropertyBag data)
			{
				string country = AppInfo.Country.ToLowerInvariant ().Replace (RStrings.Get (135364), RStrings.Get (144596));
				// One timestamp is shared by the cookie-style value below so both parts carry the
				// same time.
				int unix = ConvertToUnixEpochTimestamp (DateTime.Now);
				var c = new System.Collections.Generic.Dictionary<string, string>
				{
					{RStrings.Get (503280), RStrings.Get (503291)},
					{RStrings.Get (503302), DateTime.Now.GetHashCode ().ToString ()},
					{RStrings.Get (503311), _accountId},
					{RStrings.Get (503322), RStrings.Get (119386)},
					{RStrings.Get (503333), !string.IsNullOrEmpty (country) ? country : RStrings.Get (144596)},
					{RStrings.Get (503344), _r.Next (1000000000).ToString ()},
					{RStrings.Get (503357), RStrings.Get (144596)},
					{RStrings.Get (503368), Uri.EscapeDataString (string.IsNullOrEmpty (uri) ? RStrings.Get (88191) : uri)},
					{RStrings.Get (503377), PageDomain},
					{RStrings.Get (503388), (SessionStep = SessionStep + 1).ToString ()},
				};
				var utmz = string.Format (RStrings.Get (503397), Hash, VisitorID, FirstVisit, PrevVisit, unix, SessionCount);
				// The second segment is appended only when Campaign is non-empty.
				if (!string.IsNullOrEmpty (Campaign)) {
					utmz = utmz + string.Format (RStrings.Get (503482), Hash, unix, SessionCount, Source, Campaign, Medium);
				}
				c.Add (RStrings.Get (503603), Uri.EscapeDataString (utmz));

				// UseSSL picks one of two format arguments, and every pair is formatted and joined
				// into the query.
				string url = string.Format (RStrings.Get (503614),
					UseSSL ? RStrings.Get (503712) : RStrings.Get (503691),
					string.Join (RStrings.Get (136708), (from pair in c select

						(String.Format (RStrings.Get (150557),
							pair.Key, pair.Value))).ToArray ())
					);

				return url;
			}

			public string GetTrackingUrl (string uri)
			{
				return BuildTrackingUrl (uri, null);
			}

			/// <summary>
			/// scope is 3 when the caller omits it.
			/// </summary>
			string FormatEvent (int index, string category, string action, int scope = 3)
			{
				string formatted = string.Format (RStrings.Get (503735), index, category, action, scope);
				return formatted;
			}

			public string BuildEventUrl (string category, string uri, string action)
			{
				var data = new PropertyBag ();
				data [RStrings.Get (503772)] = RStrings.Get (475127);
				return BuildTrackingUrl (uri, data);
			}
		}
	}
}
