using System.Linq;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Pelvedor
{
	/// <summary>
	/// Group data backed by a configured webservice: it raises DataUpdating, DataUpdated and
	/// RefreshFailed around refreshes, and pages through results with LoadMoreData.
	/// </summary>
	internal sealed class UpdatableGroupData : GroupData, IUpdatableGroupData
	{
		private readonly IApplicationService applicationService;
		private readonly IDateTimeConversionServiceProxy dateTimeConversionService;
		private bool canLoadMoreData;
		private int currentDataSetCount;
		private Guid primaryDataTableId;
		private WSDescription webservice;
		private bool isUpdating;

		/// <summary>
		/// 	Initializes a new instance of the <see cref="UpdatableGroupData"/> class.
		/// </summary>
		/// <param name="webserviceId"> The webservice id. </param>
		/// <param name="dataTableId"> The data table id. </param>
		internal UpdatableGroupData(Guid webserviceId, Guid dataTableId)
		{
			ArgumentGuard.NotNull("webserviceId", webserviceId);
			ArgumentGuard.NotNull("dataTableId", dataTableId);

			this.applicationService = ServiceLocator.Instance.Resolve<IApplicationService>();
			this.dateTimeConversionService = ServiceLocator.Instance.Resolve<IDateTimeConversionServiceProxy>();

			// The webservice is resolved before the caching check below, because an unknown id
			// leaves Webservice null and that check then does nothing.
			this.GetWebservice(webserviceId);
			this.PrimaryDataTableId = dataTableId;
			// Paging starts enabled and is only switched off by a failed load or a short page.
			this.canLoadMoreData = true;

			if (this.Webservice != null && this.Webservice.HandlesCaching)
				DataObject = null;
		}

		/// <summary>
		/// With no webservice this reports true, so a refresh is still offered. Refresh then
		/// returns early.
		/// </summary>
		public override bool CanRefresh
		{
			get { return this.Webservice != null ? this.Webservice.IsValid : true; }
		}

		public override DateTime LastUpdated
		{
			get { return this.dateTimeConversionService.GetLocalDateTime(this.Webservice); }
		}

		/// <summary>
		/// 	Gets or Sets the primary data table id.
		/// </summary>
		/// <value> The primary data table id. </value>
		internal Guid PrimaryDataTableId
		{
			get { return this.primaryDataTableId; }
			private set { this.primaryDataTableId = value; }
		}

		/// <summary>
		/// 	Gets or Sets the webservice.
		/// </summary>
		/// <value> The webservice instance. </value>
		internal WSDescription Webservice
		{
			get { return this.webservice; }
			private set { this.webservice = value; }
		}

		/// <summary>
		/// 	Gets or Sets a value indicating whether this instance is updating.
		/// </summary>
		/// <value> <c>true</c> if this instance is updating; otherwise, <c>false</c> . </value>
		internal bool IsUpdating
		{
			get { return this.isUpdating; }
			private set { this.isUpdating = value; }
		}

		public override event Action WebserviceHandlingChanged;
		public override event Action DataUpdating;
		public override event DataUpdatedEventHandler DataUpdated;
		public override event RefreshFailedEventHandler RefreshFailed;
		public event EventHandler LoadMoreDataFailed;

		/// <summary>
		/// If there is no application or no webservice with this id, this logs and leaves
		/// Webservice null, and no events are subscribed.
		/// </summary>
		private void GetWebservice(Guid webserviceId)
		{
			ArgumentGuard.NotNull("webserviceId", webserviceId);

			ApplicationInfo application = this.applicationService.Application;
			if (application == null)
			{
				Logger.Error("Couldn't load webservice {0} because the application doesn't exist.", new object[] { webserviceId });
				return;
			}

			WSDescription webservice = application.Webservices.FirstOrDefault(w => w.Id == webserviceId);
			if (webservice == null)
			{
				Logger.Warning("Application '{0}' ({1}) doesn't contain a webservice with id {2}.", (object)application.Name, (object)application.DrawingNo, (object)webserviceId);
				return;
			}

			this.Webservice = webservice;
			this.SubscribeToWebserviceEvents();
		}

		/// <summary>
		/// Each handler is removed before it is added, so calling this again never attaches it
		/// twice.
		/// </summary>
		private void SubscribeToWebserviceEvents()
		{
			this.Webservice.DataChanged -= this.Webservice__DataChanged;
			this.Webservice.DataLoadFailed -= this.Webservice__DataUpdateFailed;
			this.Webservice.DataChanged += this.Webservice__DataChanged;
			this.Webservice.DataLoadFailed += this.Webservice__DataUpdateFailed;
		}

		/// <summary>
		/// 	Refreshes all group items.
		/// </summary>
		/// <param name="clearCaches"> Whether to clear the caches. </param>
		public override void Refresh(bool clearCaches = false)
		{
			// DataUpdating fires before the early return below, so listeners see an update start
			// even when nothing is fetched.
			this.IsUpdating = true;

			if (this.DataUpdating != null)
				this.DataUpdating();

			// An invalid webservice that already has data keeps that data and skips the fetch.
			// IsUpdating stays true on this path.
			if (this.Webservice == null || (!this.Webservice.IsValid && DataObject != null)) return;

			// A webservice that handles its own caching always has its caches cleared and the
			// local copy dropped.
			if (this.Webservice.HandlesCaching)
			{
				clearCaches = true;
				DataObject = null;
			}

			// The remove-then-add pattern keeps repeated refreshes from stacking handlers.
			this.Webservice.DataUpdated -= this.Webservice__DataUpdated;
			this.Webservice.DataUpdateFailed -= this.Webservice__DataUpdateFailed;
			this.Webservice.DataUpdated += this.Webservice__DataUpdated;
			this.Webservice.DataUpdateFailed += this.Webservice__DataUpdateFailed;
			
			if (clearCaches)
			{
				this.canLoadMoreData = true;
				this.currentDataSetCount = 0;
			}

			// A non-null result means data is at hand. IsUpdating stays true only while a
			// cache-clearing fetch is still pending.
			if (this.Webservice.ForceRefresh(clearCaches) != null)
			{
				this.IsUpdating = clearCaches;
				this.canLoadMoreData = true;

				// Populate with old data, if available.
				this.PopulateDataObject(DataObject == null);
				return;
			}

			// When ForceRefresh returns null, the old data is dropped.
			if (DataObject != null)
				DataObject = null;
		}

		/// <summary>
		/// 	Called when loading webservice data fails.
		/// </summary>
		/// <param name="sender"> The sender. </param>
		/// <param name="e"> The <see cref="WebserviceErrorEventArgs"/> instance containing the event data. </param>
		private void Webservice__DataUpdateFailed(object sender, WebserviceErrorEventArgs e)
		{
			// Any load or update failure turns paging off until a cache-clearing refresh turns it
			// back on.
			this.canLoadMoreData = false;
			EventRaiser.Raise(this.LoadMoreDataFailed, this, EventArgs.Empty);

			if (this.IsUpdating)
				this.OnRefreshFailed((Exception)null);
		}

		/// <summary>
		/// 	Refreshes the data object.
		/// </summary>
		/// <param name="raiseNotreadyEvent"> Whether to raise on data updated. </param>
		private void PopulateDataObject(bool raiseNotreadyEvent = true)
		{
			ApplicationInfo application = this.applicationService.Application;
			if (application == null)
			{
				if (this.Webservice != null) Logger.Error(
					"Coudn't populate UpdatableGroupData with webservice {0} ({1}) because application has not been set.",
					(object)StringUtil.DefaultIfEmpty(this.Webservice.Name, "the webservice"),
					(object)this.Webservice.Id);

				return;
			}

			// Only data items with a DataTableId equal to PrimaryDataTableId count; items without
			// a table id never match.
			ApplicationDataItem dataItem = application.FindDataItems(this.Webservice.Id).FirstOrDefault(this.MatchesPrimaryTableId);
			if (dataItem == null)
			{
				Logger.Error(
					"Couldn't populate UpdatableGroupData with table {0} with webservice {1} ({2}) from application {3} ({4}) because the application data item could not be found.",
					this.PrimaryDataTableId,
					StringUtil.DefaultIfEmpty(this.Webservice.Name, "the webservice"),
					this.Webservice.Id,
					StringUtil.DefaultIfEmpty(application.Name, "the webservice"),
					application.DrawingNo,
					application.Id);
				return;
			}
			
			this.DataObject = dataItem;
			
			if (raiseNotreadyEvent)
				this.OnDataUpdated();
		}

		/// <summary>
		/// 	Tries to get data as a specific type.
		/// </summary>
		/// <typeparam name="T"> The data type. </typeparam>
		/// <param name="list"> The data. </param>
		/// <returns> <c>true</c> if the data is of the requested type; otherwise, <c>false</c> . </returns>
		public override bool TryGetData<T>(out System.Collections.Generic.IList<T> list)
		{
			// Only CMSListContent is supported. Any other T always returns false with a null list.
			if (typeof(T).Equals(typeof(CMSListContent)))
			{
				list = this.DataObject as System.Collections.Generic.IList<T>;
				return list != null;
			}

			list = null;
			return false;
		}

		/// <summary>
		/// 	Called when the webservice fails.
		/// </summary>
		/// <param name="sender"> The sender. </param>
		/// <param name="e"> The <see cref="EventArgs"/> instance containing the event data. </param>
		private void Webservice__Failed(object sender, EventArgs e)
		{
			this.OnRefreshFailed((Exception)null);
		}

		/// <summary>
		/// 	Called when webservice changes its data.
		/// </summary>
		/// <param name="sender"> The sender. </param>
		/// <param name="e"> The <see cref="WebserviceChangedEventArgs"/> instance containing the event data. </param>
		private void Webservice__DataChanged(object sender, WebserviceChangedEventArgs e)
		{
			this.PopulateDataObject(false);
			this.OnDataUpdated();
		}

		/// <summary>
		/// 	Called when webservice updates its data.
		/// </summary>
		/// <param name="sender"> The sender. </param>
		/// <param name="e"> The <see cref="WebserviceDataEventArgs"/> instance containing the event data. </param>
		private void Webservice__DataUpdated(object sender, WebserviceDataEventArgs e)
		{
			this.PopulateDataObject(false);

			// Paging continues only if this update grew the item count and the webservice reports
			// more. For example, going from 20 to 20 items stops paging.
			this.canLoadMoreData = this.Items.Count > this.currentDataSetCount;
			this.canLoadMoreData = this.canLoadMoreData && e.HasMoreData;

			this.OnDataUpdated();
			// The count is stored after listeners run, so the next update compares against this
			// one.
			this.currentDataSetCount = this.Items.Count;
		}

		/// <summary>
		/// 	Raises the data updated event.
		/// </summary>
		private void OnDataUpdated()
		{
			this.IsUpdating = false;

			if (this.DataUpdated != null)
				this.DataUpdated();
		}

		/// <summary>
		/// 	Raises the refresh failed event.
		/// </summary>
		/// <param name="ex"> The <see cref="Exception"/> instance containing the event data. </param>
		private void OnRefreshFailed(Exception ex)
		{
			this.IsUpdating = false;

			if (this.RefreshFailed != null)
				this.RefreshFailed(ex);
		}

		/// <summary>
		/// 	Gets whether more data can be loaded.
		/// </summary>
		/// <returns> <c>true</c> if more data can be loaded; otherwise, <c>false</c> . </returns>
		public bool CanLoadMoreData
		{
			// Paging needs three things: data, a webservice that has more, and no earlier failure
			// or short page. This reads Webservice without a null check, so it assumes one exists
			// whenever DataObject is set.
			get { return this.DataObject == null ? false : (this.Webservice.HasMoreData ? this.canLoadMoreData : false); }
		}

		/// <summary>
		/// 	Load more data.
		/// </summary>
		public async void LoadMoreData()
		{
			if (!this.CanLoadMoreData)
				return;

			await Task.Delay(250);

			this.Webservice.LoadMore();
		}

		/// <summary>
		/// 	Match found table id.
		/// </summary>
		/// <param name="member"> The member. </param>
		/// <returns> </returns>
		private bool MatchesPrimaryTableId(ApplicationDataItem member)
		{
			if (member.DataTableId.HasValue)
			{
				return member.DataTableId.Value == this.PrimaryDataTableId;
			}

			return false;
		}
	}
}
