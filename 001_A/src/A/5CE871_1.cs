/*
 * Chooses and caches one data source per application item, and defines a data source that reads
 * its rows from a webservice found in the current application info. The factory reuses a cached
 * source for a known item Id. Otherwise it builds a WebserviceDataSource when the item holds a
 * webservice id, or a DEI when it does not. The webservice source subscribes to the webservice's
 * events and keeps the VJI whose DataTableId matches its primary table. It reports results through
 * its update events and tracks paging in hasMoreData and previousCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace A
{
	[KSJ("FoodOrdering"),
	KSJ("GooglePlus"),
	KSJ("Appointments"),
	KSJ("Link"),
	KSJ("Link2"),
	KSJ("VideoYouTubeChannelDataSource"),
	KSJ("Comments"),
	KSJ("LookupField"),
	KSJ("DataList"),
	KSJ("PDF"),
	KSJ("Appointments__AppointmentTypes"),
	KSJ("Lijst", 0),
	KSJ("Personen"),
	KSJ("Producten"),
	KSJ("Muziek", 2, "soundcloud"),
	KSJ("Muziek", 1, "CMS"),
	KSJ("DuckHunt"),
	KSJ("Spotify"),
	KSJ("Attendees__Experience"),
	KSJ("Chat__AvailableUsers"),
	KSJ("Appointments__AvailableTimeSlots"),
	KSJ("Attendees"),
	KSJ("FAQ"),
	KSJ("IBeacon"),
	KSJ("Discografie"),
	KSJ("Locaties"),
	KSJ("Appointments__AppointmentResources"),
	KSJ("SpotifyTrackList")]
	internal sealed class DataSourceFactory : XIJ<AEI>, KC
	{
		internal const string DataTableIdKey = "DataTableId";

		private Pelvedor.ApplicationItem applicationItem;

		/// <summary>
		/// Keyed by item Id and filled by NWI, so later calls for the same Id get the same instance
		/// back.
		/// </summary>
		private Dictionary<Guid, AEI> dataSources = new Dictionary<Guid, AEI>();

		public Pelvedor.ApplicationItem ApplicationItem
		{
			get
			{
				return applicationItem;
			}
			set
			{
				applicationItem = value;
			}
		}

		public DataSourceFactory()
		{
		}

		/// <summary>
		/// Validates the item, then formats a key from its Id, so items with equal Ids give equal
		/// keys.
		/// </summary>
		protected override string AWI(Pelvedor.ApplicationItem item)
		{
			OQI.J(UXG.I(543311), item);
			return string.Format(UXG.I(561688), item.Id);
		}

		/// <summary>
		/// Tries the cached source for the Id first, then a webservice source, then a DEI. The
		/// chosen source is stored back under the Id. Any source that implements KC is handed the
		/// current item on every call, so a cached source always holds the latest item instance.
		/// </summary>
		protected override AEI NWI(Pelvedor.ApplicationItem item)
		{
			OQI.J(UXG.I(543311), item);
			AEI dataSource = null;
			if (dataSources.ContainsKey(item.Id))
			{
				dataSource = dataSources[item.Id];
			}
			Guid? webserviceId = VVI.ams(item[UXG.I(157381)]);
			if (webserviceId.HasValue && dataSource == null)
			{
				dataSource = new WebserviceDataSource(VVI.amr(item[UXG.I(157381)]), VVI.amr(item[UXG.I(161968)]));
			}
			if (dataSource == null)
			{
				dataSource = new DEI(item, VVI.ams(item[UXG.I(158947)]), false);
			}
			var child = dataSource as KC;
			if (child != null)
			{
				child.ApplicationItem = item;
			}
			dataSources[item.Id] = dataSource;
			return dataSource;
		}
	}

	internal sealed class WebserviceDataSource : TEI, ITI
	{
		private readonly LPI updateInfoProvider;

		private readonly PRI applicationProvider;

		private Guid primaryDataTableId;

		private bool hasMoreData;

		private WBI webservice;

		private bool isUpdating;

		private int previousCount;

		public override bool CanRefresh
		{
			get
			{
				if (Webservice != null)
				{
					return Webservice.cd_;
				}
				return true;
			}
		}

		public override event Action GQJ;

		public override event Action VQJ;

		public override event HEI JQJ;

		public override event HDI IQJ;

		public override DateTime HAI
		{
			get
			{
				return updateInfoProvider.UJ(Webservice);
			}
		}

		internal Guid PrimaryDataTableId
		{
			get
			{
				return primaryDataTableId;
			}
			private set
			{
				primaryDataTableId = value;
			}
		}

		internal WBI Webservice
		{
			get
			{
				return webservice;
			}
			private set
			{
				webservice = value;
			}
		}

		internal bool IsUpdating
		{
			get
			{
				return isUpdating;
			}
			private set
			{
				isUpdating = value;
			}
		}

		public event EventHandler LSJ;

		/// <summary>
		/// The providers are resolved before AttachWebservice because it reads application info
		/// through applicationProvider.
		/// </summary>
		internal WebserviceDataSource(Guid webserviceId, Guid dataTableId)
		{
			OQI.J(UXG.I(230009), webserviceId);
			OQI.J(UXG.I(562149), dataTableId);
			applicationProvider = Pelvedor.IoC.ServiceLocator.Default.Resolve<PRI>();
			updateInfoProvider = Pelvedor.IoC.ServiceLocator.Default.Resolve<LPI>();
			AttachWebservice(webserviceId);
			PrimaryDataTableId = dataTableId;
			hasMoreData = true;
			if (Webservice != null && Webservice.IW)
			{
				DataObject = null;
			}
		}

		/// <summary>
		/// If the application info is absent or no webservice matches the id, it only logs and
		/// leaves Webservice null, which the refresh and load paths check for.
		/// </summary>
		private void AttachWebservice(Guid webserviceId)
		{
			OQI.J(UXG.I(230009), webserviceId);
			Pelvedor.ApplicationInfo applicationInfo = applicationProvider.QJ;
			if (applicationInfo == null)
			{
				GMI.IJ(UXG.I(561719), new object[] { webserviceId });
				return;
			}
			WBI found = applicationInfo.Webservices.FirstOrDefault(candidate => candidate.IW == webserviceId);
			if (found == null)
			{
				GMI.Q(UXG.I(561822), new object[] { applicationInfo.Name, applicationInfo.DrawingNo, webserviceId });
			}
			else
			{
				Webservice = found;
				SubscribeWebservice();
			}
		}

		/// <summary>
		/// Removing each handler before adding it keeps a single subscription even if this runs
		/// more than once.
		/// </summary>
		private void SubscribeWebservice()
		{
			Webservice.CI -= new EventHandler<OPJ>(OnWebserviceChanged);
			Webservice.NI -= new EventHandler<QPJ>(OnDataCleared);
			Webservice.CI += new EventHandler<OPJ>(OnWebserviceChanged);
			Webservice.NI += new EventHandler<QPJ>(OnDataCleared);
		}

		/// <summary>
		/// Marks the source as updating and raises VQJ before any early return. When the webservice
		/// returns a non-null collection, the data object is loaded at once, and success is raised
		/// only if there was no data object before. Otherwise the data object is cleared and
		/// results arrive later through OnDataReceived.
		/// </summary>
		public override void TF(bool forceReload = false)
		{
			IsUpdating = true;
			Action action = VQJ;
			if (action != null)
			{
				action();
			}
			// && binds tighter than ||, so this stops when there is no webservice, or when it
			// cannot refresh and data is already loaded.
			if (Webservice == null || !Webservice.cd_ && DataObject != null)
			{
				return;
			}

			if (Webservice.IW)
			{
				forceReload = true;
				DataObject = null;
			}
			Webservice.AI -= new EventHandler<KPJ>(OnDataReceived);
			Webservice.FI -= new EventHandler<QPJ>(OnDataCleared);
			Webservice.AI += new EventHandler<KPJ>(OnDataReceived);
			Webservice.FI += new EventHandler<QPJ>(OnDataCleared);
			if (forceReload)
			{
				hasMoreData = true;
			}
			System.Collections.ObjectModel.ReadOnlyCollection<VJI> cache = Webservice.IW(forceReload);
			if (cache != null)
			{
				IsUpdating = forceReload;
				hasMoreData = true;
				LoadDataObject(DataObject == null);
				return;
			}
			if (DataObject != null)
			{
				DataObject = null;
			}
		}

		private void OnDataCleared(object sender, QPJ args)
		{
			hasMoreData = false;
			OZI.J(LSJ, this, EventArgs.Empty);
		}

		/// <summary>
		/// Only lists of CMSListContent are served, cast from DataObject; any other T gives null
		/// and false.
		/// </summary>
		public override bool MAI<T>(out IList<T> items)
		{
			if (typeof(T).Equals(typeof(Pelvedor.CMSListContent)))
			{
				items = (DataObject as IList<T>);
				return items != null;
			}
			items = null;
			return false;
		}

		/// <summary>
		/// If the application info or a matching data object is missing, it logs and returns, so
		/// the previous DataObject is kept and no event is raised.
		/// </summary>
		private void LoadDataObject(bool notify = true)
		{
			Pelvedor.ApplicationInfo applicationInfo = applicationProvider.QJ;
			if (applicationInfo == null)
			{
				if (Webservice != null)
				{
					GMI.IJ(UXG.I(561901), new object[] { RCI.J(Webservice.IW, UXG.I(562035)), Webservice.IW });
				}
				return;
			}

			VJI dataObject = applicationInfo.ake(Webservice.IW).FirstOrDefault(new Func<VJI, bool>(IsPrimaryDataTable));
			if (dataObject == null)
			{
				GMI.IJ(UXG.I(562048), new object[] { PrimaryDataTableId, RCI.J(Webservice.IW, UXG.I(562035)), Webservice.IW, RCI.J(applicationInfo.Name, UXG.I(562035)), applicationInfo.DrawingNo, applicationInfo.Id });
				return;
			}
			DataObject = dataObject;
			if (notify)
			{
				RaiseUpdateSucceeded();
			}
		}

		private void OnUpdateFailed(object sender, EventArgs args)
		{
			RaiseUpdateFailed(null);
		}

		private void OnWebserviceChanged(object sender, OPJ args)
		{
			LoadDataObject(false);
			RaiseUpdateSucceeded();
		}

		/// <summary>
		/// More data is reported only when the batch grew the row count and the args also say more
		/// exists. Example: previousCount 20, new count 40 and HasMoreData true give true, while a
		/// new count of 20 gives false. previousCount is saved after the event.
		/// </summary>
		private void OnDataReceived(object sender, KPJ args)
		{
			LoadDataObject(false);
			hasMoreData = NNI.Count > previousCount;
			bool hasMore;
			if (hasMoreData)
			{
				hasMore = args.HasMoreData;
			}
			else
			{
				hasMore = false;
			}
			hasMoreData = hasMore;
			RaiseUpdateSucceeded();
			previousCount = NNI.Count;
		}

		/// <summary>
		/// Clears IsUpdating before calling listeners, so a handler already sees the finished
		/// state.
		/// </summary>
		private void RaiseUpdateSucceeded()
		{
			IsUpdating = false;
			HEI handler = JQJ;
			if (handler != null)
			{
				handler();
			}
		}

		private void RaiseUpdateFailed(Exception error)
		{
			IsUpdating = false;
			HDI handler = IQJ;
			if (handler != null)
			{
				handler(error);
			}
		}

		public bool INI
		{
			get
			{
				if (DataObject != null && Webservice.ce_)
				{
					return hasMoreData;
				}
				return false;
			}
		}

		/// <summary>
		/// Waits 250 ms after the INI check, then asks the webservice for the next batch; as async
		/// void it returns to its caller at the await.
		/// </summary>
		public async void GNI()
		{
			if (INI)
			{
				await Task.Delay(250);
				Webservice.VW();
			}
		}

		private bool IsPrimaryDataTable(VJI item)
		{
			Guid? dataTableId = item.DataTableId;
			if (dataTableId.HasValue)
			{
				return item.DataTableId.Value == PrimaryDataTableId;
			}
			return false;
		}
	}
}
