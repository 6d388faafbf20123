/*
 * Maps each page type key in the NOH attributes to one data job per content item. WBS builds the
 * item's key from its Id. VBS picks or builds the job: it reuses a job already stored for the
 * item, otherwise builds an HLL when the item's DataTableId converts to a value, and otherwise
 * builds an XXS. Every job that implements AU is then given the item, and the job is stored under
 * the item's Id for later calls.
 */
using System;
using System.Collections.Generic;
using Pelvedor;

namespace A
{
    [NOH("Personen")]
    [NOH("LookupField")]
    [NOH("Lijst", 0)]
    [NOH("DataList")]
    [NOH("Comments")]
    [NOH("PDF")]
    [NOH("GooglePlus")]
    [NOH("Link")]
    [NOH("Link2")]
    [NOH("Attendees")]
    [NOH("Producten")]
    [NOH("Attendees__Experience")]
    [NOH("FAQ")]
    [NOH("Locaties")]
    [NOH("VideoYouTubeChannelDataSource")]
    [NOH("Chat__AvailableUsers")]
    [NOH("Appointments")]
    [NOH("Appointments__AppointmentResources")]
    [NOH("FoodOrdering")]
    [NOH("Muziek", 1, "CMS")]
    [NOH("IBeacon")]
    [NOH("Appointments__AppointmentTypes")]
    [NOH("Appointments__AvailableTimeSlots")]
    [NOH("SpotifyTrackList")]
    [NOH("Discografie")]
    [NOH("Muziek", 2, "soundcloud")]
    [NOH("Spotify")]
    [NOH("DuckHunt")]
    sealed class CompositeDataPageHandler : YSH<FXS>, AU
    {
        internal const string DataTableId = "DataTableId";

        #region AU
        private KZS applicationItem = null;
        public KZS ApplicationItem
        {
            get { return applicationItem; }
            set { applicationItem = value; }
        }
        /// <summary>
        /// Holds one job per item Id. No code here removes an entry, so repeated VBS calls for the
        /// same item return the same object.
        /// </summary>
        private Dictionary<Guid, FXS> dataJobs = new Dictionary<Guid, FXS>();
        #endregion
        protected override string WBS(KZS item)
        {
            JAS.Z(FGL.H(543199), item);
            return string.Format("composite_page2:{0}", item.Id);
        }

        protected override FXS VBS(KZS item)
        {
            JAS.Z(FGL.H(543199), item);

            FXS result = null;

            // A stored job wins. DataTableId is only checked to build an HLL when nothing is
            // stored yet.
            if (this.dataJobs.ContainsKey(item.Id))
            {
                result = this.dataJobs[item.Id];
            }

            var liveId = GES.amt(item[DataTableId]);
            if (liveId.HasValue && result == null)
            {
                result = new HLL(GES.ams(item[DataTableId]), GES.ams(item["TabTrackingId"]));
            }

            if (result == null)
            {
                result = new XXS(item, GES.amt(item["RelayUuid"]), false);
            }
            // This also runs for reused jobs, so a job always carries the item from the latest VBS
            // call.
            var meh = result as AU;
            if (meh != null)
            {
                meh.ApplicationItem = item;
            }
            this.dataJobs[item.Id] = result;

            return result;
        }
    }
}
