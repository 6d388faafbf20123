/*
 * Sends page-view hits to the Google Analytics __utm.gif endpoint and keeps the visitor and
 * session counters between runs. REL.T reads the account, domain and SSL flag from settings,
 * restores saved counters from a semicolon-separated value stored under a key built from the
 * account, and creates a CEL tracker. T must run before I, X or Y, which otherwise do nothing.
 * Each tracked page goes through CEL.FL, which updates the counters and raises H on a new session
 * so REL saves them. FL then sends the URL built by KL at once, or queues it for the
 * download-completed handler.
 */
namespace A
{
    using System;
    using System.Net;
    using System.Security.Cryptography;
    using System.Linq;
    using System.Collections.Generic;

    [EN("a538c4eb-0ec0-4889-8f4d-a9e85285a0c7", "GoogleAnalytics")]
    [DK(AllMembers = true)]
    sealed class REL : WEL
    {
        /// <summary>
        /// Tracker; it stays null when the account check fails, which turns Track and SaveState
        /// into no-ops.
        /// </summary>
        private CEL field;
        /// <summary>
        /// Storage key built from the account; the counters are read from it and written back to
        /// it.
        /// </summary>
        private string str;

        public REL()
        {
        }

        public void T(FOL settings)
        {
            string account = settings[OJK.N(115210)];
            string domain = settings[OJK.N(136580)] ?? OJK.N(54891);
            // SSL is on whenever this setting has any non-empty value, whatever that value is.
            bool useSsl = !string.IsNullOrEmpty(settings[OJK.N(136593)] ?? string.Empty);
            int visitorId = 0, firstVisit = 0, prevVisit = 0, sessionCount = 0;

            // On an invalid account the method logs and returns before field is set, so no
            // tracking happens.
            if (!LSL.Y(account))
            {
                YK log = YK.U(OJK.N(136606), new object[] { account ?? OJK.N(10527) });
                return;
            }

            str = string.Format(OJK.N(136657), account);
            // Saved state needs at least four parts: visitor id, first visit, previous visit and
            // session count. Fewer parts, or parts that fail to parse, leave those counters at 0;
            // for example "12;100;200;3" restores visitor 12 and 3 sessions.
            string[] state = MOL.GetValue(str, string.Empty).Split(';', StringSplitOptions.None);
            if (state.Length > 3)
            {
                int.TryParse(state[0], out visitorId);
                int.TryParse(state[1], out firstVisit);
                int.TryParse(state[2], out prevVisit);
                int.TryParse(state[3], out sessionCount);
            }

            field = new CEL(account, domain)
            {
                Medium = OJK.N(136668),
                Source = string.Format(OJK.N(136675), MOL.AppVersion),
                Campaign = string.Format(OJK.N(136688), MOL.Platform, MOL.PlatformVersion),
                FirstVisit = firstVisit,
                PrevVisit = prevVisit,
                SessionCount = sessionCount,
                UseSSL = useSsl
            };

            // A restored id of 0 means none was saved, so the random id from the CEL constructor
            // is kept.
            if (visitorId != 0)
            {
                field.VisitorID = visitorId;
            }

            // Counters are saved at the start of each new session, not on every hit.
            field.H += new EventHandler(OnNewSession);
        }

        private void Track(string page)
        {
            if (field == null) return;
            field.FL(page);
        }

        private void SaveState()
        {
            if (field == null) return;
            MOL.SetValue(str, string.Format(OJK.N(136707), field.VisitorID, field.FirstVisit, field.PrevVisit, field.SessionCount));
        }

        public void J()
        {
        }

        public void I()
        {
            Track(OJK.N(136754));
        }

        public void X()
        {
            Track(OJK.N(136765));
        }

        public void Y(string page)
        {
            // A null page is replaced by a fixed default page name before tracking.
            Track(page ?? OJK.N(136774));
        }

        public void D()
        {
        }

        private void OnNewSession(object sender, EventArgs e)
        {
            SaveState();
        }

        /// <summary>
        /// Builds and sends utm hits for one account and holds the visit counters. Times are whole
        /// seconds since 1970, measured against the epoch converted to local time.
        /// </summary>
        private sealed class CEL
        {
            public CEL(string accountId, string pageDomain)
            {
                SessionCount = SessionStep = FirstVisit = PrevVisit = ThisVisit = VisitorID = 0;
                // The seeded generator gives a fresh visitor id below 1,000,000,000, which T
                // overwrites when a saved id exists.
                rnd = new Random(Environment.TickCount);
                VisitorID = rnd.Next(1000000000);
                accID = accountId;
                PageDomain = pageDomain;
                // One WebClient carries all hits. It runs only one async download at a time, so
                // further URLs wait in pendingUrls.
                client = new WebClient();
                client.DownloadStringCompleted += KL;
            }

            public string PageDomain { get; set; } // application page

            public string Campaign { get; set; } // campaign name
            public string Source { get; set; } // campaign source
            public string Medium { get; set; } // campaign medium

            public int VisitorID { get; set; } // visitor id
            public int FirstVisit { get; set; } // date & time of first visit since the cookie was created
            public int PrevVisit { get; set; } // date & time of fprevious visit
            public int ThisVisit { get; set; } // date & time of current visit
            public int SessionCount { get; set; } // number of visits

            internal int SessionStep { get; set; } // serial of the request per session

            public bool UseSSL { get; set; } = false;

            private WebClient client;

            private readonly string accID;
            private const int VisitorTimeout = 1800; // 30 minutes

            private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);

            /// <summary>
            /// Seconds between time and the local-time epoch, truncated to int; one hour after the
            /// epoch gives 3600.
            /// </summary>
            private static int KL(DateTime time) =>
                (int)(time - UnixEpoch.ToLocalTime()).TotalSeconds;

            /// <summary>
            /// Hashes PageDomain from its last character to its first. Each step masks the shifted
            /// value to 28 bits and folds bits 21 to 27 back into the low bits; a null or empty
            /// domain gives 0. For the single character 'a' (97): 0 + 97 + (97 &lt;&lt; 14) =
            /// 1589345, whose bits 21 to 27 are clear, so the hash is 1589345.
            /// </summary>
            private int DomainHash
            {
                get
                {
                    if (PageDomain != null && PageDomain.Length != 0)
                    {
                        int hash = 0;
                        int g = 0;
                        for (int i = PageDomain.Length - 1; i >= 0; i--)
                        {
                            int ch = (int)PageDomain[i];
                            hash = ((hash << 6) & 0xFFFFFFF) + ch + (ch << 14);
                            g = hash & 0xFE00000;
                            hash = g != 0 ? hash ^ (g >> 21) : hash;
                        }

                        return hash;
                    }

                    return 0;
                }
            }

            private readonly Random rnd = null;
            /// <summary>
            /// Counts hits in the current visit and is reset to 1 at each new visit.
            /// </summary>
            private int requestCount;
            /// <summary>
            /// Forwards to FL.
            /// </summary>
            public void KL(string
                page) => FL(page);

            /// <summary>
            /// Raised by FL at each new session; REL subscribes to it to save the counters, and
            /// exceptions from handlers are swallowed.
            /// </summary>
            public event EventHandler H;

            // sends tracking information to Google
            public void FL(string page)
            {
                try
                {
                    // A visit starts on the first hit, or when more than 1800 seconds have passed
                    // since the visit began. ThisVisit does not move on later hits, so the timeout
                    // counts from the start of the visit. For example, ThisVisit 1000 and a hit at
                    // 2900 (1900 seconds later) start a new visit with PrevVisit 1000 and
                    // SessionCount one higher.
                    bool newsession = false;
                    if (ThisVisit == 0)
                    {
                        ThisVisit = KL(DateTime.Now); // new visit
                        requestCount = 1;
                        SessionCount++; // Если мы здесь - то у нас новый визит.
                        newsession = true;
                    }
                    else
                    {
                        requestCount++; // new request
                        if (KL(DateTime.Now) - ThisVisit > VisitorTimeout)
                        {
                            PrevVisit = ThisVisit;
                            ThisVisit = KL(DateTime.Now); // new visit
                            requestCount = 1;
                            SessionCount++;
                            newsession = true;
                        }
                    }

                    // Counters still at 0 take the current visit time, and this also counts as a
                    // new session, so the filled values get saved.
                    if (PrevVisit == 0) { PrevVisit = ThisVisit; newsession = true; }
                    if (FirstVisit == 0) { FirstVisit = ThisVisit; newsession = true; }

                    if (newsession)
                    {
                        // SessionStep restarts here, so the next URL carries utmsn 1.
                        SessionStep = 0;
                        try { H?.Invoke(this, null); } catch { }
                    }

                    var url = bbd(page);

                    // When the client is busy, the URL is queued under the lock it shares with the
                    // completion handler, which sends it after the current download ends.
                    if (!client.IsBusy)
                    {
                        client.DownloadStringAsync(new Uri(url));
                    }
                    else
                        lock (pendingUrls)
                        {
                            pendingUrls.Enqueue(url);
                        }

                }
                catch (WebException) { }
                catch (System.Net.Http.HttpRequestException) { }
                catch (System.Threading.ThreadAbortException) { }
                catch (System.Net.Sockets.SocketException) { }
                catch
                {
                    // The listed network exceptions are swallowed. Any other exception is logged,
                    // and the WebClient is replaced with a new one that gets the completion
                    // handler again; queued URLs stay in pendingUrls.
                    YK log = YK.U("Fatal shit happens", new object[] { });
                    client = new WebClient();
                    client.DownloadStringCompleted += KL;
                }
            }

            private Queue<string> pendingUrls = new Queue<string>();

            /// <summary>
            /// Sends at most one queued URL per finished download, so the queue drains one hit at a
            /// time. An empty queue ends the chain, and a failure to start the next download is
            /// ignored.
            /// </summary>
            internal void KL(object sender, System.Net.DownloadStringCompletedEventArgs e)
            {
                string nextUrl = null;
                lock (pendingUrls)
                {
                    if (pendingUrls.Count > 0)
                        nextUrl = pendingUrls.Dequeue();
                }

                if (nextUrl == null) return;

                try
                {
                    client.DownloadStringAsync(new Uri(nextUrl));
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Builds the hit URL from utm parameters joined as key=value pairs with '&amp;', sent
            /// to the SSL or plain host depending on UseSSL. Only the page and the cookie string
            /// are URL-escaped; the other values go in as they are.
            /// </summary>
            public string KL(string page, FOL Context)
            {
                var country = MOL.Country.ToLowerInvariant().Replace("at", "");
                int tmstmp = KL(DateTime.Now);
                Dictionary<string, string> cv = new Dictionary<string, string>();
                cv.Add("utmwv", "4.3.3ma");
                cv.Add("utmn", DateTime.Now.GetHashCode().ToString());
                cv.Add("utmac", accID);
                cv.Add("utmcs", "UTF-8");
                cv.Add("utmsr", string.IsNullOrEmpty(country) ? "" : country);
                cv.Add("utmul", rnd.Next(1000000000).ToString());
                cv.Add("utmdt", "");
                // A null or empty page is replaced by a fixed default before escaping.
                cv.Add(OJK.N(567547), Uri.EscapeDataString(string.IsNullOrEmpty(page) ? OJK.N(25964) : page));
                cv.Add(OJK.N(567556), PageDomain);

                int visitorId = VisitorID;
                int sid = SessionCount;
                // SessionStep is incremented before use, so the hits in a session are numbered 1,
                // 2, 3 and so on.
                cv.Add("utmsn", (++SessionStep).ToString());

                // The cookie combines the domain hash, visitor id, first, previous and current
                // visit times, and the session count.
                string cookies = string.Format(OJK.N(567576),
                    DomainHash, visitorId, FirstVisit, PrevVisit, tmstmp, sid);

                if (!string.IsNullOrEmpty(Campaign))
                {
                    // The format writes Source, Campaign and Medium (indices 3 to 5) into the
                    // cookie.
                    cookies += string.Format("__utmz={0}.{1}.{2}.1.utmcsr={3}|utmccn={4}|utmcmd={5};",
                        DomainHash, tmstmp, sid, Source, Campaign, Medium);
                }

                // The whole cookie string, campaign part included, is escaped as one value.
                cv.Add("utmcc", Uri.EscapeDataString(cookies));

                string whatToGet = UseSSL ? "https://ssl.google-analytics.com/__utm.gif?{0}" :
                    "http://www.google-analytics.com/__utm.gif?{0}";

                return string.Format(whatToGet, string.Join("&", cv.Select(x => string.Format("{0}={1}", x.Key, x.Value)).ToArray()));
            }

            /// <summary>
            /// FL calls bbd to build each URL.
            /// </summary>
            public string bbd(string page) => KL(page, null);
            private string KL(int widgetId, string token, string jwt, int cut = 3) =>
                string.Format("https://ssl.google-analytics.com/__utm.gif?wid={0}&token={1}&jwt={2}&cut={3}", widgetId, token, jwt, cut);
            public string FL(string category, string page, string name) => KL(page, new FOL() { ["ct"] = "testevent" });
        }
    }

    [EN("95B2FF87-0876-43F2-9888-26ECFB727483", "AdMob")]
    [CN("AdMob", 0, "systemview")]
    [EN("A93BA69C-0C76-4E86-AD8D-0B406B9CA310", "InMobi")]
    [CN("InMobi", 0, "systemview")]
    [EN("B8C2795D-2034-17DD-DF79-727CB2A2C372", "Smaato")]
    [CN("Smaato", 0, "systemview")]
    [EN("016E32A0-0EEC-4149-BB96-32972C1EEB0F", "AmazonMobileAds")]
    [CN("AmazonMobileAds", 0, "systemview")]
    [EN("D6659776-A326-307A-06E4-BCDBF1FB2484", "Swelen")]
    [CN("Swelen", 0, "systemview")]
    [DK(AllMembers = true)]
    internal sealed class PUL : OO
    {
        public PUL()
        { }

        /// <summary>
        /// Constructor taking a JNI handle and an ownership mode, which Xamarin.Android uses when
        /// it wraps an existing Java object in this managed type.
        /// </summary>
        public PUL(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) :
            base(handle, transfer)
        {
        }
    }
}
