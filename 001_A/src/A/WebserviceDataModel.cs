using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Data model that exposes the data object of a webservice data table.
	/// </summary>
	internal sealed class WebserviceDataModel : Pelvedor.Widgets.DataList.DLDataContainer, DBT
	{
		#region Private Storage

		private readonly JAT applicationProvider;
		/// <summary>
		/// Last successful update times are kept per webservice by this provider, not on the model
		/// itself.
		/// </summary>
		private readonly ZOT updateTimes;

		/// <summary>
		/// Gets a value indicating whether more data can possibly be fetched or not.
		/// </summary>
		private Boolean canFetchMore;

		/// <summary>
		/// The number of values that was in the storage after the last successfull update.
		/// </summary>
		private Int32 lastCount;

		#endregion Private Storage

		#region Events

		/// <summary>
		/// These events fire only when handlers are attached; RaiseDataProcessed and
		/// RaiseUpdateFailed also clear IsUpdating.
		/// </summary>
		public override event Action DidStartParsing;
		public override event Action DidStartUpdating;
		public override event VRT UpdateCompleted;
		public override event VIT UpdateFailed;
		public event EventHandler KLJ;

		#endregion Events

		#region Properties

		public override Boolean CanRefresh
		{
			get
			{
				// With no bound webservice the model still reports it can refresh.
				if (Webservice != null)
				{
					return Webservice.ce_;
				}
				return true;
			}
		}

		/// <summary>
		/// Property which identifies the time of the latest successful update
		/// </summary>
		public override DateTime DataAge
		{
			get { return updateTimes.QJ(Webservice); }
		}

		private Guid primaryDataTableId;

		/// <summary>
		/// The primary datatable I am representing.
		/// </summary>
		internal Guid PrimaryDataTableId
		{
			get { return primaryDataTableId; }
			private set { primaryDataTableId = value; }
		}

		private PGT webservice;

		/// <summary>
		/// The webservice I am grabbing data from.
		/// </summary>
		internal PGT Webservice
		{
			get { return webservice; }
			private set { webservice = value; }
		}

		#region Properties / IsUpdating
		private Boolean isUpdating;
		internal Boolean IsUpdating
		{
			get { return isUpdating; }
			private set { isUpdating = value; }
		}
		#endregion Properties / IsUpdating

		#endregion Properties

		#region Construction

		internal WebserviceDataModel(Guid dataTableId, Guid primaryDataTableId) : base()
		{
			LST.G("dataTableId", dataTableId);
			LST.G("primaryDataTableId", primaryDataTableId);
			applicationProvider = Pelvedor.IoC.ServiceLocator.Default.Resolve<JAT>();
			updateTimes = Pelvedor.IoC.ServiceLocator.Default.Resolve<ZOT>();
			// Binding happens before the primary table id is set, so BindWebservice must not
			// depend on PrimaryDataTableId.
			BindWebservice(dataTableId);
			PrimaryDataTableId = primaryDataTableId;
			canFetchMore = true;
			// do validations
			if (Webservice != null && Webservice.DP) {
				DataObject = null; }}

		#endregion Construction

		#region Instance Construction

		/// <summary>
		/// If no application or no matching webservice is found, Webservice stays null and later
		/// calls bail out early.
		/// </summary>
		private void BindWebservice(Guid dataTableId) {
			// sanity to verify the dataTableId is a primary key in a webservice table
			LST.G("dataTableId", dataTableId);
			var application = applicationProvider.SJ;
			// sanity
			if (application == null) {
				PET.TJ(Resources.DataModel_PrimaryTableNoApplicationInfo, dataTableId);
				return; }
			// find it
			var found = application.Webservices.FirstOrDefault(P => P.DP == dataTableId);
			if (found == null) {
				// could not find datatable
				PET.O(Resources.DataModel_PrimaryTableNotFound, application.Name, application.DrawingNo, dataTableId); return; }
			// bind to it
			Webservice = found;
			// set appropriate events
			BindWebserviceEvents(); }

		/// <summary>
		/// Handlers are removed before being added so repeated binding never attaches them twice.
		/// </summary>
		private void BindWebserviceEvents()
		{
			// set appropriate events
			Webservice.HT -= OnWebserviceUpdated;
			Webservice.KT -= OnNoMoreData;
			Webservice.HT += OnWebserviceUpdated;
			Webservice.KT += OnNoMoreData;
		}

		#endregion Instance Construction

		#region IDataModel / Methods

		/// <summary>
		/// Update the data model.
		/// Set the bool paramter true if you manually update the model to overwrite possibly paged information.
		/// </summary>
		public override void Update(Boolean manualUpdate = false)
		{
			// IsUpdating is set before the early returns below, so a skipped update leaves it true
			// until an event clears it.
			IsUpdating = true;
			if (DidStartUpdating != null) DidStartUpdating();
			// check if we need to update our webservice
			if (Webservice == null || (!Webservice.ce_ && DataObject != null)) return;
			// if we are denied reading, flush flags
			if (Webservice.DP) { manualUpdate = true; DataObject = null; }
			// bind events
			Webservice.NT -= OnMoreDataLoaded; Webservice.MT -= OnNoMoreData; Webservice.NT += OnMoreDataLoaded; Webservice.MT += OnNoMoreData;
			// sanity
			if (manualUpdate) { canFetchMore = true; lastCount = 0; }
			// try fetch from web
			ReadOnlyCollection<CJT> rows = Webservice.DP(manualUpdate);
			// sanity
			if (rows != null)
			{
				// Only a manual update keeps IsUpdating true here; RefreshDataObject notifies only
				// when there was no previous data object.
				IsUpdating = manualUpdate;
				canFetchMore = true;
				RefreshDataObject(DataObject == null);
				return;
			}
			// check if we are updating
			if (DataObject != null) DataObject = null;
		}

		/// <summary>
		/// Stops paging and notifies listeners that the webservice reported no further data.
		/// </summary>
		private void OnNoMoreData(Object sender, SOJ e)
		{
			// web found nothing
			canFetchMore = false;
			if(KLJ != null) KLJ(this, EventArgs.Empty); }

		/// <summary>
		/// Resolves the data object from the application's rows matching PrimaryDataTableId; on
		/// failure it logs and keeps the previous object.
		/// </summary>
		private void RefreshDataObject(Boolean notify = true)
		{
			// verify
			var application = applicationProvider.SJ;
			// sanity
			if (application == null) {
				// sanity log
				if (Webservice != null) PET.TJ(Resources.DataModel_PrimaryModelTypeError, 
					PHT.G(Webservice.DP, "null"), Webservice.DP);
                return; }
            // attempt to find value
            var dataObject = application.akl(Webservice.DP).FirstOrDefault(IsPrimaryDataTable);
			// sanity
			if (dataObject == null) {
				PET.TJ(Resources.DataModel_PrimaryDataObjectNotFound, PrimaryDataTableId, PHT.G(Webservice.DP, "null"), Webservice.DP, PHT.G(application.Name, "null"), 
					application.DrawingNo, application.Id);
                return; }
            // was found
            DataObject = dataObject;
			// check if we should also call notification event
			if (notify) RaiseDataProcessed();
		}

		#endregion IDataModel / Methods

		#region KL / Methods

		/// <summary>
		/// Convert the DataObject into an IList.
		/// Before using this method, make sure that the T and the knowledge about the full data model
		/// matches up.
		/// </summary>
		public override Boolean TryParseDataAsList<T>(out IList<T> result)
		{
			// Only CMSListContent is supported; any other T yields false with a null result.
			if (typeof(T).Equals(typeof(CMSListContent)))
			{
				result = DataObject as IList<T>;
				return result != null;
			}
			result = null;
			return false;
		}

		#endregion KL / Methods

		#region Events

		void OnUpdateFailed(Object sender, EventArgs e) { RaiseUpdateFailed(null); }

		void OnWebserviceUpdated(Object sender, YOJ e)
		{
			RefreshDataObject(false);
			// send off event
			RaiseDataProcessed(); }

		void OnMoreDataLoaded(Object sender, VOJ e)
		{
			RefreshDataObject(false);
			// Paging continues only if the last load grew the row count and the webservice says
			// more exists; for example lastCount 20, now 20 stops paging even if HasMoreData is
			// true.
			canFetchMore = this.CMSList.Count > lastCount;
			canFetchMore = canFetchMore ? e.HasMoreData : false;
			// send off event
			RaiseDataProcessed();
			// Recorded after notifying so the next page is compared against this count.
			lastCount = this.CMSList.Count;
		}

		private void RaiseDataProcessed()
		{
			IsUpdating = false;
			if(UpdateCompleted != null) UpdateCompleted(); }

		private void RaiseUpdateFailed(Exception error) {
			IsUpdating = false;
			if(UpdateFailed != null) UpdateFailed(error); }

		#endregion Events

		#region Online Update

		/// <summary>
		/// Gets an indicator if AMA is able to continue the data stream online or not.
		/// </summary>
		public Boolean NKT
		{
			// More data is offered only once a data object exists and the webservice allows
			// paging.
			get { return DataObject != null && Webservice.cf_ ? canFetchMore : false; }
		}

		/// <summary>
		/// Updates data when is ready to present "more" information.
		/// </summary>
		public async void KKT()
		{
			// only continue when more data can be fetched
			if (!NKT) return;
			// give control back for a while to allow for animation
			await Task.Delay(250);
			// update data
			Webservice.PP();
		}

		#endregion Online Update

		#region DataTables

        private Boolean IsPrimaryDataTable(CJT row) {
			return row.DataTableId == PrimaryDataTableId; }

        #endregion DataTables
	}
}
