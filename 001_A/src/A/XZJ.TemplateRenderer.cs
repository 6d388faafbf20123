/*
 * Adds search header controls above the list and switches the displayed view.
 * ShowSearchFilterControl queues a filter control whose filter is set on the container.
 * ShowHeaderControlWithSearchFilter stores the header and places it in the header frame, and
 * DisplayCurrentController puts currentController on screen when it is not already there.
 */
using System;
using Android.Views;
using Android.Widget;

using Pelvedor;

namespace A
{
    partial class DataListController
    {
        #region search control


        void ShowSearchFilterControl()
        {
            // Data must be present and no header may exist yet; otherwise PET.GJ is called.
            // Reading MVController here also makes sure dataListContainerData is set for
            // CreateSearchFilterControl.
            if (MVController.YKT == null || this.searchTemplate != null)
            {
                PET.GJ(BWU.J(157270));
                return;
            }

            YW.LJ(new Action(CreateSearchFilterControl));
        }


        void CreateSearchFilterControl()
        {
            try
            {
                if (AndroidExtensions.H(this))
                {
                    return;
                }

                UpdateLayerButtonForNextView();

                // Picks open the item, and text changes refill the views.
                var searchControl = new SE(((PN)this).Context, ApplicationItem.DP);
                searchControl.PX += SearchItemSelected;
                searchControl.EM += SearchTextChanged;

                ERT container = this.dataListContainerData;
                CJT items = this.dataListContainerData.YKT;
                string[] searchFields = SearchFields.Split(new[] { BWU.J(158013) }, StringSplitOptions.RemoveEmptyEntries);
                string[] lookupFields = SearchLookupFields.Split(new[] { BWU.J(158013) }, StringSplitOptions.RemoveEmptyEntries);
                // The filter built from the data and both field lists is stored on the container.
                container.SearchFilter = searchControl.YKT(items, searchFields, lookupFields);

                ShowHeaderControlWithSearchFilter(searchControl);
            }
            catch (Exception exception)
            {
                // Failures go to AndroidExtensions.Debug, and no header is added.
                AndroidExtensions.Debug(exception, null, true, false);
            }
        }


        void ShowHeaderControlWithSearchFilter(DWSearchBar control)
        {
            if (control == null)
            {
                return;
            }
            // Storing the control makes HeaderTemplateAvailable true, so setupLayerContainers
            // never adds a second one.
            searchTemplate = control;
            control.DefaultSearchText = TemplateLayout;

            var listheadersection = TC.FindViewById<FrameLayout>(2131427507);
            listheadersection.AddView(control);
            listheadersection.Visibility = ViewStates.Visible;
        }


        void SearchItemSelected(XGT item)
        {
            UIManager.StartActivity(item, new Action<PN>(YKT));
        }


        void SearchTextChanged(string text)
        {
            // The filter is already on the container, so a refill is all that is started here.
            var reloadTask = ReloadControllers();
        }


        #endregion


        #region view switching


        void DisplayCurrentController(XMJ previousController)
        {
            // displayedController is updated before the display call, so repeated calls do not
            // display the same view twice.
            if (displayedController != currentController)
            {
                if (!AndroidExtensions.H(this))
                {
                    displayedController = currentController;

                    var shownController = AndroidExtensions.DisplayAt<XMJ>(currentController, this, 2131427508, -1, -1, false, null);
                }
            }
        }


        #endregion
    }
}
