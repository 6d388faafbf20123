/*
 * Pairs this device with another device that was shaken at about the same moment, using a web
 * service. XEK or MEK fill WNI, the record describing this device, and REK hooks YEK to the shake
 * event; an allowed shake sends WNI's location, identity, clock-adjusted time and token as a query
 * string. The reply starts with a server time, which SyncClock turns into a clock offset for later
 * shakes, followed by candidate lines that ParseMatches turns into KFK records, keeping only the
 * one closest in time. Internal events chain the later steps: received matches open a result
 * screen, HEK confirms a match, and the confirmation opens a target widget with a value taken from
 * that match. When access is not allowed, CheckAccess rechecks the settings and then restarts
 * setup, opens a login screen once, or opens the target widget.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml.Serialization;
using System.Timers;
using System.Web;
using Pelvedor;
using QGI;
using BL;
using PB;
using Pelvedor.DataModel;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace A
{
	/// <summary>
	/// Registered with RegistrationType.Singleton under ZFK, so the matches list, clock offset and
	/// pending flag persist across shakes for the one resolved instance.
	/// </summary>
	[PKK(typeof(ZFK), Pelvedor.IoC.RegistrationType.Singleton, null)]
	[WZ(AllMembers = true)]
	sealed class EPK : ZFK, VCI
	{
		/// <summary>
		/// Sent with every request under its own query key.
		/// </summary>
		static readonly int ProtocolVersion = 1;
		static readonly string TimestampFormat = MBZ.I(207019);

		/// <summary>
		/// Set once a result screen has been opened from ShowResult, so later results do not open a
		/// second one; JAK clears it.
		/// </summary>
		internal bool KNI;
		/// <summary>
		/// Keeps CheckAccess from opening the login screen more than once; Retry clears it.
		/// </summary>
		private bool loginOpened;

		private DPI resultItem;
		/// <summary>
		/// Row layout markup: a horizontal container holding a 64x64 image bound to ImageId, a
		/// label bound to Name, and a 13x13 image named checkbox.
		/// </summary>
		internal const string ONI = "<container direction=\"H\" padding=\"10\"><image width=\"64\" height=\"64\" data-field=\"ImageId\" padding=\"5\" gravity=\"center\" /><label data-field=\"Name\" fontSize=\"24\" padding=\"5\" gravity=\"center\" /><image width=\"13\" height=\"13\" name=\"checkbox\" padding=\"0,0,0,5\" gravity=\"center\" /></container>";

		/// <summary>
		/// Also used as the lock object; after ParseMatches it holds at most the single closest
		/// match.
		/// </summary>
		private List<KFK> matches = new List<KFK>();
		/// <summary>
		/// Added to UtcNow when stamping WNI.I, so the sent time approximates server time; zero
		/// until SyncClock accepts a sample.
		/// </summary>
		private TimeSpan clockOffset = TimeSpan.Zero;
		/// <summary>
		/// int.MaxValue means no sample has been taken yet, so the first parsed server time is
		/// always accepted by SyncClock.
		/// </summary>
		private int bestRoundTrip = int.MaxValue;
		private double triggerValue;
		private string serviceUrl;
		private string baseUrl;

		/// <summary>
		/// This device's own shake record: location, name, user id, device id (G), timestamp (I),
		/// round trip (Z) and token (T).
		/// </summary>
		public KFK WNI = new KFK();

		private bool allowed;
		private bool pending;
		private DateTime pendingSince;
		private DPI applicationItem;

		public bool Allowed { get { return this.allowed; } set { this.allowed = value; } }
		public bool Pending { get { return this.pending; } set { this.pending = value; } }

		private double TriggerValue { get { return this.triggerValue; } set { this.triggerValue = value; } }

		public DPI ApplicationItem { get { return this.applicationItem; } set { this.applicationItem = value; } }

		public EPK() { }

		/// <summary>
		/// Hands out the live list itself, not a copy; the lock covers only reading the reference.
		/// </summary>
		public List<KFK> GEK { get { lock (this.matches) { return this.matches; } } }

        #region Events

        /// <summary>
        /// Raised by YEK just before the request is built; OnShakeStarted handles it.
        /// </summary>
        public event Action GNI;

        /// <summary>
        /// Raised by RaiseRequestFailed when the download reports an error.
        /// </summary>
        public event Action ApplicationItem;

        /// <summary>
        /// Raised by ParseMatches with the list after it has been cut down to the closest match.
        /// </summary>
        public event Action<IEnumerable<KFK>> MNI;

        /// <summary>
        /// Raised by ConfirmMatch with the confirmed match; OnMatchConfirmed handles it.
        /// </summary>
        public event Action<KFK> RNI;

        #endregion

        public void RAK(string name, string userId, string deviceId)
		{
			lock (this.matches)
			{
				NewMatchFilter filter = new NewMatchFilter();
				KFK match = new KFK
				{
					I = this.WNI.I,
					Q = DateTime.UtcNow,
					U = name,
					W = userId,
					G = deviceId ?? Guid.NewGuid().ToString(),
					T = (MBZ.I(204814)) + (name ?? string.Empty)
				};
				filter.Match = match;
				if (this.matches.FirstOrDefault(filter.HasSameId) == null)
					this.matches.Add(filter.Match);
			}
		}

		/// <summary>
		/// Full setup from an application item: reads the name, user id and token from the first
		/// shake widget, if one exists, into the settings. Allowed depends only on the token being
		/// non-empty. MEK then fills WNI and REK starts listening for shakes.
		/// </summary>
		public void XEK(DPI item)
		{
			this.ApplicationItem = item;
			ERI settings = new ERI().I(MBZ.I(204857), item[MBZ.I(29993)]);
			WLK values = Pelvedor.IoC.ServiceLocator.Default.Resolve<WLK>(MitaDex.VI.Id);
			DPI source = MitaDex.VI.Items.FirstOrDefault(Callbacks.Instance.IsShakeItem);
			if (source != null)
			{
				settings.I(MBZ.I(18029), values.H(MBZ.I(204878), null, source));
				settings.I(MBZ.I(3214), values.H(MBZ.I(204911), null, source));
				settings.I(MBZ.I(12341), values.H(MBZ.I(204966), null, source));
				CZ.QI(MBZ.I(204995), new object[]{settings[MBZ.I(18029)], settings[MBZ.I(12341)], settings[MBZ.I(3214)]});
			}
			this.Allowed = !string.IsNullOrEmpty(settings[MBZ.I(12341)]);
			this.MEK(settings);
			this.REK();
		}

		/// <summary>
		/// A setting under the base-URL key overrides the live service URL. N and O, like C, are
		/// copied from WNI.C here; YEK overwrites all three when a location service resolves.
		/// </summary>
		public void MEK(ERI settings)
		{
			this.baseUrl = MitaDex.LiveServiceUrl;
			if (!string.IsNullOrEmpty(settings[MBZ.I(204857)]))
				this.baseUrl = settings[MBZ.I(204857)];
			this.WNI.T = new ERI().I(MBZ.I(205054), settings[MBZ.I(12341)])
				.Z(MBZ.I(127083), MBZ.I(114183));
			this.WNI.G = FRI.DeviceID;
			this.WNI.U = settings[MBZ.I(18029)] ?? string.Empty;
			this.WNI.W = settings[MBZ.I(3214)] ?? Guid.Empty.ToString();
			this.WNI.N = this.WNI.O = this.WNI.C;
		}

		/// <summary>
		/// Removing the handler before adding it keeps repeated setup calls from attaching YEK
		/// twice.
		/// </summary>
		public void REK()
		{
			string url = this.baseUrl ?? MitaDex.LiveServiceUrl;
			this.SetServiceUrl(url);
			DWShaker.Shared.R -= YEK;
			DWShaker.Shared.R += YEK;
			this.SubscribeEvents();
		}

		/// <summary>
		/// Resolves the URL, strips one trailing character if it ends with either of two endings,
		/// then appends the service path. When nothing is resolved and serviceUrl is still empty,
		/// it returns without setting a URL.
		/// </summary>
		void SetServiceUrl(string url)
		{
			this.Pending = false;
			try
			{
				string resolved = null;
				if (OUI.I(url, out resolved, false, true))
				{
					if (resolved.EndsWith(MBZ.I(25970)) || resolved.EndsWith(MBZ.I(91934)))
						resolved = resolved.Remove(resolved.Length - 1, 1);
					this.serviceUrl = resolved;
				}
				if (string.IsNullOrEmpty(this.serviceUrl))
				{
					CZ.J(MBZ.I(205061), new object[] { serviceUrl });
					return;
				}
				this.serviceUrl += (MBZ.I(205142));
			}
			catch (Exception ex) { CZ.H(ex); }
		}

		/// <summary>
		/// Detaches YEK, so shakes no longer send requests until REK runs again.
		/// </summary>
		public void TEK()
		{
			CZ.D(MBZ.I(14147), MBZ.I(205165));
			EWI.O(this, "");
			DWShaker.Shared.R -= YEK;
		}

		/// <summary>
		/// Handles one shake. Without access it only runs CheckAccess. While a request is pending,
		/// a new shake is ignored unless the old one started more than 10 seconds ago: a shake 4 s
		/// after the last is dropped, one after 12 s clears the flag and proceeds.
		/// </summary>
		public void YEK()
		{
			DownloadContext context = new DownloadContext {Owner = this};
			if (!this.Allowed)
			{
				CZ.QI(MBZ.I(205210));
				SF.BI(CheckAccess);
				return;
			}
			if (this.Pending)
			{
				if (this.pendingSince < DateTime.UtcNow.AddSeconds(-10.0))
				{
					CZ.QI(MBZ.I(205291));
					this.Pending = false;
				}
				else
				{
					CZ.QI(MBZ.I(205475));
					return;
				}
			}
			this.Pending = true;
			this.pendingSince = DateTime.UtcNow;
            try
            {
                if (this.GNI != null)
                    this.GNI();
            }
            catch (Exception ex) { CZ.J(ex); }
			// The sent timestamp is shifted by the learned offset, so both devices stamp their
			// shakes on roughly the server's clock.
			this.WNI.I = DateTime.UtcNow.Add(this.clockOffset);
			this.WNI.Z = this.bestRoundTrip;
			NFK location = Pelvedor.IoC.ServiceLocator.Default.Resolve<NFK>();
			if (location != null)
			{
				this.WNI.N = location.MyLocation.Latitude;
				this.WNI.O = location.MyLocation.Longitude;
				this.WNI.C = location.MyLocation.Radius;
			}
			// Candidates from the previous shake are dropped before the new request.
			this.matches.Clear();
			context.StartTime = DateTime.UtcNow;
			// The request is asynchronous; DownloadContext carries StartTime so the reply can be
			// timed for SyncClock.
			using (OSI client = new OSI {BaseAddress = this.serviceUrl})
			{
				Dictionary<string, object> query = new Dictionary<string, object> {
					{ MBZ.I(16551), WNI.N },
					{ MBZ.I(16586), this.WNI.O },
					{ MBZ.I(205560), this.WNI.C },
					{ MBZ.I(18029), this.WNI.U },
					{ MBZ.I(205567), this.WNI.W },
					{ MBZ.I(205584), this.WNI.G },
					{ MBZ.I(10934), this.WNI.I.ToString(TimestampFormat) },
					{ MBZ.I(205601), this.WNI.Z },
					{ MBZ.I(205620), this.WNI.T },
					{ MBZ.I(205643), ProtocolVersion } };
				string queryString = string.Join(MBZ.I(127083), query.Select(Callbacks.Instance.ToQueryPart));
				CZ.QI(MBZ.I(205660), new object[] { client.BaseAddress, queryString });
				this.Pending = true;
				client.DownloadStringCompleted += context.OnCompleted;
				try
				{
					client.DownloadStringAsync(new Uri(string.Format(MBZ.I(205697), client.BaseAddress, queryString)));
				}
				catch (Exception ex) { CZ.J(ex); this.Pending = false; }
			}
		}

		void RaiseRequestFailed()
		{
            try
            {
                if (this.ApplicationItem != null)
                    this.ApplicationItem();
            }
            catch (Exception ex) { CZ.J(ex); }
		}

		/// <summary>
		/// Round trip is in milliseconds (10,000 ticks each). The offset is server time minus send
		/// time, minus half the round trip: 200 ms round trip with the server 5 s ahead of sentAt
		/// gives 4.9 s. Only a sample with a shorter round trip than the best so far replaces the
		/// offset, so a slow reply never overrides a faster one.
		/// </summary>
		void SyncClock(DateTime sentAt, string serverTime)
		{
			int roundTrip = (int)((DateTime.UtcNow.Ticks - sentAt.Ticks) / 10000L);
			DateTime parsed;
			// First tries the text as given, then with quotes and whitespace trimmed; if neither
			// matches TimestampFormat, the sample is dropped and the offset is left as it was.
			if (!DateTime.TryParseExact(serverTime, TimestampFormat, (IFormatProvider)null, System.Globalization.DateTimeStyles.None, out parsed))
				if (!DateTime.TryParseExact(serverTime.Trim('"', '\'', '\t', '\n', '\r'), TimestampFormat, null, System.Globalization.DateTimeStyles.None, out parsed))
				{
					CZ.QI(MBZ.I(205722));
					return;
				}
			parsed = parsed.ToUniversalTime();
			TimeSpan offset = (parsed - sentAt).Subtract(new TimeSpan(0, 0, 0, 0, roundTrip / 2));
			if (roundTrip < this.bestRoundTrip)
			{
				this.clockOffset = offset;
				this.bestRoundTrip = roundTrip;
			}
		}

		/// <summary>
		/// Keeps only well-formed lines from other devices, merges them into the stored matches by
		/// G (a stored entry with the same G is kept over the new one) and then keeps only the
		/// closest match in time.
		/// </summary>
		void ParseMatches(string response)
		{
			MatchParser parser = new MatchParser {
				Owner = this,
				Results = new List<KFK>()
			};
			Array.ForEach((response ?? string.Empty).Split(MBZ.I(54284).ToCharArray(), StringSplitOptions.RemoveEmptyEntries), parser.ParseLine);
			List<KFK> received = parser.Results.Where(parser.IsOtherDevice).ToList();
			KFK closest;
			lock (this.matches)
			{
				received.AddRange(this.matches);
				foreach (KFK match in received)
				{
					KFK current = match;
					if (this.matches.FirstOrDefault(m => m.G == current.G) == null)
						this.matches.Add(current);
				}
			}
			// Ranks by the absolute difference in milliseconds and keeps the lowest. A shake 100 ms
			// after ours beats one 3000 ms before. Afterwards the list holds at most
			// this one entry.
			closest = this.matches.OrderBy(m => Math.Abs(parser.TimeDifference(m))).FirstOrDefault();
			this.matches.Clear();
			if (closest != null)
				this.matches.Add(closest);
			this.RaiseMatchesReceived(this.matches);
		}

		void RaiseMatchesReceived(IEnumerable<KFK> received)
		{
            try
            {
                if (this.MNI != null)
                    this.MNI(received);
            }
            catch (Exception ex) { CZ.J(ex); }
		}

		/// <summary>
		/// Confirms a candidate; any exception clears Pending so the next shake can proceed.
		/// </summary>
		public void HEK(KFK match)
		{
			CZ.QI(MBZ.I(205749), new object[] { this.WNI.U, this.WNI.G, match.U, match.G });
			try { this.ConfirmMatch(match, true); }
			catch (Exception ex) { CZ.J(ex); this.Pending = false; }
		}

		/// <summary>
		/// Always clears Pending. When unconfirmed, nothing beyond the message happens; when
		/// confirmed, the stored entry with the same G is flagged R and RNI is raised.
		/// </summary>
		void ConfirmMatch(KFK match, bool confirmed)
		{
			ConfirmedMatchFilter filter = new ConfirmedMatchFilter {Match = match};
			this.Pending = false;
			CZ.QI(MBZ.I(205828), new object[] { this.WNI.U, this.WNI.G, filter.Match.U, filter.Match.G, confirmed ? string.Empty : MBZ.I(205911) });
			if (confirmed)
			{
				this.matches.FirstOrDefault(filter.HasSameId).R = true;
				if (this.RNI != null)
                    try { this.RNI(filter.Match); } catch (Exception ex) { CZ.J(ex); }
            }
		}

		/// <summary>
		/// Fills U and W from the shake widget only when WNI has no name yet. Empty values leave
		/// the current fields in place, and every exception is swallowed.
		/// </summary>
		void LoadUserDetails()
		{
			if (this.WNI == null || !string.IsNullOrEmpty(this.WNI.U))
				return;
			try
			{
                DPI source = MitaDex.VI.Items.FirstOrDefault(Callbacks.Instance.IsShakeSource);
                if (source == null)
					return;
				string name = null;
				string userId = null;

				WLK values = Pelvedor.IoC.ServiceLocator.Default.Resolve<WLK>();
				if (values != null)
				{
					name = (string)values.H(MBZ.I(204878), null, source);
					userId = (string)values.H(MBZ.I(204911), null, source);
				}
				if (!string.IsNullOrEmpty(name))
					this.WNI.U = name;
				if (!string.IsNullOrEmpty(userId))
					this.WNI.W = userId;
			}
			catch
			{
			}
		}

		/// <summary>
		/// With no match, Pending is cleared so the next shake can run at once; ParseMatches passes
		/// at most one entry.
		/// </summary>
		void OnMatchesReceived(IEnumerable<KFK> received)
		{
			if ((received).Count() < 1)
			{
				this.Pending = false;
				return;
			}
			this.ShowResult();
		}

		/// <summary>
		/// Needs a non-client-only target widget. With a non-empty value, the value and a companion
		/// key are written to the widget and to every matching child before it opens; a null value
		/// opens it unchanged.
		/// </summary>
		void OpenTarget(string value)
		{
			TargetParameters parameters = new TargetParameters {Value = value};
			DPI target = MitaDex.VI.Items.FirstOrDefault(Callbacks.Instance.IsTargetWidget);
			if (target == null)
			{
				CZ.J(MBZ.I(205920));
				return;
			}
			MitaDex.VI(Callbacks.Instance.IgnoreProgress, null, null, 1, 0);
			if (!string.IsNullOrEmpty(parameters.Value))
			{
				target[MBZ.I(206118)] = parameters.Value;
				target[MBZ.I(206145)] = MBZ.I(206178);
				YUI.Q(target, false).Where(Callbacks.Instance.IsTargetChild).All(parameters.Apply);
			}
			SF.AI(target, true, true);
		}

		/// <summary>
		/// Opens the first content whose field equals the value, ignoring case; a null list or no
		/// match does nothing.
		/// </summary>
		void OpenContent(string value, List<CMSListContent> contents)
		{
			ContentFilter filter = new ContentFilter {Value = value};
            if (contents != null)
            {
                CMSListContent content = contents.FirstOrDefault(filter.Matches);
                if (content != null)
                    AAI.amy(content, AAI.NAI.I);
            }
		}

		/// <summary>
		/// Same remove-then-add pattern as REK, so each handler is attached once however often
		/// setup runs.
		/// </summary>
		void SubscribeEvents()
		{
			this.GNI -= OnShakeStarted;
			this.ApplicationItem -= OnRequestFailed;
			this.MNI -= OnMatchesReceived;
			this.RNI -= OnMatchConfirmed;
			this.GNI += OnShakeStarted;
			this.ApplicationItem += OnRequestFailed;
			this.MNI += OnMatchesReceived;
			this.RNI += OnMatchConfirmed;
		}

		/// <summary>
		/// Recomputes Allowed from the shake widget's token. If allowed, setup restarts through XEK
		/// on the start widget. Otherwise it opens the login screen once when the application item
		/// has a login value, and opens the target widget without a value when it has none.
		/// </summary>
		void CheckAccess()
		{
			WLK values = Pelvedor.IoC.ServiceLocator.Default.Resolve<WLK>(MitaDex.VI.Id);
			DPI source = MitaDex.VI.Items.FirstOrDefault(Callbacks.Instance.IsShakeConfig);
			if (source == null)
			{
				CZ.J(MBZ.I(206185));
				return;
			}
			this.Allowed = !string.IsNullOrEmpty((string)values.H(MBZ.I(204966), null, source));
			if (this.Allowed)
			{
				DPI start = MitaDex.VI.Items.FirstOrDefault(Callbacks.Instance.IsStartWidget);
				if (start != null)
				{
					ZFK service = Pelvedor.IoC.ServiceLocator.Default.Resolve<ZFK>();
					if (service != null)
						service.XEK(start);
				}
				return;
			}
			if (this.loginOpened)
				return;
			if (!string.IsNullOrEmpty(this.ApplicationItem[MBZ.I(206240)]))
			{
				this.loginOpened = true;
				this.OpenLogin();
				return;
			}
			this.OpenTarget(null);
		}

		/// <summary>
		/// Clearing loginOpened lets a later CheckAccess open the login screen again.
		/// </summary>
		void Retry(object sender = null, EventArgs e = null)
		{
			this.loginOpened = false;
			this.OpenTarget(null);
		}

		/// <summary>
		/// Resets both guards so a new result screen can open and the next shake is not held back.
		/// </summary>
		internal void JAK()
		{
			this.KNI = false;
			this.Pending = false;
		}

		/// <summary>
		/// Interface entry point that runs Retry.
		/// </summary>
		void ZFK.DEK()
		{
			this.Retry();
		}

		void OpenLogin()
		{
			CZ.QI(MBZ.I(206265));
			BL.HK.U.StartActivity(SF.PI(BL.HK.U, ApplicationItem.UE(MBZ.I(206314), typeof(VZI), true, null, new[] { new KeyValuePair<string, string>(MBZ.I(15979), this.ApplicationItem[MBZ.I(206240)]) })));
		}

		void ShowShakeToast()
		{
			Toast.MakeText(BL.HK.U, NZ.O[MBZ.I(206325)] + MBZ.I(2754) + NZ.O[MBZ.I(206354)], ToastLength.Long).Show();
		}

		private void OnError(int code)
		{
			ShowShakeToast();
		}

		private void OnRequestFailedUi()
		{
		}

		/// <summary>
		/// If a result screen exists, that screen is notified; otherwise the first result builds
		/// the result item and opens it, and later results are ignored until JAK clears KNI.
		/// </summary>
		void ShowResult()
		{
			CZ.QI(MBZ.I(206375));
			if (QOI.EV != null)
			{
				SF.BI(Callbacks.Instance.NotifyResultScreen);
			}
			else
			{
				if (this.KNI)
					return;
				this.KNI = true;
				this.resultItem = ApplicationItem.UE(NZ.O[MBZ.I(206325)], typeof (QOI),  true,  null, new[] { new KeyValuePair<string, string>(MBZ.I(17423), DUI.Q(ApplicationItem[MBZ.I(206422)], MBZ.I(206447))) });
				SF.BI(OpenResult);
			}
		}

		/// <summary>
		/// Runs when GNI is raised, before the request is sent.
		/// </summary>
		void OnShakeStarted()
		{
			this.LoadUserDetails();
			SF.BI(this.ShowShakeToast);
		}

		void OnRequestFailed()
		{
			SF.BI(this.OnRequestFailedUi);
		}

		/// <summary>
		/// The match's T is split back into key/value pairs with the same separators MEK used to
		/// build WNI.T, and the token value becomes the target widget's value.
		/// </summary>
		void OnMatchConfirmed(KFK match)
		{
			SF.BI(delegate
			{
				string value = ERI.I(match.T, MBZ.I(127083), MBZ.I(114183))[MBZ.I(205054)];
				OpenTarget(value);
			});
		}

		void OpenResult()
		{
			BL.HK.U.StartActivity(SF.PI(BL.HK.U, this.resultItem));
		}

		/// <summary>
		/// Stateless predicates and helpers used as method groups in the LINQ calls above.
		/// </summary>
		sealed class Callbacks
		{
			public static readonly Callbacks Instance = new Callbacks();

			internal bool IsShakeItem(DPI item)
			{
				return item.WidgetId == PB.DE.LO.ToString();
			}

			/// <summary>
			/// Builds one query part, with the value URL-encoded and then given a character
			/// replacement.
			/// </summary>
			internal string ToQueryPart(KeyValuePair<string, object> pair)
			{
				return string.Format(MBZ.I(134766), pair.Key, HttpUtility.UrlEncode(pair.Value.ToString()).Replace(MBZ.I(97212), MBZ.I(571430)));
			}

			internal bool IsShakeSource(DPI item)
			{
				return item.WidgetId == PB.DE.LO.ToString();
			}

			/// <summary>
			/// Unlike IsTargetChild, this rejects client-only items.
			/// </summary>
			internal bool IsTargetWidget(DPI item)
			{
				if (string.Equals(item.WidgetId, MBZ.I(120068), StringComparison.OrdinalIgnoreCase))
					return !item.IsClientOnly;
				return false;
			}

			internal void IgnoreProgress(ProgressCallback callback, object state) {}

			internal bool IsTargetChild(DPI item)
			{
				return string.Equals(item.WidgetId, MBZ.I(120068), StringComparison.OrdinalIgnoreCase);
			}

			internal bool IsShakeConfig(DPI item)
			{
				return item.WidgetId == PB.DE.LO.ToString();
			}

			internal bool IsStartWidget(DPI item)
			{
				if (!string.IsNullOrEmpty(item.WidgetId))
					return item.WidgetId.Equals(MBZ.I(213392), StringComparison.OrdinalIgnoreCase);
				return false;
			}

			/// <summary>
			/// Any exception thrown by the result screen is swallowed.
			/// </summary>
			internal void NotifyResultScreen()
			{
				try
				{
					QOI.EV.TAK();
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Per-request state: the owner to call back and the send time used for the round trip.
		/// </summary>
		sealed class DownloadContext
		{
			public EPK Owner;
			public DateTime StartTime;

			/// <summary>
			/// On error, Pending is cleared and failure is raised. Otherwise the reply must hold
			/// ';' after at least one character: the text before it is the server time and the text
			/// after it is the match list. With no separator, or one at index 0, nothing is parsed
			/// and Pending stays set.
			/// </summary>
			internal void OnCompleted(object sender, DownloadStringCompletedEventArgs e)
			{
				if (e.Error != null)
				{
					CZ.J(e.Error);
					this.Owner.Pending = false;
					this.Owner.RaiseRequestFailed();
					return;
				}
				CZ.QI(MBZ.I(571437), new object[]{ e.Result});
				string response = e.Result.Trim('"', '\'', '\t', '\n', '\r');
				int separator = response.IndexOf(';');
				if (separator > 0)
				{
					this.Owner.SyncClock(this.StartTime, response.Substring(0, separator));
					this.Owner.ParseMatches(response.Substring(separator + 1));
				}
			}
		}

		sealed class MatchParser
		{
			public List<KFK> Results;
			public EPK Owner;

			/// <summary>
			/// Lines with fewer than nine fields are skipped. Fields from the tenth onward are
			/// joined back with the split separator into T, so a line with eleven parts gives T
			/// from parts 9 and 10. Q records when the line was received.
			/// </summary>
			internal void ParseLine(string line)
			{
				string[] parts = line.Split(MBZ.I(97212).ToCharArray());
				if (parts.Length > 8)
					this.Results.Add(new KFK
					{
						G = SK.aen(parts[0]),
						U = DUI.Q(SK.aen(parts[1]), NZ.O[MBZ.I(187705)]),
						W = HttpUtility.UrlDecode(SK.aen(parts[2])),
						N = SK.aeu(parts[3]),
						O = SK.aeu(parts[4]),
						C = SK.aeu(parts[5]),
						X = SK.aen(parts[6]),
						I = SK.aep(parts[7]),
						Z = SK.aem(parts[8]),
						Q = DateTime.UtcNow,
						T = (parts.Length > 9 ? SK.aen(string.Join(MBZ.I(97212), parts.Skip(9).ToArray())) : string.Empty)
					});
			}

			/// <summary>
			/// Drops this device's own entry from the server reply.
			/// </summary>
			internal bool IsOtherDevice(KFK match)
			{
				return match.G != this.Owner.WNI.G;
			}

			/// <summary>
			/// Signed milliseconds from this device's shake time; ParseMatches ranks by its
			/// absolute value.
			/// </summary>
			internal double TimeDifference(KFK match)
			{
				return (match.I - this.Owner.WNI.I).TotalMilliseconds;
			}
		}

		sealed class NewMatchFilter
		{
			public KFK Match;

			internal bool HasSameId(KFK match)
			{
				return match.G == this.Match.G;
			}
		}

		sealed class ConfirmedMatchFilter
		{
			public KFK Match;

			internal bool HasSameId(KFK match)
			{
				return match.G == this.Match.G;
			}
		}

		sealed class TargetParameters
		{
			public string Value;

			/// <summary>
			/// Always returns true, so the All call in OpenTarget visits every child.
			/// </summary>
			internal bool Apply(DPI item)
			{
				item[MBZ.I(206118)] = this.Value;
				item[MBZ.I(206145)] = MBZ.I(206178);
				return true;
			}
		}

		sealed class ContentFilter
		{
			public string Value;

			internal bool Matches(CMSListContent content)
			{
				return string.Equals(SK.aen(content.GetValue(MBZ.I(206178))), this.Value, StringComparison.OrdinalIgnoreCase);
			}
		}
	}
}
