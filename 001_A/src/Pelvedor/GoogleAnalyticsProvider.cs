using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Pelvedor
{
    [Preserve(AllMembers = true)]
	[PelvedorIDAttribute("a538c4eb-0ec0-4889-8f4d-a9e85285a0c7", "GoogleAnalytics")]
    internal partial class GoogleAnalyticsProvider : IAnalytics
    {
        /// <summary>
        /// Stays null when the tracking code is invalid, and then SendInternal and SaveState do
        /// nothing.
        /// </summary>
        GAClient ga;
        string SettingsKey;

        public void Setup(PropertyBag settings)
        {
            string tc = settings["TrackingCode"];
            string domain = settings["Domain"] ?? "-";
            // Any non-empty value turns SSL on, whatever its text. Only a missing or empty value
            // leaves it off.
            bool useSSL = !string.IsNullOrEmpty(settings["UseSSL"] ?? string.Empty);
            int visitorID = 0;
            int firstVisit = 0;
            int prevVisit = 0;
            int sessionCount = 0;

            if (!Validation.IsValidGoogleTrackingCode(tc))
            {
                Log.Warning("Invalid trackingcode: {0}", tc ?? "<null>");
                return;
            }

            // The key includes the tracking code, so each tracking code keeps its own visitor
            // state between runs.
            SettingsKey = $"GA{tc}";

            // Try to read settings from last session
            string[] ss = SystemInfo.LoadSetting(SettingsKey, string.Empty).Split(';');
            // Saved state is "visitor;first;prev;count", as written by SaveState. With fewer than
            // four fields, as on a first run, all four values stay 0. A field that fails to parse
            // becomes 0.
            if (ss.Length > 3)
            {
                int.TryParse(ss[0], out visitorID);
                int.TryParse(ss[1], out firstVisit);
                int.TryParse(ss[2], out prevVisit);
                int.TryParse(ss[3], out sessionCount);
            }

            ga = new GAClient(tc, domain)
            {
                Medium = "App",
                Source = $"v{SystemInfo.AppVersion:3}",
                Campaign = $"{SystemInfo.Platform} [{SystemInfo.PlatformVersion}]",
                FirstVisit = firstVisit,
                PrevVisit = prevVisit,
                SessionCount = sessionCount,
                UseSSL = useSSL
            };

            // A stored ID of 0 counts as none, so the random ID chosen by GAClient is kept.
            if (visitorID != 0)
            {
                ga.VisitorID = visitorID;
            }

            // Save State on new session
            ga.SessionCreated += (s, e) =>
            {
                this.SaveState();
            };
        }

        void SendInternal(string msg)
        {
            if (ga == null)
            {
                return;
            }

            ga.Send(msg);
        }

        void SaveState()
        {
            if (ga == null)
            {
                return;
            }

            // Field order and separator must match the parsing in Setup, or saved state is misread
            // on the next run.
            SystemInfo.SaveSetting(SettingsKey, $"{ga.VisitorID:D};{ga.FirstVisit:D};{ga.PrevVisit:D};{ga.SessionCount:D}");
        }


        /// <summary>
        /// Inherited from IDataProvider, called when the app exits.
        /// </summary>
        public void Shutdown()
        {
        }

        /// <summary>
        /// Track start of a run
        /// </summary>
        public void StartSession()
        {
            SendInternal("start");
        }

        /// <summary>
        /// Track the closing of the app
        /// </summary>
        public void StopSession()
        {
            SendInternal("stop");
        }

        /// <summary>
        /// Track view change (Required by IAnalytics)
        ///  </summary>
        /// <param name="pad"> widget id or widget type.</param>
        public void EnterWidget(string pad)
        {
            SendInternal(pad ?? "noname");
        }

        public void LeaveWidget()
        {
        }

        /// <summary>
        /// HTTP client for Google Analytics
        /// </summary>
        /// <remarks>
        /// This client sends a HTTP GET-request to Google to track the following app events:
        /// - A session has started
        /// - A session has stopped
        /// - Visitor navigated to a different page/part within the app.
        /// 
        /// Multiple sessions can be created on a device.
        /// 
        /// Spec:
        /// https://developers.google.com/analytics/devguides/collection/other/mobileWebsites
        /// </remarks>
        partial class GAClient
        {
            Random rnd;
            /// <summary>
            /// Compared with differences of ToTimestamp values. It is measured from the session's
            /// start, not from the last hit.
            /// </summary>
            const int sessionTimeout = 1800;
            WebClient client;
            /// <summary>
            /// Holds URLs built while the client was busy. The completion handler sends them one at
            /// a time.
            /// </summary>
            Queue<string> packets = new Queue<string>();

            private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);

            /// <summary>
            /// Whole seconds since the Unix epoch (UTC), the time unit of the __utma cookie values.
            /// </summary>
            int ToTimestamp(DateTime value)
            {
                return (int)(value.ToUniversalTime() - UnixEpoch).TotalSeconds;
            }

            public string PageDomain { get; set; }
            /// <summary>
            /// Optional: Any extra tracking information to attach to each call.
            /// Meaning of these fields are undocumented, so we're keeping them for reference.
            /// </summary>
            public string Campaign { get; set; }
            public string Source { get; set; }
            public string Medium { get; set; }

            /// <summary>
            /// Google tracking code
            /// </summary>
            readonly string UACode;


            /// <summary>
            /// Unique ID for the visitor, reused across all visits meaning this indicates
            /// all actions are performed by the same (unidentified) visitor.
            /// </summary>
            public int VisitorID { get; set; }

            public int FirstVisit { get; set; }//can be 0
            public int PrevVisit { get; set; }//can be 0
            public int ThisVisit { get; set; }//is 0 at start
            public int SessionCount { get; set; }
            int hits;
            internal int SessionStep { get; set; }

            /// <summary>
            /// Build a new tracking client
            /// </summary>
            /// <param name="trackingcode">Google Analytics Tracking code</param>
            /// <param name="pagedomain"></param>
            public GAClient(string trackingcode, string pagedomain)
            {
                // Everything starts at zero so that the first Send starts a session.
                SessionCount = SessionStep = VisitorID = ThisVisit = PrevVisit = FirstVisit = 0;

                rnd = new Random(global::System.Environment.TickCount); // Better seed
                // Random ID in 0..999999999. Setup replaces it with a stored non-zero ID.
                VisitorID = rnd.Next(1000000000);
                UACode = trackingcode;

                this.PageDomain = pagedomain;
                client = new WebClient();
                client.DownloadStringCompleted += HandleDownloadStringCompleted;
            }

            public bool UseSSL { get; set; }

            /// <summary>
            /// Reported to Google, based on the Google Analytics, Google Ajax ApiReference.
            /// reference: http://code.google.com/apis/analytics/docs/gajs/constants/PHP.html#_GA_EXTERNAL_CONSTANTS_UTMCC
            /// </summary>
            int DomainHash
            {
                // Walks the domain from its last character to its first and keeps the value within
                // 28 bits. The default domain "-" (char 45) gives 45 + (45 << 14) = 737325, which
                // is below bit 21, so no fold and the result is 737325. A null domain gives 0.
                get
                {
                    if (PageDomain != null)
                    {
                        int hashVal = 1;
                        var hashtemp = 0;
                        hashVal = 0;

                        for (var i = PageDomain.Length - 1; i >= 0; i--)
                        {
                            var charCode = PageDomain[i];
                            hashVal = ((hashVal << 6) & 0xfffffff) + charCode + (charCode << 14);
                            hashtemp = hashVal & 0xfe00000;

                            // Folds bits 21..27 back into the low bits.
                            hashVal = hashtemp != 0 ? hashVal ^ (hashtemp >> 21) : hashVal;
                        }

                        return hashVal;
                    }

                    return 0;
                }
            }

            /// <summary>
            /// Track view change (Required by IAnalytics)
            /// </summary>
            /// <param name="page">Page to track as the google page parameter.</param>
            public void PageHit(string page)
            {
                Send(page);
            }

            #region Session
            /// <summary>
            /// Event created when a session is created the first time based on sessioncount
            /// and ThisVisit is 0 or the set sessionTimeout is reached.
            /// </summary>
            public event EventHandler SessionCreated;

            public void Send(string page)
            {
                bool sessionStarted = false;
                // ThisVisit is never restored from saved state, so the first hit of every run
                // starts a new session.
                if (ThisVisit == 0)
                {
                    ThisVisit = ToTimestamp(DateTime.Now);
                    hits = 1;
                    SessionCount++;
                    sessionStarted = true;
                }
                else
                {
                    hits++;
                    // ThisVisit only moves when a session starts, so a session ends sessionTimeout
                    // after it began, even with steady activity.
                    if (ToTimestamp(DateTime.Now) - ThisVisit > sessionTimeout)
                    {
                        PrevVisit = ThisVisit;
                        ThisVisit = ToTimestamp(DateTime.Now);
                        hits = 1;
                        SessionCount++;
                        sessionStarted = true;
                    }
                }

                // On a first run PrevVisit and FirstVisit are 0 and take the current visit. This
                // also counts as a session start, so the state gets saved.
                if (PrevVisit == 0)
                {
                    PrevVisit = ThisVisit;
                    sessionStarted = true;
                }

                if (FirstVisit == 0)
                {
                    FirstVisit = ThisVisit;
                    sessionStarted = true;
                }

                if (sessionStarted)
                {
                    // Build pre-increments this, so the first hit of a session reports utms=1.
                    SessionStep = 0;
                    // Handler failures, such as failing to save settings, are swallowed so the hit
                    // is still sent.
                    try
                    {
                        if (SessionCreated != null)
                        {
                            SessionCreated.Invoke(this, null);
                        }
                    }
                    catch
                    {
                    }
                }

                // build packet and send to Google
                try
                {
                    string url = this.BuildPacket(page);

                    // WebClient runs one request at a time. A busy client means the URL waits in
                    // the queue for the completion handler.
                    if (client.IsBusy)
                    {
                        lock (packets)
                        {
                            // No thread is ready to send the packet, enqueue it.
                            packets.Enqueue(url);
                        }
                    }
                    else
                    {
                        client.DownloadStringAsync(new System.Uri(url));
                    }
                }
                catch (WebException)
                { } catch (System.Net.Http.HttpRequestException)
                { } catch (System.Threading.ThreadAbortException)
                { } catch (System.Net.Sockets.SocketException) 
                {} catch
                {
                    //In some cases app shutdown will result in a housekeeping exception deep
                    // inside the IO of the .Net HttpWebRequest implementation (pre .Net 4.5).
                    // Reset the client to prevent future issues.
                    Log.Warning("Google analytics errored (client restarted).");
                    // The queue is kept. The new client drains it once one of its own requests
                    // completes.
                    client = new WebClient();
                    client.DownloadStringCompleted += HandleDownloadStringCompleted;
                }
            }

            internal void HandleDownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
            {
                string url=null;

                // Send and this handler share the queue, so both take the lock.
                lock (packets)
                {
                    if (packets.Count > 0)
                    {
                        url = packets.Dequeue();
                    }
                }

                // Nothing is queued. The next Send will find the client idle and send directly.
                if (url == null)
                {
                    return;
                }

                try
                {
                    // If this throws, no completion follows and the rest of the queue waits for
                    // the next request Send starts.
                    this.client.DownloadStringAsync(new System.Uri(url));
                }
                catch (Exception)
                {
                }
            }
            #endregion Session

            public string Build(string page, PropertyBag extra)
            {
                // Language (iOS does not support locale so convert country to locale format)
                string localecode = SystemInfo.Country.ToLowerInvariant().Replace("_", "-");
                int timestamp = this.ToTimestamp(DateTime.Now);

                var d = new Dictionary<string, string>();
                d.Add("utmwv", "4.7.2");//wv = google version
                d.Add("utmn", (DateTime.Now.GetHashCode()).ToString());
                d.Add("utmac", this.UACode);
                d.Add("utmcs", "UTF-8");
                d.Add("utmul", string.IsNullOrEmpty(localecode) ? "-" : localecode);
                d.Add("utmhid", rnd.Next(1000000000).ToString());
                d.Add("utmdt", "-");
                // An empty or null page is reported as "/".
                d.Add("utmp", Uri.EscapeDataString(string.IsNullOrEmpty(page) ? "/" : page));
                d.Add("utmhn", this.PageDomain);

                // __Utmb/c is not supported

                // __utma & __utmz + visitor tracking
                int visitor = this.VisitorID;
                int sessionCount = this.SessionCount;
                d.Add("utms", (++this.SessionStep).ToString());

                // Fields in order are domain hash, visitor, first visit, previous visit, now, and
                // session count, e.g. "__utma=737325.42.1000.1000.1005.1".
                var s = string.Format("__utma={0:D}.{1:D}.{2:D}.{3:D}.{4:D}.{5:D}",
                    this.DomainHash, visitor, this.FirstVisit, this.PrevVisit, timestamp, sessionCount);
                // Setup always sets Campaign, so __utmz is added for every hit from
                // GoogleAnalyticsProvider.
                if (!string.IsNullOrEmpty(Campaign))
                {
                    s += string.Format(";__utmz={0:D}.{1:D}.{2:D}.1.utmcsr={3}|utmccn={4}|utmcmd={5}",
                        this.DomainHash, timestamp, sessionCount, Source, Campaign, Medium);
                }

                // The cookie contains ';', '=' and '|', so it is escaped as one value.
                d.Add("utmcc", Uri.EscapeDataString(s));

                // UseSSL also switches the host, from "www" over http to "ssl" over https.
                return string.Format("{0}.google-analytics.com/__utm.gif?{1}",
                    UseSSL ? "https://ssl" : "http://www",
                    string.Join("&", d.Select(kvp => string.Format("{0}={1}", kvp.Key, kvp.Value)).ToArray()));
            }

            public string BuildPacket(string page)
            {
                return this.Build(page, null);
            }

            // private methods

            /// <summary>
            ///Custom Variables
            /// 
            ///Note: A Custom Variable that is placed on a User level of scope
            ///must be Set/Registered with the same index, name, and value wherever the user appears.<br />
            ///Using the same index allows Google Analytics to keep track of the custom value even when the visitor changes pages;
            ///otherwise, the second page after the landing page would not knows that the visitor is a paid user.<br />
            ///
            ///utme={5 fields}({nr of custom vars})({variable1 declaration})({variable1 value})(scope1)
            /// 
            ///Customsegments/settings can be made on 3 specific scopes in Google Analytics: Visitor, Session and Page<br />
            ///See this example for fixed scope of custom variables:
            ///http://code.google.com/apis/analytics/docs/gaJS/gaJSApiBestPractices.html#scope1
            /// </summary>
            /// 
            /// <param name="slot">Slot number (1-5) where to set the value.<br />
            ///If a Custom Variable with the same slot number was already set on the current visitor,
            ///it will be overwritten with the new name-value pair provided in this method call.</param>
            /// 
            /// <param name="name">Name of the variable</param>
            /// <param name="value">Value of the variable</param>
            /// <param name="scope">Sets scope of the custom variable.<br />
            ///A value of 1 is visitor-level, 2 is session-level, and 3 (default) is page-level.</param>
            /// 
            /// <returns></returns>
            private string customvar(int slot, string name, string value, int scope = 3)
            {
                // For example, customvar(1, "a", "b") gives "1(a*b*3)".
                return string.Format("{0:D}({1}*{2}*{3})", slot, name, value, scope);
            }

            public string CreateEvent(string name, string page, string value)
            {
                var extra = new PropertyBag();
                //Build utme data
                extra["utme"] = "event";
                return this.Build(page, extra);
            }
        }
    }
}
