using System;
using Dw = MitaDex;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Foundation;
using Pelvedor.IoC;
using MitaDex;

using Pelvedor;
using Pelvedor.Scripting;

namespace Pelvedor
{
	internal class BeaconScan : PropertyBag
	{
		/// <summary>
		/// Serivce UUID foro device
		/// </summary>
		/// <value>The identifier.</value>
		public string Id { get; set; }
		/// <summary>
		/// Device name or full advertising name
		/// </summary>
		/// <value>The name.</value>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the proximity UUID.
		/// </summary>
		/// <value>The proximity UUID.</value>
		public string ProximityUuid { get; set; }

		/// <summary>
		/// Gets or sets the major.
		/// </summary>
		/// <value>The major.</value>
		public int Major { get; set; }

		/// <summary>
		/// Gets or sets the minor.
		/// </summary>
		/// <value>The minor.</value>
		public int Minor { get; set; }

		/// <summary>
		/// Gets or sets the range.
		/// </summary>
		/// <value>The range.</value>
		public int Range { get; set; }

		/// <summary>
		/// Gets or sets the signal quality
		/// </summary>
		/// <value>The Rssi.</value>
		public int Rssi { get; set; }

		/// <summary>
		/// Gets or sets the distance.
		/// </summary>
		/// <value>The distance.</value>
		public double Distance { get; set; }

		/// <summary>
		/// Gets or sets the strength of the Tx.
		/// </summary>
		/// <value>The TX power.</value>
		public int TXPower { get; set; }

		public override string ToString()
		{
			return string.Format("[BeaconScan: Name={0}, ProximityUuid={1}, Major={2}, Minor={3}, Range={4}, Rssi={5}/{6}]{7}", Name, ProximityUuid, Major, Minor, Range, Rssi, TXPower, ToCsv(",", "="));
		}

		/// <summary>
		/// Calculates the distance based on TxPower
		/// </summary>
		/// <returns>The distance in meters</returns>
		/// <remarks>
		/// From http://stackoverflow.com/questions/20416218/understanding-ibeacon-distancing
		/// From http://sandbox.evothings.com/beacon/libs/estimote.js
		/// </remarks>
		/// <param name="txPower">Tx-Power</param>
		/// <param name="Rssi">Rssi.</param>
		public static double CalculateDistance(int txPower, int Rssi)
		{
			// An RSSI of zero means no reading, so the beacon is reported as 1000 m away rather
			// than passing zero into the ratio below.
			if (Rssi == 0)
			{
				return 1000.0; // Unknown, so far
			}

			if (txPower == 0)
			{
				// A zero TX power would make the ratio divide by zero, so a fixed calibration
				// value is used in its place.
				txPower = -59;
			}

			// Both values are negative dBm, so the ratio is positive. For example, an RSSI of -70
			// with TX power -59 gives a ratio of about 1.19, and the second formula then yields
			// about 3.5 m.
			var rat = Rssi * 1.0 / txPower;

			if (rat < 1.0)
			{
				// A signal stronger than the calibrated one (ratio below 1) is treated as closer
				// than a metre. A ratio of 0.9 gives 0.9^10, about 0.35 m.
				return Math.Pow(rat, 10);
			}
			else
			{
				var accuracy = (0.89976) * Math.Pow(rat, 7.7095) + 0.111;
				return accuracy;
			}	
		}
	}

	/// <summary>
	/// One provider serves both listing blocks. Each configured item becomes its own BeaconService.
	/// </summary>
	[FeatureProvider(Block = "3C29432D-3AD0-431E-A177-AAC5CCE3A749")] // Nearby listing - Beacon support
	[FeatureProvider(Block = "85EDF2F0-C061-4079-AE52-67C19DF2AF91")] // Beacon without CMS listing - Beacon support
	internal class BeaconProvider : BaseFeatureProvider
	{
		private List<BeaconService> lists = new List<BeaconService>();

		private List<BeaconScan> lastScan = new List<BeaconScan>();

		private BeaconRanging ranging;

		/// <summary>
		/// Keys come from Beacon.CreateKey and are compared ignoring case, so the same UUID in
		/// different letter case lands in one entry.
		/// </summary>
		private ConcurrentDictionary<string, Beacon> beacons = new ConcurrentDictionary<string, Beacon>(StringComparer.OrdinalIgnoreCase);

		private int lastGeneration = -1;
		/// <summary>
		/// Set in Prepare, so it stays null until the provider has been prepared, and a later
		/// Prepare replaces it.
		/// </summary>
		public static BeaconProvider Current = null;

		/// <summary>
		/// Indexed by range: 1 is far, 2 is near, 3 is immediate. 0 maps to an empty name.
		/// </summary>
		public readonly static string[] ProximityNames = new string[] { string.Empty, "far", "near", "immediate" };

		public override void Prepare()
		{
			Current = this;
		}

		public override bool Configure(IEnumerable<ApplicationItem> items)
		{
			// The lambda always returns true, so All visits every item and is used here only for
			// its side effects.
			items.All(appitem =>
			{
				var service = new BeaconService(appitem);
				ServiceLocator.Default.RegisterInstance<IBeaconService>(service, appitem);
				this.lists.Add(service);
				return true;
			});

			// Reports the feature as configured only when at least one list was created. An empty
			// item set returns false.
			return this.lists.FirstOrDefault() != null;
		}

		public override void Startup()
		{
			// Create triggers for each list
			this.lists.ForEach(svc =>
			{
				svc.WireEvents();
			});

			var regions = new List<BeaconRegion>();

			// Gather the entire set of regions we are interested in
			this.lists.ForEach(service =>
			{
				service.ForEach(beacon =>
				{
					// Regions are unique by proximity UUID across all lists. The first list to
					// contain a UUID gives the region its name.
					if (!regions.Any(region => region.Uuid == MitaDex.Global.DBString(beacon["ProximityUuid"])))
					{
						regions.Add(new BeaconRegion()
						{
							Uuid = MitaDex.Global.DBString(beacon["ProximityUuid"]),
							Name = service.context.Caption
						});
					}
				});
			});
			
			this.ranging = new BeaconRanging(this, regions);
			this.ranging.Start();

			var advertisers = this.lists.Where(group => group.IsAdvertiser);
			advertisers.All(svc =>
			{
				return true;
			});
		}

		public override void Shutdown()
		{
			this.ranging?.Stop();
			this.lists.ForEach(svc =>
			{
				svc.UnwireEvents();
			});
		}
		public Beacon Find (string uuid, int major = 0, int minor = 0)
		{
			Beacon result = null;
			// The key is built with the same defaults as in AddScan, so a lookup by UUID alone
			// only finds beacons stored with major and minor 0.
			beacons.TryGetValue (Beacon.CreateKey (uuid, major, minor), out result);

			return result;
		}

		public void AddScan(BeaconScan scan)
		{
			var second = DateTime.UtcNow.Second;

			// A new beacon is created through the Beacon constructor, which rejects a major or
			// minor that is not above zero. Such a scan throws here.
			beacons.AddOrUpdate(Beacon.CreateKey(scan.ProximityUuid, scan.Major, scan.Minor),
				key =>
				{
					return new Beacon(scan.ProximityUuid, scan.Major, scan.Minor)
					{
						LastSeen = DateTime.UtcNow,
						Rssi = scan.Rssi,
						Range = scan.Range
					};
				},
				(key, current) =>
				{
					current.LastSeen = DateTime.UtcNow;
					current.Rssi = scan.Rssi;

					// The previous range and the time of the change are recorded only when the
					// range actually changes, not on every scan.
					if (current.Range != scan.Range)
					{
						current.RangePrevious = current.Range;
						current.RangeUpdated = DateTime.UtcNow;
						current.Range = scan.Range;
					}

					return current;
				});
		}

		public void Update(IEnumerable<BeaconScan> scanned)
		{
			Update(new List<BeaconScan>(scanned));
		}

		public void Update(BeaconScan scanned)
		{
			Update(new[] { scanned });
		}

		public void Update(List<BeaconScan> scanned)
		{
			try
			{
				var nearBys = new List<CMSListContent>();

				var found = new List<BeaconService>();

				// Each list evaluates its own triggers. Any exception from this loop is logged and
				// swallowed, so one failing list stops the lists after it but never reaches the
				// caller.
				foreach (var list in lists)
				{
					list.ProcessTriggers();
					list.ForEach(beacon => UpdateBeacon(beacon, scanned));
					list.FireUpdated();
				}
			}
			catch (Exception ex)
			{
				System.Log.Error(ex);
			}
		}

		/// <summary>
		/// Updates a known beacon
		/// </summary>
		/// <param name="beacon">CMS item that represents the beacon</param>
		/// <param name="lastScan">Last scan[s]</param>
		private bool UpdateBeacon(CMSListContent beacon, List<BeaconScan> lastScan)
		{
			bool update = false;

			// Current beacon which is currently being scanned
			var second = DateTime.UtcNow.Second;
			// A scan matches by UUID (ignoring case) together with the major and minor stored on
			// the item.
			var current = lastScan != null ? lastScan.FirstOrDefault(bi => MitaDex.Global.DBString(bi.ProximityUuid).Equals(MitaDex.Global.DBString(beacon["ProximityUuid"]), StringComparison.OrdinalIgnoreCase) && bi.Major == MitaDex.Global.DBInt(beacon["Major"]) && bi.Minor == MitaDex.Global.DBInt(beacon["Minor"])) : null;

			var lastSeen = MitaDex.Global.DBDateTime(beacon["lastseen"]);

			if (current == null)
			{
				// An item is only reset after five seconds without a matching scan, so short gaps
				// between scans do not blank it. It counts as changed only if it was in range
				// before.
				if (lastSeen < DateTime.Now.AddSeconds(-5.0))
				{
					update = MitaDex.Global.DBInt(beacon["proximityRange"]) > 0;
					beacon["rssi"] = 0;
					beacon["proximity"] = string.Empty;
					beacon["proximityRange"] = 0;
					beacon["distance"] = "- -";
				}
				return update;
			}

			if (!string.IsNullOrEmpty(current.Name))
			{
				beacon.Name = current.Name;
			}

			update = MitaDex.Global.DBInt(beacon["proximityRange"]) != current.Range;
			beacon["lastseen"] = DateTime.Now;

			// Every extra value carried by the scan bag is copied onto the item before the named
			// fields are set.
			current.All(kvp =>
			{
				beacon[kvp.Key] = kvp.Value;
				return true;
			});

			if (current.Rssi != 0 || lastSeen.AddSeconds(3.0) < DateTime.Now)
			{
				// The modulo keeps an out-of-range value from throwing. For example, range 5 maps
				// to index 1, "far".
				beacon["proximity"] = ProximityNames[current.Range % ProximityNames.Length];
				beacon["proximityRange"] = current.Range;
				beacon["rssi"] = current.Rssi;

				if (update && !string.IsNullOrEmpty(MitaDex.Global.DBString(beacon["ProximityUuid"])))
				{
					// The "running" flag makes the immediate script fire only once while the
					// beacon stays at range 3. The flag is cleared on any other range change.
					if (3 == current.Range && !MitaDex.Global.DBBool(beacon["running"]))
					{
						beacon["running"] = "1";

						var engine = new ScriptEngine(AppData.Services.IApplicationService.CurrentApplication.ScriptScope);
						var old    = AppData.CurrentCMSListItem;

						// The script sees this beacon as the current item. The previous item is
						// restored in the completion callback, not right after the call.
						AppData.CurrentCMSListItem = beacon;

						engine.ExecuteEvent("beacon", "immediate", () => { AppData.CurrentCMSListItem = old; });
					}
					else
					{
						beacon["running"] = "0";
					}
				}

				if (current.TXPower != 0)
				{
					beacon["txpower"] = current.TXPower;
				}

				var distance = Math.Round(current.Distance, 2);

				// Distances beyond 150 m, including the 1000 m used for an unknown RSSI, are shown
				// as unknown.
				if (distance > 150.0)
				{
					beacon["distance"] = "- -";
				}
				else
				{
					beacon["distance"] = string.Format("{0:0.00} m", distance);
				}
			}

			return update;
		}

		public void StartAdvertising(string serviceType, PropertyBag browserInfo)
		{
			System.Log.InfoWithCategory("Beacon", "Not supported");
		}

		public void StopAdvertising(string serviceType)
		{
			System.Log.InfoWithCategory("Beacon", "Not supported");
		}
	}
}
