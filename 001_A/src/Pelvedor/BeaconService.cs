/*
 * Keeps a list of beacon entries for one application item and runs that item's script when beacons
 * change. The constructor reads the name, trigger count and trigger interval from the item.
 * WireEvents then builds the script and either copies in the first stored CMS list for the item,
 * or marks itself loaded, adds simulated entries in the emulator and registers itself in the app's
 * CMS data. ProcessTriggers refreshes each entry from BeaconProvider.Current and fires an
 * "ibeacon" script event when an entry's range changes. StopAdvertising reuses the service name
 * saved by StartAdvertising, so it stops the same service that was started.
 */
namespace Pelvedor
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using Pelvedor;
  using Pelvedor.IoC;

  using Pelvedor.Scripting;

  [IoC.ServiceRegistration(typeof(IBeaconService), RegistrationType.Transient)]
  class BeaconService : CMSList, IBeaconService, ISupportsApplicationItem
  {
    internal ApplicationItem context;
    internal Pelvedor.Scripting.ScriptEngine Script;
    internal CMSListContent MainBeacon;
    /// <summary>
    /// Starts a day in the past so the first FireUpdated call is not throttled.
    /// </summary>
    private DateTime lastUpdate = DateTime.UtcNow.AddDays(-1);

    public event EventHandler OnUpdated;
    public event EventHandler OnConnect;

    public ApplicationItem ApplicationItem
    {
      get { return context; }
      // Assignments are discarded; the item only ever comes from the constructor.
      set { /* ignore */ }
    }

    public int BeaconsToTrigger { get; set; }

    public TimeSpan TimeBetweenTriggers { get; set; }

    /// <summary>
    /// Starts in the past so the first Trigger call runs at once.
    /// </summary>
    DateTime NextTrigger = DateTime.UtcNow.AddDays(-1);

    public bool IsAdvertising { get; private set; }
    string service;

    public void StartAdvertising(string service, PropertyBag advertisementData)
    {
      // A second call while advertising is ignored, so the first service name is kept until
      // StopAdvertising.
      if (IsAdvertising)
        return;

      IsAdvertising = true;
      this.service = service;

      BeaconProvider.Current.StartAdvertising(service, advertisementData);
    }

    public void StopAdvertising()
    {
      if (!IsAdvertising)
        return;

      BeaconProvider.Current.StopAdvertising(service);
      IsAdvertising = false;
    }

    /// <summary>
    /// One proxy is shared by every entry: InitScript exposes it to the script as "beacon", and
    /// ProcessTriggers points it at the entry whose range changed before running the event.
    /// </summary>
    CmsItemProxy proxy = new CmsItemProxy(null);
    /// <summary>
    /// Indexed by beacon range, so range 0 gives "none" and range 3 gives "immediate".
    /// </summary>
    string[] events = new string[] { "none", "far", "near", "immediate" };

    internal bool IsAdvertiser
    {
      get
      {
        // True for either of two fixed widget ids, compared ignoring case, or when the item's
        // IsAdvertiser value converts to true.
        return context.WidgetId.Equals("85EDF2F0-C061-4079-AE52-67C19DF2AF91", StringComparison.OrdinalIgnoreCase) ||
          context.WidgetId.Equals("3C29432D-3AD0-431E-A177-AAC5CCE3A749", StringComparison.OrdinalIgnoreCase) ||
          MitaDex.Global.DBBool(context["IsAdvertiser"]);
      }
    }

    public void FireEvent(string id, string @event)
    {
      Script.ExecuteEvent("beacon", @event);
    }

    public void FireUpdated()
    {
      // Drops calls that come less than half a second after the last one that ran; calls at 0.0 s
      // and 0.3 s run once, and a call at 0.6 s runs again.
      if (lastUpdate > DateTime.UtcNow.AddSeconds(-.5))
        return;

      lastUpdate = DateTime.UtcNow;

      // Handler exceptions are logged at info level and not passed on to the caller.
      try
      {
        EventHandlerExtensions.SafeInvoke(OnUpdated, this, EventArgs.Empty);
      }
      catch (Exception ex)
      {
        Log.Info(ex);
      }
    }

    public BeaconService(ApplicationItem context)
    {
      this.context = context;
      this.Name = context.Caption.OrWhenNullOrEmpty(context.VariableName);
      this.BeaconsToTrigger = MitaDex.Global.DBInt(context["maxtriggers"]);
      // The stored value is in ticks, so 10000000 gives one second; zero or a negative value
      // leaves TimeBetweenTriggers at zero.
      var ticks = MitaDex.Global.DBLong(context["timebetweentriggers"]);
      if (ticks > 0)
        this.TimeBetweenTriggers = new TimeSpan(ticks);
    }

    #region Create test beacons

    /// <summary>
    /// Builds a standalone entry with fixed near readings; without a name, major 1 and minor 7 give
    /// "Dev 1:7".
    /// </summary>
    CMSListContent TestBeacon(string uuid, int major, int minor, string name = null, string appitemid = null, string imageid = null, string description = null)
    {
      var item = new CMSListContent
      {
        Name = name ?? string.Format("Dev {0}:{1}", major, minor),
        Id = Guid.NewGuid(),
      };
      if (imageid != null)
        item.ImageId = imageid;
      if (description != null)
        item.Description = description;

      item["ProximityUuid"] = uuid;
      item["Major"] = major.ToString();
      item["Minor"] = minor.ToString();
      item["Distance"] = "- -";
      item["Rssi"] = "-70";
      item["Proximity"] = "near";
      item["ProximityRange"] = "2";
      item["LastSeen"] = DateTime.Now.ToString();
      item["count"] = 0;
      item["appitemid"] = appitemid;

      return item;
    }
    #endregion

    public void ProcessTriggers()
    {
      var provider = BeaconProvider.Current;

      this.ForEach(delegate(CMSListContent cmsitem)
      {
        // Entries whose uuid, major and minor match no live beacon are left as they are.
        var beacon = provider.Find(MitaDex.Global.DBString(cmsitem["ProximityUuid"]), MitaDex.Global.DBInt(cmsitem["Major"]), MitaDex.Global.DBInt(cmsitem["Minor"]));

        if (beacon != null)
        {
          // Read before the fields are overwritten so a range change can be detected.
          var oldrange = MitaDex.Global.DBInt(cmsitem["ProximityRange"]);

          cmsitem["Rssi"] = beacon.Rssi;
          // The modulo keeps the index inside ProximityNames for any non-negative range.
          cmsitem["Proximity"] = BeaconProvider.ProximityNames[beacon.Range % BeaconProvider.ProximityNames.Length];
          cmsitem["ProximityRange"] = beacon.Range;

          if (oldrange != beacon.Range)
          {
            var key = events[beacon.Range];

            // The event runs only when a script is loaded and defines a handler for this range's
            // key.
            if (Script != null && Script.HasEvent("ibeacon", key))
            {
              proxy.SetInstance(cmsitem);
              Script.ExecuteEvent("ibeacon", key);
            }
          }
        }
      });
    }

    private void ExecuteScript(CMSListContent beacon)
    {
      beacon["discovered.count"] = 1 + MitaDex.Global.DBInt(beacon["discovered.count"]);
      beacon["discovered.first"] = 1 + MitaDex.Global.DBInt(beacon["discovered.count"]);
      beacon["discovered.last"] = 1 + MitaDex.Global.DBInt(beacon["discovered.count"]);
      beacon["discovered.duration"] = 1 + MitaDex.Global.DBInt(beacon["discovered.count"]);

      var suffix = "discovered";

      Script.ExecuteEvent(null, suffix, null);
    }

    private void Trigger()
    {
      if (DateTime.UtcNow < NextTrigger)
        return;

      // With TimeBetweenTriggers at zero, every call passes this check.
      NextTrigger = DateTime.UtcNow.Add(this.TimeBetweenTriggers);

      //Prevents 2 lambdas being created every triggerpass:
      this.Take(this.BeaconsToTrigger).ForEach(ExecuteScript);
    }

    private void InitScript()
    {
      // The script is built once, and not at all when the item has no script text.
      if (this.Script != null || string.IsNullOrEmpty(context.Script))
        return;

      try
      {
        this.Script = new global::Pelvedor.Scripting.ScriptEngine(new ScreenScope(null, this));
        this.Script.ParseScript(context.Script);
        this.Script.AddVariable("beacon", proxy);
      }
      catch (Exception ex)
      {
        Log.InfoWithCategory("Beacon", "Script initialization failed: {0}", ex);
      }
    }

    public void WireEvents()
    {
      var app = AppData.Services.IApplicationService.CurrentApplication;
      var list = app.GetCmsLists(context.Id).FirstOrDefault();

      //connect to script:
      InitScript();

      if (list != null)
      {
        // Skips the copy when the stored list is this instance, so entries are not added to
        // themselves.
        if (list.Id != this.Id)
          this.AddRange(list.Prepare());

        Log.InfoWithCategory("Beacon", "Known beacons:\n\t{0}", string.Join("\n\t", list.Select(item => string.Format("{3} {0}.{1}.{2}", item.Name, item["ProximityUuid"], item["Major"], item["Minor"]))));
        return;
      }

      // No stored list exists, so this instance becomes one: no loader, marked loaded, and a fresh
      // Id.
      this.LoadData = null;
      this.IsLoaded = true;
      this.ApplicationItemId = context.Id;
      this.Id = Guid.NewGuid();

      if (AppData.RunningInEmulator)
      {
        var count = 0;
        var test = new CMSListContent { Name = "Simulated", Id = Guid.NewGuid() };
        test["ProximityUuid"] = "85EDF2F0-C061-4079-AE52-67C19DF2AF91";
        test["Major"] = "0";
        test["Distance"] = "10.5 m";
        test["Rssi"] = "-70";
        test["Proximity"] = "near";
        test["ProximityRange"] = "2";
        test["LastSeen"] = DateTime.Now.ToString();

        var rnd = new Random();

        for (int i = 0; i < 4; i++)
        {
          // r is the simulated range, 0 to 3, and drives every reading below.
          var r = rnd.Next(0x4);
          var item = new CMSListContent(test);
          item["Minor"] = ++count;
          item.Name = string.Format("Dummy {0}", count);
          // Closer ranges give shorter distances: for r = 2 the base is (3 - 2) * 5 = 5, and
          // rnd.Next(1, 30) = 16 adds 2.0, giving "7.00 m".
          item["Distance"] = string.Format("{0:F2} m", (3 - r) * 5 + (rnd.Next(1, (r + 1) * 10) / 8.0f));
          // Range 0 always gives an Rssi of 0; higher ranges give larger negative values.
          item["Rssi"] = -r * rnd.Next(1, 25);
          item["Proximity"] = BeaconProvider.ProximityNames[r % BeaconProvider.ProximityNames.Length];
          item["ProximityRange"] = r;

          this.Add(item);
        }
      }

      //Inform itself to instances of the same name that we loaded something.
      app.CmsData.Add(context.Id, this);
    }

    public void UnwireEvents()
    {

    }
  }
}
