/*
 * Runs a shake-to-find-peers exchange. MTN stores the application item and gathers profile values
 * into a settings object, then passes them through Configure and Start; Start resolves the request
 * url and attaches OnShake to the shared shaker. When Allowed is set and no recent request is
 * Pending, a shake stamps LocalPeer with the clock-corrected time and location and sends it as a
 * query string through an asynchronous download. The completion handler splits the answer into a
 * server time for SyncClock and a peer list, which ParsePeers reduces to the one peer closest in
 * time. Handlers attached by SubscribeHandlers turn the events into UI steps: a toast when a
 * request starts, the connection screen when peers arrive, and the contact exchange item once a
 * peer is connected. State kept across shakes is OnlineBeacons, the Pending flag and the clock
 * offset with its precision.
 */
namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Web;

    /// <summary>   WebService derived from service class. </summary>
    [DK(AllMembers = true)]
    [JNN(typeof(QXN), Pelvedor.IoC.RegistrationType.Singleton, null)]
    internal sealed class WebService : QXN, EYL
    {
        /// <summary>
        /// Does no setup, so WebServiceUrl stays null until Start has run SetWebServiceUrl.
        /// </summary>
        public WebService()
        {
        }
        #region Constant Declarations
        /// <summary>
        /// <container direction="H" padding="10">
        ///   <image width="64" height="64" data-field="ImageId" padding="5" gravity="center" />
        ///   <label data-field="Name" fontSize="24" padding="5" gravity="center" />
        ///   <image width="13" height="13" name="checkbox" padding="0,0,0,5" gravity="center" />
        /// </container>
        /// </summary>
        internal const string SwipeCell = @"<container direction=""H"" padding=""10""><image width=""64"" height=""64"" data-field=""ImageId"" padding=""5"" gravity=""center"" /><label data-field=""Name"" fontSize=""24"" padding=""5"" gravity=""center"" /><image width=""13"" height=""13"" name=""checkbox"" padding=""0,0,0,5"" gravity=""center"" /></container>";
        #endregion

        #region Internal Field Declarations
        /// <summary>
        /// Set by ShowConnection before it queues the activity launch and cleared only by
        /// ResetState, so repeated peer results cannot start a second launch in the meantime.
        /// </summary>
        internal bool IsLaunchingConnectionActivity;
        /// <summary>
        /// Set when CheckProfile opens the profile setup and cleared by OnProfileSetupClosed, which
        /// QXN.RTN calls; while it is set, CheckProfile opens nothing further.
        /// </summary>
        private bool isProfileSetupOpen;
        #endregion

        #region Private Field Declarations
        /// <summary>
        /// Built in ShowConnection and read by StartConnectionActivity, which takes no argument, so
        /// it must be assigned before that launch is queued.
        /// </summary>
        private GPL connectionItem;
        /// <summary>
        /// Base address for every request, assigned only in SetWebServiceUrl, with the command
        /// string already appended.
        /// </summary>
        private string WebServiceUrl;
        // Service url configured for the shake item.
        private string serviceUrl;
        /// <summary>
        /// Lets OnShake override a Pending request once it is more than 10 seconds old.
        /// </summary>
        private DateTime requestStartedUtc;
        /// <summary>
        /// Sent as the last query parameter of every request.
        /// </summary>
        private static readonly int LatestFormatVersion = 1;
        /// <summary>
        /// Used both to format LocalPeer.N for the request and to parse the server time in
        /// SyncClock, so the two directions share one format.
        /// </summary>
        private static readonly string OutputFormat = OJK.N(205840);

        /// <summary>
        /// Holds candidate peers during a request; after ParsePeers it holds at most one entry, the
        /// best match.
        /// </summary>
        List<VMN> OnlineBeacons = new List<VMN>();
        /// <summary>
        /// Added to DateTime.UtcNow when LocalPeer.N is stamped; it stays zero until SyncClock
        /// accepts a measurement.
        /// </summary>
        TimeSpan ClockOffset = TimeSpan.Zero;
        /// <summary>
        /// Round trip in milliseconds of the measurement behind ClockOffset; int.MaxValue means no
        /// measurement yet, so the first successful sync always replaces it.
        /// </summary>
        int ClockOffsetPrecision = int.MaxValue;
        #endregion

        /// <summary>
        /// The data of this device that is sent to the server.
        /// </summary>
        public VMN LocalPeer = new VMN();

        #region Properties
        public bool Allowed { get; set; }

        public bool Pending { get; set; }

        public GPL ApplicationItem { get; set; }

        /// <summary>
        /// Returns the list itself, not a copy; the lock is held only while the reference is read.
        /// </summary>
        public List<VMN> Peers
        {
            get
            {
                lock (OnlineBeacons)
                {
                    return OnlineBeacons;
                }
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised by OnShake after Pending is set and before the request is sent.
        /// </summary>
        public event Action RequestStarted;

        /// <summary>
        /// Raised through OnRequestFailed when the download completes with an error.
        /// </summary>
        public event Action RequestFailed;

        /// <summary>
        /// Raised by ParsePeers with the reduced list, which is empty or holds the single best
        /// match.
        /// </summary>
        public event Action<IEnumerable<VMN>> PeersFound;

        /// <summary>
        /// Raised by OnPeerConnected only for an accepted peer.
        /// </summary>
        public event Action<VMN> PeerConnected;
        #endregion

        /// <summary>
        /// Adds a peer to the list of online peers unless a peer with the same id is already there.
        /// </summary>
        public void AddPeer(string name, string userId, string deviceId)
        {
            lock (OnlineBeacons)
            {
                // The timestamp is copied from LocalPeer.N, so while that value is unchanged the
                // peer's time difference is zero and ParsePeers ranks it first.
                VMN peer = new VMN { N = LocalPeer.N };
                peer.Q = DateTime.UtcNow;
                peer.Y = name;
                peer.D = userId;
                // A missing device id gets a fresh Guid, so such peers never collide with one
                // another in the duplicate check below.
                peer.C = deviceId ?? Guid.NewGuid().ToString();
                peer.O = OJK.N(203635) + (name ?? string.Empty);
                // Duplicates are judged by C alone; the first entry wins and later ones with the
                // same C are dropped.
                if (OnlineBeacons.FirstOrDefault(beacon => beacon.C == peer.C) == null)
                {
                    OnlineBeacons.Add(peer);
                }
            }
        }

        /// <summary>
        /// Configures the service for the given application item and starts listening for shakes.
        /// </summary>
        public void MTN(GPL item)
        {
            // Stored first because CheckProfile, OpenProfileSetup and ShowConnection all read
            // ApplicationItem later.
            ApplicationItem = item;
            // The item's value goes under the key that Configure reads as an override for
            // serviceUrl.
            FOL settings = new FOL().N(OJK.N(203678), (object)item[OJK.N(30010)]);
            XMN resolver = Pelvedor.IoC.ServiceLocator.Default.Resolve<XMN>((object)UBL.MitaDex.QN.Id);
            GPL profileItem = UBL.MitaDex.QN.Items.FirstOrDefault(widget => widget.WidgetId == MJ.QA.XF.ToString());
            // Without a profile item the three profile values stay unset, so Allowed ends up false
            // below.
            if (profileItem != null)
            {
                settings.N(OJK.N(18023), resolver.G(OJK.N(203699), null, profileItem));
                settings.N(OJK.N(3214), resolver.G(OJK.N(203732), null, profileItem));
                settings.N(OJK.N(12341), resolver.G(OJK.N(203787), null, profileItem));
                YK.QL(OJK.N(203816), new object[] { settings[OJK.N(18023)], settings[OJK.N(12341)], settings[OJK.N(3214)] });
            }
            // The same profile value that CheckProfile tests later; Configure also places it
            // inside LocalPeer.O.
            Allowed = !string.IsNullOrEmpty(settings[OJK.N(12341)]);
            // Configure must run before Start, because Start reads the serviceUrl that Configure
            // sets.
            Configure(settings);
            Start();
        }

        /// <summary>
        /// Takes the service url and the local peer data from the settings.
        /// </summary>
        public void Configure(FOL settings)
        {
            // Starts from LiveServiceUrl and is replaced only by a non-empty value in the
            // settings.
            serviceUrl = UBL.MitaDex.LiveServiceUrl;
            if (!string.IsNullOrEmpty(settings[OJK.N(203678)]))
            {
                serviceUrl = settings[OJK.N(203678)];
            }
            // Packs the profile value with FOL using two separators; OnPeerAccepted unpacks a
            // peer's O with the same separators and key, so whatever is placed here is what the
            // other side reads back.
            LocalPeer.O = new FOL().N(OJK.N(203875), (object)settings[OJK.N(12341)]).T(OJK.N(126474), OJK.N(113547));
            LocalPeer.C = MOL.DeviceID;
            // A missing name becomes an empty string, which leaves FillLocalPeerFromProfile free
            // to fill it in on the next request.
            LocalPeer.Y = settings[OJK.N(18023)] ?? string.Empty;
            LocalPeer.D = settings[OJK.N(3214)] ?? Guid.Empty.ToString();
            LocalPeer.I = LocalPeer.J = LocalPeer.X;
        }

        /// <summary>
        /// Starts listening for shakes.
        /// </summary>
        public void Start()
        {
            // Falls back to LiveServiceUrl when Configure has never run.
            SetWebServiceUrl(serviceUrl ?? UBL.MitaDex.LiveServiceUrl);
            // Removing before adding keeps a single subscription, even when Start runs again
            // through CheckProfile calling MTN.
            Pelvedor.DWShaker.Shared.W -= OnShake;
            Pelvedor.DWShaker.Shared.W += OnShake;
            SubscribeHandlers();
        }

        /// <summary>
        /// Determines the web service url.
        /// </summary>
        /// <param name="url">The url<see cref="string"/></param>
        private void SetWebServiceUrl(string url)
        {
            // Clears any request still marked Pending, so the next shake is sent at once.
            Pending = false;
            try
            {
                string websrvurl = null;
                // WebServiceUrl is assigned only when LSL.N succeeds; otherwise it keeps its
                // earlier value.
                if (LSL.N(url, out websrvurl, false, true))
                {
                    // Removes exactly one trailing character when the url ends with either value.
                    if (websrvurl.EndsWith(OJK.N(25964)) || websrvurl.EndsWith(OJK.N(91264)))
                    {
                        websrvurl = websrvurl.Remove(websrvurl.Length - 1, 1);
                    }
                    WebServiceUrl = websrvurl;
                }

                // Logs and returns without appending the command string when no url is available.
                if (string.IsNullOrEmpty(WebServiceUrl))
                {
                    YK.U(OJK.N(203882), new object[] { WebServiceUrl });
                    return;
                }
                // Append the service command string.
                WebServiceUrl = string.Concat(WebServiceUrl, OJK.N(203963));
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, leaving WebServiceUrl with whatever was
                // assigned before the failure.
                YK.G(ex);
            }
        }

        /// <summary>
        /// Stops listening for shakes.
        /// </summary>
        public void Stop()
        {
            // Only the shake handler is detached; the handlers attached by SubscribeHandlers
            // remain attached.
            YK.H(OJK.N(14141), OJK.N(203986), Array.Empty<object>());
            NDL.J(this, "");
            Pelvedor.DWShaker.Shared.W -= OnShake;
        }

        /// <summary>
        /// Sends the data of this device to the server after a shake.
        /// </summary>
        public void OnShake()
        {
            // Nothing is sent while the profile forbids it; CheckProfile is queued through BX.IL
            // to evaluate the profile again.
            if (!Allowed)
            {
                YK.QL(OJK.N(204031), Array.Empty<object>());
                BX.IL(CheckProfile);
                return;
            }
            if (Pending)
            {
                // Example: a request that started at 12:00:00 is stale for a shake at 12:00:11, so
                // Pending is cleared and a new request goes out; a shake at 12:00:05 is ignored.
                if (requestStartedUtc < DateTime.UtcNow.AddSeconds(-10d))
                {
                    YK.QL(OJK.N(204112), Array.Empty<object>());
                    Pending = false;
                }
                else
                {
                    YK.QL(OJK.N(204296), Array.Empty<object>());
                    return;
                }
            }
            // Set before RequestStarted is raised, so a shake arriving meanwhile sees the request
            // as pending.
            Pending = true;
            requestStartedUtc = DateTime.UtcNow;
            // Subscriber exceptions are logged, so they cannot stop the request from being sent.
            try
            {
                if (RequestStarted != null)
                {
                    RequestStarted();
                }
            }
            catch (Exception ex)
            {
                YK.U(ex);
            }
            // Example: with a 380 ms offset the stamp is the local UTC time plus 380 ms; T carries
            // the round trip behind that offset, or int.MaxValue before any sync.
            LocalPeer.N = DateTime.UtcNow.Add(ClockOffset);
            LocalPeer.T = ClockOffsetPrecision;
            // When no location service resolves, the previous location values in LocalPeer are
            // sent again.
            KXN locationService = Pelvedor.IoC.ServiceLocator.Default.Resolve<KXN>();
            if (locationService != null)
            {
                LocalPeer.I = locationService.MyLocation.Latitude;
                LocalPeer.J = locationService.MyLocation.Longitude;
                LocalPeer.X = locationService.MyLocation.Radius;
            }
            // Drops the previous results, so the answer is not merged with peers from an earlier
            // shake.
            OnlineBeacons.Clear();
            // Captured just before sending and carried through the closure to SyncClock, which
            // measures the round trip from it.
            DateTime requestSentUtc = DateTime.UtcNow;
            using (LBL client = new LBL { BaseAddress = WebServiceUrl })
            {
                // Each value goes through ToString when the query is built, so none of them may be
                // null.
                Dictionary<string, object> parameters = new Dictionary<string, object>
                {
                    { OJK.N(16545), LocalPeer.I },
                    { OJK.N(16580), LocalPeer.J },
                    { OJK.N(204381), LocalPeer.X },
                    { OJK.N(18023), LocalPeer.Y },
                    { OJK.N(204388), LocalPeer.D },
                    { OJK.N(204405), LocalPeer.C },
                    { OJK.N(10934), LocalPeer.N.ToString(OutputFormat) },
                    { OJK.N(204422), LocalPeer.T },
                    { OJK.N(204441), LocalPeer.O },
                    { OJK.N(204464), LatestFormatVersion }
                };
                // Each pair is formatted as key and value, the value URL-encoded and then given
                // one string replacement, and the pairs are joined with a separator.
                string query = string.Join(OJK.N(126474), parameters.Select(parameter => string.Format(OJK.N(134157), parameter.Key, HttpUtility.UrlEncode(parameter.Value.ToString()).Replace(OJK.N(96496), OJK.N(570186)))));
                YK.QL(OJK.N(204481), new object[] { client.BaseAddress, query });
                Pending = true;
                // The handler is attached before the download starts, so the completion cannot be
                // missed.
                client.DownloadStringCompleted += (sender, e) => OnDownloadStringCompleted(requestSentUtc, e);
                client.DownloadStringAsync(new Uri(string.Format(OJK.N(204518), client.BaseAddress, query)));
            }
        }

        /// <summary>
        /// Handles the answer of the server: the server time and the peers found.
        /// </summary>
        private void OnDownloadStringCompleted(DateTime requestSentUtc, DownloadStringCompletedEventArgs e)
        {
            // On error the clock and peers are left unchanged, Pending is cleared and
            // RequestFailed is raised.
            if (e.Error != null)
            {
                YK.U(e.Error);
                Pending = false;
                OnRequestFailed();
                return;
            }
            YK.QL(OJK.N(570193), new object[] { e.Result });
            // Strips quotes and whitespace that may wrap the body before the separator is looked
            // up.
            string response = e.Result.Trim(new char[] { '"', '\'', '\t', '\n', '\r' });
            // The server time sits before the first ';' and the peer lines after it; when the
            // separator is missing or at index 0 nothing is parsed and Pending stays set until the
            // 10-second limit.
            int separator = response.IndexOf(';');
            if (separator > 0)
            {
                SyncClock(requestSentUtc, response.Substring(0, separator));
                ParsePeers(response.Substring(separator + 1));
            }
        }

        private void OnRequestFailed()
        {
            try
            {
                if (RequestFailed != null)
                {
                    RequestFailed();
                }
            }
            catch (Exception ex)
            {
                YK.U(ex);
            }
        }

        /// <summary>
        /// Computes the offset between the local clock and the server clock,
        /// keeping the one measured with the shortest round trip.
        /// </summary>
        private void SyncClock(DateTime requestSentUtc, string serverTime)
        {
            // Ticks divided by 10,000 give milliseconds, so 2,400,000 ticks become 240 ms.
            int roundTrip = (int)((DateTime.UtcNow.Ticks - requestSentUtc.Ticks) / 10000L);
            DateTime serverUtc;
            if (!DateTime.TryParseExact(serverTime, OutputFormat, null, DateTimeStyles.None, out serverUtc))
            {
                // The second attempt trims quotes and whitespace first; when both attempts fail,
                // the offset and precision stay unchanged.
                if (!DateTime.TryParseExact(serverTime.Trim(new char[] { '"', '\'', '\t', '\n', '\r' }), OutputFormat, null, DateTimeStyles.None, out serverUtc))
                {
                    YK.QL(OJK.N(204543), Array.Empty<object>());
                    return;
                }
            }
            serverUtc = serverUtc.ToUniversalTime();
            // The server time is taken to be stamped halfway through the round trip, so half of it
            // is subtracted. Server time 12:00:00.000, sent at 11:59:59.500, round trip 240 ms: offset
            // = 0.5 s - 120 ms = 380 ms.
            TimeSpan offset = (serverUtc - requestSentUtc).Subtract(new TimeSpan(0, 0, 0, 0, roundTrip / 2));
            // Example: with a stored precision of 300 ms, a 240 ms round trip replaces the offset
            // and a 500 ms one is ignored; an equal round trip keeps the older offset.
            if (roundTrip < ClockOffsetPrecision)
            {
                ClockOffset = offset;
                ClockOffsetPrecision = roundTrip;
            }
        }

        /// <summary>
        /// Reads the peers from the answer and keeps the best match.
        /// </summary>
        private void ParsePeers(string response)
        {
            List<VMN> received = new List<VMN>();
            // Splits on the characters of one separator string and drops empty entries; a null
            // response counts as empty.
            Array.ForEach((response ?? string.Empty).Split(OJK.N(54239).ToCharArray(), StringSplitOptions.RemoveEmptyEntries), line => ParsePeer(line, received));
            // Removes this device's own entry by matching C against LocalPeer.C.
            List<VMN> others = received.Where(peer => peer.C != LocalPeer.C).ToList();
            VMN bestMatch;
            lock (OnlineBeacons)
            {
                // Existing beacons are appended after the received peers, and only peers whose C
                // is not yet in the list are added, so an existing entry is never replaced by a
                // received one.
                others.AddRange(OnlineBeacons);
                foreach (VMN peer in others)
                {
                    if (OnlineBeacons.FirstOrDefault(beacon => beacon.C == peer.C) == null)
                    {
                        OnlineBeacons.Add(peer);
                    }
                }
            }
            // The best match is the peer with the smallest absolute time difference to the local
            // shake, whether stamped earlier or later. This runs outside the lock.
            bestMatch = OnlineBeacons.OrderBy(peer => Math.Abs((peer.N - LocalPeer.N).TotalMilliseconds)).FirstOrDefault();
            // Reduces the list to the best match only; an empty answer leaves it empty, which
            // makes OnPeersReceived clear Pending.
            OnlineBeacons.Clear();
            if (bestMatch != null)
            {
                OnlineBeacons.Add(bestMatch);
            }
            OnPeersFound(OnlineBeacons);
        }

        private void ParsePeer(string line, List<VMN> received)
        {
            // Lines with fewer than nine fields are skipped.
            string[] fields = line.Split(OJK.N(96496).ToCharArray());
            if (fields.Length > 8)
            {
                // Q is stamped with the local time of receipt, and everything from the tenth field
                // onward is joined again with the same separator, so O may itself contain that
                // separator.
                received.Add(new VMN
                {
                    C = BN.aeo(fields[0]),
                    Y = GSL.Q(BN.aeo(fields[1]), AK.J[OJK.N(187106)]),
                    D = HttpUtility.UrlDecode(BN.aeo(fields[2])),
                    I = BN.aev(fields[3]),
                    J = BN.aev(fields[4]),
                    X = BN.aev(fields[5]),
                    R = BN.aeo(fields[6]),
                    N = BN.aeq(fields[7]),
                    T = BN.aen(fields[8]),
                    Q = DateTime.UtcNow,
                    O = fields.Length > 9 ? BN.aeo(string.Join(OJK.N(96496), fields.Skip(9).ToArray())) : string.Empty
                });
            }
        }

        /// <summary>
        /// With no subscribers nothing happens; subscriber exceptions are logged and not rethrown.
        /// </summary>
        private void OnPeersFound(IEnumerable<VMN> peers)
        {
            if (PeersFound == null)
            {
                return;
            }
            try
            {
                PeersFound(peers);
            }
            catch (Exception ex)
            {
                YK.U(ex);
            }
        }

        /// <summary>
        /// Connects this device with the given peer.
        /// </summary>
        public void Connect(VMN peer)
        {
            // Always treats the peer as accepted; when OnPeerConnected throws, the exception is
            // logged and Pending is cleared.
            YK.QL(OJK.N(204570), new object[] { LocalPeer.Y, LocalPeer.C, peer.Y, peer.C });
            try
            {
                OnPeerConnected(peer, true);
            }
            catch (Exception ex)
            {
                YK.U(ex);
                Pending = false;
            }
        }

        private void OnPeerConnected(VMN peer, bool accepted)
        {
            // Cleared first, for accepted and refused peers alike.
            Pending = false;
            YK.QL(OJK.N(204649), new object[] { LocalPeer.Y, LocalPeer.C, peer.Y, peer.C, accepted ? string.Empty : OJK.N(204732) });
            if (accepted)
            {
                // Expects an entry with the peer's C in OnlineBeacons, and sets W on that entry
                // rather than on the peer that was passed in.
                OnlineBeacons.FirstOrDefault(beacon => beacon.C == peer.C).W = true;
                if (PeerConnected == null)
                {
                    return;
                }
                try
                {
                    PeerConnected(peer);
                }
                catch (Exception ex)
                {
                    YK.U(ex);
                }
            }
        }

        /// <summary>
        /// Fills in the name and id of the local peer from the profile when they are missing.
        /// </summary>
        private void FillLocalPeerFromProfile()
        {
            // Acts only when LocalPeer exists and has no name, and overwrites a value only with a
            // non-empty one; every exception is swallowed.
            if (LocalPeer == null || !string.IsNullOrEmpty(LocalPeer.Y))
            {
                return;
            }
            try
            {
                GPL profileItem = UBL.MitaDex.QN.Items.FirstOrDefault(widget => widget.WidgetId == MJ.QA.XF.ToString());
                if (profileItem == null)
                {
                    return;
                }
                string name = null;
                string userId = null;
                // Unlike MTN and CheckProfile, this resolves XMN without the QN id.
                XMN resolver = Pelvedor.IoC.ServiceLocator.Default.Resolve<XMN>();
                if (resolver != null)
                {
                    name = (string)resolver.G(OJK.N(203699), null, profileItem);
                    userId = (string)resolver.G(OJK.N(203732), null, profileItem);
                }
                if (!string.IsNullOrEmpty(name))
                {
                    LocalPeer.Y = name;
                }
                if (!string.IsNullOrEmpty(userId))
                {
                    LocalPeer.D = userId;
                }
            }
            catch
            {
            }
        }

        private void OnPeersReceived(IEnumerable<VMN> peers)
        {
            // With no peers, Pending is cleared so the next shake is sent at once; otherwise
            // Pending stays set while the connection screen is shown.
            if (peers.Count() < 1)
            {
                Pending = false;
                return;
            }
            ShowConnection();
        }

        /// <summary>
        /// Opens the contact exchange item, passing the data of the peer when there is one.
        /// </summary>
        private void OpenContactExchange(string peerData)
        {
            // The item is matched on its widget id without regard to case and must not be
            // client-only; when none exists, the attempt is logged and nothing is shown.
            GPL exchangeItem = UBL.MitaDex.QN.Items.FirstOrDefault(widget => string.Equals(widget.WidgetId, OJK.N(119432), StringComparison.OrdinalIgnoreCase) && !widget.IsClientOnly);
            if (exchangeItem == null)
            {
                YK.U(OJK.N(204741), Array.Empty<object>());
                return;
            }
            Pelvedor.AppData.MitaDex.StartTask((progress, state) => { }, null, null, 1, 0);
            // Without peer data the item opens unchanged.
            if (!string.IsNullOrEmpty(peerData))
            {
                exchangeItem[OJK.N(204939)] = peerData;
                exchangeItem[OJK.N(204966)] = OJK.N(204999);
                // All serves as a loop here: the lambda always returns true, so every matching
                // descendant gets the same two values.
                WSL.Q(exchangeItem, false)
                    .Where(child => string.Equals(child.WidgetId, OJK.N(119432), StringComparison.OrdinalIgnoreCase))
                    .All(child =>
                    {
                        child[OJK.N(204939)] = peerData;
                        child[OJK.N(204966)] = OJK.N(204999);
                        return true;
                    });
            }
            Pelvedor.UIManager.Display(exchangeItem, true, true);
        }

        /// <summary>
        /// Removing before adding keeps one subscription per handler however often Start runs.
        /// </summary>
        private void SubscribeHandlers()
        {
            RequestStarted -= OnRequestStarted;
            RequestStarted += OnRequestStarted;
            RequestFailed -= OnRequestFailedOnUiThread;
            RequestFailed += OnRequestFailedOnUiThread;
            PeersFound -= OnPeersReceived;
            PeersFound += OnPeersReceived;
            PeerConnected -= OnPeerAccepted;
            PeerConnected += OnPeerAccepted;
        }

        /// <summary>
        /// Checks whether the profile allows shaking, and otherwise asks the user to set it up.
        /// </summary>
        private void CheckProfile()
        {
            // Re-evaluates Allowed from the same profile value MTN reads.
            XMN resolver = Pelvedor.IoC.ServiceLocator.Default.Resolve<XMN>((object)UBL.MitaDex.QN.Id);
            GPL profileItem = UBL.MitaDex.QN.Items.FirstOrDefault(widget => widget.WidgetId == MJ.QA.XF.ToString());
            if (profileItem == null)
            {
                YK.U(OJK.N(205006), Array.Empty<object>());
                return;
            }
            Allowed = !string.IsNullOrEmpty((string)resolver.G(OJK.N(203787), null, profileItem));
            if (Allowed)
            {
                // Ids are compared without regard to case, and widgets with an empty id are
                // skipped.
                GPL shakeItem = UBL.MitaDex.QN.Items.FirstOrDefault(widget => !string.IsNullOrEmpty(widget.WidgetId) && widget.WidgetId.Equals(OJK.N(212290), StringComparison.OrdinalIgnoreCase));
                if (shakeItem != null)
                {
                    QXN service = Pelvedor.IoC.ServiceLocator.Default.Resolve<QXN>();
                    if (service != null)
                    {
                        // Configures the registered service again with the shake item, which also
                        // starts listening. Start replaces handlers attached earlier, so they are
                        // not added twice.
                        service.MTN(shakeItem);
                    }
                }
                return;
            }
            // Prevents a second setup screen while one is open.
            if (isProfileSetupOpen)
            {
                return;
            }
            // When the application item has a setup value, the profile setup opens; otherwise the
            // contact exchange opens directly without peer data.
            if (!string.IsNullOrEmpty(ApplicationItem[OJK.N(205061)]))
            {
                isProfileSetupOpen = true;
                OpenProfileSetup();
                return;
            }
            OpenContactExchange(null);
        }

        /// <summary>
        /// Default parameters let this serve as an event handler or be called directly, as QXN.RTN
        /// does.
        /// </summary>
        private void OnProfileSetupClosed(object sender = null, EventArgs e = null)
        {
            isProfileSetupOpen = false;
            OpenContactExchange(null);
        }

        /// <summary>
        /// The only place IsLaunchingConnectionActivity is cleared, allowing ShowConnection to
        /// launch again.
        /// </summary>
        internal void ResetState()
        {
            IsLaunchingConnectionActivity = false;
            Pending = false;
        }

        void QXN.RTN()
        {
            OnProfileSetupClosed(null, null);
        }

        /// <summary>
        /// Passes the same application item value that led CheckProfile to take this path as the
        /// intent extra.
        /// </summary>
        private void OpenProfileSetup()
        {
            YK.QL(OJK.N(205086), Array.Empty<object>());
            ((Android.Content.Context)JM.EN.Y).StartActivity(Pelvedor.UIManager.CreateIntent((Android.Content.Context)JM.EN.Y, ApplicationItem.BT(OJK.N(205135), typeof(UKL), true, null, new KeyValuePair<string, string>[] { new KeyValuePair<string, string>(OJK.N(15973), ApplicationItem[OJK.N(205061)]) })));
        }

        /// <summary>
        /// The text joins two AK.J entries with a separator; the first one is also the title of the
        /// connection item.
        /// </summary>
        private void ShowSearchingToast()
        {
            Android.Widget.Toast.MakeText((Android.Content.Context)JM.EN.Y, string.Concat(AK.J[OJK.N(205146)], OJK.N(2754), AK.J[OJK.N(205175)]), Android.Widget.ToastLength.Long).Show();
        }

        private void OnRequestFailedOnUi()
        {
        }

        /// <summary>
        /// Shows the connection screen, or refreshes it when it is already open.
        /// </summary>
        private void ShowConnection()
        {
            YK.QL(OJK.N(205196), Array.Empty<object>());
            // When HKL.AV is set, its SIN call is queued through BX.IL with any exception
            // swallowed, and no new activity is started.
            if (HKL.AV != null)
            {
                BX.IL(() =>
                {
                    try
                    {
                        HKL.AV.SIN();
                    }
                    catch
                    {
                    }
                });
                return;
            }
            if (IsLaunchingConnectionActivity)
            {
                return;
            }
            // Set before the launch is queued, so peer results arriving meanwhile return early at
            // the check above.
            IsLaunchingConnectionActivity = true;
            // Builds an item for the HKL type, titled with the same AK.J entry as the toast, and
            // passes an item value or a fallback text as the extra.
            connectionItem = ApplicationItem.BT(AK.J[OJK.N(205146)], typeof(HKL), true, null, new KeyValuePair<string, string>[] { new KeyValuePair<string, string>(OJK.N(17417), GSL.Q(ApplicationItem[OJK.N(205243)], OJK.N(205268))) });
            BX.IL(StartConnectionActivity);
        }

        /// <summary>
        /// Fills in the profile name and id before the request parameters are read, then shows the
        /// searching toast through BX.IL.
        /// </summary>
        private void OnRequestStarted()
        {
            FillLocalPeerFromProfile();
            BX.IL(ShowSearchingToast);
        }

        private void OnRequestFailedOnUiThread()
        {
            BX.IL(OnRequestFailedOnUi);
        }

        /// <summary>
        /// Reads the peer data from peer.O with the same FOL layout that Configure uses for
        /// LocalPeer.O, then opens the contact exchange with it.
        /// </summary>
        private void OnPeerAccepted(VMN peer)
        {
            BX.IL(() =>
            {
                string peerData = FOL.N(peer.O, OJK.N(126474), OJK.N(113547))[OJK.N(203875)];
                OpenContactExchange(peerData);
            });
        }

        /// <summary>
        /// Depends on ShowConnection having assigned connectionItem before queuing this call.
        /// </summary>
        private void StartConnectionActivity()
        {
            ((Android.Content.Context)JM.EN.Y).StartActivity(Pelvedor.UIManager.CreateIntent((Android.Content.Context)JM.EN.Y, connectionItem));
        }
    }
}
