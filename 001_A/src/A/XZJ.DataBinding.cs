/*
 * Loads data and spreads it over the view controllers. InitializeControllers runs the setup steps
 * in a fixed order and wires every view's selection and pull-to-refresh. ReloadControllers pushes
 * the container's groups into every view on a background task, and a separate header provider's
 * first row is bound into the item template. DataIsOutdated and DataProviderReloadRequired decide
 * whether a show must fetch data again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Pelvedor;
using Pelvedor.DataModel;
using MitaDex;


namespace A
{
    partial class DataListController
    {
        ///////////////////////////////////////////////////////
        //Internal backgroundOperations
        ///////////////////////////////////////////////////////
        #region Internal backgroundOperations


        protected virtual void InitializeControllers()
        {
            // The item template setting is handed to CHT.G before any view exists.
            CHT.G(this[BWU.J(158134)], new Action<string>(SetItemTemplate));
            // Views are built before the templates exist, which is why setupTemplates afterwards
            // fills the templates into the current list view.
            setupViewControllers();
            setupLayerContainers();
            var templatesCreated = CreateLayerTemplates();
            var headerDataTask = LoadHeaderDataAsync();

            // PR arms the stale check; until it fires, DataIsOutdated is false.
            this.PR += MarkForStaleCheck;

            foreach (var frag in controllers)
            {
                // Every view reports taps to CacheItemSelection and refreshes through
                // ui_refreshItems.
                frag.ItemSelected = CacheItemSelection;
                frag.PullToRefreshHandler = ui_refreshItems;
            }
        }


        protected virtual Task ReloadDataAsync()
        {
            return Task.Run(new Action(reloadDataAndWait));
        }


        void reloadDataAndWait()
        {
            // Blocks this background thread until the container raises PSJ or WSJ, or 30 seconds
            // pass. Each handler removes itself before releasing the wait.
            var handle = new ManualResetEvent(false);

            VRT handler1 = null;
            handler1 = () =>
                {
                    MVController.PSJ -= handler1;
                    handle.Set();
                };

            VIT handler2 = null;
            handler2 = error =>
                {
                    MVController.WSJ -= handler2;
                    handle.Set();
                };

            MVController.PSJ += handler1;
            MVController.WSJ += handler2;

            MVController.EM(true);

            var answer = handle.WaitOne(TimeSpan.FromSeconds(30));
        }


        protected virtual Task LoadHeaderDataAsync()
        {
            return Task.Run(new Action(loadHeaderData));
        }


        void loadHeaderData()
        {
            try
            {
                // Without a header provider id nothing is loaded.
                Guid? headerDataProviderId = Global.DBGuidNull(this[BWU.J(158969)]);
                if (headerDataProviderId.HasValue)
                {
                    PGT headerDataProvider = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.akn(headerDataProviderId.Value);
                    if (headerDataProvider != null)
                    {
                        // The completion handler is attached before the request. Whatever Result
                        // holds is bound right away, and the handler binds again when the request
                        // completes. Exceptions go to PET.GJ.
                        headerDataProvider.HT += DataProvider_DataProviderRequestCompleted;
                        var results = headerDataProvider.DP(true);
                        bindDataFromDataProviderSource(headerDataProvider);
                    }
                }
            }
            catch (Exception exception)
            {
                PET.GJ(exception);
            }
        }


        protected virtual void DataProvider_DataProviderRequestCompleted(object sender, YOJ e)
        {
            PGT dataProvider = sender as PGT;
            if (dataProvider != null)
            {
                // The handler detaches itself, so each request binds only once.
                dataProvider.HT -= DataProvider_DataProviderRequestCompleted;
                bindDataFromDataProviderSource(dataProvider);
            }
        }


        protected virtual void bindDataFromDataProviderSource(PGT dataProviderSource)
        {
            if (dataProviderSource == null)
            {
                return;
            }

            SJT datacollection = dataProviderSource.Result;
            if (datacollection == null)
            {
                return;
            }

            Guid? headerLayoutDataProviderId = Global.DBGuidNull(this[BWU.J(158163)]);
            // Nothing is bound without an item template or a header layout id.
            if (headerLayoutDataProviderId.HasValue && templateAlphabeticalOverlay != null)
            {
                // The table is looked up by the id's string form; its First row is given to the
                // item template through YW.LJ.
                var tableFragment = datacollection.GetProperty(headerLayoutDataProviderId.Value.ToString()) as CJT;
                if (tableFragment != null)
                {
                    YW.LJ(() => templateAlphabeticalOverlay.WJ(tableFragment.First, false));
                }
            }
        }


        void ui_refreshItems()
        {
            // Pull-to-refresh forces a container reload.
            MVController.EM(true);
        }


        void MarkForStaleCheck(object sender, EventArgs e)
        {
            staleCheckEnabled = true;
        }


        protected Task ReloadControllers()
        {
            // While a reload is pending, calls return null and start nothing; callers discard the
            // task.
            if (busyReloading)
            {
                return null;
            }
            busyReloading = true;


            var task = Task.Run(new Action(ReloadCurrentControllerInBackground));
            var task1ignored = task.ConfigureAwait(false);


            return task;
        }


        void ReloadCurrentControllerInBackground()
        {
            try
            {
                // The flag is cleared as soon as the work starts, so a call made during the rest
                // of this run starts a new reload.
                busyReloading = false;

                bool firstLoad = false;
                if (!firstLoadHandled)
                {
                    firstLoadHandled = true;
                    firstLoad = true;
                }

                var groups = MVController.DKT();
                if (firstLoad)
                {
                    if (!MVController.ShowOnlyFavorites)
                    {
                        // Example: skip option on, favourites-only off, one non-client-only child,
                        // and groups that flatten to exactly one item. That item is opened through
                        // RaiseItemPicked and the views are not filled.
                        if (SkipListWithOneItem)
                        {
                            if (ApplicationItem.Children.Count(child => !child.IsClientOnly) > 0)
                            {
                                if (groups != null)
                                {
                                    List<CMSListContent> items = groups.SelectMany(group => group.ToList()).ToList();
                                    if (items.Count == 1)
                                    {
                                        RaiseItemPicked(items.First());
                                        return;
                                    }
                                }
                                else
                                {
                                    // Without groups yet, the check is re-armed for the next run.
                                    firstLoadHandled = false;
                                }
                            }
                        }
                    }
                }

                // The shown view is filled first, then all the others.
                XMJ shownController = currentController;
                if (shownController != null)
                {
                    currentController.YKT(groups);
                }
                foreach (var controller in controllers)
                {
                    if (controller != shownController)
                    {
                        controller.YKT(groups);
                    }
                }

                // Search header setup is queued through YW.LJ once the views have data.
                YW.LJ(new Action(setupLayerContainers), this);
            }
            catch (Exception exception)
            {
                PET.O(exception);
            }
        }


        protected bool DataIsOutdated
        {
            get
            {
                PGT dataProvider = DataProvider;
                if (dataProvider != null)
                {
                    if (staleCheckEnabled && dataListContainerData != null)
                    {
                        // MinValue counts as fresh.
                        if (dataListContainerData.TKT != DateTime.MinValue)
                        {
                            // Example: last load at 10:00, check at 10:06. 10:05 is earlier, so
                            // the result is the negation of MRT.HRT.V.RJ for the provider.
                            if (dataListContainerData.TKT.AddMinutes(5) < DateTime.Now)
                            {
                                return !MRT.HRT.V.RJ(dataProvider);
                            }
                        }
                    }
                }
                return false;
            }
        }


        protected virtual bool DataProviderReloadRequired()
        {
            PGT dataProviderSource = DataProvider;
            if (dataProviderSource != null)
            {
                // A set DP flag on the provider always asks for a reload.
                if (dataProviderSource.DP)
                {
                    return true;
                }
            }

            if (dataProviderSource != null)
            {
                TimeSpan? refreshInterval = dataProviderSource.DP;
                if (refreshInterval.HasValue)
                {
                    // Intervals of five seconds or less are ignored. Example: a 60-second interval
                    // with the last load 90 seconds ago gives true.
                    if (refreshInterval.Value.TotalSeconds > 5)
                    {
                        var timePassed = DateTime.Now - MRT.HRT.V.QJ(dataProviderSource);
                        if (timePassed.TotalSeconds > refreshInterval.Value.TotalSeconds)
                        {
                            return true;
                        }
                    }
                }
            }

            // When THT.G on the item and the provider-id comparison gives false, bound parameters
            // force a reload except in a live view session.
            if (!THT.G(ApplicationItem, item => string.Equals(this[BWU.J(157660)], item[BWU.J(157660)], StringComparison.OrdinalIgnoreCase)) && dataProviderSource != null)
            {
                List<WSInputParameter> parameters = dataProviderSource.DP;
                if (parameters.Any(p => p.IsParameterBound))
                {
                    return !MRT.InLiveviewSession;
                }
            }

            return false;
        }


        #endregion
    }
}
