/*
 * Sends a described web request over HTTP and wraps the outcome, and on a transient network
 * failure offers to queue a serialized retry job that re-sends through the same service. It also
 * holds an ad provider that only shows its view once settings hold a key, a screen with chat and
 * new-item buttons, a helper that reads one trimmed item field, and a chat data source. That data
 * source stores a sync marker after each load and sends it with the next query, so later queries
 * carry the newest marker.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace A
{
  [AVB(typeof(MFZ))]
  internal sealed class FCZ : MFZ
  {
    public FCZ()
    {
    }

    /// <summary>
    /// Extra parameters from the request are merged into the URL's own query before sending. The
    /// body is always sent, and is empty when null. The content type comes from the request headers
    /// when they have it. A failure is never rethrown: it comes back either as a cancelled result
    /// or as a result whose Error holds the exception.
    /// </summary>
    public async Task<Pelvedor.Services.ExternalWebCallResult> C(TVB request)
    {
      PJB.FC(KOZ.Z(217983), KOZ.Z(597605), new object[0]);
      ILB.C(KOZ.Z(488017), request);
      // Index 0 is the start time, 1 is just before sending, 2 is when the response arrives and 3
      // is after the body is read. Any entry not reached keeps the value taken at the start.
      DateTime[] timestamps = { DateTime.UtcNow, DateTime.UtcNow, DateTime.UtcNow, DateTime.UtcNow };
      try {
        request.asa();
        request.U(1);
        var uriBuilder = new UriBuilder(request.Url);
        NameValueCollection query = HttpUtility.ParseQueryString(uriBuilder.Query);
        NameValueCollection extraParameters = request.U();
        if (extraParameters != null) {
          query.Add(extraParameters);
        }
        // Each value is stored back as a single entry; the collection's ToString URL-encodes it
        // once when the query is rebuilt.
        foreach (string key in query.AllKeys) {
          query[key] = query[key];
        }
        uriBuilder.Query = query.ToString();
        Uri uri = uriBuilder.Uri;
        string responseText = null;
        PJB.BC(KOZ.Z(597638), new object[] { uri });
        using (HttpClient client = HttpClientExtensions.WithHeaders(HttpClientExtensions.Create(default(TimeSpan)), request.H, false)) {
          using (var message = new HttpRequestMessage(new HttpMethod(request.HttpMethod.ToString()), uri)) {
            string contentType = KOZ.Z(494272);
            if (request.H.ContainsKey(KOZ.Z(467760))) {
              contentType = request.H[KOZ.Z(467760)];
            }
            message.Content = new StringContent(request.Body ?? string.Empty, Encoding.UTF8, contentType);
            try {
              timestamps[1] = DateTime.UtcNow;
              using (HttpResponseMessage response = await client.SendAsync(message)) {
                timestamps[2] = DateTime.UtcNow;
                responseText = await response.Content.ReadAsStringAsync();
                timestamps[3] = DateTime.UtcNow;
                request.asb(responseText);
              }
            } finally {
              // Runs even when sending or reading fails, logging the start, the three gaps between
              // consecutive timestamps, the last timestamp and the URI.
              PJB.FC(KOZ.Z(217983), KOZ.Z(597665), new object[] { KAB.C(timestamps[0]), KAB.C(timestamps[0], timestamps[1]), KAB.C(timestamps[1], timestamps[2]), KAB.C(timestamps[2], timestamps[3]), KAB.C(timestamps[3]), uri });
            }
          }
        }
        var result = new Pelvedor.Services.ExternalWebCallResult(request);
        result.Cancelled = false;
        result.Error = null;
        result.Result = responseText;
        return result;
      } catch (Exception ex) {
        // Retrying is offered only when retries remain and the error is transient. The cancelled
        // result is returned at once, without waiting for the user's choice.
        if (request.RetriesOnFailure > 0) {
          if (IsTransientNetworkError(ex)) {
            var retryJob = new WebCallRetryJob(request);
            EOC prompt = ESB.OSB.W;
            string title = UGB.Y[KOZ.Z(320507)];
            string text = UGB.Y[KOZ.Z(320571)];
            string[] choices = { UGB.Y[KOZ.Z(110438)], UGB.Y[KOZ.Z(320971)] };
            prompt.X(title, text, choices, choice => {
              // Only choice 1 enqueues the retry job; any other answer drops it.
              if (choice == 1) {
                RRB jobQueue = FJB.ct_.R<RRB>();
                jobQueue.U(retryJob);
              }
            }, false);
            var cancelled = new Pelvedor.Services.ExternalWebCallResult(request);
            cancelled.Cancelled = true;
            cancelled.Result = null;
            cancelled.Error = null;
            return cancelled;
          }
        }
        var failed = new Pelvedor.Services.ExternalWebCallResult(request);
        failed.Cancelled = false;
        failed.Result = null;
        failed.Error = ex;
        return failed;
      }
    }

    /// <summary>
    /// An HttpRequestException is first converted by NLC.C, and the result counts only if it is a
    /// WebException. Connection, name-resolution, timeout and unknown statuses are transient; every
    /// other status is not.
    /// </summary>
    static bool IsTransientNetworkError(Exception error)
    {
      if (error is HttpRequestException) {
        error = NLC.C(error as HttpRequestException);
      }
      var webError = error as WebException;
      if (webError == null)
        return false;
      switch (webError.Status) {
        case WebExceptionStatus.NameResolutionFailure:
        case WebExceptionStatus.ConnectFailure:
        case WebExceptionStatus.SendFailure:
        case WebExceptionStatus.ConnectionClosed:
        case WebExceptionStatus.KeepAliveFailure:
        case WebExceptionStatus.Timeout:
        case WebExceptionStatus.ProxyNameResolutionFailure:
        case WebExceptionStatus.UnknownError:
          return true;
        case WebExceptionStatus.Success:
        case WebExceptionStatus.MessageLengthLimitExceeded:
        default:
          return false;
      }
    }

    /// <summary>
    /// Logs the request, then runs the same path as C.
    /// </summary>
    public Task<Pelvedor.Services.ExternalWebCallResult> Z(TVB request)
    {
      ILB.C(KOZ.Z(488017), request);
      return this.C(request);
    }

    /// <summary>
    /// Maps done/total onto the start..end progress range. For example, start 10, end 90, done 3
    /// and total 4 give 10 + 80 × 0.75 = 70. A total of zero or less leaves progress unchanged,
    /// which also avoids dividing by zero.
    /// </summary>
    void UpdateProgress(TVB request, int start, int end, int done, int total)
    {
      if (total > 0) {
        int range = end - start;
        float fraction = (float)done / total;
        float offset = range * fraction;
        request.U((int)(start + offset));
      }
    }

    /// <summary>
    /// Synchronous form: runs the async call on the thread pool and blocks until its result is
    /// ready.
    /// </summary>
    Pelvedor.Services.ExternalWebCallResult MFZ.C(TVB request)
    {
      return Task.Run(() => this.C(request)).Result;
    }

    /// <summary>
    /// Carries a request as JSON, so the job holds only a string, not the live request object.
    /// </summary>
    internal sealed class WebCallRetryJob : FFZ
    {
      string serialized;

      internal WebCallRetryJob()
      {
      }

      internal WebCallRetryJob(TVB request) : this()
      {
        Name = string.Format(KOZ.Z(515308), request.Url);
        Store(request);
      }

      public string Serialized {
        get { return serialized; }
        set { serialized = value; }
      }

      /// <summary>
      /// A serialization failure is logged and leaves Serialized unset, so Restore later returns
      /// null and the job does nothing.
      /// </summary>
      void Store(TVB request)
      {
        try {
          Serialized = Newtonsoft.Json.JsonConvert.SerializeObject(request);
        } catch (Exception e) {
          PJB.R(KOZ.Z(515078), new object[] { e });
        }
      }

      TVB Restore()
      {
        if (string.IsNullOrEmpty(Serialized)) {
          return null;
        }
        try {
          return Newtonsoft.Json.JsonConvert.DeserializeObject<TVB>(Serialized);
        } catch (Exception e) {
          PJB.R(KOZ.Z(515191), new object[] { e });
          return null;
        }
      }

      /// <summary>
      /// Runs only while online. The restored copy is sent with one retry fewer. If that send fails
      /// again, C builds a new job from this copy, so a count of 2 allows at most two re-sends.
      /// Returns true once a send has been tried, whatever its outcome.
      /// </summary>
      internal override bool T()
      {
        if (LLC.IsOnline) {
          var job = this.Restore();
          if (job != null && job.RetriesOnFailure > 0) {
            job.RetriesOnFailure -= 1;
            MFZ service = FJB.ct_.R<MFZ>();
            service.C(job);
            return true;
          }
        }
        return false;
      }
    }
  }

  [FRC("D6659776-A326-307A-06E4-BCDBF1FB2484", "Swelen")]
  [JWC("AdMob", 0, "systemview")]
  [FRC("A93BA69C-0C76-4E86-AD8D-0B406B9CA310", "InMobi")]
  [IFC(AllMembers = true)]
  [JWC("InMobi", 0, "systemview")]
  [FRC("016E32A0-0EEC-4149-BB96-32972C1EEB0F", "AmazonMobileAds")]
  [JWC("Smaato", 0, "systemview")]
  [JWC("AmazonMobileAds", 0, "systemview")]
  [FRC("B8C2795D-2034-17DD-DF79-727CB2A2C372", "Smaato")]
  [FRC("95B2FF87-0876-43F2-9888-26ECFB727483", "AdMob")]
  [JWC("Swelen", 0, "systemview")]
  internal sealed class CCZ : ME
  {
    public CCZ()
    {
    }

    /// <summary>
    /// Constructor the Android runtime uses when wrapping an existing Java object.
    /// </summary>
    public CCZ(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
    {
    }
  }

  [IFC(AllMembers = true)]
  [FRC("398d5b3f-9734-4b96-960f-90cdf1f4951c", "AdProvider")]
  internal sealed class PCZ : HCZ, ZCZ
  {
    public PCZ()
    {
    }

    static readonly string[] adWidgetIds = { KOZ.Z(19568), KOZ.Z(26868) };

    public string G {
      get {
        return KOZ.Z(515355);
      }
    }

    internal bool IsValid { get; private set; }

    public event Action<string> C;

    public event Action Z;

    /// <summary>
    /// Setting values that are null or missing join as empty, so the provider is valid when any of
    /// the three is non-empty. On success it sets the ad slot and tags matching top-level items.
    /// </summary>
    public void D(KJB settings)
    {
      string key = string.Join(
          string.Empty,
          settings[KOZ.Z(515382)],
          settings[KOZ.Z(515399)],
          settings[KOZ.Z(515420)]);
      IsValid = !string.IsNullOrEmpty(key);
      if (!IsValid) {
        PJB.BC(KOZ.Z(515433), new object[] { G });
        return;
      }
      RYC.Slot = YDB.C(PHB.amu(settings[KOZ.Z(146987)]), KOZ.Z(131734));
      List<Pelvedor.ApplicationItem> items = ESB.OSB.W.LC.Items;
      items.ForEach(MarkAdWidget);
    }

    public void N()
    {
    }

    public void Q()
    {
    }

    public void T(Action<Android.Views.View, Android.App.Activity> show, Android.App.Activity activity)
    {
      if (IsValid)
        show((Android.Views.View)RYC.GC(KOZ.Z(515470)), activity);
    }

    /// <summary>
    /// The extra argument is ignored; this behaves exactly like T.
    /// </summary>
    public void U(Action<Android.Views.View, Android.App.Activity> show, Android.App.Activity activity, object argument)
    {
      if (IsValid)
        show((Android.Views.View)RYC.GC(KOZ.Z(515470)), activity);
    }

    /// <summary>
    /// Matches the widget id against the ad widget ids, ignoring case; KDB.C gives a non-negative
    /// index on a match.
    /// </summary>
    static void MarkAdWidget(Pelvedor.ApplicationItem item)
    {
      if (KDB.C(adWidgetIds, item.WidgetId, StringComparison.OrdinalIgnoreCase) >= 0) {
        item[KOZ.Z(147166)] = KOZ.Z(87982);
      }
    }
  }

  internal sealed class MCZ : KTC
  {
    Pelvedor.Scripting.ControlProxy chatControl;
    Pelvedor.DWButton chatButton;
    Pelvedor.DWButton newButton;

    public MCZ()
    {
    }

    /// <summary>
    /// True when the conversation's user id equals the current account id, ignoring case; chat with
    /// oneself is then hidden.
    /// </summary>
    protected bool IsOwnConversation {
      get { return string.Equals(A.PHB.amu(QNB.GetValue(KOZ.Z(153279))), ESB.OSB.W.LC.ApplicationUserInstance.AccountId.ToString(), StringComparison.OrdinalIgnoreCase); }
    }

    protected string ConversationUserId {
      get {
        return A.PHB.amu(QNB.GetValue(KOZ.Z(153279)));
      }
    }

    protected string ConversationTitle {
      get {
        return A.PHB.amu(QNB.GetValue(KOZ.Z(161686)));
      }
    }

    /// <summary>
    /// The buttons are looked up and wired only after NDB and the base setup have finished.
    /// </summary>
    protected override async void XZB()
    {
      await NDB();
      base.XZB();
      chatButton = FH.GC<Pelvedor.DWButton>(KOZ.Z(597736));
      chatButton.TX += OnChatClicked;
      chatControl = FH.OC<Pelvedor.Scripting.ControlProxy>(KOZ.Z(597736));
      chatControl.Visible = ESB.OSB.W.LC.IsChatEnabled && !IsOwnConversation;
      newButton = FH.GC<Pelvedor.DWButton>(KOZ.Z(597751));
      newButton.TX += OnNewClicked;
    }

    void OnChatClicked(object sender, EventArgs e)
    {
      this.OpenChat();
    }

    /// <summary>
    /// Uses the first top-level chat widget and does nothing if there is none. An existing child
    /// for this user is reused; otherwise one is created and captioned with the conversation title.
    /// </summary>
    void OpenChat()
    {
      List<Pelvedor.ApplicationItem> items = ESB.OSB.W.LC.Items;
      Pelvedor.ApplicationItem chatRoot = items.FirstOrDefault(IsChatWidget);
      if (chatRoot != null) {
        Pelvedor.ApplicationItem conversation = chatRoot.Children.FirstOrDefault(IsConversationWithUser);
        if (conversation == null) {
          conversation = KDC.QNB(chatRoot, ConversationUserId);
          conversation.Caption = ConversationTitle;
        }
        BHB(conversation, true);
      }
    }

    void OnNewClicked(object sender, EventArgs e)
    {
      OpenNew();
    }

    void OpenNew()
    {
      string title = string.Format(KOZ.Z(103765), QNB.Name);
      Pelvedor.ApplicationItem item = A.CDB.C(A.CDB.C(ApplicationItem.BM(UGB.Y[KOZ.Z(322032)], typeof(LGC), new KeyValuePair<string, string>[0]), KOZ.Z(103697), QNB.Id), title, QNB.Id);
      BHB(item, true);
    }

    static bool IsChatWidget(Pelvedor.ApplicationItem item)
    {
      return string.Equals(item.WidgetId, KOZ.Z(25335), StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Reads the same item field that the chat data source adds to its key list.
    /// </summary>
    bool IsConversationWithUser(Pelvedor.ApplicationItem item)
    {
      return string.Equals(item[KOZ.Z(163073)], ConversationUserId, StringComparison.OrdinalIgnoreCase);
    }
  }

  internal static class OCZ
  {
    /// <summary>
    /// Returns an empty string for a null item or when PGB.O fails, and otherwise the parsed value
    /// with whitespace trimmed.
    /// </summary>
    internal static string C(Pelvedor.ApplicationItem item)
    {
      if (item == null)
        return string.Empty;
      string value;
      if (PGB.O(PHB.amu(item[KOZ.Z(515545)]), out value)) {
        return value.Trim();
      }
      return string.Empty;
    }
  }

  [LWC("Chat", 0, "Conversations for one user")]
  internal sealed class DCZ : GBC<NSB>, WD
  {
    public DCZ()
    {
    }

    public Pelvedor.ApplicationItem ApplicationItem { get; set; }

    protected override string NMB(Pelvedor.ApplicationItem item)
    {
      return string.Format(KOZ.Z(516310), ESB.OSB.W.LC.ApplicationUserInstance.AccountId);
    }

    /// <summary>
    /// The source builds its query lazily through BuildQuery, times out after two minutes, and
    /// saves the sync marker after each load.
    /// </summary>
    protected override NSB QMB(Pelvedor.ApplicationItem item)
    {
      string name = NMB(item);
      var source = new AAB(new Func<string>(BuildQuery), name, string.Format(KOZ.Z(515684), name.ToLower())) {
        PostProcessDataSetHandler = new Action<AAB, System.Data.DataSet>(StoreSyncMarker),
        Timeout = TimeSpan.FromMinutes(2d)
      };
      source.cx_.Add(KOZ.Z(163073));
      return source;
    }

    /// <summary>
    /// Without a server id the query is empty and an error is logged. Otherwise the stored sync
    /// marker, 0 when none has been saved, is sent with the application and account ids.
    /// </summary>
    string BuildQuery()
    {
      Guid? itemId = this.ApplicationItem.ServerId;
      if (!itemId.HasValue) {
        PJB.R(KOZ.Z(515721), new object[0]);
        return string.Empty;
      }
      ulong syncMarker = PHB.amp(ESB.OSB.W.V(KOZ.Z(516329), 0));
      return string.Format(KOZ.Z(516356), new object[] { ESB.OSB.W.LC.Id, null, ESB.OSB.W.LC.ApplicationUserInstance.AccountId, syncMarker });
    }

    /// <summary>
    /// When the expected table is missing, only a warning is logged and the stored marker stays as
    /// it was. Otherwise the marker read from the table replaces the stored one, and BuildQuery
    /// sends it next time.
    /// </summary>
    void StoreSyncMarker(AAB source, System.Data.DataSet dataSet)
    {
      if (!dataSet.Tables.Contains(KOZ.Z(107034))) {
        PJB.W(KOZ.Z(516012), new object[0]);
        return;
      }
      using (System.Data.DataTable table = dataSet.Tables[KOZ.Z(107034)]) {
        object value = PHB.T(table, new string[] { KOZ.Z(516208) });
        ulong syncMarker = PHB.amp(value);
        ESB.OSB.W.CC(KOZ.Z(516329), syncMarker);
      }
    }
  }
}
