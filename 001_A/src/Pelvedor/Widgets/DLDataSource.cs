/*
 * Binds a list widget to one AMWebservice of the current application and exposes that service's
 * CMS list for the primary data table as DataObject, with paging. The constructor finds the
 * service by id and subscribes to its success and failure events. Update executes the service, and
 * when a result comes back at once it copies the list in; otherwise the success handler does that
 * later. LoadMoreData asks for the next page, and the next-page handlers decide from the list's
 * growth and the service's flag whether more data can still be loaded.
 */
using Pelvedor.DataModel;
using Pelvedor.IoC;
using Pelvedor.Services;
using Pelvedor.Widgets.DataList;
using MitaDex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Pelvedor.Widgets
{
	class DLDataSource : DLDataContainer, ICanLoadMoreData
	{
		readonly IExternalCMSDataService externalDataService;
		readonly IApplicationService     applicationService;
                                      /// <summary>
                                      /// Cleared when a next page fails or brings no new items; set
                                      /// back to true by the constructor, by a forced Update and by
                                      /// an Update whose Execute returns a result.
                                      /// </summary>
                                      bool canLoadMoreData;
                                       /// <summary>
                                       /// List count after the last page was handled; a page that
                                       /// doesn't raise CMSList.Count above this ends paging.
                                       /// Zeroed on a forced refresh so the next page is measured
                                       /// from scratch.
                                       /// </summary>
                                       int currentItemCount;
		public override bool                CanRefresh             { get { return Webservice == null || Webservice.IsLive; } }
		public override DateTime            DataAge                { get { return externalDataService.GetLastSuccessfulUpdateDateTime(Webservice); } }
        internal Guid     PrimaryDataTableId
        {
            get;
            private set;
        }
        internal AMWebservice Webservice
		{
			get;
			private set;
		}
		internal bool              IsUpdating
		{
			get;
			private set;
		}

		public override event Action                  DidStartParsing;
		public override event Action                  DidStartUpdating;
		public override event DataSourceUpdateCompletedEventHandler  UpdateCompleted;
		public override event DataSourceUpdateFailedEventHandler     UpdateFailed;
		public event EventHandler HasMoreDataChanged;

		internal DLDataSource(Guid webserviceId, Guid primaryDataTableId)
		{
			Arg.NotNullOrEmpty("webserviceId", webserviceId);
			Arg.NotNullOrEmpty("primaryDataTableId", primaryDataTableId);

			applicationService = ServiceLocator.Default.Resolve<IApplicationService>();
			externalDataService = ServiceLocator.Default.Resolve<IExternalCMSDataService>();
			FindWebservice(webserviceId);

			this.PrimaryDataTableId = primaryDataTableId;   
			this.canLoadMoreData = true; 

			// With caching disabled on the service, any DataObject already present is dropped, so
			// no earlier list is shown before the first Update.
			if (Webservice != null && Webservice.DisableCaching)
			{
				DataObject = null;
			}
		}

		void FindWebservice(Guid webserviceId)
		{
			Arg.NotNullOrEmpty("webserviceId", webserviceId);

			var app = applicationService.CurrentApplication;
			if (app == null)
			{
				Log.Info("Tried to find webservice '{0}' outside application.", webserviceId);
				return;
			}

			// Only the first service with a matching id is used; when none matches, Webservice
			// stays null, no events are wired and Update returns at once.
			var webservice = app.Webservices.FirstOrDefault(ws => ws.Id == webserviceId);
			if (webservice == null)
			{
				Log.Warning("Webservice '{2}' not found in {0}({1}).", app.Name, app.DrawingNo, webserviceId);
				return;
			}

			Webservice = webservice;
			WireWebserviceEvents();
		}

		void WireWebserviceEvents()
		{
			// Removing before adding keeps a handler from being attached twice when the same
			// service object is wired again.
			this.Webservice.OnSuccess -= this.HandleWebserviceOnSuccess;
			this.Webservice.OnFailure -= this.HandleWebserviceOnFailure;

			this.Webservice.OnSuccess += this.HandleWebserviceOnSuccess;
			this.Webservice.OnFailure += this.HandleWebserviceOnFailure;
		}

		public override void Update(bool forceRefresh = false)
		{
			this.IsUpdating = true;
			// IsUpdating and DidStartUpdating are set before the checks below, so they also happen
			// when Update returns early.
			this.DidStartUpdating.SafeInvoke();

			// Nothing is fetched without a service, or when the service isn't live and a list is
			// already held; the held list stays as it is.
			if (this.Webservice == null || (!this.Webservice.IsLive && this.DataObject != null))
			{
				return;
			}
			if (Webservice.DisableCaching)
			{
				forceRefresh = true;
				DataObject = null;
			}

			// Detached and reattached on every Update so each next-page handler stays subscribed
			// exactly once.
			Webservice.OnNextPageAvailable -= this.HandleWebServiceNextPageAvailable;
			Webservice.OnNextPageFailed -= this.HandleWebServiceNextPageFailed;
			Webservice.OnNextPageAvailable += this.HandleWebServiceNextPageAvailable;
			Webservice.OnNextPageFailed += this.HandleWebServiceNextPageFailed;

			if (forceRefresh)
			{
				this.canLoadMoreData = true;
				this.currentItemCount = 0;
			}
			// With a null result the current list is cleared, and completion is left to the
			// service's success or failure events.
			if (this.Webservice.Execute(forceRefresh) != null)
			{
				// A non-forced call clears IsUpdating now; a forced one keeps it true unless the
				// completed event below fires, which clears it.
				this.IsUpdating = forceRefresh;
				this.canLoadMoreData = true;
				// UpdateCompleted fires here only when no list was held before, as on a first
				// call; when a list already exists it is replaced without the event.
				this.UpdateDataObjectFromResult(DataObject == null);
				return;
			}
			if (DataObject != null)
			{
				DataObject = null;
			}
		}

		void HandleWebServiceNextPageFailed(object sender, AMWebserviceOnFailedEventArgs e)
		{
			this.canLoadMoreData = false;
			this.HasMoreDataChanged.SafeInvoke(this, EventArgs.Empty);
		}

		void UpdateDataObjectFromResult(bool fireCompleted = true)
		{

			var app = applicationService.CurrentApplication;
			if (app == null)
			{
				if (this.Webservice != null)
				{
					Log.Info("Tried to update dataobject for svc '{0}'({1}) outside application.", this.Webservice.Name.OrWhenNullOrEmpty("Noname"), this.Webservice.Id);
				}
				return;
			}

			// Picks the first CMS list of this service whose DataTableId equals
			// PrimaryDataTableId; lists without a table id are skipped. When none matches, the old
			// DataObject is kept and only a log line is written.
			var cmsList = app.GetCmsLists(Webservice.Id).FirstOrDefault(cmslist => cmslist.DataTableId.HasValue && cmslist.DataTableId.Value == PrimaryDataTableId);
			if (cmsList == null)
			{
				Log.Info("No cmslist({0}) in svc '{1}'({2}) in {3}({4},{5}).", PrimaryDataTableId, this.Webservice.Name.OrWhenNullOrEmpty("Noname"), this.Webservice.Id, app.Name.OrWhenNullOrEmpty("Noname"), app.DrawingNo, app.Id);
			}
			else
			{
				DataObject = cmsList;
			}

			if (fireCompleted)
			{
				FireUpdateCompleted();
			}
		}

		public override bool TryParseDataAsList<T>(out IList<T> list)
		{
			// Only CMSListContent is supported; the cast gives null, and so false, when DataObject
			// isn't a list of that type.
			if (typeof(T).Equals(typeof(CMSListContent)))
			{
				list = DataObject as IList<T>;
				return list != null;
			}

			list = null;
			return false;
		}

		void HandleWebserviceOnFailure(object sender, EventArgs e)
		{
			this.FireUpdateFailed(null);
		}

		void HandleWebserviceOnSuccess(object sender, AMWebserviceOnSuccessEventArgs e)
		{
			// fireCompleted is false so UpdateCompleted is raised once, here, even when the
			// application is missing and no list was copied.
			this.UpdateDataObjectFromResult(fireCompleted: false);

			this.FireUpdateCompleted();
		}

		void HandleWebServiceNextPageAvailable(object sender, AMWebserviceNextPageOnSuccessEventArgs e)
		{
			UpdateDataObjectFromResult(fireCompleted: false);

			// Paging continues only if the list grew and the service reports more data, e.g.
			// currentItemCount 20 and Count 40 with HasMoreData true keeps it on; Count staying at
			// 40 on the next page turns it off.
			this.canLoadMoreData = this.CMSList.Count > this.currentItemCount;
			this.canLoadMoreData = this.canLoadMoreData && e.HasMoreData;
			this.FireUpdateCompleted();

			// Stored after the event, so the next page is compared with this count.
			this.currentItemCount = this.CMSList.Count;
		}

		void FireUpdateCompleted()
		{
			this.IsUpdating = false;
			var handler = UpdateCompleted;
			if (handler != null)
			{
				handler();
			}
		}

		void FireUpdateFailed(Exception ex)
		{
			this.IsUpdating = false;
			var handler = UpdateFailed;
			if (handler != null)
			{
				handler(ex);
			}
		}

		public bool HasMoreData
		{
			get { return this.DataObject != null && this.Webservice.SupportsPaging && this.canLoadMoreData; }
		}

		public async void LoadMoreData()
		{
			if (this.HasMoreData == false)
			{
				return;
			}

			// Waits 250 ms before asking for the next page; the answer comes back through the
			// next-page handlers wired in Update.
			await Task.Delay(250);

			this.Webservice.ExecuteNextPageRequest();
		}
	}
}
