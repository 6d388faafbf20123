/*
 * Builds and caches a data source for each application item, keyed by the item's Id. IY reuses a
 * cached source if there is one; otherwise it builds a JJQ when the item's "DataTableId" converts
 * to a Guid, and an SNZ from "CMSConfigurationId" if not. It then gives the item to any source
 * that implements UO and stores the result. LY turns the item Id into a filter string.
 */
using System;
using System.Collections.Generic;

namespace A
{
    internal sealed class EmptyType
    {
        public EmptyType()
        {
        }
    }

    [RLJ("PDF")]
    [RLJ("Link")]
    [RLJ("GooglePlus")]
    [RLJ("Appointments__AvailableTimeSlots")]
    [RLJ("Muziek", 1, "CMS")]
    [RLJ("Muziek", 2, "soundcloud")]
    [RLJ("Discografie")]
    [RLJ("Link2")]
    [RLJ("Spotify")]
    [RLJ("SpotifyTrackList")]
    [RLJ("Appointments__AppointmentTypes")]
    [RLJ("Appointments__AppointmentResources")]
    [RLJ("Producten")]
    [RLJ("Appointments")]
    [RLJ("VideoYouTubeChannelDataSource")]
    [RLJ("Comments")]
    [RLJ("DataList")]
    [RLJ("FAQ")]
    [RLJ("Lijst", 0)]
    [RLJ("DuckHunt")]
    [RLJ("IBeacon")]
    [RLJ("Chat__AvailableUsers")]
    [RLJ("Attendees__Experience")]
    [RLJ("FoodOrdering")]
    [RLJ("Attendees")]
    [RLJ("LookupField")]
    [RLJ("Locaties")]
    [RLJ("Personen")]
    internal sealed class DataTableDataSourceFactory : IJJ<NNZ>, UO
    {
        /// <summary>
        /// The data table identifier
        /// </summary>
        internal const string DataTableIdKey = "DataTableId";

        private ZEJ applicationItem;

        /// <summary>
        /// Cache of sources by item Id; IY adds or overwrites entries and nothing here removes
        /// them.
        /// </summary>
        private System.Collections.Generic.Dictionary<System.Guid, NNZ> dataSources = new System.Collections.Generic.Dictionary<System.Guid, NNZ>();

        public DataTableDataSourceFactory()
        {
        }

        protected override string LY(ZEJ item)
        {
            LSZ.J("DataTableId", item);
            // For an item whose Id is G, this yields DataTableId = 'G'.
            return string.Format("DataTableId = '{0}'", item.Id);
        }

        protected override NNZ IY(ZEJ item)
        {
            LSZ.J("DataTableId", item);

            NNZ a = null;

            // A cached source wins, so a later change to the item's DataTableId does not rebuild
            // it for the same Id.
            if (this.dataSources.ContainsKey(item.Id))
            {
                a = this.dataSources[item.Id];
            }

            Guid? dataTableId = UZZ.juy(item["DataTableId"]);
            if (dataTableId.HasValue && a == null)
            {
                a = new JJQ(UZZ.jux(item["DataTableId"]), UZZ.jux(item["KeyTaxonomyId"]));
            }

            if (a == null)
            {
                // Fallback when there is no cached source and no usable DataTableId.
                a = new SNZ(item, UZZ.juy(item["CMSConfigurationId"]), false);
            }

            // Casting through object lets the UO check compile for any NNZ.
            var itemAware = (object)a as UO;
            if (itemAware != null)
            {
                // Runs on cached sources too, so they always hold the latest item instance.
                itemAware.ApplicationItem = item;
            }

            this.dataSources[item.Id] = a;

            return a;
        }

        public ZEJ ApplicationItem
        {
            get { return applicationItem; }
            set { applicationItem = value; }
        }
    }
}
