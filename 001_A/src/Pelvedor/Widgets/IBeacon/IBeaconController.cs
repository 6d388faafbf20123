
/*
 * A list widget controller for nearby beacons. It loads its item template from a resource, sets
 * the text shown when the list is empty, and logs selected items. Start and Stop add and remove an
 * update handler on a BeaconService data object; each update refreshes all views.
 */
using System;

namespace Pelvedor.Widgets.IBeacon
{
    [Widget("IBeacon")]
    [PelvedorID("85EDF2F0-C061-4079-AE52-67C19DF2AF91")]
    class IBeaconController : DLController
    {

        #region Setup

        protected override void AMSetupControls()
        {
            // The template is assigned before the base setup runs, so it is in place during that
            // setup.
            this[ItemTemplateProperty] = FileManager.ReadResourceAsString("Widgets/IBeacon/Templates/IBeaconListItemTemplate.xml");

            base.AMSetupControls();

            EmptyViewText = L.S["There are no beacons close to you"];
        }

        protected override void HandleItemSelected(CMSListContent selectedItem)
        {
            base.HandleItemSelected(selectedItem);

            Log.Debug("User did select a beacon: {0}", selectedItem.ToJson());
        }

        #endregion

        #region Internal

        protected virtual void StartMonitoringBeaconChanges()
        {
            // If the data object is not a BeaconService, nothing is subscribed.
            var beaconService = bjl.DataObject as BeaconService;
            if (beaconService != null)
            {
                beaconService.OnUpdated += HandleOnUpdated;
            }
        }

        void HandleOnUpdated(object sender, EventArgs e)
        {
            NotifyAllViewsAsync();
        }

        protected virtual void StopMonitoringBeaconChanges()
        {
            var beaconService = bjl.DataObject as BeaconService;
            if (beaconService != null)
            {
                // Removing the same method group undoes the subscription made in
                // StartMonitoringBeaconChanges.
                beaconService.OnUpdated -= HandleOnUpdated;
            }
        }

        #endregion
    }
}
