/*
 * Supplies data sources for the many list-style widgets named in the attributes, keeping one
 * source per item Id and reusing it. MakeDataSource returns an instance cached for that Id if
 * there is one. Otherwise it creates a DLDataSource when DataProviderId is set, or else a
 * BaseCMSDataSource with the optional DataTableId. Whichever source is chosen receives the item
 * when it supports ISupportsApplicationItem.
 */
using System;
using System.Collections.Generic;
using Pelvedor.Widgets;
using MitaDex;
using Color = Android.Graphics.Color;
using Android.Graphics;

namespace Pelvedor.Widgets
{
    /// <summary>
    /// Provides data for <see cref="ListView"/> instances.
    /// </summary>
    [DataConnector("Lijst", 0)]
    [DataConnector("DataList")]
    [DataConnector("Comments")]
    [DataConnector("LookupField")]
    [DataConnector("FoodOrdering")]
    [DataConnector("Appointments")]
    [DataConnector("Appointments__AppointmentTypes")]
    [DataConnector("Appointments__AppointmentResources")]
    [DataConnector("Appointments__AvailableTimeSlots")]
    [DataConnector("IBeacon")]
    [DataConnector("DuckHunt")]
    [DataConnector("Chat__AvailableUsers")]
    [DataConnector("Attendees")]
    [DataConnector("Attendees__Experience")]
    [DataConnector("Spotify")]
    [DataConnector("SpotifyTrackList")]
    [DataConnector("Muziek", 1, "CMS")]
    [DataConnector("Muziek", 2, "soundcloud")]
    [DataConnector("Discografie")]
    [DataConnector("FAQ")]
    [DataConnector("Locaties")]
    [DataConnector("Personen")]
    [DataConnector("Producten")]
    [DataConnector("GooglePlus")]
    [DataConnector("Link")]
    [DataConnector("Link2")]
    [DataConnector("PDF")]
    [DataConnector("VideoYouTubeChannelDataSource")]
    class DLDataConnector : DataConnector<IDataSource>, ISupportsApplicationItem
    {
        #region Properties

        /// <summary>
        /// Gets the name of the DataTableId property.
        /// </summary>
        internal const string DataTableIdProperty = "DataTableId";

        #endregion

        #region Overrides

        protected override string MakeKey(ApplicationItem properties)
        {
            Arg.NotNull("properties", properties);
            // The key depends only on the item Id, for example DataList_DC_<item guid>.
            return $"DataList_DC_{properties.Id}";
        }

        protected override IDataSource MakeDataSource(ApplicationItem properties)
        {
            Arg.NotNull("properties", properties);

            // If the item has been registered before, return the original instance.

            IDataSource dataSource = null;
            // A cached source is reused as it is. DataProviderId and DataTableId are not re-read
            // for an Id that has already been seen.
            if (dataSourceInstances.ContainsKey(properties.Id))
            {
                dataSource = dataSourceInstances[properties.Id];
            }

            // Determine whether a data provider is set.
            if (Global.DBGuidNull(properties["DataProviderId"]).HasValue && dataSource == null)
            {
                // DataProviderTableId is read with DBGuid, not DBGuidNull. Only DataProviderId
                // decides whether this branch runs.
                dataSource = new DLDataSource(Global.DBGuid(properties["DataProviderId"]), Global.DBGuid(properties["DataProviderTableId"]));
            }

            // Get a data source instance based on properties available to us.
            if (dataSource == null)
            {
                // DataTableIdProperty may be absent, in which case BaseCMSDataSource gets a null
                // table id.
                dataSource = new BaseCMSDataSource(properties, Global.DBGuidNull(properties[DataTableIdProperty]));
            }

            ISupportsApplicationItem sai = dataSource as ISupportsApplicationItem;
            if (sai != null)
            {
                // The item is assigned on every call, including for a reused source, so that
                // source always holds the latest properties.
                sai.ApplicationItem = properties;
            }

            // Entries are added or overwritten here and never removed in this class, so the cache
            // lasts as long as the connector.
            dataSourceInstances[properties.Id] = dataSource;
            return dataSource;
        }

        /// <summary>
        /// This maps an item Id to the data source created for it. It is per connector instance and
        /// only MakeDataSource writes to it.
        /// </summary>
        private Dictionary<Guid, IDataSource> dataSourceInstances = new Dictionary<Guid, IDataSource>();

        #endregion

        #region ISupportsApplicationItem Members

        /// <summary>
        /// This class never reads the property. It exists to satisfy ISupportsApplicationItem.
        /// </summary>
        public ApplicationItem ApplicationItem { get; set; }

        #endregion
    }
}
