/*
 * Runs a request–reply exchange with a web service each time the shared DWShaker trigger fires,
 * then acts on the single best entry in the reply. MKW and OKW load settings and fill the local
 * descriptor NSE. TKW builds the request base address and subscribes PKW to the trigger. PKW sends
 * NSE's fields as a query string and handles the reply asynchronously: a server time that keeps a
 * clock offset from the fastest round trip, and a list of candidate entries that PDW merges into
 * DSE and cuts down to the one nearest in time. The internal events BSE, USE, XSE and CSE link
 * these steps to UI work posted through HM.RE, while Pending, KSE and SSE stop requests and
 * screens from overlapping.
 */
namespace A
{
    using Android.Content;
    using Android.Widget;
    using Pelvedor;
    using Pelvedor.DataModel;
    using Pelvedor.IoC;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;

    [TV(AllMembers = true)]
    [QWW(typeof(YZW), Pelvedor.IoC.RegistrationType.Singleton, null)]
    internal sealed class EQW : YZW, YOE
    {
        private static readonly int OSE = 1;
        /// <summary>
        /// Date format used both to write NSE.W into the query and to parse the server time in the
        /// reply, so both sides depend on the same format.
        /// </summary>
        private static readonly string TSE = HRV.W(207607);
        private double TriggerValue { get { return this.RSE; } set { this.RSE = value; } }
        public bool Allowed { get { return this.PSE; } set { this.PSE = value; } }
        public bool Pending { get { return this.LSE; } set { this.LSE = value; } }
        public FQE ApplicationItem { get { return this.CWE; } set { this.CWE = value; } }
        public System.Collections.Generic.List<GZW> ZKW
        {
            get
            {
                // The lock covers only reading the field; callers get the live list rather than a
                // copy, so PKW clearing it and PDW refilling it show through.
                lock (this.DSE)
                {
                    return this.DSE;
                }
            }
        }

        /// <summary>
        /// BSE is raised as each request starts, USE on a download error, XSE with the reduced
        /// candidate list, and CSE when LKW picks an entry; PDW() wires a handler in this class to
        /// each one.
        /// </summary>
        public event System.Action BSE;
        public event System.Action USE;
        public event System.Action<System.Collections.Generic.IEnumerable<GZW>> XSE;
        public event System.Action<GZW> CSE;
        /// <summary>
        /// Set by XDW while its screen is being opened so it opens once; only NDW clears it.
        /// </summary>
        internal bool KSE;
        /// <summary>
        /// Set once ADW has launched its activity so LDW() does not launch it again until AKW
        /// clears it.
        /// </summary>
        private bool SSE;
        private FQE JF;
        /// <summary>
        /// Row layout: an image bound to ImageId, a label bound to Name, and a small image named
        /// checkbox.
        /// </summary>
        internal const string QSE = "<container direction=\"H\" padding=\"10\"><image width=\"64\" height=\"64\" data-field=\"ImageId\" padding=\"5\" gravity=\"center\" /><label data-field=\"Name\" fontSize=\"24\" padding=\"5\" gravity=\"center\" /><image width=\"13\" height=\"13\" name=\"checkbox\" padding=\"0,0,0,5\" gravity=\"center\" /></container>";
        private System.Collections.Generic.List<GZW> DSE = new System.Collections.Generic.List<GZW>();
        private double RSE;
        private string SR;
        private string HSE;
        private bool PSE;
        private bool LSE;
        /// <summary>
        /// Start time of the last request; PKW uses it to expire a stale Pending after 10 seconds.
        /// </summary>
        private System.DateTime ASE;
        private FQE CWE;
        /// <summary>
        /// Added to local UTC to estimate server time; starts at zero, so the first request sends
        /// plain local time.
        /// </summary>
        private System.TimeSpan ZSE = System.TimeSpan.Zero;
        /// <summary>
        /// Shortest round trip in milliseconds seen so far. It starts at int.MaxValue, so the
        /// offset from the first parsed reply is always kept, and it is also sent to the server.
        /// </summary>
        private int MSE = int.MaxValue;
        /// <summary>
        /// Local descriptor whose fields become the query parameters in PKW.
        /// </summary>
        public GZW NSE = new GZW();

        /// <summary>
        /// Adds an entry stamped with NSE.W as its time and now as I. V becomes the key O, and a
        /// null V gets a fresh GUID. An entry whose O already exists in DSE is not added.
        /// </summary>
        public void TDW(string I, string W, string V)
        {
            lock (this.DSE)
            {
                var H = new { I = new GZW { W = this.NSE.W, I = System.DateTime.UtcNow, D = I, Z = W, O = V ?? System.Guid.NewGuid().ToString(), N = HRV.W(205402) + (I ?? string.Empty) } };
                if (System.Linq.Enumerable.FirstOrDefault(this.DSE, g => g.O == H.I.O) == null)
                {
                    this.DSE.Add(H.I);
                }
            }
        }

        /// <summary>
        /// Collects settings into V, with three values filled only when an item with WidgetId
        /// RR.GK.DJ exists. Those values are read back from V for the log, for Allowed and by OKW.
        /// OKW must run before TKW, because TKW uses the HSE that OKW sets.
        /// </summary>
        public void MKW(FQE I)
        {
            this.ApplicationItem = I;

            KBE V = new KBE().W(HRV.W(205445), I[HRV.W(29993)]);
            ZZW H = Pelvedor.IoC.ServiceLocator.Default.Resolve<ZZW>(ILE.MitaDex.YE.Id);
            FQE J = System.Linq.Enumerable.FirstOrDefault(ILE.MitaDex.YE.Items, X => X.WidgetId == RR.GK.DJ.ToString());
            if (J != null)
            {
                KBE VA = V.W(HRV.W(18029), H.X(HRV.W(205466), null, J));
                KBE VB = V.W(HRV.W(3214), H.X(HRV.W(205499), null, J));
                KBE VC = V.W(HRV.W(12341), H.X(HRV.W(205554), null, J));
                MV ZM = MV.IE(HRV.W(205583), V[HRV.W(18029)], V[HRV.W(12341)], V[HRV.W(3214)]);
            }
            this.Allowed = !string.IsNullOrEmpty(V[HRV.W(12341)]);
            this.OKW(V);
            this.TKW();
        }

        /// <summary>
        /// HSE falls back to the live service URL unless the settings give a non-empty one. A
        /// missing D becomes empty, and a missing Z becomes the empty-GUID string.
        /// </summary>
        public void OKW(KBE I)
        {
            this.HSE = ILE.MitaDex.LiveServiceUrl;
            if (!string.IsNullOrEmpty(I[HRV.W(205445)]))
            {
                this.HSE = I[HRV.W(205445)];
            }
            this.NSE.N = new KBE().W(HRV.W(205642), I[HRV.W(12341)]).V(HRV.W(127635), HRV.W(114689));
            this.NSE.O = MBE.DeviceID;
            this.NSE.D = I[HRV.W(18029)] ?? string.Empty;
            this.NSE.Z = I[HRV.W(3214)] ?? System.Guid.Empty.ToString();
            // The chained assignment copies NSE.R into J and then into Q, so all three coordinates
            // start equal until PKW reads a location.
            this.NSE.Q = this.NSE.J = this.NSE.R;
        }

        public void TKW()
        {
            // Uses the live service URL when OKW has not set HSE.
            this.HDW(this.HSE ?? ILE.MitaDex.LiveServiceUrl);
            // Subscribes the shared trigger to PKW. HKW removes this subscription. Any earlier
            // subscription is removed first, so calling TKW twice does not double the requests.
            Pelvedor.DWShaker.Shared.H -= (this.PKW);
            Pelvedor.DWShaker.Shared.H += (this.PKW);
            // Adds handlers to the events. Earlier handlers are removed first, so each event
            // fires its handler once.
            PDW();
        }

        /// <summary>
        /// Clears Pending and turns a service URL into SR. If JTE.W fails, SR keeps its previous
        /// value. When SR ends up empty, the method logs and returns without the suffix. Any
        /// exception is logged and not rethrown.
        /// </summary>
        private void HDW(string I)
        {
            this.Pending = false;
            try
            {
                string W = null;
                if (JTE.W(I, out W, false, true))
                {
                    if (W.EndsWith(HRV.W(25970)) || W.EndsWith(HRV.W(92394)))
                    {
                        // Drops only the last character, the one that matched either of the two
                        // endings.
                        W = W.Remove(W.Length - 1, 1);
                    }
                    this.SR = W;
                }

                if (string.IsNullOrEmpty(this.SR))
                {
                    var _ = MV.C(HRV.W(205649), this.SR);
                    return;
                }
                this.SR += HRV.W(205730);
            }
            catch (Exception Z)
            {
                MV.X(Z);
            }
        }

        /// <summary>
        /// Stops listening to the trigger; the internal handlers wired by PDW() stay attached.
        /// </summary>
        public void HKW()
        {
            var _ = MV.G(HRV.W(14147), HRV.W(205753));
            KHE.J(this, "");
            Pelvedor.DWShaker.Shared.H -= (this.PKW);
        }

        /// <summary>
        /// Runs one request: checks Allowed and Pending, raises BSE, stamps the time and location
        /// into NSE, and sends the query without waiting for the reply.
        /// </summary>
        public void PKW()
        {
            // When not allowed, it posts LDW(), which re-checks the settings and may re-run MKW or
            // open a screen instead.
            if (!this.Allowed)
            {
                MV _ = MV.IE(HRV.W(205798));
                HM.RE(LDW);
                return;
            }
            if (this.Pending)
            {
                // A Pending older than 10 seconds counts as lost and is cleared; a newer one makes
                // this trigger a no-op. For example, with a request started at 12:00:00, a trigger
                // at 12:00:04 is ignored and one at 12:00:11 sends a new request.
                if (this.ASE < System.DateTime.UtcNow.AddSeconds(-10d))
                {
                    MV _ = MV.IE(HRV.W(205879));
                    this.Pending = false;
                }
                else
                {
                    var _ = MV.IE(HRV.W(206063));
                    return;
                }
            }
            this.Pending = true;
            this.ASE = System.DateTime.UtcNow;
            try
            {
                // The BSE handler CDW fills NSE.D and NSE.Z and shows a toast; exceptions from
                // handlers are logged, so the request still goes out.
                if (this.BSE != null)
                {
                    this.BSE();
                }
            }
            catch (Exception ZM)
            {
                var _ = MV.C(ZM);
            }

            // Request Time
            this.NSE.W = System.DateTime.UtcNow;
            // NSE.W becomes the estimated server time. It is sent to the server, and PDW uses it
            // to pick the nearest entry.
            this.NSE.W = this.NSE.W.Add(this.ZSE);
            this.NSE.V = this.MSE;

            // When a WMW resolves, its location replaces the coordinates copied in OKW.
            WMW H = Pelvedor.IoC.ServiceLocator.Default.Resolve<WMW>();
            if (H != null)
            {
                this.NSE.Q = H.MyLocation.Latitude;
                this.NSE.J = H.MyLocation.Longitude;
                this.NSE.R = H.MyLocation.Radius;
            }

            // Emptied before each request so the reply, plus any entries added by TDW(string,
            // string, string) meanwhile, make up the new list.
            this.DSE.Clear();
            // Local send time; the reply handler passes it to TDW(DateTime, string) to measure the
            // round trip.
            var Time = System.DateTime.UtcNow;
            using (var HJ = new JPE()
            {
                BaseAddress = this.SR
            })
            {
                var QR = new Dictionary<string, object>
                {
                    { HRV.W(16551), this.NSE.Q },
                    { HRV.W(16586), this.NSE.J },
                    { HRV.W(206148), this.NSE.R },
                    { HRV.W(18029), this.NSE.D },
                    { HRV.W(206155), this.NSE.Z },
                    { HRV.W(206172), this.NSE.O },
                    { HRV.W(10934), this.NSE.W.ToString(TSE) },
                    { HRV.W(206189), this.NSE.V },
                    { HRV.W(206208), this.NSE.N },
                    { HRV.W(206231), EQW.OSE },
                };

                // Builds the query string: each pair is formatted with its key and URL-encoded
                // value, one character of the encoded value is replaced, and the pairs are joined
                // with a fixed separator.
                var RF = string.Join(HRV.W(127635), QR.Select(QW => string.Format(HRV.W(135318), QW.Key, System.Web.HttpUtility.UrlEncode(QW.Value.ToString()).Replace(HRV.W(97638), HRV.W(572335)))));

                var _ = MV.IE(HRV.W(206248), HJ.BaseAddress, RF);
                this.Pending = true;
                HJ.DownloadStringCompleted += (Object, D) =>
                {
                    // On a download error, Pending is cleared and USE is raised; nothing is
                    // parsed.
                    if (D.Error != null)
                    {
                        var c = MV.C(D.Error);
                        this.Pending = false;
                        this.TDW();
                        return;
                    }
                    var m = MV.IE(HRV.W(572342), D.Result);
                    string R = D.Result.Trim(new char[] { '"', '\'', '\t', '\n', '\r' });
                    // The reply is split at the first semicolon: the server time before it, the
                    // candidate list after it. With no semicolon, or one at index 0, nothing is
                    // parsed and Pending stays set until the 10-second expiry in PKW.
                    int RA = R.IndexOf(';');
                    if (RA > 0)
                    {
                        this.TDW(Time, R.Substring(0, RA));
                        this.PDW(R.Substring(RA + 1));
                    }
                };
                try
                {
                    // If starting the download throws, Pending is cleared here. Otherwise it stays
                    // set until HDW(IEnumerable) finds no entries, TDW(GZW, bool) runs, or NDW is
                    // called.
                    HJ.DownloadStringAsync(new System.Uri(string.Format(HRV.W(206285), HJ.BaseAddress, RF.ToString())));
                }
                catch (Exception ZQ)
                {
                    MV.C(ZQ);
                    this.Pending = false;
                }
            }
        }

        /// <summary>
        /// Raises USE; a handler's exception is logged and swallowed.
        /// </summary>
        private void TDW()
        {
            try
            {
                if (this.USE != null)
                {
                    this.USE();
                }
            }
            catch (Exception Z)
            {
                var _ = MV.C(Z);
            }
        }

        /// <summary>
        /// Measures the round trip QR in whole milliseconds since I. It parses the server time as
        /// given and then with quotes and whitespace trimmed, and leaves the offset unchanged if
        /// both attempts fail.
        /// </summary>
        private void TDW(System.DateTime I, string W)
        {
            var QR = (int)(((System.DateTime.UtcNow.Ticks - I.Ticks) / System.TimeSpan.TicksPerMillisecond));
            System.DateTime ZN;
            if (!System.DateTime.TryParseExact(W, TSE, null, System.Globalization.DateTimeStyles.None, out ZN) &&
                !System.DateTime.TryParseExact(W.Trim(new char[] { '"', '\'', '\t', '\n', '\r' }), TSE, null, System.Globalization.DateTimeStyles.None, out ZN))
            {
                var _ = MV.IE(HRV.W(206310));
                return;
            }
            ZN = ZN.ToUniversalTime();
            // Offset estimate: the server time minus the local send time, minus half the round
            // trip, on the assumption that the network delay is the same in both directions. For
            // example, a request sent at 12:00:00.000 that takes 400 ms round trip and gets back
            // 12:00:05.100 yields an offset of 5.1 s minus 200 ms, which is 4.9 s.
            var ZX = (ZN - I).Subtract(new System.TimeSpan(0, 0, 0, 0, QR / 2));
            // Only a faster round trip replaces the stored offset, since half of it is the assumed
            // error. For example, replies taking 400 ms and then 600 ms keep the 400 ms offset,
            // and a later 300 ms reply replaces it.
            if (QR < this.MSE)
            {
                this.ZSE = ZX;
                this.MSE = QR;
            }
        }

        /// <summary>
        /// Parses the candidate list, merges it with DSE, then keeps only the entry nearest to
        /// NSE.W and raises XSE.
        /// </summary>
        private void PDW(string I)
        {
            var VA = (I ?? string.Empty).Split(HRV.W(54417).ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
            var VAA = new System.Collections.Generic.List<GZW>();
            Array.ForEach(VA, (VAB) =>
            {
                var XC = VAB.Split(HRV.W(97638).ToCharArray());
                // Records with fewer than nine fields are dropped. Fields past the ninth are
                // joined back with the field separator into N, so a record with 11 fields gets
                // fields 9 and 10 joined in N.
                if (XC.Length > 8)
                {
                    VAA.Add(new GZW
                    {
                        O = HW.aeo(XC[0]),
                        D = GTE.I(HW.aeo(XC[1]), KV.J[HRV.W(188267)]),
                        Z = System.Web.HttpUtility.UrlDecode((HW.aeo(XC[2]))),
                        Q = HW.aev(XC[3]),
                        J = HW.aev(XC[4]),
                        R = HW.aev(XC[5]),
                        T = HW.aeo(XC[6]),
                        W = HW.aeq(XC[7]),
                        V = HW.aen(XC[8]),
                        I = System.DateTime.UtcNow,
                        N = (XC.Length > 9) ? HW.aeo(string.Join(HRV.W(97638), XC.Skip(9).ToArray())) : string.Empty
                    });
                }
            });

            lock (this.DSE)
            {
                // Removes entries carrying this device's own ID, so the device never picks itself.
                VAA = VAA.Where(H => H.O != this.NSE.O).ToList();
                VAA.AddRange(this.DSE); //1. Önce Ad listesi
                // Deduplicates by O: entries already in DSE stay, parsed entries with an O already
                // present are skipped, and among parsed duplicates the first wins.
                foreach (var H in VAA)
                {
                    if (System.Linq.Enumerable.FirstOrDefault(this.DSE, R => R.O == H.O) == null)
                    {
                        this.DSE.Add(H); //2. Ardından requestler var ise buna ekle yani çakışanları eler
                    }
                }
            }
            // Selects the entry whose W is nearest to the request time, using the absolute
            // difference. The ordering and the clearing below run outside the lock.
            var ZY = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OrderBy(this.DSE, VAG => System.Math.Abs((VAG.W - this.NSE.W).TotalMilliseconds))); //4, 5: En yakını bulur.
            this.DSE.Clear();
            if (ZY != null)
            {
                this.DSE.Add(ZY); // En yakını gösterilen item eklenir. this.DSE sistem adına dinamik olarak değişen bir referanstır.
            }
            // DSE now holds zero or one entry; the XSE handler HDW(IEnumerable) decides what
            // follows.
            TDW(DSE);
        }

        private void TDW(System.Collections.Generic.IEnumerable<GZW> I)
        {
            if (this.XSE == null) return;
            try { this.XSE(I); } catch (System.Exception Z) { MV.C(Z); }
        }

        /// <summary>
        /// request/response Device
        /// </summary>
        public void LKW(GZW I)
        {
            // Logs the local and the chosen entry's D and O before handling the choice.
            var _ = MV.IE(HRV.W(206337), NSE.D, NSE.O, I.D, I.O);
            try
            {
                TDW(I, true);
            }
            catch (Exception Z)
            {
                MV.C(Z);
                this.Pending = false;
            }
        }

        /// <summary>
        /// request/response Device
        /// </summary>
        private void TDW(GZW I, bool W)
        {
            Pending = false;
            var _ = MV.IE(HRV.W(206416), NSE.D, NSE.O, I.D, I.O,
                W ? string.Empty : HRV.W(206499));

            if (W)
            {
                // Marks the DSE entry with the same O as chosen by setting its H flag.
                System.Linq.Enumerable.FirstOrDefault(this.DSE, H => H.O == I.O).H = true;

                if (this.CSE == null) return;
                try { this.CSE(I); } catch (System.Exception Z) { MV.C(Z); }
            }
        }

        /// <summary>
        /// Fills NSE.D and NSE.Z from the RR.GK.DJ widget item only while NSE.D is empty, so values
        /// set by OKW are kept. Only non-empty results are written, and any exception is swallowed.
        /// </summary>
        private void HDW()
        {
            if (this.NSE == null || !string.IsNullOrEmpty(this.NSE.D))
            {
                return;
            }
            try
            {
                var H = System.Linq.Enumerable.FirstOrDefault(ILE.MitaDex.YE.Items, XQE => XQE.WidgetId == RR.GK.DJ.ToString());
                if (H == null)
                {
                    return;
                }
                string W = null;
                string X = null;
                var L = Pelvedor.IoC.ServiceLocator.Default.Resolve<ZZW>();
                if (L != null)
                {
                    W = (string)L.X(HRV.W(205466), null, H);
                    X = (string)L.X(HRV.W(205499), null, H);
                }
                if (!string.IsNullOrEmpty(W))
                {
                    this.NSE.D = W;
                }
                if (!string.IsNullOrEmpty(X))
                {
                    this.NSE.Z = X;
                }
            }
            catch { }
        }

        /// <summary>
        /// XSE handler: an empty list ends the request by clearing Pending; otherwise XDW runs and
        /// Pending stays set.
        /// </summary>
        private void HDW(System.Collections.Generic.IEnumerable<GZW> I)
        {
            if (System.Linq.Enumerable.Count(I) < 1)
            {
                this.Pending = false;
                return;
            }
            this.XDW();
        }

        private void LDW(string I)
        {
            FQE VA = System.Linq.Enumerable.FirstOrDefault(ILE.MitaDex.YE.Items, VAA => string.Equals(VAA.WidgetId, HRV.W(120574), StringComparison.OrdinalIgnoreCase) && !VAA.IsClientOnly);
            if (VA == null)
            {
                var __ = MV.C(HRV.W(206508));
                return;
            }

            ILE.MitaDex.YE((VAB, VAC) => { }, null, null, 1, 0);
            if (!string.IsNullOrEmpty(I))
            {
                VA[HRV.W(206706)] = I;
                VA[HRV.W(206733)] = HRV.W(206766);
                // The lambda always returns true, so All visits every element; it is used only to
                // apply the assignments, and its result is discarded.
                var __ = XTE.I(VA, false).Where(VAB => string.Equals(VAB.WidgetId, HRV.W(120574), StringComparison.OrdinalIgnoreCase)).All(VAB =>
                {
                    VAB[HRV.W(206706)] = I;
                    VAB[HRV.W(206733)] = HRV.W(206766);
                    return true;
                });
            }
            HM.DE(VA, true, true);
        }
        /// <summary>
        /// Passes the content whose value under a fixed key matches I, ignoring case, to RDE.amz; a
        /// null list or no match does nothing.
        /// </summary>
        private void TDW(string I, List<CMSListContent> W)
        {
            if (W != null)
            {
                CMSListContent WA = System.Linq.Enumerable.FirstOrDefault(W, VA => string.Equals(HW.aeo(VA.GetValue(HRV.W(206766))), I, StringComparison.OrdinalIgnoreCase));
                if (WA != null)
                {
                    RDE.amz(WA, RDE.KDE.W);
                }
            }
        }

        private void PDW()
        {
            this.BSE -= (this.CDW);
            this.USE -= (this.FDW);
            this.XSE -= (this.HDW);
            this.CSE -= (this.TDW);
            this.BSE += (this.CDW);
            this.USE += (this.FDW);
            this.XSE += (this.HDW);
            this.CSE += (this.TDW);
        }

        /// <summary>
        /// Re-check path used by PKW when not allowed. If the settings now allow requests, it
        /// re-runs MKW on the resolved YZW with another widget item and returns. Otherwise it
        /// launches ADW once when ApplicationItem holds a value under its key, or falls back to
        /// LDW(null).
        /// </summary>
        private void LDW()
        {
            var H = Pelvedor.IoC.ServiceLocator.Default.Resolve<ZZW>(ILE.MitaDex.YE.Id);
            FQE B = System.Linq.Enumerable.FirstOrDefault(ILE.MitaDex.YE.Items, Q => Q.WidgetId == RR.GK.DJ.ToString());
            if (B == null)
            {
                var __ = MV.C(HRV.W(206773));
                return;
            }
            this.Allowed = !string.IsNullOrEmpty((string)H.X(HRV.W(205554), null, B));
            if (this.Allowed)
            {
                FQE J = System.Linq.Enumerable.FirstOrDefault(ILE.MitaDex.YE.Items, Q => !string.IsNullOrEmpty(Q.WidgetId) && Q.WidgetId.Equals(HRV.W(214136), StringComparison.OrdinalIgnoreCase));
                if (J != null)
                {
                    YZW X = Pelvedor.IoC.ServiceLocator.Default.Resolve<YZW>();
                    if (X != null)
                    {
                        X.MKW(J);
                    }
                }
                return;
            }
            else
            {
                if (this.SSE)
                {
                    return;
                }
                if (!string.IsNullOrEmpty(ApplicationItem[HRV.W(206828)]))
                {
                    this.SSE = true;
                    ADW();
                    return;
                }
            }
            this.LDW(null);
        }

        /// <summary>
        /// Clears SSE so a later LDW() may launch ADW again, then runs LDW(null). The default
        /// parameters let it also serve as an event handler.
        /// </summary>
        private void AKW(Object I = null, EventArgs W = null)
        {
            this.SSE = false;
            this.LDW(null);
        }

        void YZW.AKW()
        {
            this.AKW();
        }

        /// <summary>
        /// Clears both guards so the next trigger can send a request and XDW can open its screen
        /// again.
        /// </summary>
        internal void NDW()
        {
            this.KSE = false;
            this.Pending = false;
        }

        /// <summary>
        /// Starts an activity for a child of ApplicationItem of type YVE, passing ApplicationItem's
        /// value under the same key that LDW() checked.
        /// </summary>
        private void ADW()
        {
            var _ = MV.IE(HRV.W(206853));
            ((Android.Content.Context)QZ.XW.D).StartActivity(HM.QE((Android.Content.Context)QZ.XW.D, this.ApplicationItem.CreateChild(HRV.W(206902), typeof(YVE), true, null,
                new KeyValuePair<string, string>(HRV.W(15979), this.ApplicationItem[HRV.W(206828)]))));
        }

        /// <summary>
        /// Shows two localized strings joined by a separator as a long toast.
        /// </summary>
        private void BDW()
        {
            Android.Widget.Toast.MakeText((Android.Content.Context)QZ.XW.D, KV.J[HRV.W(206913)] + HRV.W(2754) + KV.J[HRV.W(206942)], Android.Widget.ToastLength.Long).Show();
        }

        /// <summary>
        /// The argument is ignored; it only shows the toast.
        /// </summary>
        private void TDW(int I)
        {
            this.BDW();
        }

        private void UDW()
        {
        }

        /// <summary>
        /// If an IJE.DY instance exists, it asks that instance to refresh, with errors swallowed,
        /// instead of opening another screen. Otherwise KSE allows a single opening until NDW: it
        /// builds the child JF of type IJE from ApplicationItem, which MKW must have set, and posts
        /// GDW to start it.
        /// </summary>
        private void XDW()
        {
            var _ = MV.IE(HRV.W(206963));
            if (IJE.DY != null)
            {
                HM.RE(() =>
                {
                    try
                    {
                        IJE.DY.HDW();
                    }
                    catch { }
                });
                return;
            }
            if (this.KSE)
            {
                return;
            }
            this.KSE = true;
            this.JF = this.ApplicationItem.CreateChild(KV.J[HRV.W(206913)], typeof(IJE), true, null,
                new KeyValuePair<string, string>(HRV.W(17423), GTE.I(this.ApplicationItem[HRV.W(207010)], HRV.W(207035))));
            HM.RE(this.GDW);
        }

        /// <summary>
        /// BSE handler: fills the missing NSE fields, then posts the toast.
        /// </summary>
        private void CDW()
        {
            this.HDW();
            HM.RE(this.BDW);
        }

        /// <summary>
        /// USE handler; it posts UDW, which has an empty body.
        /// </summary>
        private void FDW()
        {
            HM.RE(new Action(this.UDW));
        }

        /// <summary>
        /// CSE handler: it reads N back with the key and separators OKW used to build NSE.N, and
        /// passes the value to LDW(string).
        /// </summary>
        private void TDW(GZW I)
        {
            HM.RE(() =>
            {
                var TYW = KBE.W(I.N, HRV.W(127635), HRV.W(114689))[HRV.W(205642)];
                this.LDW(TYW);
            });
        }

        /// <summary>
        /// Starts the activity for JF, which XDW sets just before posting this method.
        /// </summary>
        private void GDW()
        {
            ((Android.Content.Context)QZ.XW.D).StartActivity(HM.QE((Android.Content.Context)QZ.XW.D, this.JF));
        }
    }
}
